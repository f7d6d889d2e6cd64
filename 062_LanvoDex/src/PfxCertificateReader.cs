/*
 * Loads certificates and private keys from a password-protected container. It first walks the
 * container's ASN.1 tree itself. If that fails for any reason, it hands the same input to the
 * platform's X509Certificate2 loader. The base class parses the input into a tree. Parse then
 * stores the password, reads the version, checks the top-level content type and visits each
 * content entry, decrypting encrypted entries with a PbeCipher before passing every bag to
 * ProcessSafeBag. Results build up in two shared collections, which the public accessors return
 * directly rather than as copies.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LanvoDex.Actions;

internal class PfxCertificateReader : Asn1Element
{
	private const string FirstChildPath = "/0";

	private const string SecondChildPath = "/1";

	private const string SecondChildFirstPath = "/1/0";

	private const string ThirdChildPath = "/2";

	/// <summary>
	/// Holds whatever container.RsaKey() returns on the manual path and X509Certificate2.PrivateKey
	/// values on the fallback path, so the element types can differ.
	/// </summary>
	private ArrayList privateKeys = new ArrayList();

	private X509CertificateCollection certificates = new X509CertificateCollection();

	/// <summary>
	/// Parse sets this before any bag is decrypted, because PasswordBytes reads it for every
	/// decryption.
	/// </summary>
	private string password;

	private int version;

	public byte[] PasswordBytes()
	{
		if (password == null || password.Length == 0)
		{
			return new byte[0];
		}
		byte terminator = 0;
		if (password[password.Length - 1] != 0)
		{
			terminator = 1;
		}
		// Addition binds tighter than the shift, so this is (length + terminator) * 2. For "ab"
		// that gives 6 bytes, and the last two stay zero as a UTF-16 terminator.
		byte[] bytes = new byte[password.Length + terminator << 1];
		Encoding.BigEndianUnicode.GetBytes(password, 0, password.Length, bytes, 0);
		return bytes;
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

	private void ProcessSafeBag(Asn1Element bag)
	{
		int key = 8;
		Asn1Element value = bag.GetChild(1);
		// Child 0 names the bag type and child 1 holds its value. One recognised type is skipped,
		// and any unrecognised type reaches the final throw.
		string bagType = bag.GetChild(0).GetObjectIdentifier();
		if (bagType == null)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", key));
		}
		if (bagType == PdfNamedAction.DecryptString("", key))
		{
			return;
		}
		if (bagType == PdfNamedAction.DecryptString("", key))
		{
			EncryptedPayloadHeader header = new EncryptedPayloadHeader(value.GetContentBytes());
			KeyContainer container = new KeyContainer(header.Decrypt(PasswordBytes()));
			// The first byte of the decrypted payload is a DER tag. A value of 2 (INTEGER) is
			// rejected with its own exception, and anything other than 48 (SEQUENCE) raises a
			// CryptographicException.
			byte tag = container.Payload()[0];
			if (tag == 2)
			{
				throw new Exception(PdfNamedAction.DecryptString("", key));
			}
			if (tag != 48)
			{
				throw new CryptographicException(PdfNamedAction.DecryptString("", key));
			}
			privateKeys.Add(container.RsaKey());
			return;
		}
		if (bagType == PdfNamedAction.DecryptString("", key))
		{
			ContentInfo certificateBag = new ContentInfo(bag.GetChild(1).GetChild(0));
			if (certificateBag.Oid() != PdfNamedAction.DecryptString("", key))
			{
				throw new NotSupportedException(PdfNamedAction.DecryptString("", key));
			}
			// The content bytes of the first parameter child are the encoded certificate.
			X509Certificate certificate = new X509Certificate(certificateBag.Parameters().GetChild(0).GetContentBytes());
			certificates.Add(certificate);
			return;
		}
		throw new ArgumentException(PdfNamedAction.DecryptString("", key));
	}

	private void ImportCertificate(byte[] data, string password)
	{
		X509Certificate2 x509Certificate;
		try
		{
			x509Certificate = new X509Certificate2(data, password);
		}
		catch (CryptographicException)
		{
			// If loading with the default flags throws a CryptographicException, it retries with
			// machine key storage; a second failure propagates.
			x509Certificate = new X509Certificate2(data, password, X509KeyStorageFlags.MachineKeySet);
		}
		certificates.Add(x509Certificate);
		if (x509Certificate.HasPrivateKey)
		{
			privateKeys.Add(x509Certificate.PrivateKey);
		}
	}

	private void ImportCertificate(Stream stream, string password)
	{
		// Reads from the stream's current position, which the stream constructor rewinds to the
		// start when the stream can seek.
		int length = (int)stream.Length;
		byte[] array = new byte[length];
		stream.Read(array, 0, length);
		ImportCertificate(array, password);
	}

	private void ImportCertificate(string path, string password)
	{
		using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			ImportCertificate(fileStream, password);
		}
	}

	private void Parse(string password)
	{
		int key = 10;
		this.password = password;
		// Only the first content byte of that element becomes the version.
		version = FindByPath(PdfNamedAction.DecryptString("", key)).GetContentBytes()[0];
		if (FindByPath(PdfNamedAction.DecryptString("", key)).GetObjectIdentifier() != PdfNamedAction.DecryptString("", key))
		{
			throw new Exception(PdfNamedAction.DecryptString("", key));
		}
		ContentInfo authenticatedSafe = new ContentInfo(FindByPath(PdfNamedAction.DecryptString("", key)));
		Asn1Element contents = new Asn1Element(authenticatedSafe.Parameters().GetChild(0).GetContentBytes());
		// An empty content list is treated as malformed.
		if (contents.ChildCount() == 0)
		{
			throw new Exception(PdfNamedAction.DecryptString("", key));
		}
		for (int i = 0; i < contents.ChildCount(); i++)
		{
			ContentInfo contentInfo = new ContentInfo(contents.GetChild(i));
			string contentType = contentInfo.Oid();
			if (contentType == null)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", key));
			}
			if (contentType == PdfNamedAction.DecryptString("", key))
			{
				Asn1Element bags = new Asn1Element(contentInfo.Parameters().GetChild(0).GetContentBytes());
				for (int j = 0; j < bags.ChildCount(); j++)
				{
					ProcessSafeBag(bags.GetChild(j));
				}
			}
			else if (contentType == PdfNamedAction.DecryptString("", key))
			{
				PdfLinkDestination encryptedContent = new PdfLinkDestination(contentInfo.Parameters().GetChild(0));
				// The cipher takes the algorithm identifier, the first parameter child's bytes,
				// the second parameter child as an integer, and the encrypted data.
				PbeCipher cipher = new PbeCipher(PasswordBytes(), encryptedContent.Destination().Oid(), encryptedContent.Destination().Parameters().GetChild(0).GetContentBytes(), encryptedContent.Destination().Parameters().GetChild(1).ToInt32(), encryptedContent.Data());
				Asn1Element bags = new Asn1Element(cipher.Decrypt());
				for (int j = 0; j < bags.ChildCount(); j++)
				{
					ProcessSafeBag(bags.GetChild(j));
				}
			}
			else
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", key));
			}
		}
	}

	public PfxCertificateReader(byte[] data, string password)
		: base(data)
	{
		try
		{
			// Any exception from Parse leads to the fallback import. Entries added before the
			// failure stay in the collections alongside the ones the fallback adds.
			Parse(password);
		}
		catch
		{
			ImportCertificate(data, password);
		}
	}

	public PfxCertificateReader(Stream stream, string password)
		: base(stream)
	{
		if (stream.CanSeek)
		{
			// The base constructor has already read the stream, so rewinding lets Parse or the
			// fallback start from the beginning again.
			stream.Seek(0L, SeekOrigin.Begin);
		}
		try
		{
			Parse(password);
		}
		catch
		{
			ImportCertificate(stream, password);
		}
	}

	public PfxCertificateReader(string path, string password)
		: base(path)
	{
		try
		{
			Parse(password);
		}
		catch
		{
			ImportCertificate(path, password);
		}
	}
}
