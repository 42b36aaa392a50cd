/*
 * Name and value pairs built from a NamedObject plus an inner ValueBase that holds the value. The
 * inner object's change and dirty events are forwarded so that subscribers see the pair as the
 * sender, and IsDirty, SuspendEvents and MakeReadOnly act on name and value together.
 * NameValueString replaces blank values with Constants.Unknown, and the object-typed NameValue
 * adds typed reads of the value.
 */
using System;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
    public class NameValueString : NameValue<string>
    {
        public NameValueString() : this((string)null)
        {
        }

        /// <summary>
        /// A null, empty or whitespace value is replaced by Constants.Unknown before it reaches the
        /// base constructor.
        /// </summary>
        public NameValueString(string name, string value = null, Func<string, string> nameValidator = null, Func<string, bool> valueValidator = null) : base(name, string.IsNullOrWhiteSpace(value) ? Constants.Unknown : value, nameValidator, valueValidator)
        {
        }

        public NameValueString(NameValueString source) : this(source.Name, source.Value, source.NameValidator, source.ValueObject.ValueValidator)
        {
        }
    }

    public class NameValue<T> : NamedObject
    {
        public NameValue() : this((string)null)
        {
        }

        public NameValue(string name, T value = default, Func<string, string> nameValidator = null, Func<T, bool> valueValidator = null) : base(name, nameValidator)
        {
            // The inner ValueBase validates and stores the value; a value equal to default(T)
            // isn't assigned, so a new pair starts clean.
            ValueObject = new ValueBase<T>(value, valueValidator);
            ValueObject.ValueChanged += (notUsed, oldValue) =>
            {
                OnValueChanged(oldValue);
                ValueChanged?.Invoke(this, oldValue);
            };
            // Dirty changes of the value go through OnIsDirtyChanged, which raises this object's
            // event only when the combined IsDirty state flips.
            ValueObject.IsDirtyChanged += notUsed => OnIsDirtyChanged();
        }

        public NameValue(NameValue<T> source) : this(source.Name, source.Value, source.NameValidator, source.ValueObject.ValueValidator)
        {
        }

        public virtual T GetValue() => ValueObject.Value;

        public sealed override bool IsDirty
        {
            // Dirty when either the name or the value is; the setter assigns the value object
            // first and then the name.
            get => base.IsDirty || ValueObject.IsDirty;
            set => base.IsDirty = ValueObject.IsDirty = value;
        }

        public virtual bool IsValidValue(ref T value, bool throwExceptions = false) => ValueObject.IsValidValue(ref value, throwExceptions);

        public override void MakeReadOnly()
        {
            base.MakeReadOnly();
            ValueObject.MakeReadOnly();
        }

        protected virtual void OnValueChanged(T oldValue)
        {
        }

        public override bool SuspendEvents
        {
            get => base.SuspendEvents || ValueObject.SuspendEvents;
            // Suspended when either part is; setting applies the same value to both parts so each
            // keeps balanced counts.
            set => base.SuspendEvents = ValueObject.SuspendEvents = value;
        }

        public override string ToString() => Name + "=" + ValueString;

        /// <summary>
        /// The overridable IsValidValue runs first, then ValueObject.TrySetValue validates again
        /// with throwing on; an unchanged value returns false.
        /// </summary>
        public bool TrySetValue(T value, bool throwExceptions = false)
        {
            bool result = false;
            if (IsValidValue(ref value, throwExceptions))
            {
                result = ValueObject.TrySetValue(value, true);
            }
		    return result;
		}

        public T Value 
        {
            get => GetValue();
            // The setter passes true, so an invalid value always throws instead of being ignored.
            set => TrySetValue(value, true);
        }

        public event Action<NameValue<T>, T> ValueChanged;

        protected ValueBase<T> ValueObject { get; }

        public virtual string ValueString => GetValue()?.ToString() ?? "";
    }

    public class NameValue : NameValue<object>
    {
        public NameValue(string name, object value = null, Func<string, string> nameValidator = null, Func<object, bool> valueValidator = null) : base(name, value, nameValidator, valueValidator)
        {
        }

        public NameValue(NameValue source) : this(source.Name, source.Value, source.NameValidator, source.ValueObject.ValueValidator)
        {
        }

        public T GetValueAs<T>() => GetValueAs<T>(out _);

        /// <summary>
        /// Succeeds only for the exact type or a subclass, so an interface type or a numeric
        /// conversion such as int to long returns default with success false. Example: a string
        /// value read as object succeeds because string derives from object. The value must be
        /// non-null, since GetType is called on it.
        /// </summary>
        public T GetValueAs<T>(out bool success)
        {
            success = false;
            T result = default;
            object value = GetValue();
            Type valueType = value.GetType();
            Type requestedType = typeof(T);
            if (valueType == requestedType || valueType.IsSubclassOf(requestedType))
            {
                result = (T)value;
                success = true;
            }
            return result;
        }
    }
}
