/*
 * A text box that checks each typed character and each paste against a Validator before the text
 * changes, and corrects the text against it when the text changes some other way. Typed keys are
 * tested on the text they would produce and dropped if the validator reports an error. Pastes are
 * intercepted in WndProc, corrected and written directly. The _validateOnTextChanged flag links
 * these paths: a path that has already checked or corrected the text clears it so OnTextChanged
 * skips one correction, and OnTextChanged always sets it back. The Allow, MinimumLength and
 * MaximumLength properties forward to the validator.
 */
namespace CalvoRio.WinForms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using CalvoRio.Core.Extensions;
    using CalvoRio.Core.Strings;

    public class InputValidatedTextBox : TextBoxEx
    {
        /// <summary>
        /// Windows message codes for a paste request and for opening the context menu, both
        /// intercepted in WndProc.
        /// </summary>
        private const int WM_PASTE       = 0x0302;
        private const int WM_CONTEXTMENU = 0x007B;

        /// <summary>
        /// KeyPress reports Ctrl+H, Ctrl+C, Ctrl+V and Ctrl+X as these control characters.
        /// </summary>
        private const char KeyTextBackspace = (char) 8;
        private const char KeyTextCopy      = (char) 3;
        private const char KeyTextPaste     = (char) 22;
        private const char KeyTextCut       = (char) 24;

        [DefaultValue(typeof(bool), "true")]
        public bool AllowPaste { get; set; } = true;

        [Browsable(false)]
        public Validator StringValidator { get; set; } = new Validator();

        /// <summary>
        /// A one-shot switch: when cleared, the next OnTextChanged skips its correction and then
        /// sets it back to true.
        /// </summary>
        private bool _validateOnTextChanged = true;
        private bool _showContextMenu       = true;

        public InputValidatedTextBox()
        {
            // The native limit is lifted so that length is governed only by the validator's
            // MaximumLength.
            MaxLength = int.MaxValue;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowAll
        {
            get => StringValidator.AllowAll;
            set => StringValidator.AllowAll = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowAlphaLower
        {
            get => StringValidator.AllowAlphaLower;
            set => StringValidator.AllowAlphaLower = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowAlphaUpper
        {
            get => StringValidator.AllowAlphaUpper;
            set => StringValidator.AllowAlphaUpper = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowDecimalNumbers
        {
            get => StringValidator.AllowDecimalNumbers;
            set => StringValidator.AllowDecimalNumbers = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowLeadingWhiteSpace
        {
            get => StringValidator.AllowLeadingWhiteSpace;
            set => StringValidator.AllowLeadingWhiteSpace = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowNegativeNumbers
        {
            get => StringValidator.AllowNegativeNumbers;
            set => StringValidator.AllowNegativeNumbers = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowNumbers
        {
            get => StringValidator.AllowNumbers;
            set => StringValidator.AllowNumbers = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowTrailingWhiteSpace
        {
            get => StringValidator.AllowTrailingWhiteSpace;
            set => StringValidator.AllowTrailingWhiteSpace = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowWhiteSpace
        {
            get => StringValidator.AllowWhiteSpace;
            set => StringValidator.AllowWhiteSpace = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowUnderscores
        {
            get => StringValidator.AllowUnderscores;
            set => StringValidator.AllowUnderscores = value;
        }

        [DefaultValue(typeof(bool), "false")]
        public virtual bool AllowZeroInFirstPosition
        {
            get => StringValidator.AllowZeroInFirstPosition;
            set => StringValidator.AllowZeroInFirstPosition = value;
        }

        /// <summary>
        /// Rewrites Text with the validator's correction only when the result differs. The flag is
        /// cleared first so that the text change this causes does not run the correction a second
        /// time.
        /// </summary>
        public void CorrectText()
        {
            string newText = StringValidator.CorrectText(Text, true, false);

            if (newText != Text)
            {
                _validateOnTextChanged = false;
                Text                   = newText;
            }
        }

        /// <summary>
        /// Returns the text that would result from replacing the current selection with insert, and
        /// gives the caret position just after the insert. For example, Text "abcd" with
        /// SelectionStart 1, SelectionLength 2 and insert "X" becomes "ad" and then "aXd", with the
        /// caret at 2.
        /// </summary>
        protected string GetNewText(string insert, out int selectionStart)
        {
            selectionStart = SelectionStart;

            // When the whole text is selected, the result is just the insert and the caret goes to
            // its end.
            string text = SelectionLength == Text.Length ? null : Text;

            if (text != null && SelectionLength > 0)
            {
                if (selectionStart == 0)
                {
                    text = text.Substring(SelectionLength);
                }
                else
                {
                    text = text.Substring(0, SelectionStart) + text.Substring(selectionStart + SelectionLength);
                }
            }

            if (string.IsNullOrEmpty(text))
            {
                text           = insert;
                selectionStart = text.Length;
            }
            else
            {
                text = text.Substring(0, selectionStart) + insert + text.Substring(selectionStart);
                selectionStart += insert.Length;
            }

            return text;
        }

        [DefaultValue(typeof(int), "0")]
        public virtual int MaximumLength
        {
            get => StringValidator.MaximumLength;
            set
            {
                if (value != MaximumLength)
                {
                    StringValidator.MaximumLength = value;
                    // Changing the limit corrects the existing text at once, so text already over
                    // a new, lower maximum is brought in line right away.
                    CorrectText();
                }
            }
        }

        [Browsable(false)]
        [DefaultValue(typeof(int), "2147483647")]
        [ReadOnly(true)]
        public override int MaxLength
        {
            get => base.MaxLength;
            set => base.MaxLength = value;
        }

        [DefaultValue(typeof(int), "0")]
        public virtual int MinimumLength
        {
            get => StringValidator.MinimumLength;
            set => StringValidator.MinimumLength = value;
        }

        /// <summary>
        /// Lets through copy, paste, cut and Backspace unchecked. For any other character, it
        /// builds the text the key would produce and swallows the key if the validator reports an
        /// error.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool validateKeyPress = true;
            ValidateFailedReasons failedReason = 0;

            // Copy, paste and cut keys are not validated here
            if (ModifierKeys == Keys.Control && e.KeyChar == KeyTextCopy                      || e.KeyChar == KeyTextPaste ||
                e.KeyChar == KeyTextCut)
            {
                validateKeyPress = false;
            }
            // Backspace key has been hit so validation is not needed.
            else if (e.KeyChar == KeyTextBackspace)
            {
                validateKeyPress = false;
            }

            if (validateKeyPress)
            {
                // Only the candidate text is needed here; the caret position from GetNewText is
                // discarded.
                string newText = GetNewText(e.KeyChar.ToString(CultureInfo.InvariantCulture), out int _);

                // A result of 0 means the candidate text has no error.
                failedReason = StringValidator.GetFirstError(newText, true, false).Value;
            }

            if (failedReason == 0)
            {
                // A key already checked here does not need checking again when the text changes;
                // an unchecked key, such as Backspace, leaves the correction on.
                _validateOnTextChanged = !validateKeyPress;
            }
            else
            {
                // Marking the event handled stops the character from reaching the text box.
                e.Handled = true;
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Corrects the text the paste would produce, writes it directly and puts the caret after
        /// the inserted part, clamped to the corrected length. It returns false so that WndProc
        /// skips the native paste, which would insert the text again.
        /// </summary>
        protected virtual bool OnPaste(string pastedText)
        {
            string newText = StringValidator.CorrectText(GetNewText(pastedText, out int selectionStart));

            // this check is needed for setting the value of the control since the paste might not have been valid
            //     and had to be turned into a null.
            if (newText != Text)
            {
                if (newText == null)
                {
                    selectionStart = 0;
                }
                else if (selectionStart > newText.Length)
                {
                    selectionStart = newText.Length;
                }

                // SetText clears the flag, so OnTextChanged does not correct the text that was
                // just corrected.
                SetText(newText);
                SelectionStart  = selectionStart;
                SelectionLength = 0;
            }

            return false;
        }

        /// <summary>
        /// Corrects the text unless a key or paste path has already vetted it, then re-arms the
        /// flag so that the next change is checked again.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (_validateOnTextChanged)
            {
                CorrectText();
            }

            _validateOnTextChanged = true;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Sets Text while skipping the correction for this one change, so the caller's text is
        /// kept as given.
        /// </summary>
        public void SetText(string text)
        {
            _validateOnTextChanged = false;
            Text = text;
        }

        [DefaultValue(typeof(bool), "true")]
        public bool ShowContextMenu
        {
            // The context menu counts as shown only when both this setting and AllowPaste are
            // true, so turning off paste also blocks the menu.
            get => _showContextMenu && AllowPaste;
            set => _showContextMenu = value;
        }

        protected override void WndProc(ref Message m)
        {
            bool callBaseMethod = true;

            if (m.Msg == WM_PASTE)
            {
                if (AllowPaste)
                {
                    // Leading and trailing white space are each trimmed unless allowed; null means
                    // nothing is left and the native paste is skipped.
                    string pastedText = Clipboard.GetText();

                    StringExtension.StringOrNull(ref pastedText, !AllowLeadingWhiteSpace, !AllowTrailingWhiteSpace, false);
                    // A paste reduced to null never reaches OnPaste; otherwise OnPaste decides
                    // whether the native paste also runs.
                    callBaseMethod = pastedText != null && OnPaste(pastedText);
                }
                else
                {
                    // With pasting turned off, the message is dropped and nothing is inserted.
                    callBaseMethod = false;
                }
            }
            else if (m.Msg == WM_CONTEXTMENU && !ShowContextMenu)
            {
                // Dropping the message keeps the context menu from opening.
                callBaseMethod = false;
            }

            if (callBaseMethod)
            {
                base.WndProc(ref m);
            }
        }
    }
}
