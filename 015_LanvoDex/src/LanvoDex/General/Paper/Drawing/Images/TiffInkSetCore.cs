namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the set of inks used in a separated image.
	/// </summary>
	internal enum TiffInkSetCore
	{
		/// <summary>
		/// No member is 0, so an unassigned value matches neither ink set.
		/// </summary>
		Cmyk = 1,
		NotCmyk = 2
	}
}
