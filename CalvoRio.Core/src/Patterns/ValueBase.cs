/*
 * Holds one value of type T with validation, a read-only lock, dirty tracking from DirtyObject and
 * a change event. Writes go through TrySetValue, which validates, stores only on a real change,
 * marks the object dirty and then raises OnValueChanged and ValueChanged unless events are
 * suspended. Equality compares held values, with a closeness test for double and float.
 */
using System;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
	public class ValueBase<T> : DirtyObject, IReadOnlyObject, IValueGetter
	{
	    public ValueBase() : this(default(T))
		{
		}

	    /// <summary>
	    /// Read-only state lives in a composed ReadOnlyObject, which this class can set but never
	    /// clear.
	    /// </summary>
	    private ReadOnlyObject ReadOnly { get; } = new ReadOnlyObject();

	    public ValueBase(Func<T, bool> valueValidator)
	    {
	        ValueValidator = valueValidator;
	    }

		public ValueBase(T initialValue, Func<T, bool> valueValidator = null) : this(valueValidator)
		{
			// A default initial value isn't assigned, so null isn't validated; any other value
			// goes through the throwing setter and the dirty flag is then reset.
			if (!object.Equals(initialValue, default(T)))
			{
				Value = initialValue;
				IsDirty = false;
			}
		}

		public ValueBase(ValueBase<T> source) : this(source.Value, source.ValueValidator)
		{
		}

		/// <summary>
		/// When true, OnValueChanged and ValueChanged also fire for writes that store an equal
		/// value.
		/// </summary>
		public bool AlwaysCallOnValueChanged { get; set; }

		public void CheckNotReadOnly(string exceptionMessage = null)
		{
		    ReadOnly.CheckNotReadOnly(exceptionMessage);
		}

		/// <summary>
		/// Null, the default of a reference type, fails IsValidValue unless an override turns it
		/// into another value, so it is then stored directly once read-only is ruled out.
		/// </summary>
		public virtual void Clear()
		{
			T value = default(T);
			// For a value type default(T) is non-null and goes through the throwing setter, so a
			// validator that rejects it makes Clear throw.
			if (value != null || IsValidValue(ref value))
				Value = value;
			else
			{
				CheckNotReadOnly();
				_value = default(T);
			}
			// Clearing leaves the object clean even though the write itself marked it dirty.
			IsDirty = false;
		}

		public override bool Equals(object obj)
		{
			// This is reference equality, since neither this class nor DirtyObject defines ==.
			bool result = this == obj;
			if (!result)
			{
				if (obj is IValueGetter source)
				{
				    // For double and float, AreClose tolerates rounding differences; source.Value
				    // must box the same type, because the unboxing cast requires it.
				    if (typeof(T) == typeof(double))
				    {
				        result = ((double)(object)Value).AreClose((double)source.Value);
				    }
                    else if (typeof(T) == typeof(float))
                    {
                        result = ((float)(object)Value).AreClose((float)source.Value);
                    }
				    else
				    {
				        result = object.Equals(Value, source.Value);
				    }
				}
			}
			return result;
		}

		public override int GetHashCode() => base.GetHashCode();

		public bool IsReadOnly => ReadOnly.IsReadOnly;

        public virtual bool IsValidValue(ref T value, bool throwExceptions = false)
		{
			// Read-only objects and null values fail before the validator runs. With
			// throwExceptions set, CheckNotReadOnly throws for the read-only case, CheckNotNull
			// for null, and an ArgumentException reports a validator rejection.
			bool result = !IsReadOnly && value != null;
		    if (result && ValueValidator != null)
		    {
		        result = ValueValidator(value);
		    }
			if (!result && throwExceptions)
			{
				CheckNotReadOnly();
				value.CheckNotNull(true, nameof(value), "Invalid null value for " + GetType().Name + " object.");
				throw new ArgumentException("Invalid value for " + GetType().Name + " object.", nameof(value));
			}
			return result;
		}

		public void MakeReadOnly()
		{
		    ReadOnly.MakeReadOnly();
		}

        protected virtual void OnValueChanged(T oldValue)
		{
		}

		public override string ToString() => ValueString;

		public bool TrySetValue(T value, bool throwExceptions = false)
		{
			bool result = false;
			if (IsValidValue(ref value, throwExceptions))
			{
				// The old value is taken before the write so that handlers receive it; SetValue's
				// result decides whether anything changed and so whether IsDirty is set.
				T oldValue = Value;
				result = Utility.SetValue(ref _value, value);
				if (result)
				{
					IsDirty = true;
				}
				// Events fire after the value and dirty flag are updated, so handlers see the new
				// state.
				if (!SuspendEvents)
				{
					if (result || AlwaysCallOnValueChanged)
					{
						OnValueChanged(oldValue);
						ValueChanged?.Invoke(this, oldValue);
					}
				}
			}
			return result;
		}

	    /// <summary>
	    /// The explicit interface member boxes the value for callers such as Equals that don't know
	    /// T.
	    /// </summary>
	    object IValueGetter.Value => Value;

	    public event Action<ValueBase<T>, T> ValueChanged;

	    public T Value
	    {
	        get => _value;
	        set => TrySetValue(value, true);
	    }
	    private T _value;

        public virtual string ValueString => Value?.ToString() ?? "";

        public Func<T, bool> ValueValidator { get; }
	}
}
