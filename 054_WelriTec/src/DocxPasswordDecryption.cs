// Written from its callers (the docx password decryptors DocumentDecryptor.3 (standard) and
// EncryptionHandler (agile), which DocxReader.LoadFromFile.DecryptIfEncrypted runs).
// Properties.Resources.ClipboardData: the standard decryptor's stream/storage names and messages stand as this resource
// string, a hidden-string helper of the same kind as ClipboardData.b/GetString; like them it gives an empty string.
// The agile descriptor (MS-OFFCRYPTO 2.3.4.10 XmlEncryptionDescriptor) is DocumentXmlSerializer, whose parts the callers name
// CryptoParams (keyData: ElementSettings, saltSize/blockSize/keyBits/hashSize = First..FourthValue, saltValue = Data, as
// EncryptedPackage.2 reads it), ContentTypeTable (keyEncryptors: MetadataContainer) and KeyDerivationParams (the password
// key encryptor: MetadataRecord, spinCount/saltSize/blockSize/keyBits/hashSize = Version/Revision/Flags/Mode/Kind,
// saltValue/encryptedVerifierHashInput/encryptedVerifierHashValue/encryptedKeyValue = Hash/Key/Salt/Checksum, the order
// of the twin AttributeRecord as EncryptionInfo3141 reads it); dataIntegrity is ImageBlobs (PixelData = encryptedHmacKey,
// AlphaData = encryptedHmacValue).
global using CryptoParams = WelriTec.ElementSettings;
global using ContentTypeTable = WelriTec.MetadataContainer;
global using KeyDerivationParams = WelriTec.MetadataRecord;
using System;
using System.IO;

namespace Properties
{
	internal static class Resources
	{
		internal static string ClipboardData
		{
			get { return string.Empty; }
		}
	}
}

namespace WelriTec
{
	public partial class Document
	{
		// Written from its callers (057 DocDocumentviewer, 061 DocumentViewer/OfficobvoVia/DocumentToolbar): loading with
		// the open password of an encrypted package, which the docx reader hands its decryptor (DocxReader.LoadFromFile).
		public void LoadFromFile(string fileName, FileFormat fileFormat, string password)
		{
			Password = password;
			LoadFromFile(fileName, fileFormat);
		}

		public void LoadFromStream(Stream stream, FileFormat fileFormat, string password)
		{
			Password = password;
			LoadFromStream(stream, fileFormat);
		}
	}
}

/// <summary>
/// The EncryptionInfo stream of agile encryption (MS-OFFCRYPTO 2.3.4.10): the version (4.4), the reserved flags (0x40)
/// and the XML encryption descriptor.
/// </summary>
[CLSCompliant(false)]
internal class EncryptionInfoBuilder2
{
	private int version;

	private int flags;

	private DocumentXmlSerializer descriptor = new DocumentXmlSerializer();

	private CipherUtility cipherUtil = new CipherUtility();

	internal EncryptionInfoBuilder2(Stream stream)
	{
		byte[] buffer = new byte[4];
		version = cipherUtil.ReadInt32(stream, buffer);
		flags = cipherUtil.ReadInt32(stream, buffer);
		descriptor.Load(stream);
	}

	internal DocumentXmlSerializer Info()
	{
		return descriptor;
	}
}

/// <summary>
/// The agile descriptor's values under the names EncryptionHandler calls them by (forwarders, see the head of this file).
/// </summary>
internal static class AgileDescriptorNames
{
	internal static CryptoParams KeyData(this DocumentXmlSerializer descriptor)
	{
		return descriptor.GetProperties();
	}

	internal static ContentTypeTable KeyEncryptors(this DocumentXmlSerializer descriptor)
	{
		return descriptor.GetContentTypes();
	}

	internal static ImageBlobs DataIntegrity(this DocumentXmlSerializer descriptor)
	{
		return descriptor.GetImages();
	}

	internal static KeyDerivationParams PasswordEncryptor(this ContentTypeTable keyEncryptors)
	{
		return keyEncryptors.Metadata;
	}

	internal static int BlockSize(this CryptoParams keyData)
	{
		return keyData.SecondValue;
	}

	internal static int KeyBits(this CryptoParams keyData)
	{
		return keyData.ThirdValue;
	}

	internal static int HashSize(this CryptoParams keyData)
	{
		return keyData.FourthValue;
	}

	internal static byte[] Salt(this CryptoParams keyData)
	{
		return keyData.Data;
	}

	internal static int SpinCount(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Version;
	}

	internal static int SaltSize(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Revision;
	}

	internal static int BlockSize(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Flags;
	}

	internal static int KeyBits(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Mode;
	}

	internal static int HashSize(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Kind;
	}

	internal static byte[] EncryptedVerifierHashInput(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Key;
	}

	internal static byte[] EncryptedVerifierHashValue(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Salt;
	}

	internal static byte[] EncryptedKeyValue(this KeyDerivationParams keyEncryptor)
	{
		return keyEncryptor.Checksum;
	}
}
