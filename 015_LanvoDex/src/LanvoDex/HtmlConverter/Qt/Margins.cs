namespace LanvoDex.HtmlConverter.Qt
{
	/// <summary>
	/// Summary description for Margins.
	/// </summary>
	internal struct Margins
	{
		/// <summary>
		/// Unlike FRect, these are four insets, one per edge, not a rectangle.
		/// </summary>
		public float Left;
		public float Top;
		public float Right;
		public float Bottom;
	}
}
