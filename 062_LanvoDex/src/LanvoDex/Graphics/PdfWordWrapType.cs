namespace LanvoDex.Graphics
{
    /// <summary>
    /// None is 0, so an unset wrap type does not wrap. Word adds a character-break fallback that
    /// WordOnly does not have.
    /// </summary>
    public enum PdfWordWrapType
    {
        /// <summary>
        /// Text will not wrap, so text may run off the rectangle
        /// </summary>
        None,
        /// <summary>
        /// First tries to break by word, and if only one word fits, breaks by character
        /// </summary>
        Word,
        /// <summary>
        /// Only breaks text by word
        /// </summary>
        WordOnly,
        /// <summary>
        /// Only breaks text by character
        /// </summary>
        Character
    }   
}
