/*
 * Loads certificates and private keys from a password-protected store given as bytes, a stream or
 * a file path. Each constructor hands the input to the Asn1Element base and first tries
 * ProcessPassword. ProcessPassword walks the parsed structure, decrypts encrypted sections with
 * GetPasswordBytes and passes every bag to LoadCert(Asn1Element). If anything in that path throws,
 * the exception is swallowed and the same input is loaded through X509Certificate2 instead. Both
 * paths fill the shared keys and certs collections, which callers read through GetPrivateKeys and
 * GetCertificates after construction.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class CertificateSource : Asn1Element
{
	private const string conKeyPassUser = "/0";
	private const string preKeyPassUnicode = "/1";
	private const string preKeyPassUnicodeValues = "/1/0";
	private const string conKeyPassSys = "/2";

	private string keyPassUser;
	private int keyPassSys;
	private ArrayList keys = new ArrayList();
	private X509CertificateCollection certs = new X509CertificateCollection();

	/// <summary>
	/// Encodes the user password as big-endian UTF-16 with a trailing two-byte zero terminator. A
	/// null or empty password gives an empty array.
	/// </summary>
	public byte[] GetPasswordBytes()
	{
		byte flag;
		byte[] keyPasswordBuffer;
		if (this.keyPassUser == null)
		{
			return new byte[0];
		}
		if (this.keyPassUser.Length != 0)
		{
			flag = 1;
			// A password that already ends in '\0' needs no extra terminator slot.
			if (this.keyPassUser[this.keyPassUser.Length - 1] == '\0')
			{
				flag = 0;
			}
			// Addition binds tighter than the shift, so the size is (length + flag) * 2. For "abc"
			// this gives (3 + 1) << 1 = 8 bytes: GetBytes fills 6 of them and the last 2 stay
			// zero.
			keyPasswordBuffer = new byte[this.keyPassUser.Length + flag << 1];
			System.Text.Encoding.BigEndianUnicode.GetBytes(this.keyPassUser, 0, this.keyPassUser.Length, keyPasswordBuffer, 0);
			return keyPasswordBuffer;
		}
		return new byte[0];
	}

	public ArrayList GetPrivateKeys()
	{
		return this.keys;
	}

	public X509CertificateCollection GetCertificates()
	{
		return this.certs;
	}

	/// <summary>
	/// Returns the byte that ProcessPassword reads from the structure. It is 0 if ProcessPassword
	/// failed before reaching that read.
	/// </summary>
	public int GetRevision()
	{
		return this.keyPassSys;
	}

	/// <summary>
	/// Sorts one bag by the object identifier in its first child, comparing it in order against
	/// decoded constants; the first match wins. A null identifier, or one that matches no branch,
	/// throws ArgumentException.
	/// </summary>
	private void LoadCert(Asn1Element bag)
	{
		int key = 13;
		Asn1Element bagValue = bag.GetChild(1);
		string bagType = bag.GetChild(0).DecodeObjectIdentifier();
		if (bagType == null)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
		}
		if (bagType == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
		{
			return;
		}
		if (bagType == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
		{
			ApiPackage package = new ApiPackage(bagValue.GetChildrenBytes());
			// The bag content is processed with the password bytes, and the first byte of the
			// resulting signature decides the outcome: 2 throws Exception, any value other than 48
			// throws CryptographicException, and otherwise the result becomes an RSA key.
			CipherResult cipherResult = new CipherResult(package.Encode(this.GetPasswordBytes()));
			byte type = cipherResult.GetSignature()[0];
			if (type == 2)
			{
				throw new Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
			}
			if (type != 48)
			{
				throw new CryptographicException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
			}
			this.keys.Add(cipherResult.ToRsaKey());
			return;
		}
		if (bagType == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
		{
			// The certificate sits nested inside the bag's value. Its content type must match a
			// decoded constant, or NotSupportedException is thrown.
			ContentInfo certBag = new ContentInfo(bag.GetChild(1).GetChild(0));
			if (certBag.GetContentType() != LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
			{
				throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
			}
			X509Certificate certificate = new X509Certificate(certBag.GetContent().GetChild(0).GetChildrenBytes());
			this.certs.Add(certificate);
			return;
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
	}

	private void LoadCert(byte[] buffer, string keyPass)
	{
		X509Certificate2 x509Certificate;
		try
		{
			// Default key storage is tried first. A CryptographicException triggers one retry with
			// MachineKeySet, and a second failure propagates to the constructor's caller.
			x509Certificate = new X509Certificate2(buffer, keyPass);
		}
		catch (CryptographicException)
		{
			x509Certificate = new X509Certificate2(buffer, keyPass, X509KeyStorageFlags.MachineKeySet);
		}
		this.certs.Add(x509Certificate);
		// The certificate is always recorded, but its private key is added only when present.
		if (x509Certificate.HasPrivateKey)
		{
			this.keys.Add(x509Certificate.PrivateKey);
		}
	}

	private void LoadCert(Stream inStream, string keyPass)
	{
		// The stream is read into one buffer sized by its Length, so the stream must support
		// Length.
		int num = (int)inStream.Length;
		byte[] array = new byte[num];
		inStream.Read(array, 0, num);
		this.LoadCert(array, keyPass);
	}

	private void LoadCert(string fileName, string keyPass)
	{
		// The finally block disposes the file stream even when loading throws.
		FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		try
		{
			this.LoadCert(fileStream, keyPass);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Dispose();
			}
		}
	}

	private void ProcessPassword(string keyPass)
	{
		int key = 13;
		this.keyPassUser = keyPass;
		// The stored revision is the first content byte of one navigated element. The next check
		// rejects the input unless a second navigated element carries the expected identifier.
		this.keyPassSys = this.Navigate(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)).GetChildrenBytes()[0];
		if (this.Navigate(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)).DecodeObjectIdentifier() != LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
		}
		ContentInfo authSafe = new ContentInfo(this.Navigate(LanvoDex.Actions.PdfNamedAction.DecodeString("", key)));
		Asn1Element contents = new Asn1Element(authSafe.GetContent().GetChild(0).GetChildrenBytes());
		// An empty content list is treated as an error, which sends the constructors to their
		// X509Certificate2 fallback.
		if (contents.GetChildCount() == 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
		}
		for (int i = 0; i < contents.GetChildCount(); i++)
		{
			ContentInfo contentInfo = new ContentInfo(contents.GetChild(i));
			string contentType = contentInfo.GetContentType();
			if (contentType == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
			}
			// Unencrypted sections are parsed directly. Encrypted sections are decrypted by
			// SectionWriter, using the algorithm id, the first parameter's bytes and the second
			// parameter as an integer. In both cases the resulting bags go through LoadCert.
			if (contentType == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
			{
				Asn1Element bags = new Asn1Element(contentInfo.GetContent().GetChild(0).GetChildrenBytes());
				for (int j = 0; j < bags.GetChildCount(); j++)
				{
					this.LoadCert(bags.GetChild(j));
				}
			}
			else if (contentType == LanvoDex.Actions.PdfNamedAction.DecodeString("", key))
			{
				SafeBagReader encryptedData = new SafeBagReader(contentInfo.GetContent().GetChild(0));
				SectionWriter decryptor = new SectionWriter(this.GetPasswordBytes(), encryptedData.GetAlgorithm().GetAlgorithmId(),
					encryptedData.GetAlgorithm().GetParameters().GetChild(0).GetChildrenBytes(), encryptedData.GetAlgorithm().GetParameters().GetChild(1).DecodeInteger(), encryptedData.GetEncryptedContent());
				Asn1Element bags = new Asn1Element(decryptor.GetAuthenticatedSafe());
				for (int j = 0; j < bags.GetChildCount(); j++)
				{
					this.LoadCert(bags.GetChild(j));
				}
			}
			else
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
			}
		}
	}

	public CertificateSource(byte[] buffer, string keyPass) : base(buffer)
	{
		// Any exception from ProcessPassword is swallowed, and the buffer is then loaded through
		// X509Certificate2.
		try
		{
			this.ProcessPassword(keyPass);
			return;
		}
		catch
		{
		}
		this.LoadCert(buffer, keyPass);
	}

	public CertificateSource(Stream storeStream, string keyPass) : base(storeStream)
	{
		// A seekable stream is rewound first, so that the fallback read starts at position 0. A
		// stream that cannot seek is read from its current position.
		bool canSeek = storeStream.CanSeek;
		if (canSeek)
		{
			storeStream.Seek(0L, SeekOrigin.Begin);
		}
		try
		{
			this.ProcessPassword(keyPass);
			return;
		}
		catch
		{
		}
		this.LoadCert(storeStream, keyPass);
	}

	public CertificateSource(string fileName, string keyPass) : base(fileName)
	{
		try
		{
			this.ProcessPassword(keyPass);
			return;
		}
		catch
		{
		}
		this.LoadCert(fileName, keyPass);
	}
}
