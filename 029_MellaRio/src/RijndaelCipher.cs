using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Implements AES encryption and decryption of whole blocks without padding
/// </summary>
internal class RijndaelCipher
{
   	#region Methods
	/// <summary>
	/// Sets the mode on the underlying algorithm object and creates the transforms again, so the
	/// new mode applies to later Encrypt and Decrypt calls.
	/// </summary>
	public System.Security.Cryptography.CipherMode Mode
	{
		set
		{
			rijndael.Mode = value;
			decryptor = rijndael.CreateDecryptor();
			encryptor = rijndael.CreateEncryptor();
		}
	}
	/// <summary>
	/// Uses no padding, so every buffer passed to Encrypt or Decrypt must be a whole number of
	/// 16-byte blocks. The IV is zero-filled, with its length equal to the block size.
	/// </summary>
	public RijndaelCipher(RijndaelCipher.KeySize keySize, byte[] key, System.Security.Cryptography.CipherMode mode)
	{
		rijndael = new System.Security.Cryptography.RijndaelManaged();
		rijndael.Padding = System.Security.Cryptography.PaddingMode.None;
		rijndael.Mode = mode;

		// If keySize is outside the enum, num stays 0.
		int num = 0;
        switch (keySize)
        {
            case RijndaelCipher.KeySize.Aes192:
                num = 24;
                break;
            case RijndaelCipher.KeySize.Aes128:
                num = 16;
                break;
            case RijndaelCipher.KeySize.Aes256:
                num = 32;
                break;
        }
        rijndael.Key = key;
        rijndael.IV = new byte[rijndael.BlockSize / 8];
        decryptor = rijndael.CreateDecryptor();
        encryptor = rijndael.CreateEncryptor();
	}

	public void Encrypt(byte[] input, byte[] output)
	{
		// The MemoryStream wraps output at a fixed size, so output must be at least as long as
		// input or the write throws.
		System.IO.MemoryStream stream = new System.IO.MemoryStream(output);
		System.Security.Cryptography.CryptoStream l = new System.Security.Cryptography.CryptoStream(stream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
		l.Write(input, 0, input.Length);
		// Close flushes the final block into output. Without it the last block may not be written.
		l.Close();
	}

	public void Decrypt(byte[] input, byte[] output)
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream(input);
		System.Security.Cryptography.CryptoStream l = new System.Security.Cryptography.CryptoStream(stream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
		// Reads up to input.Length bytes into output, which must be at least that long. A single
		// Read call may return fewer bytes than requested.
		int read = 0, n;
		while (read < input.Length && (n = l.Read(output, read, input.Length - read)) > 0)
			read += n;
		l.Close();
	}
	#endregion Methods

	#region Enums
    internal enum KeySize
    {
        Aes128,
        Aes192,
        Aes256,
    }
	#endregion Enums

	#region Fields

	private System.Security.Cryptography.ICryptoTransform decryptor;
	private System.Security.Cryptography.ICryptoTransform encryptor;
	private System.Security.Cryptography.RijndaelManaged rijndael;
	#endregion Fields
}
