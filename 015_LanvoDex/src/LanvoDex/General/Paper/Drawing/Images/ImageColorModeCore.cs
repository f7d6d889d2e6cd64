namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies the color mode of an image.
	/// </summary>
	internal enum ImageColorModeCore
	{
		/// <summary>
		/// No color model. The <see cref="ColorModel"/> property will be NULL.
		/// </summary>
		None,
		/// <summary>
		/// The image has a grayscale color model. Multiple shades of gray are possible.
		/// </summary>
		Grayscale,
		/// <summary>
		/// The image has a one-bit grayscale color model. The first color in the color model is black, and the second color is white.
		/// </summary>
		BlackAndWhite
	}
}
