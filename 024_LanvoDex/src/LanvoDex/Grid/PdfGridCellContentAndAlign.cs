namespace LanvoDex.Grid
{
    /// <summary>
    /// Specifies cell text alignment.
    /// </summary>
    public enum PdfGridCellContentAndAlign
    {
        /// <summary>
        /// Specifies the text to be left aligned.
        /// </summary>
        Left,
        /// <summary>
        /// Specifies the text to be aligned in center.
        /// </summary>
        Center,
        /// <summary>
        /// Specifies the text to be right aligned.
        /// </summary>
        Right,
    }


   
}
