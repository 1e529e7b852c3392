/*
 * Wraps a single value of type T so it can be data-bound: setting Value to something different
 * stores the old value in PreviousValue and raises PropertyChanged naming "Value". The owner given
 * at construction is only kept for callers to read back. Subscribers live in a delegate field
 * updated by a lock-free compare-and-swap loop and are excluded from serialization, and for
 * data-contract serialization Value is the only member.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SylaRen.WFWCommon.Tools.Generics
{
    /// <summary>
    /// Implements INotifyPropertyChanged, for easy property update specification.
    /// </summary>
    /// <typeparam name="T">Type of the property.</typeparam>
    [Serializable]
    [DataContract]
    public class BindingProperty<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the handlers subscribed to the PropertyChanged event.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler eventAppender;

        /// <summary>
        /// Holds the value.
        /// </summary>
        private T propertyValue;

        /// <summary>
        /// Holds the reference to the owner of this BindingProperty object.
        /// </summary>
        private object owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingProperty&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="owner">Specifies the object that manages this property.</param>
        public BindingProperty(object owner)
        {
            // Owner may be null; it is stored as given and never checked or used here.
            this.owner = owner;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingProperty&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="owner">Specifies the object that manages this property.</param>
        /// <param name="value">An initial value for the property.</param>
        public BindingProperty(object owner, T value)
            : this(owner)
        {
            // Sets the field directly, so no event is raised and PreviousValue stays default(T).
            this.propertyValue = value;
        }

        /// <summary>
        /// Gets the owner of the BindingProperty.
        /// </summary>
        public object Owner
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// Gets the previous value this object was set to.
        /// </summary>
        public T PreviousValue { get; private set; }

        /// <summary>
        /// Gets or sets the actual value.
        /// </summary>
        [DataMember]
        public T Value
        {
            get
            {
                return this.propertyValue;
            }
            
            // Example: Value is 3 and is set to 5, so PreviousValue becomes 3 and handlers are
            // called; setting 5 again changes nothing. object.Equals also treats two nulls as
            // equal.
            set
            {
                // Signal update if changed
                if (!object.Equals(value, this.propertyValue))
                {
                    this.PreviousValue = this.propertyValue;
                    this.propertyValue = value;
                    // The fields are updated before the event, so handlers already see the new
                    // Value and the old one in PreviousValue.
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Implicit conversion operator to value data type.
        /// </summary>
        /// <param name="property">Reference to this class.</param>
        /// <returns>Value of the property.</returns>
        public static implicit operator T(BindingProperty<T> property)
        {
            // Avoid NRE
            if (property != null)
            {
                return property.Value;
            }

            // A null wrapper converts to default(T), such as 0 for int or null for a reference
            // type.
            return default(T);
        }

        /// <summary>
        /// ToString() override which passes through seamlessly.
        /// </summary>
        /// <returns>String representation of this class.</returns>
        public override string ToString()
        {
            // A value type's ToString is called directly; a null reference, or a null Nullable,
            // which boxes to null, falls through to the empty string.
            if (this.propertyValue is ValueType)
            {
                return this.propertyValue.ToString();
            }
            else if (this.propertyValue != null)
            {
                return this.propertyValue.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies value from another BindingProperty while preserving the binding.
        /// </summary>
        /// <param name="property">BindingProperty whos value is the source.</param>
        public void Assign(BindingProperty<T> property)
        {
            // Ensure assignment to value and not this object
            if (null == property)
            {
                throw new ArgumentNullException("property");
            }

            // Goes through the setter, so this object keeps its own subscribers and owner and
            // raises PropertyChanged only if the copied value differs.
            this.Value = property.Value;
        }

        /// <summary>
        /// Handles signaling the property has been updated.
        /// </summary>
        protected void OnPropertyChanged()
        {
            // Copy the handler so it cannot change between the check and the call
            PropertyChangedEventHandler handler = this.eventAppender;
            if (null != handler)
            {
                // The sender is this wrapper rather than the owner, and the property name is
                // always "Value".
                handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        /// <summary>
        /// Used to indicate another object would like to be informed of property updates.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler prior;
                // Read the current list, build a new one, and install it only if the field still
                // holds the list that was read; if another thread swapped it meanwhile,
                // CompareExchange returns that newer list and the loop retries with it.
                PropertyChangedEventHandler updated = this.eventAppender;
                do
                {
                    prior = updated;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(prior, value);
                    updated = System.Threading.Interlocked.CompareExchange(ref this.eventAppender, combined, prior);
                }
                while ((object)updated != (object)prior);
            }
            remove
            {
                PropertyChangedEventHandler prior;
                PropertyChangedEventHandler updated = this.eventAppender;
                do
                {
                    prior = updated;
                    // Removing a handler that was never added leaves the list unchanged; removing
                    // the last one sets the field to null, which OnPropertyChanged treats as no
                    // subscribers.
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Remove(prior, value);
                    updated = System.Threading.Interlocked.CompareExchange(ref this.eventAppender, combined, prior);
                }
                while ((object)updated != (object)prior);
            }
        }
    }
}
