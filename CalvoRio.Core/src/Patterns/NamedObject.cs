/*
 * Holds a name in an inner ValueBase<string> that starts as Constants.Unknown, with an optional
 * validator that can rewrite or reject names. Name and dirty changes of the inner object are
 * forwarded as this object's events, and a cached flag lets IsDirtyChanged fire only when the
 * overall dirty state flips. TrySetName runs IsValidName first and then stores the result; a name
 * accepted by the constructor is stored and then marked clean.
 */
using System;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
    public class NamedObject : IDirtyObject, IReadOnlyObject
    {
        public static implicit operator NamedObject(string s)
        {
            // Null or empty strings convert to a null reference instead of an unnamed object.
            return !string.IsNullOrEmpty(s) ? new NamedObject(s) : null;
        }

        public NamedObject() : this(null)
        {
        }

        public NamedObject(string name, Func<string, string> nameValidator = null)
        {
            NameValidator = nameValidator;
            NameObject = new ValueBase<string>(Constants.Unknown);
            // The name goes through the throwing Name setter, so a validator that rejects it
            // throws here; the dirty flag is then reset so a new object starts clean.
            if (StringExtension.StringOrNull(ref name, true, false))
            {
                Name = name;
                NameObject.IsDirty = false;
            }
            // Handlers are attached after the first name is set, so construction raises no
            // NameChanged or IsDirtyChanged.
            NameObject.ValueChanged += (notUsed, oldValue) =>
            {
                OnNameChanged(oldValue);
                NameChanged?.Invoke(this, oldValue);
            };
            NameObject.IsDirtyChanged += notUsed => OnIsDirtyChanged();
        }

        public NamedObject(NamedObject source) : this(source.Name, source.NameValidator)
        {
        }

        public void CheckNotReadOnly(string exceptionMessage = null)
        {
            NameObject.CheckNotReadOnly(exceptionMessage);
        }

        public virtual bool IsDirty
        {
            get => NameObject.IsDirty;
            set => NameObject.IsDirty = value;
        }

        /// <summary>
        /// Raised with this object as sender when IsDirty changes, whichever part changed it.
        /// </summary>
        public event Action<IDirtyObject> IsDirtyChanged;
        /// <summary>
        /// Caches the last reported combined state; NameValue also calls OnIsDirtyChanged from its
        /// value object, and comparing against the cache keeps it to one event per real flip.
        /// </summary>
        private bool _wasDirty;

        protected void OnIsDirtyChanged()
        {
            if (Utility.SetValue(ref _wasDirty, IsDirty))
            {
                IsDirtyChanged?.Invoke(this);
            }
        }

        public virtual bool IsReadOnly => NameObject.IsReadOnly;

        /// <summary>
        /// The name passes the inner object's checks (read-only, null), then StringOrNull, then
        /// NameValidator, whose output is filtered by StringOrNull again. The ref name is replaced
        /// only with a result that passed every step. The return is whether validName ends
        /// non-null, and CheckNotNull throws instead when throwExceptions is set.
        /// </summary>
        public virtual bool IsValidName(ref string name, bool throwExceptions = false)
        {
            string validName = name;
            if (NameObject.IsValidValue(ref validName, throwExceptions))
            {
                if (StringExtension.StringOrNull(ref validName, true, false))
                {
                    if (NameValidator != null)
                    {
                        validName = NameValidator(validName);
                        if (StringExtension.StringOrNull(ref validName, true, false))
                        {
                            name = validName;
                        }
                    }
                    else
                    {
                        name = validName;
                    }
                }
            }
            else
            {
                validName = null;
            }
            validName.CheckNotNull(throwExceptions);
            return validName != null;
        }

        public virtual void MakeReadOnly()
        {
            NameObject.MakeReadOnly();
        }

        public string Name
        {
            get => NameObject.Value;
            set => TrySetName(value, true);
        }

        public event Action<NamedObject, string> NameChanged;

        private ValueBase<string> NameObject { get; }

        public Func<string, string> NameValidator { get; }

        protected virtual void OnNameChanged(string oldValue)
        {
        }

        public virtual bool SuspendEvents
        {
            get => NameObject.SuspendEvents;
            set => NameObject.SuspendEvents = value;
        }

        public override string ToString() => Name;

        /// <summary>
        /// The inner TrySetValue validates again with throwing on, and returns false when the name
        /// is unchanged.
        /// </summary>
        public bool TrySetName(string name, bool throwExceptions = false)
        {
		    bool result = false;
			if (IsValidName(ref name, throwExceptions))
			{
			    result = NameObject.TrySetValue(name, true);
			}
			return result;
		}
	}
}
