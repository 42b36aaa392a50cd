namespace CalvoRio.Core
{
    /// <summary>
    /// Licence under which the application is released; see <see cref="Constants.Initialize"/>.
    /// </summary>
    public enum LicenseTypes
    {
        /// <summary>
        /// No licence chosen; <see cref="Constants.Initialize"/> rejects it.
        /// </summary>
        None = 0,
        Internal,
        Commercial,
        Free,
        OpenSourceGpl,
        OpenSourceLgpl
    }
}
