/*
 * Base class for view models that raises PropertyChanged only when a backing field really changes
 * value. Title and IsBusy send their setters through SetProperty, which compares the values,
 * stores the new one, runs an optional callback and then notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VallaRen.Abstractions
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _propTitle = string.Empty;

        public string Title
        {
            get { return _propTitle; }
            set
            {
                SetProperty(ref _propTitle, value, "Title");
            }
        }

        private bool _propIsBusy = false;
        public bool IsBusy
        {
            get { return _propIsBusy; }
            set
            {
                SetProperty(ref _propIsBusy, value, "IsBusy");
            }
        }

        /// <summary>
        /// Equality uses the type's default comparer, so setting an equal string or the same bool
        /// again raises nothing. The onChanged callback runs after the store but before listeners
        /// receive the event.
        /// </summary>
        protected void SetProperty<T>(ref T store, T value, string propName, Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(store, value))
                return;

            store = value;
            if (onChanged != null)
                onChanged();
            OnPropertyChanged(propName);
        }

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
