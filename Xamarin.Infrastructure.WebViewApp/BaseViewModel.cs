/*
 * Provides a change-notification base for view models. SetProperty writes a backing field and
 * raises PropertyChanged only when the new value differs, and it runs an optional callback before
 * that notification.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Xamarin.Infrastructure.WebViewApp
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns false and raises nothing when the default equality comparer finds the values
        /// equal. The caller's member name fills propertyName, so a setter named Title reports
        /// "Title".
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;

            onChanged?.Invoke();

            OnPropertyChanged(propertyName);

            return true;
        }

#region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
