/*
 * Loads certificates and private keys from a password-protected PKCS#12 container, first by
 * walking its ASN.1 structure and, if that throws anything, by handing the same input to the
 * platform X509Certificate2 loader. The manual path goes from Parse to each content block,
 * decrypts encrypted blocks, and then passes each bag to ProcessSafeBag. Both paths add to the
 * same key list and certificate collection, which the getters return directly.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Actions;

/// <summary>
/// Reads the certificates and private keys of a password-protected PKCS#12 container.
/// </summary>
internal class Pkcs12Loader : Asn1Object
{
	private const string VersionPath = "/0";
	private const string AuthSafePath = "/1";
	private const string AuthSafeContentPath = "/1/0";
	private const string MacDataPath = "/2";

	private string	m_password;
	private int 		m_version;
	private ArrayList m_privateKeys = new ArrayList();
	private X509CertificateCollection m_certificates = new X509CertificateCollection();

	public Pkcs12Loader(byte[] data,string password):base(data)
	{
		// Any exception from the manual walk, including an unrecognised bag type, switches to the
		// platform loader.
		try{Parse(password);}
		catch{LoadWithX509(data,password);}
	}

	public Pkcs12Loader(Stream data,string password):base(data)
	{
		// Rewinds so that the fallback, which reads Length bytes from the current position, gets
		// the whole stream.
		if (data.CanSeek)
			data.Seek(0L, SeekOrigin.Begin);
		try{Parse(password);}
		catch{LoadWithX509(data,password);}
	}

	public Pkcs12Loader(string path,string password):base(path)
	{
		try{Parse(password);}
		catch{LoadWithX509(path,password);}
	}

	public byte[] GetPasswordBytes()
	{
		// Null and empty passwords give zero bytes rather than a lone terminator.
		if (m_password == null || m_password.Length == 0)
			return new byte[0];
		byte terminator = 0;
		// Encodes the password as big-endian UTF-16 and adds a two-byte zero terminator unless it
		// already ends in NUL, relying on the new array being zeroed; "ab" gives 6 bytes: 00 61 00
		// 62 00 00.
		if (m_password[m_password.Length - 1] != 0)
			terminator = 1;
		byte[] buffer = new byte[(m_password.Length + terminator) << 1];
		Encoding.BigEndianUnicode.GetBytes(m_password, 0, m_password.Length, buffer, 0);
		return buffer;
	}

	public ArrayList GetPrivateKeys()
	{
		return m_privateKeys;
	}

	public X509CertificateCollection GetCertificates()
	{
		return m_certificates;
	}

	public int GetVersion()
	{
		return m_version;
	}

	private void ProcessSafeBag(Asn1Object bag)
	{
		// Child 0 carries the bag type identifier and child 1 its value; a null type throws, one
		// type is skipped, and any type not matched below throws ArgumentException.
		Asn1Object bagValue = bag.GetChild(1);
		string bagType = bag.GetChild(0).GetObjectIdentifier();
		if (bagType == null)
			throw new ArgumentException(PdfNamedAction.b("", 9));
		if (bagType == PdfNamedAction.b("", 9))
			return;
		if (bagType == PdfNamedAction.b("", 9))
		{
			EncryptedBlob blob = new EncryptedBlob(bagValue.EncodeBody());
			PrivateKeyInfo keyInfo = new PrivateKeyInfo(blob.Decrypt(GetPasswordBytes()));
			// Only a first parameter byte of 48 yields an RSA key; 2 and every other value throw,
			// with different exception types.
			byte keyType = keyInfo.GetParameters()[0];
			if (keyType == 2)
				throw new Exception(PdfNamedAction.b("", 9));
			if (keyType != 48)
				throw new CryptographicException(PdfNamedAction.b("", 9));
			m_privateKeys.Add(keyInfo.ToRsaKey());
			return;
		}
		if (bagType == PdfNamedAction.b("", 9))
		{
			EncryptionAlgorithmId certBag = new EncryptionAlgorithmId(bagValue.GetChild(0));
			// The inner type identifier must match one value, otherwise NotSupportedException; the
			// certificate is built from the body of the parameters' first child.
			if (certBag.RawOid != PdfNamedAction.b("", 9))
				throw new NotSupportedException(PdfNamedAction.b("", 9));
			X509Certificate certificate = new X509Certificate(certBag.Parameters.GetChild(0).EncodeBody());
			m_certificates.Add(certificate);
			return;
		}
		throw new ArgumentException(PdfNamedAction.b("", 9));
	}

	private void LoadWithX509(byte[] data,string password)
	{
		X509Certificate2 certificate;
		try
		{
			certificate = new X509Certificate2(data, password);
		}
		catch (CryptographicException)
		{
			// A CryptographicException on the default key store gets one retry with MachineKeySet;
			// a second failure propagates out of the constructor.
			certificate = new X509Certificate2(data, password, X509KeyStorageFlags.MachineKeySet);
		}
		m_certificates.Add(certificate);
		if (certificate.HasPrivateKey)
			m_privateKeys.Add(certificate.PrivateKey);
	}

	private void LoadWithX509(Stream data,string password)
	{
		int length = (int)data.Length;
		byte[] buffer = new byte[length];
		// Length is cast to int and read with one Read call from the current position.
		data.Read(buffer, 0, length);
		LoadWithX509(buffer, password);
	}

	private void LoadWithX509(string path,string password)
	{
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			LoadWithX509((Stream)stream, password);
		}
	}

	private void Parse(string password)
	{
		// Stored first because GetPasswordBytes, used for decryption below, reads this field.
		m_password	= password;
		// The version is the first byte of the located node's body.
		m_version = Navigate(PdfNamedAction.b("", 8)).EncodeBody()[0];
		if (Navigate(PdfNamedAction.b("", 8)).GetObjectIdentifier() != PdfNamedAction.b("", 8))
			throw new Exception(PdfNamedAction.b("", 8));
		EncryptionAlgorithmId authSafe = new EncryptionAlgorithmId(Navigate(PdfNamedAction.b("", 8)));
		Asn1Object contents = new Asn1Object(authSafe.Parameters.GetChild(0).EncodeBody());
		// An empty content list throws, which sends the constructor to the fallback.
		if (contents.GetChildCount() == 0)
			throw new Exception(PdfNamedAction.b("", 8));
		for (int i = 0; i < contents.GetChildCount(); i++)
		{
			EncryptionAlgorithmId contentInfo = new EncryptionAlgorithmId(contents.GetChild(i));
			string contentType = contentInfo.RawOid;
			if (contentType == null)
				throw new ArgumentException(PdfNamedAction.b("", 8));
			if (contentType == PdfNamedAction.b("", 8))
			{
				Asn1Object bags = new Asn1Object(contentInfo.Parameters.GetChild(0).EncodeBody());
				for (int j = 0; j < bags.GetChildCount(); j++)
					ProcessSafeBag(bags.GetChild(j));
			}
			else if (contentType == PdfNamedAction.b("", 8))
			{
				NamedDataEntry encrypted = new NamedDataEntry(contentInfo.Parameters.GetChild(0));
				// Decrypts with the password bytes, the algorithm identifier, the first parameter
				// child's body, the second child's integer and the entry data; the output is
				// parsed as a bag list.
				CipherEngine cipher = new CipherEngine(GetPasswordBytes(), encrypted.EntryValue.RawOid, encrypted.EntryValue.Parameters.GetChild(0).EncodeBody(), encrypted.EntryValue.Parameters.GetChild(1).ReadInteger(), encrypted.EntryData);
				Asn1Object bags = new Asn1Object(cipher.oem());
				for (int j = 0; j < bags.GetChildCount(); j++)
					ProcessSafeBag(bags.GetChild(j));
			}
			else
				throw new ArgumentException(PdfNamedAction.b("", 8));
		}
	}
}
