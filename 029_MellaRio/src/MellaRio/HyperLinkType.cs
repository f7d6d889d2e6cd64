namespace MellaRio
{
    /// <summary>
    /// Represents the type of the hyperlink in a range of worksheet.
    /// </summary>
    public enum HyperLinkType
    {
        /// <summary>
        /// The hyperlink type is none.
        /// </summary>
        None = 0,
        /// <summary>
        /// The hyperlink type is Url.
        /// </summary>
        Url,
        /// <summary>
        /// The hyperlink type is File.
        /// </summary>
        File,
        /// <summary>
        /// The hyperlink type is unc.
        /// </summary>
        Unc,
        /// <summary>
        /// The hyperlink type is workbook.
        /// </summary>
        Workbook
    }
}
