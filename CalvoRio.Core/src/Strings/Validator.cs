using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvoRio.Core.Strings
{
    /// <summary>
    /// Checks text against a white-list of character classes, number rules and lengths.
    /// AllowAll accepts every character except those removed by the Disallow methods, and then
    /// no number rules apply. Otherwise '-' is allowed only first (AllowNegativeNumbers), '.'
    /// only once (AllowDecimalNumbers), and a number may not start with 0 followed by a digit
    /// unless AllowZeroInFirstPosition. A MaximumLength or MinimumLength of 0 means no limit.
    /// </summary>
    public class Validator
    {
        private readonly HashSet<char> _disallowed = new HashSet<char>();

        public bool AllowAll { get; set; }

        public bool AllowAlphaLower { get; set; }

        public bool AllowAlphaUpper { get; set; }

        public bool AllowDecimalNumbers { get; set; }

        public bool AllowLeadingWhiteSpace { get; set; }

        public bool AllowNegativeNumbers { get; set; }

        public bool AllowNumbers { get; set; }

        public bool AllowTrailingWhiteSpace { get; set; }

        public bool AllowUnderscores { get; set; }

        public bool AllowWhiteSpace { get; set; }

        public bool AllowZeroInFirstPosition { get; set; }

        public int MaximumLength { get; set; }

        public int MinimumLength { get; set; }

        /// <summary>
        /// Drops the characters that fail, first to last, and cuts the text to MaximumLength.
        /// Returns null when nothing is left. See GetErrors for the two flags.
        /// </summary>
        public string CorrectText(string s, bool checkMaximumLength = true, bool isComplete = false)
        {
            while (!string.IsNullOrEmpty(s))
            {
                var error = GetFirstError(s, checkMaximumLength, isComplete);
                if (error.Value == ValidateFailedReasons.None || error.Value == ValidateFailedReasons.TooShort)
                    break;
                s = error.Value == ValidateFailedReasons.TooLong ? s.Substring(0, MaximumLength) : s.Remove(error.Key, 1);
            }

            return string.IsNullOrEmpty(s) ? null : s;
        }

        public void DisallowIllegalFileNameCharacters() => _disallowed.UnionWith(Path.GetInvalidFileNameChars());

        public void DisallowIllegalPathCharacters() => _disallowed.UnionWith(Path.GetInvalidPathChars());

        /// <summary>
        /// The failures of s by character position, at most one per position. checkMaximumLength
        /// checks MaximumLength; isComplete treats s as finished text: it also checks
        /// MinimumLength, trailing white space and numbers without digits, which may still be
        /// typed on otherwise.
        /// </summary>
        public Dictionary<int, ValidateFailedReasons> GetErrors(string s, bool checkMaximumLength = true, bool isComplete = true)
        {
            var errors = new Dictionary<int, ValidateFailedReasons>();
            void Fail(int position, ValidateFailedReasons reason)
            {
                if (!errors.ContainsKey(position))
                    errors.Add(position, reason);
            }

            s = s ?? string.Empty;
            var first = 0;
            while (first < s.Length && char.IsWhiteSpace(s[first]))
                first++;
            var last = s.Length;
            while (last > first && char.IsWhiteSpace(s[last - 1]))
                last--;

            var decimals = 0;
            var digits = 0;
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (_disallowed.Contains(c))
                    Fail(i, ValidateFailedReasons.IllegalCharacter);
                else if (AllowAll)
                    continue;
                else if (char.IsWhiteSpace(c))
                {
                    if (!(i < first ? AllowLeadingWhiteSpace : i >= last && isComplete ? AllowTrailingWhiteSpace : AllowWhiteSpace))
                        Fail(i, ValidateFailedReasons.IllegalCharacter);
                }
                else if (char.IsDigit(c))
                {
                    if (!AllowNumbers)
                        Fail(i, ValidateFailedReasons.IllegalCharacter);
                    else if (digits++ == 0 && c == '0' && decimals == 0 && !AllowZeroInFirstPosition && i + 1 < s.Length && char.IsDigit(s[i + 1]))
                        Fail(i, ValidateFailedReasons.ZeroInFirstPosition);
                }
                else if (c == '-' && AllowNegativeNumbers)
                {
                    if (i != first)
                        Fail(i, ValidateFailedReasons.NegativeInWrongLocation);
                }
                else if (c == '.' && AllowDecimalNumbers)
                {
                    if (decimals++ > 0)
                        Fail(i, ValidateFailedReasons.DuplicateDecimal);
                }
                else if (!(c == '_' ? AllowUnderscores : char.IsLower(c) ? AllowAlphaLower : char.IsUpper(c) && AllowAlphaUpper))
                    Fail(i, ValidateFailedReasons.IllegalCharacter);
            }

            if (checkMaximumLength && MaximumLength > 0 && s.Length > MaximumLength)
                Fail(MaximumLength, ValidateFailedReasons.TooLong);
            if (isComplete)
            {
                if (!AllowAll && digits == 0 && (decimals > 0 || (first < s.Length && s[first] == '-' && AllowNegativeNumbers)))
                    Fail(first, ValidateFailedReasons.IncompleteNumber);
                if (s.Length < MinimumLength)
                    Fail(s.Length, ValidateFailedReasons.TooShort);
            }

            return errors;
        }

        /// <summary>
        /// The failure at the lowest position, or default (reason None) when s is valid.
        /// </summary>
        public KeyValuePair<int, ValidateFailedReasons> GetFirstError(string s, bool checkMaximumLength, bool isComplete)
        {
            return GetErrors(s, checkMaximumLength, isComplete).OrderBy(error => error.Key).FirstOrDefault();
        }

        public bool IsValid(string s, bool checkMaximumLength, bool isComplete) => GetErrors(s, checkMaximumLength, isComplete).Count == 0;
    }
}
