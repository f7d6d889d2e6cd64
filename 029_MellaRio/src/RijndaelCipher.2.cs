/// <summary>
/// Wraps RijndaelManaged with padding turned off, so each input must be a whole number of blocks.
/// It keeps an encryptor and a decryptor built from the current key, IV and mode. The IV is sized
/// to BlockSize / 8 bytes, which is 16 bytes by default.
/// </summary>
internal class RijndaelCipher {
	internal enum KeySize {
		Bits128,
		Bits192,
		Bits256
	}

	private System.Security.Cryptography.ICryptoTransform decryptor;

	private System.Security.Cryptography.ICryptoTransform encryptor;

	private System.Security.Cryptography.RijndaelManaged rijndael;

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCipherMode(System.Security.Cryptography.CipherMode mode)
	{
		rijndael.Mode = mode;
		decryptor = rijndael.CreateDecryptor();
		encryptor = rijndael.CreateEncryptor();
	}

	public RijndaelCipher(RijndaelCipher.KeySize keySize, byte[] key, System.Security.Cryptography.CipherMode mode)
	{
		rijndael = new System.Security.Cryptography.RijndaelManaged();
		rijndael.Padding = System.Security.Cryptography.PaddingMode.None;
		rijndael.Mode = mode;
		int num = 0;
		switch (keySize)
		{
		case RijndaelCipher.KeySize.Bits192:
			num = 24;
			break;
		case RijndaelCipher.KeySize.Bits128:
			num = 16;
			break;
		case RijndaelCipher.KeySize.Bits256:
			num = 32;
			break;
		}
		// The key setter rejects lengths Rijndael does not accept, and the caller's key array
		// alone decides the key length.
		rijndael.Key = key;
		rijndael.IV = new byte[rijndael.BlockSize / 8];
		decryptor = rijndael.CreateDecryptor();
		encryptor = rijndael.CreateEncryptor();
	}

	public void Encrypt(byte[] input, byte[] output)
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream(output);
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
		cryptoStream.Write(input, 0, input.Length);
		cryptoStream.Close();
	}

	public void Decrypt(byte[] input, byte[] output)
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream(input);
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(stream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
		int read = 0, n;
		while (read < input.Length && (n = cryptoStream.Read(output, read, input.Length - read)) > 0)
			read += n;
		cryptoStream.Close();
	}
}
