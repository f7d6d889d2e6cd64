namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfLineJoin.
	/// </summary>
    public enum PdfLineJoin
    {
        /// <summary>
        /// Miter is 0, Round 1 and Bevel 2, the same order as the internal LineJoin.
        /// </summary>
        Miter,
        Round,
        Bevel
    }
}
