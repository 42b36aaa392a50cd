/*
 * A property-grid editor for flags enums. It drops down a checked list with one entry per enum
 * member, checked when all of that member's bits are set in the current value, and returns the
 * combined value after the drop-down closes. Members named All, Default or None get no entry. Each
 * check or uncheck sets or clears that member's bits in the list's stored value, which EditValue
 * then converts back to the property's type.
 */
namespace CalvoRio.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using CalvoRio.Core.Extensions;

    public class FlagsEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // If the context, instance, property descriptor or editor service is missing, the
            // value is returned unchanged.
            if (context != null && context.Instance != null && context.PropertyDescriptor != null && provider != null && provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService editorService)
            {
                var flagsCheckedListBox = new FlagsCheckedListBox((Enum) Convert.ChangeType(value, context.PropertyDescriptor.PropertyType));

                // DropDownControl does not return until the drop-down closes, so the list's value
                // is final when it is read on the next line.
                editorService.DropDownControl(flagsCheckedListBox);
                value = flagsCheckedListBox.Value.ChangeDataType(context.PropertyDescriptor.PropertyType);
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        private class FlagsCheckedListBox : CheckedListBoxEx
        {
            private const string All     = nameof(All);
            private const string Default = nameof(Default);
            private const string None    = nameof(None);

            private Enum       _enumValue;
            private readonly Type _enumType;

            /// <summary>
            /// Builds one item per named enum member, checked from the bits of the starting value.
            /// </summary>
            public FlagsCheckedListBox(Enum value)
            {
                BorderStyle = BorderStyle.None;

                _enumValue    = value;
                _enumType     = value.GetType();
                int valueAsInt = (int) Enum.ToObject(_enumType, _enumValue);
                var names     = Enum.GetNames(_enumType);
                var eValues   = Enum.GetValues(_enumType);

                for (int i = 0; i < names.Length; i++)
                {
                    // These three names are left out of the list, so only the individual flags get
                    // items.
                    if (names[i] != All && names[i] != Default && names[i] != None)
                    {
                        bool check  = false;
                        int  eValue = (int) eValues.GetValue(i);

                        // A member is checked only when all of its bits are set. For example, with
                        // value 5 (binary 101), a member of value 4 gives 5 & 4 = 4 and is
                        // checked, while a member of value 2 gives 0 and is not.
                        if ((valueAsInt & eValue) == eValue)
                        {
                            check = true;
                        }

                        Items.Add(names[i], check);
                    }
                }
            }

            /// <summary>
            /// ItemCheck fires before the item's state changes, so ice.NewValue, not the item's
            /// current state, decides whether the bits are added or removed.
            /// </summary>
            protected override void OnItemCheck(ItemCheckEventArgs ice)
            {
                base.OnItemCheck(ice);

                string itemName  = (string) Items[ice.Index];
                int    newValue  = Value;
                int    itemValue = (int) Enum.Parse(_enumType, itemName);

                if (ice.NewValue == CheckState.Checked)
                {
                    newValue |= itemValue;
                }
                else
                {
                    // Unchecking clears only this member's bits. For example, 5 with the member of
                    // value 4 unchecked becomes 5 & ~4 = 1.
                    newValue &= ~itemValue;
                }

                _enumValue = (Enum) newValue.ChangeDataType(_enumType);
            }

            public int Value => (int) Enum.ToObject(_enumType, _enumValue);
        }
    }
}
