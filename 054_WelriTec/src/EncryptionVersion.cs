// Written from their callers (DocumentEncryptor, the .doc decryptor; DocxReader.LoadFromFile, the docx password check).
using System;

/// <summary>
/// The version at the head of the encryption header of an encrypted .doc's table stream ([MS-OFFCRYPTO] 2.3.6.1 and
/// 2.3.5.1, read as one Int32: vMajor in the low word, vMinor in the high word): RC4 is 1.1, RC4 CryptoAPI 2.2, 3.2 or 4.2.
/// </summary>
internal enum EncryptionVersion
{
	Rc4 = 0x00010001,
	CryptoApi2 = 0x00020002,
	CryptoApi3 = 0x00020003,
	CryptoApi4 = 0x00020004
}

/// <summary>
/// The password given for an encrypted document is not its password.
/// </summary>
internal class PasswordErrorException : Exception
{
	internal PasswordErrorException(string message)
		: base(message)
	{
	}
}
