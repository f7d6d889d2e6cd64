namespace LanvoDex.General.Paper.Drawing.Images
{
	/// <summary>
	/// Compression algorithm for CCITT compressed image data.
	/// </summary>
	internal enum CcittCompression
	{
		/// <summary>
		/// Non-adaptive one-dimensional Huffman encoding.
		/// </summary>
		CcittRle = 2,
		/// <summary>
		/// One- or two-dimensional Huffman encoding (CCITT Group 3).
		/// </summary>
		CcittFax3 = (int)CcittCompression.CcittTiff4,
		/// <summary>
		/// CcittFax3 is defined from this member, so both names have the value 3; ToString of 3 may
		/// return either name.
		/// </summary>
		CcittTiff4 = 3,
		/// <summary>
		/// Two-dimensional Huffman encoding (CCITT Group 4).
		/// </summary>
		CcittFax4 = (int)CcittCompression.CcittTiff6,
		/// <summary>
		/// CcittFax4 likewise shares this value, so both names are 4.
		/// </summary>
		CcittTiff6 = 4,
		/// <summary>
		/// Non-adaptive one-dimensional Huffman encoding with word alignment.
		/// </summary>
		CcittRleW = 32771,
	}
}
