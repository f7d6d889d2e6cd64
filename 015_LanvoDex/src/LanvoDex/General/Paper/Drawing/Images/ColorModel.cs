namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Specifies image color model. This enumeration
	/// supports flags that can be combined.
	/// </summary>
	internal enum ColorModel
	{
		/// <summary>
		/// CSA red-green-blue (RGB) color model.
		/// </summary>
		Rgb        = 0x00000000,
		/// <summary>
		/// Color image uses palette.
		/// </summary>
		Indexed    = 0x00000001,
		/// <summary>
		/// Image has grayscale colors.
		/// </summary>
		GrayScale  = 0x00000002
	}
}
