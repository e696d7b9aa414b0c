namespace Common.Ini
{
    /// <summary>
    /// RVIC preprocessor license status code
    /// </summary>
    public enum LicenseStatusCode
    {
        /// <summary>
        /// OK is last, so any value below OK is a failure state.
        /// </summary>
        FILE_NOT_EXIST,
        KEY_MISMATCH,
        NOT_SUPPORTED_VERSION,
        EXPIRED,
        OK
    }
}
