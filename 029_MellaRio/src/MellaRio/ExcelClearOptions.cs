namespace MellaRio
{
    /// <summary>
    /// Specifies of the clear options.
    /// </summary>
    public enum ExcelClearOptions
    {
        /// <summary>
        /// Clear formatting.
        /// </summary>
        ClearFormat,
        /// <summary>
        /// Clear all content.
        /// </summary>
        ClearContent,
        /// <summary>
        /// Clear comment.
        /// </summary>
        ClearComment,
        /// <summary>
        /// Clear formatting and content.
        /// </summary>
        ClearAll,
        /// <summary>
        /// Clear formatting and conditional formatting.
        /// </summary>
        ClearConditionalFormats
    }
}
