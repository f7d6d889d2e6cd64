namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the contents of each pixel.
	/// </summary>
	internal enum TiffPhotometricInterpretationCore
	{
		/// <summary>
		/// White is zero photometric interpretation model (Bi-Level and Grayscale).
		/// </summary>
		WhiteIsZero		= 0,
		/// <summary>
		/// Black is zero photometric interpretation model (Bi-Level and Grayscale).
		/// </summary>
		BlackIsZero		= 1,
		/// <summary>
		/// RGB photometric interpretation model (Full Color).
		/// </summary>
		Rgb				= 2,
		/// <summary>
		/// RGB with a color palette (Palette Color).
		/// </summary>
		RgbPalette		= 3,
		/// <summary>
		/// Mask of transparent pixels, not colorant presence, is represented in sample values (CMYK and YCbCr).
		/// </summary>
		TransparencyMask	= 4,
		/// <summary>
		/// CMYK photometric interpretation model (Separated).
		/// </summary>
		Cmyk				= 5,
		/// <summary>
		/// YCbCr photometric interpretation model (Mixed).
		/// </summary>
		Ycbcr				= 6,
		/// <summary>
		/// CIE L*a*b photometric interpretation model (Full Color).
		/// </summary>
		Cielab				= 8,
		/// <summary>
		/// Unspecified photometric interpretation model.
		/// </summary>
		Unspecified			= 32767
	}
}
