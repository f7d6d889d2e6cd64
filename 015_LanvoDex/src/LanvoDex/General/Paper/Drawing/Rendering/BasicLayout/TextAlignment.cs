namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
	/// <summary>
	/// Specifies how text is aligned in a table cell.
	/// </summary>
	internal enum TextAlignment
	{
		/// <summary>
		/// The text is aligned to the left.
		/// </summary>
		Left,
		/// <summary>
		/// The text is aligned in the center.
		/// </summary>
		Center,
		/// <summary>
		/// The text is aligned to the right.
		/// </summary>
		Right,
		/// <summary>
		/// The text is justified (both left and right sides of the text are aligned).
		/// </summary>
		Justified
	}
}
