/*
 * Reads a password-protected ASN.1 container of private keys and X.509 certificates into two
 * lists. Each constructor lets the Asn1Element base read the raw input, then calls Parse. Parse
 * walks every content entry, decrypts it with PasswordBytes when needed, and hands each bag to
 * AddSafeBag. If Parse throws anything, the constructor falls back to loading the same input
 * through X509Certificate2. Anything Parse added before it failed stays in the lists.
 */
using LanvoDex;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class Pkcs12Reader : Asn1Element
{
	private ArrayList privateKeys = new ArrayList();
	private X509CertificateCollection certificates = new X509CertificateCollection();
	private string password;
	private int version;

	/// <summary>
	/// Encodes the password as big-endian UTF-16 with a two-byte zero terminator. For example,
	/// "abc" gives (3+1)&lt;&lt;1 = 8 bytes, the last two zero. A password already ending in '\0'
	/// gets no extra terminator.
	/// </summary>
	public byte[] PasswordBytes()
	{
		if (password == null || password.Length == 0)
		{
			return new byte[0];
		}
		byte terminatorLength = (byte)(password[password.Length - 1] == '\0' ? 0 : 1);
		byte[] array = new byte[password.Length + terminatorLength << 1];
		System.Text.Encoding.BigEndianUnicode.GetBytes(password, 0, password.Length, array, 0);
		return array;
	}

	public ArrayList PrivateKeys()
	{
		return privateKeys;
	}

	public X509CertificateCollection Certificates()
	{
		return certificates;
	}

	public int Version()
	{
		return version;
	}

	private void AddSafeBag(Asn1Element bag)
	{
		// The same key decodes every string constant in this method.
		int key = 15;
		Asn1Element bagValue = bag.GetChild(1);
		string bagType = bag.GetChild(0).DecodeObjectIdentifier();
		// Bags of this first type are skipped without being stored.
		if (bagType == LanvoDex.Actions.PdfNamedAction.b("/0\0_", key))
		{
			return;
		}
		if (bagType == LanvoDex.Actions.PdfNamedAction.b("/1\0_", key))
		{
			PbeCipher cipher = new PbeCipher(bagValue.GetEncoded());
			KeyBlob keyBlob = new KeyBlob(cipher.Decrypt(PasswordBytes()));
			// The first payload byte is read as a DER tag. A tag of 2 (INTEGER) throws a plain
			// Exception, and any tag other than 48 (SEQUENCE) throws CryptographicException. Only
			// a SEQUENCE reaches CreateRsa.
			byte tag = keyBlob.GetPayload()[0];
			if (tag == 2)
			{
				throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (tag != 48)
			{
				throw new CryptographicException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			privateKeys.Add(keyBlob.CreateRsa());
			return;
		}
		if (bagType == LanvoDex.Actions.PdfNamedAction.b("/2\0_", key))
		{
			// The certificate bag's type identifier must match, or NotSupportedException is
			// thrown. The certificate is built from the encoding of its first value.
			AsnAttribute certBag = new AsnAttribute(bag.GetChild(1).GetChild(0));
			if (certBag.Oid() != LanvoDex.Actions.PdfNamedAction.b("/1/0\0_", key))
			{
				throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			X509Certificate certificate = new X509Certificate(certBag.Values().GetChild(0).GetEncoded());
			certificates.Add(certificate);
			return;
		}
		// An unrecognised bag type throws, which makes the constructor fall back to
		// X509Certificate2.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	/// <summary>
	/// Tries the default key storage first and retries with MachineKeySet only on
	/// CryptographicException. Any other exception propagates to the caller.
	/// </summary>
	private void LoadFromBytes(byte[] data, string password)
	{
		X509Certificate2 certificate;
		try
		{
			certificate = new X509Certificate2(data, password);
		}
		catch (CryptographicException)
		{
			certificate = new X509Certificate2(data, password, X509KeyStorageFlags.MachineKeySet);
		}
		certificates.Add(certificate);
		if (certificate.HasPrivateKey)
		{
			privateKeys.Add(certificate.PrivateKey);
		}
	}

	/// <summary>
	/// Sizes the buffer from the stream's total Length and fills it with a single Read from the
	/// current position.
	/// </summary>
	private void LoadFromStream(System.IO.Stream stream, string password)
	{
		int length = (int)stream.Length;
		byte[] array = new byte[length];
		stream.Read(array, 0, length);
		LoadFromBytes(array, password);
	}

	private void LoadFromFile(string path, string password)
	{
		using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
		{
			LoadFromStream(stream, password);
		}
	}

	private void Parse(string password)
	{
		int key = 12;
		this.password = password;
		// The version is the first byte of that element's encoding.
		version = SelectPath(LanvoDex.Actions.PdfNamedAction.b("/1\0_", key)).GetEncoded()[0];
		if (SelectPath(LanvoDex.Actions.PdfNamedAction.b("/\0000", key)).DecodeObjectIdentifier() != LanvoDex.Actions.PdfNamedAction.b("/0\0_", key))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		AsnAttribute authSafe = new AsnAttribute(SelectPath(LanvoDex.Actions.PdfNamedAction.b("/1\0_", key)));
		// The first value's encoding is parsed again as its own element, whose children are the
		// content entries.
		Asn1Element contents = new Asn1Element(authSafe.Values().GetChild(0).GetEncoded());
		if (contents.GetChildCount() == 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		for (int i = 0; i < contents.GetChildCount(); i++)
		{
			AsnAttribute contentInfo = new AsnAttribute(contents.GetChild(i));
			string contentType = contentInfo.Oid();
			if (contentType == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				Asn1Element safeContents = new Asn1Element(contentInfo.Values().GetChild(0).GetEncoded());
				for (int j = 0; j < safeContents.GetChildCount(); j++)
				{
					AddSafeBag(safeContents.GetChild(j));
				}
			}
			else if (contentType == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				// The encrypted entry is decrypted with the password, its algorithm identifier,
				// the first parameter's encoding and the second parameter read as an integer. The
				// result is parsed as a list of bags.
				NamedEntry2 encryptedData = new NamedEntry2(contentInfo.Values().GetChild(0));
				PbeDecryptor decryptor = new PbeDecryptor(PasswordBytes(), encryptedData.Value().Oid(), encryptedData.Value().Values().GetChild(0).GetEncoded(), encryptedData.Value().Values().GetChild(1).DecodeInteger(), encryptedData.Payload());
				Asn1Element safeContents = new Asn1Element(decryptor.Decrypt());
				for (int j = 0; j < safeContents.GetChildCount(); j++)
				{
					AddSafeBag(safeContents.GetChild(j));
				}
			}
			else
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
		}
	}

	public Pkcs12Reader(byte[] data, string password)
		: base(data)
	{
		try
		{
			Parse(password);
		}
		catch
		{
			LoadFromBytes(data, password);
		}
	}

	public Pkcs12Reader(System.IO.Stream stream, string password)
		: base(stream)
	{
		if (stream.CanSeek)
		{
			// Rewinds after the base constructor has read the stream, so that the fallback can
			// read it again from the start.
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
		}
		try
		{
			Parse(password);
		}
		catch
		{
			LoadFromStream(stream, password);
		}
	}

	public Pkcs12Reader(string path, string password)
		: base(path)
	{
		try
		{
			Parse(password);
		}
		catch
		{
			LoadFromFile(path, password);
		}
	}
}
