namespace LanvoDex.General.Paper.Drawing.Ps
{
	/// <summary>
	/// Compression methods.
	/// </summary>
	internal enum PsZipMethod
	{
		/// <summary>
		/// Deflate method.
		/// </summary>
		Deflate,
		/// <summary>
		/// Zlib method.
		/// </summary>
		Zlib
	}
}
