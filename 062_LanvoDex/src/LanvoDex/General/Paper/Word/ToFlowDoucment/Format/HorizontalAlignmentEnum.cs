namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Format
{
    /// <summary>
    /// Enumeration of supported horizontal alignment attributes of text.
    /// </summary>
    internal enum HorizontalAlignmentEnum
    {
        /// <summary>
        /// Aligns text to left.
        /// </summary>
        Left,
        /// <summary>
        /// Aligns the text to center.
        /// </summary>
        Center,
        /// <summary>
        /// Aligns the text to right.
        /// </summary>
        Right,
        /// <summary>
        /// Aligns the text with smooth margins on the right and left.
        /// </summary>
        Justified
    }
}
