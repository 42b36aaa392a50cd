namespace CalvoRio.Core.IO
{
    /// <summary>
    /// Where FileBase derives its default file name.
    /// </summary>
    public enum FileLocations
    {
        /// <summary>
        /// No default name is derived.
        /// </summary>
        None = 0,

        /// <summary>
        /// The local application data folder, or the application directory when it is missing.
        /// </summary>
        UserDataDirectory,

        /// <summary>
        /// Beside the application file.
        /// </summary>
        ApplicationDirectory
    }
}
