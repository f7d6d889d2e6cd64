// Written from its callers (DocxReader.LoadFromFile.DecryptIfEncrypted and its twin DocumentXmlReader.2.2, which
// ask the byte helper, AgileCipher = CipherUtility, which of the two password encryptions a package uses before choosing the
// decryptor): the kind is read from the version of the EncryptionInfo stream (MS-OFFCRYPTO 2.3.4.5 standard: major 2, 3 or 4,
// minor 2; 2.3.4.10 agile: 4.4). Any other version, or no such stream, gives the default value, which no caller handles.
using System;
using System.IO;

internal partial class CipherUtility
{
	internal enum EncrytionType
	{
		Standard = 1,
		Agile = 2
	}

	// The stream name of MS-OFFCRYPTO 2.3.4.5/2.3.4.10.
	private const string EncryptionInfoStreamName = "EncryptionInfo";

	internal EncrytionType GetEncryptionType(IPathStore storage)
	{
		if (storage == null)
		{
			throw new ArgumentNullException("storage");
		}
		if (!storage.Exists(EncryptionInfoStreamName))
		{
			return default(EncrytionType);
		}
		using (Stream stream = storage.GetStream(EncryptionInfoStreamName))
		{
			byte[] buffer = new byte[4];
			if (stream.Read(buffer, 0, 4) != 4)
			{
				return default(EncrytionType);
			}
			int major = BitConverter.ToUInt16(buffer, 0);
			int minor = BitConverter.ToUInt16(buffer, 2);
			if (minor == 2 && (major == 2 || major == 3 || major == 4))
			{
				return EncrytionType.Standard;
			}
			if (major == 4 && minor == 4)
			{
				return EncrytionType.Agile;
			}
			return default(EncrytionType);
		}
	}
}
