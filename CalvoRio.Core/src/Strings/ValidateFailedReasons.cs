namespace CalvoRio.Core.Strings
{
    /// <summary>
    /// Why the Validator rejected a character or a text.
    /// </summary>
    public enum ValidateFailedReasons
    {
        /// <summary>
        /// No failure.
        /// </summary>
        None = 0,

        /// <summary>
        /// A character the validator does not allow, or allows only at another place.
        /// </summary>
        IllegalCharacter,

        DuplicateDecimal,

        NegativeInWrongLocation,

        /// <summary>
        /// A number starting with 0 followed by another digit, such as "07".
        /// </summary>
        ZeroInFirstPosition,

        /// <summary>
        /// A complete number that holds no digit, such as "-" or ".".
        /// </summary>
        IncompleteNumber,

        /// <summary>
        /// Not produced by the Validator; kept for callers that check it.
        /// </summary>
        DuplicateColonNotAllowed,

        /// <summary>
        /// Not produced by the Validator; kept for callers that check it.
        /// </summary>
        ColonNotAllowed,

        TooShort,

        TooLong
    }
}
