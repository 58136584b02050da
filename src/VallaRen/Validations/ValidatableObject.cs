/*
 * Holds a bindable value and the rules it must pass. Validate runs every rule against the current
 * Value and publishes both Errors and IsValid through property change notifications, so bound
 * views update together. Setting Value does not validate, so callers call Validate themselves.
 */
using System.Collections.Generic;
using System.Linq;
using VallaRen.Extensions;

namespace VallaRen.Validations
{
    /// <summary>
    /// A bindable value with the rules it must pass; Validate fills Errors with the messages of
    /// the rules that fail.
    /// </summary>
    public class ValidatableObject<T> : ExtendedBindableObject, IValidity
    {
        private readonly List<IValidationRule<T>> _validations = new List<IValidationRule<T>>();
        private List<string> _errors = new List<string>();
        private T _value;
        /// <summary>
        /// This starts true, so a form shows no errors before its first Validate.
        /// </summary>
        private bool _isValid = true;

        public List<IValidationRule<T>> Validations => _validations;

        public List<string> Errors
        {
            get => _errors;
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool Validate()
        {
            // A new list replaces the old one on each call, keeping the order of Validations: two
            // failing rules give two messages, and no failures give an empty list.
            Errors = _validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
