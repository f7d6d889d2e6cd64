using System.Text;

namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// CCITT Group 3 options.
	/// </summary>
	internal enum CcittGroup3Opt
	{
		/// <summary>
		/// Undefined value.
		/// </summary>
		Unknown	= -1,

		/// <summary>
		/// Encoding two-dimensionally with Group 3 algorithm.
		/// </summary>
		Encoding2D = 0x00000001,

		/// <summary>
		/// Uncompressed raster data.
		/// </summary>
		Uncompressed = 0x00000002,

		/// <summary>
		/// Fill to byte boundary.
		/// </summary>
		Fillbits = 0x00000004
	}
}
