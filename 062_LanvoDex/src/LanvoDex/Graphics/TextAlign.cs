namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies TextAlign.
	/// </summary>
    public enum TextAlign
    {
        /// <summary>
        /// Values start at 1, so default(TextAlign) is 0 and is not a named member. These numbers
        /// differ from PdfTextAlignment.
        /// </summary>
        Left = 1,
        Right = 2,
        Center = 3,
        Justify = 4,

    }

}
