namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
	/// <summary>
	/// Specifies how text is aligned vertically in a table cell.
	/// </summary>
	internal enum TextAnchoringType
	{
		/// <summary>
		/// The text is aligned to the top.
		/// </summary>
		Top,
		/// <summary>
		/// The text is aligned in the center.
		/// </summary>
		Center,
		/// <summary>
		/// The text is aligned to the bottom.
		/// </summary>
		Bottom
	}
}
