namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfLineCap.
	/// </summary>
    public enum PdfLineCap
    {
        /// <summary>
        /// Flat is 0, Round 1 and Square 2, the same order as the internal LineCap.
        /// </summary>
        Flat,
        Round,
        Square
    }
}
