using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelriNo
{
    /// <summary>
    /// Abstract class for presenting the data to the user interface
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for all properties, keyed by the calling property name.
        /// </summary>
        private Dictionary<string, object> _properties { get; } = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Call this to raise the property changed event</summary>
        protected virtual bool PropertyHasChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null) return false;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>sets the typed value of the property and raises the property changed event</summary>
        protected void SetValue<T>(T value, [CallerMemberName] string propertyName = "")
        {
            // An empty name gives nothing to store under, so the call is ignored.
            if (string.IsNullOrEmpty(propertyName))
                return;

            // Raises the change event on every set, even when the value is unchanged.
            _properties[propertyName] = value;
            PropertyHasChanged(propertyName);
        }

        /// <summary>gets the actual typed value from the property</summary>
        protected T GetValue<T>([CallerMemberName] string propertyName = "")
        {
            // An unset property of reference type returns null.
            _properties.TryGetValue(propertyName, out object value);
            return (T)value;
        }
    }
}
