/*
 * Gives bindable models one way to change a property: Set compares, stores and raises
 * PropertyChanged with the caller's property name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// Base of the bindable models: Set stores a changed value and raises PropertyChanged.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            // When the default comparer finds the values equal, the field is left as it is,
            // nothing is raised and false is returned, so bindings are not refreshed needlessly.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
