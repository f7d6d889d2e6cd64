namespace WelriTec
{
    /// <summary>
    /// Chooses what page border offsets are measured from; Text is the zero default.
    /// </summary>
    public enum  PageBorderOffsetFrom
    {        
        /// <summary>
       ///  Specifies that the page border is measured from the text and not from the page itself.
       /// </summary>
        Text,
        /// <summary>
        ///  Specifies that the page border is measured from the page itself and not from the text.
        /// </summary>
        PageEdge
    }
}
