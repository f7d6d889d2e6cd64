namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the compression algorithm used to compress TIFF image data.
	/// </summary>
	internal enum TiffCompressionCore
	{
		None		= 1,
		Rle			= 2,
		/// <summary>
		/// The members are declared out of numeric order: Lzw is 5 but comes before Ccitt3 (3) and
		/// Ccitt4 (4).
		/// </summary>
		Lzw			= 5,
		Ccitt3		= 3,
		Ccitt4		= 4,
		Jpeg		= 6,
		PackBits	= 32773
	}
}
