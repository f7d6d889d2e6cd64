/*
 * Reads a password-protected PKCS#12-style container of certificates and RSA private keys. Each
 * constructor hands the raw input to the Asn1Node base and then calls Parse, which walks the tree
 * and sends every safe bag to ParseSafeBag. ParseSafeBag fills the shared privateKeys and
 * certificates lists. If parsing throws, the constructor falls back to X509Certificate2 through
 * Load, which fills the same two lists.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal class PfxCertificateLoader : Asn1Node
{
    // Fields
    private const string PathFirst = "/0";
    private const string PathSecond = "/1";
    private const string PathSecondFirst = "/1/0";
    private const string PathThird = "/2";
    private ArrayList privateKeys = new ArrayList();
    private X509CertificateCollection certificates = new X509CertificateCollection();
    private string password;
    private int version;

    // Methods
    public PfxCertificateLoader(byte[] A_0, string A_1) : base(A_0)
    {
        // Any exception from the hand-written parser is swallowed, and the same bytes and password
        // go to the framework loader instead.
        try
        {
            this.Parse(A_1);
        }
        catch
        {
            this.Load(A_0, A_1);
        }
    }

    public PfxCertificateLoader(Stream A_0, string A_1) : base(A_0)
    {
        // The base constructor has already consumed the stream, so rewinding lets the fallback
        // Load read it again from the start.
        if (A_0.CanSeek)
        {
            A_0.Seek(0L, SeekOrigin.Begin);
        }
        try
        {
            this.Parse(A_1);
        }
        catch
        {
            this.Load(A_0, A_1);
        }
    }

    public PfxCertificateLoader(string A_0, string A_1) : base(A_0)
    {
        try
        {
            this.Parse(A_1);
        }
        catch
        {
            this.LoadFile(A_0, A_1);
        }
    }

    /// <summary>
    /// A bag has its type OID in child 0 and its value in child 1. One recognized type is ignored,
    /// and unknown types throw.
    /// </summary>
    private void ParseSafeBag(Asn1Node A_0)
    {
        EncodedKey key;
        ContentInfo certificateBag;
        Asn1Node bagValue = A_0.GetChild(1);
        string bagType = A_0.GetChild(0).GetOid();
        if (bagType == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 9));
        }
        if (bagType == PdfNamedAction.b("", 9))
        {
            return;
        }
        if (bagType == PdfNamedAction.b("", 9))
        {
            // The key bag is decrypted with the password bytes. The first byte of the payload then
            // picks the outcome: 2 is rejected, 0x30 (a SEQUENCE tag) is kept as an RSA key, and
            // anything else throws.
            Pkcs12Cipher cipher = new Pkcs12Cipher(bagValue.GetValue());
            key = new EncodedKey(cipher.Decrypt(this.PasswordBytes));
            byte tag = key.Payload[0];
            if (tag == 2)
            {
                throw new Exception(PdfNamedAction.b("", 9));
            }
            if (tag == 0x30)
            {
                this.privateKeys.Add(key.Rsa);
                return;
            }
            throw new CryptographicException(PdfNamedAction.b("", 9));
        }
        if (bagType == PdfNamedAction.b("", 9))
        {
            // A certificate bag wraps a ContentInfo whose content type must match, and its first
            // child's raw value holds the certificate bytes.
            certificateBag = new ContentInfo(A_0.GetChild(1).GetChild(0));
            if (certificateBag.ContentType() != PdfNamedAction.b("", 9))
            {
                throw new NotSupportedException(PdfNamedAction.b("", 9));
            }
            X509Certificate certificate = new X509Certificate(certificateBag.Content().GetChild(0).GetValue());
            this.certificates.Add(certificate);
            return;
        }
        throw new ArgumentException(PdfNamedAction.b("", 9));
    }

    private void Load(byte[] A_0, string A_1)
    {
        X509Certificate2 certificate;
        try
        {
            // The default key storage is tried first, and only a CryptographicException leads to a
            // retry with MachineKeySet.
            certificate = new X509Certificate2(A_0, A_1);
        }
        catch (CryptographicException)
        {
            certificate = new X509Certificate2(A_0, A_1, X509KeyStorageFlags.MachineKeySet);
        }
        this.certificates.Add(certificate);
        // A private key is added only when the framework reports one, so PrivateKeys can end up
        // with fewer entries than Certificates.
        if (certificate.HasPrivateKey)
        {
            this.privateKeys.Add(certificate.PrivateKey);
        }
    }

    private void Load(Stream A_0, string A_1)
    {
        // The stream must report Length, and the cast to int limits this path to inputs under 2
        // GB.
        int length = (int) A_0.Length;
        byte[] buffer = new byte[length];
        A_0.Read(buffer, 0, length);
        this.Load(buffer, A_1);
    }

    private void LoadFile(string A_0, string A_1)
    {
        using (FileStream stream = new FileStream(A_0, FileMode.Open, FileAccess.Read))
        {
            this.Load(stream, A_1);
        }
    }

    public int Version => 
        this.version;

    private void Parse(string A_0)
    {
        // The password is stored first because PasswordBytes reads it while encrypted contents and
        // key bags are decrypted.
        this.password = A_0;
        // The version is taken from the first byte of the node's value.
        this.version = this.GetNode(PdfNamedAction.b("", 0)).GetValue()[0];
        if (this.GetNode(PdfNamedAction.b("", 0)).GetOid() != PdfNamedAction.b("", 0))
        {
            throw new Exception(PdfNamedAction.b("", 0));
        }
        ContentInfo authenticatedSafe = new ContentInfo(this.GetNode(PdfNamedAction.b("", 0)));
        // The authenticated-safe content holds encoded octets, which are parsed again as a new
        // tree whose children are ContentInfo entries. An empty list is rejected.
        Asn1Node contents = new Asn1Node(authenticatedSafe.Content().GetChild(0).GetValue());
        if (contents.GetChildCount() == 0L)
        {
            throw new Exception(PdfNamedAction.b("", 0));
        }
        for (int i = 0; i < contents.GetChildCount(); i++)
        {
            ContentInfo content = new ContentInfo(contents.GetChild(i));
            string contentType = content.ContentType();
            if (contentType == null)
            {
                throw new ArgumentException(PdfNamedAction.b("", 0));
            }
            if (contentType == PdfNamedAction.b("", 0))
            {
                Asn1Node bags = new Asn1Node(content.Content().GetChild(0).GetValue());
                for (int j = 0; j < bags.GetChildCount(); j++)
                {
                    this.ParseSafeBag(bags.GetChild(j));
                }
            }
            else if (contentType == PdfNamedAction.b("", 0))
            {
                EncryptedContentInfo encrypted = new EncryptedContentInfo(content.Content().GetChild(0));
                // The decryptor gets the password bytes, the algorithm OID, the raw value of the
                // first algorithm parameter, the integer of the second, and the encrypted data.
                // The decrypted bytes are parsed as a list of bags.
                PbeParameters parameters = new PbeParameters(this.PasswordBytes, encrypted.AlgorithmIdentifier().Oid(), encrypted.AlgorithmIdentifier().Parameters().GetChild(0).GetValue(), encrypted.AlgorithmIdentifier().Parameters().GetChild(1).GetInteger(), encrypted.EncryptedData());
                Asn1Node bags = new Asn1Node(parameters.Decrypt());
                for (int j = 0; j < bags.GetChildCount(); j++)
                {
                    this.ParseSafeBag(bags.GetChild(j));
                }
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.b("", 0));
            }
        }
    }

    /// <summary>
    /// Encodes the password as big-endian UTF-16 with a two-byte zero terminator, unless its last
    /// char is already zero. For example, "ab" gives a length of (2+1)&lt;&lt;1 = 6 bytes: 00 61 00
    /// 62 00 00. Null or empty gives an empty array.
    /// </summary>
    public byte[] PasswordBytes
    {
        get
        {
            byte terminator = 0;
            if ((this.password == null) || (this.password.Length == 0))
            {
                return new byte[0];
            }
            if (this.password[this.password.Length - 1] != 0)
            {
                terminator = 1;
            }
            byte[] bytes = new byte[(this.password.Length + terminator) << 1];
            Encoding.BigEndianUnicode.GetBytes(this.password, 0, this.password.Length, bytes, 0);
            return bytes;
        }
    }

    public ArrayList PrivateKeys => 
        this.privateKeys;

    public X509CertificateCollection Certificates => 
        this.certificates;
}
