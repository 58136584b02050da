/*
 * Declares a settable IsValid flag for objects that track their validity.
 */
namespace VallaRen.Validations
{
    public interface IValidity
    {
        bool IsValid { get;  set; }
    }
}
