namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the unit of measurement for the width and the height resolution tags.
	/// </summary>
	internal enum TiffResolutionUnitCore
	{
		/// <summary>
		/// None is 1, not 0, so default(TiffResolutionUnitCore) is not None.
		/// </summary>
		None = 1,
		Inch = 2,
		Centimeter = 3
	}
}
