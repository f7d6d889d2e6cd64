namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the arrangement of each pixel (for example, number of color planes, existence of pyramidal layers of the stored image).
	/// </summary>
	internal enum TiffPlanarConfigurationCore
	{
		/// <summary>
		/// Chunky format.
		/// </summary>
		Chunky = 1,
		/// <summary>
		/// Planar format.
		/// </summary>
		Planar = 2
	}
}
