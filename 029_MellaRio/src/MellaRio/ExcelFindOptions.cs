namespace MellaRio
{
    /// <summary>
    /// Specifies the find option.
    /// </summary>
    public enum ExcelFindOptions
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Specifies whether the match case.
        /// </summary>
        MatchCase,
        /// <summary>
        /// Specifies whether match entire cell content.
        /// </summary>
        MatchEntireCellContent
    }
}
