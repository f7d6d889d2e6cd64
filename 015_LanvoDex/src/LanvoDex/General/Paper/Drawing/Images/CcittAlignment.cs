using System;

namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Fill order for lines of CCITT compressed image data.
	/// </summary>
	internal enum CcittAlignment
	{
		/// <summary>
		/// Each row of CCITT compressed image data is packed into bytes independently
		/// of adjacent rows.
		/// </summary>
		No,
		/// <summary>
		/// Each row of CCITT compressed image data is packed into byte boundaries.
		/// </summary>
		Byte,
		/// <summary>
		/// Each row of CCITT compressed image data is packed into word boundaries.
		/// </summary>
		Word
	}
}
