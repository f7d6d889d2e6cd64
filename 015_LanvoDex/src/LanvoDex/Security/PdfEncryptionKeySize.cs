namespace LanvoDex.Security
{
	/// <summary>
	/// Encryption key sizes: 40-bit is 1, 128-bit 2, 256-bit 3.
	/// </summary>
	public enum PdfEncryptionKeySize
	{
		Key40Bit = 1,
		Key128Bit,
		Key256Bit
	}
}
