namespace WelriTec
{
    /// <summary>
    /// Specifies the way the text is anchored in a text box.
    /// </summary>
    public enum TextAnchor
    {
        /// <summary>
        /// Text is anchored at the top left corner of the text box.
        /// </summary>
        Top = 1,
        /// <summary>
        /// Text is anchored at the middle left corner of the text box.
        /// </summary>
        Center = 2,
        /// <summary>
        /// Text is anchored at the bottom left corner of the text box.
        /// </summary>
        Bottom = 3,
    }
}
