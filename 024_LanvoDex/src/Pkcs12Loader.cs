/*
 * Loads private keys and certificates from password-protected ASN.1 data given as bytes, a stream
 * or a file path. Each constructor hands the input to the Asn1Element base and then calls Parse,
 * which walks the content entries. It passes every bag, plain or decrypted with the password
 * bytes, to ProcessSafeBag, which fills PrivateKeys or Certificates. If Parse throws anything, the
 * constructor reloads the same input through X509Certificate2. Entries added before the failure
 * are kept, because neither collection is cleared first.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LanvoDex.Actions;

internal class Pkcs12Loader : Asn1Element
{
    private const string ChildPath0 = "/0";

    private const string ChildPath1 = "/1";

    private const string ChildPath1Content0 = "/1/0";

    private const string ChildPath2 = "/2";

    /// <summary>
    /// Set by Parse before any bag is read, since GetPasswordBytes and every decryption depend on
    /// it.
    /// </summary>
    private string password;

    private int version;

    private ArrayList privateKeys = new ArrayList();

    private X509CertificateCollection certificates = new X509CertificateCollection();

    public byte[] GetPasswordBytes()
    {
        if (password == null || password.Length == 0)
        {
            return new byte[0];
        }
        // A trailing two-byte zero is added only when the text lacks its own final '\0'. For
        // example, "ab" gives (2+1)<<1 = 6 bytes: 00 61 00 62 00 00. "ab\0" also gives 6, with the
        // last char encoding the zeros.
        byte terminator = (byte)(password[password.Length - 1] == '\0' ? 0 : 1);
        byte[] result = new byte[(password.Length + terminator) << 1];
        Encoding.BigEndianUnicode.GetBytes(password, 0, password.Length, result, 0);
        return result;
    }

    public ArrayList PrivateKeys
    {
        get { return privateKeys; }
    }

    public X509CertificateCollection Certificates
    {
        get { return certificates; }
    }

    public int Version
    {
        get { return version; }
    }

    private void ProcessSafeBag(Asn1Element bag)
    {
        // The bag's second child holds its content, and the string from its first child selects
        // the branch below.
        Asn1Element content = bag.klr(1);
        string bagType = bag.klr(0).kly();
        if (bagType == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 17));
        }
        if (bagType == PdfNamedAction.b("", 17))
        {
            return;
        }
        if (bagType == PdfNamedAction.b("", 17))
        {
            PackageEntry entry = new PackageEntry(content.klm());
            PrivateKeyBlob keyBlob = new PrivateKeyBlob(entry.Repack(GetPasswordBytes()));
            // Only a first payload byte of 48 is turned into an RSA key. A 2 raises a plain
            // Exception, and any other value raises a CryptographicException.
            byte tag = keyBlob.Payload[0];
            if (tag == 2)
            {
                throw new Exception(PdfNamedAction.b("", 17));
            }
            if (tag != 48)
            {
                throw new CryptographicException(PdfNamedAction.b("", 17));
            }
            privateKeys.Add(keyBlob.ToRsa());
            return;
        }
        if (bagType == PdfNamedAction.b("", 17))
        {
            // The nested node must report one expected type, or NotSupportedException is thrown.
            // Then the bytes of its first inner child become the certificate.
            SafeBagNode certBag = new SafeBagNode(bag.klr(1).klr(0));
            if (certBag.afnj() != PdfNamedAction.b("", 17))
            {
                throw new NotSupportedException(PdfNamedAction.b("", 17));
            }
            X509Certificate certificate = new X509Certificate(certBag.afnl().klr(0).klm());
            certificates.Add(certificate);
            return;
        }
        throw new ArgumentException(PdfNamedAction.b("", 17));
    }

    private void LoadWithCertificate(byte[] data, string password)
    {
        X509Certificate2 certificate;
        try
        {
            // Loads with default key storage first. Only a CryptographicException triggers the
            // retry with MachineKeySet, and a second failure propagates.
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

    private void LoadWithCertificate(Stream stream, string password)
    {
        // Reads stream.Length bytes from the current position in a single Read call, so the caller
        // must position the stream at the start.
        int length = (int)stream.Length;
        byte[] data = new byte[length];
        stream.Read(data, 0, length);
        LoadWithCertificate(data, password);
    }

    private void LoadWithCertificate(string path, string password)
    {
        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            LoadWithCertificate(fileStream, password);
        }
    }

    private void Parse(string password)
    {
        this.password = password;
        // Only the first content byte is kept as the version.
        version = kls(PdfNamedAction.b("", 19)).klm()[0];
        if (kls(PdfNamedAction.b("", 19)).kly() != PdfNamedAction.b("", 19))
        {
            throw new Exception(PdfNamedAction.b("", 19));
        }
        SafeBagNode authSafe = new SafeBagNode(kls(PdfNamedAction.b("", 19)));
        Asn1Element contents = new Asn1Element(authSafe.afnl().klr(0).klm());
        // An empty content list is rejected, so a container with no entries falls through to the
        // constructor's fallback.
        if (contents.klt() == 0)
        {
            throw new Exception(PdfNamedAction.b("", 19));
        }
        for (int i = 0; i < contents.klt(); i++)
        {
            SafeBagNode contentInfo = new SafeBagNode(contents.klr(i));
            string contentType = contentInfo.afnj();
            if (contentType == null)
            {
                throw new ArgumentException(PdfNamedAction.b("", 19));
            }
            if (contentType == PdfNamedAction.b("", 19))
            {
                Asn1Element bags = new Asn1Element(contentInfo.afnl().klr(0).klm());
                for (int j = 0; j < bags.klt(); j++)
                {
                    ProcessSafeBag(bags.klr(j));
                }
            }
            else if (contentType == PdfNamedAction.b("", 19))
            {
                AuthenticatedSafe encrypted = new AuthenticatedSafe(contentInfo.afnl().klr(0));
                // Decrypts with the password bytes, using values read from the first field's
                // parameters and afmo(). The result is then parsed as a list of bags.
                PackedPayload payload = new PackedPayload(GetPasswordBytes(), encrypted.afmn().afnj(), encrypted.afmn().afnl().klr(0).klm(), encrypted.afmn().afnl().klr(1).klz(), encrypted.afmo());
                Asn1Element bags = new Asn1Element(payload.puf());
                for (int j = 0; j < bags.klt(); j++)
                {
                    ProcessSafeBag(bags.klr(j));
                }
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.b("", 19));
            }
        }
    }

    public Pkcs12Loader(byte[] data, string password)
        : base(data)
    {
        // The catch takes every exception, including ones thrown mid-way by ProcessSafeBag. Any
        // failure therefore switches to the X509Certificate2 path.
        try
        {
            Parse(password);
        }
        catch
        {
            LoadWithCertificate(data, password);
        }
    }

    public Pkcs12Loader(Stream stream, string password)
        : base(stream)
    {
        // The stream is rewound so that a fallback sees the whole input. A stream that cannot seek
        // is read from wherever it stands.
        if (stream.CanSeek)
        {
            stream.Seek(0L, SeekOrigin.Begin);
        }
        try
        {
            Parse(password);
        }
        catch
        {
            LoadWithCertificate(stream, password);
        }
    }

    public Pkcs12Loader(string path, string password)
        : base(path)
    {
        try
        {
            Parse(password);
        }
        catch
        {
            // The fallback reopens the file by path read-only and closes it when loading ends.
            LoadWithCertificate(path, password);
        }
    }
}
