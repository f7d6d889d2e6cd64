/*
 * Loads certificates and private keys from password-protected data. Each constructor first walks
 * the parsed ASN.1 elements through GetByPath, and if that walk throws anything, it loads the same
 * input through X509Certificate2 instead. Parse checks a version byte and a content-type OID, then
 * hands every bag, read directly or after CryptFilter decryption, to LoadSafeBag. Results collect
 * in two lists exposed by PrivateKeys2 and Certificates2.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LanvoDex.Actions;

internal class CertificateLoader : Asn1Element
{
    /// <summary>
    /// Holds block.acba() results from parsed bags or the fallback certificate's PrivateKey, so the
    /// element types depend on which load path ran.
    /// </summary>
    private ArrayList privateKeys = new ArrayList();

    private X509CertificateCollection certificates = new X509CertificateCollection();

    private const string Path0 = "/0";

    private const string Path1 = "/1";

    private const string Path1Child0 = "/1/0";

    private const string Path2 = "/2";

    private string password;

    private int version;

    /// <summary>
    /// Encodes the password as big-endian UTF-16 plus one zero character for key and CryptFilter
    /// decryption; a null or empty password gives an empty array.
    /// </summary>
    public byte[] GetUnicodeBytes()
    {
        if (password == null || password.Length == 0)
        {
            return new byte[0];
        }
        byte terminator = 0;
        // No extra zero is added if the password already ends in one. Example: "ab" ends in 'b',
        // so the buffer is (2+1)<<1 = 6 bytes; GetBytes fills 4 and the last 2 stay zero.
        if (password[password.Length - 1] != 0)
        {
            terminator = 1;
        }
        byte[] buffer = new byte[(password.Length + terminator) << 1];
        Encoding.BigEndianUnicode.GetBytes(password, 0, password.Length, buffer, 0);
        return buffer;
    }

    /// <summary>
    /// Any exception from Parse, not only a format error, sends the input to the X509Certificate2
    /// fallback.
    /// </summary>
    public CertificateLoader(byte[] data, string password)
        : base(data)
    {
        try
        {
            Parse(password);
        }
        catch
        {
            LoadPkcs12(data, password);
        }
    }

    public CertificateLoader(Stream stream, string password)
        : base(stream)
    {
        // Rewinds so the fallback, which reads from the current position, sees the whole stream;
        // unseekable streams are not moved.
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
            LoadPkcs12(stream, password);
        }
    }

    public CertificateLoader(string fileName, string password)
        : base(fileName)
    {
        try
        {
            Parse(password);
        }
        catch
        {
            LoadPkcs12(fileName, password);
        }
    }

    public ArrayList PrivateKeys2()
    {
        return privateKeys;
    }

    public X509CertificateCollection Certificates2()
    {
        return certificates;
    }

    public int Version2()
    {
        return version;
    }

    private void LoadSafeBag(Asn1Element bag)
    {
        // Child 0 holds the bag's type OID and child 1 its value; the OID picks a handler, one
        // type is skipped, and unknown types throw.
        Asn1Element content = bag.GetChild(1);
        string text = bag.GetChild(0).DecodeObjectIdentifier();
        if (text == null)
        {
            throw new ArgumentException(PdfNamedAction.b(1, 828));
        }
        if (text == PdfNamedAction.b("", 5))
        {
            return;
        }
        if (text == PdfNamedAction.b(1, 829))
        {
            // After decryption with the password bytes, the first byte must be 48 (0x30, the DER
            // SEQUENCE tag); 2, the INTEGER tag, gets its own exception.
            CipherKey key = new CipherKey(content.EncodeContent());
            CipherBlock block = new CipherBlock(key.ozx(GetUnicodeBytes()));
            byte b = block.acaz()[0];
            if (b == 2)
            {
                throw new Exception(PdfNamedAction.b(1, 830));
            }
            if (b != 48)
            {
                throw new CryptographicException(PdfNamedAction.b(1, 832));
            }
            privateKeys.Add(block.acba());
            return;
        }
        if (text == PdfNamedAction.b(1, 832))
        {
            // The value's first child must carry the bag's OID again; its inner content becomes
            // the certificate.
            ObjectNode node = new ObjectNode(bag.GetChild(1).GetChild(0));
            if (node.tlj() != PdfNamedAction.b(1, 832))
            {
                throw new NotSupportedException(PdfNamedAction.b(1, 824));
            }
            X509Certificate item = new X509Certificate(node.tll().GetChild(0).EncodeContent());
            certificates.Add(item);
            return;
        }
        throw new ArgumentException(PdfNamedAction.b(1, 828));
    }

    private void LoadPkcs12(byte[] data, string password)
    {
        // A CryptographicException with default key storage gets one retry with MachineKeySet; a
        // second failure propagates.
        X509Certificate2 X509Certificate;
        try
        {
            X509Certificate = new X509Certificate2(data, password);
        }
        catch (CryptographicException)
        {
            X509Certificate = new X509Certificate2(data, password, X509KeyStorageFlags.MachineKeySet);
        }
        certificates.Add(X509Certificate);
        if (X509Certificate.HasPrivateKey)
        {
            privateKeys.Add(X509Certificate.PrivateKey);
        }
    }

    private void LoadPkcs12(Stream stream, string password)
    {
        int num = (int)stream.Length;
        byte[] array = new byte[num];
        stream.Read(array, 0, num);
        LoadPkcs12(array, password);
    }

    private void LoadPkcs12(string fileName, string password)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            LoadPkcs12(stream, password);
        }
    }

    private void Parse(string password)
    {
        // Stored first because GetUnicodeBytes reads this field during decryption.
        this.password = password;
        version = GetByPath(PdfNamedAction.b(1, 828)).EncodeContent()[0];
        if (GetByPath(PdfNamedAction.b("", 17)).DecodeObjectIdentifier() != PdfNamedAction.b(1, 824))
        {
            throw new Exception(PdfNamedAction.b(1, 833));
        }
        ObjectNode authSafe = new ObjectNode(GetByPath(PdfNamedAction.b(1, 831)));
        // The inner bytes are re-parsed as a new ASN.1 tree whose children are the content
        // entries; an empty tree is an error.
        Asn1Element contents = new Asn1Element(authSafe.tll().GetChild(0).EncodeContent());
        if (contents.GetChildCount() == 0L)
        {
            throw new Exception(PdfNamedAction.b(1, 834));
        }
        for (int i = 0; i < contents.GetChildCount(); i++)
        {
            ObjectNode info = new ObjectNode(contents.GetChild(i));
            string text = info.tlj();
            if (text == null)
            {
                throw new ArgumentException(PdfNamedAction.b(1, 828));
            }
            if (text == PdfNamedAction.b(1, 830))
            {
                Asn1Element bags = new Asn1Element(info.tll().GetChild(0).EncodeContent());
                for (int j = 0; j < bags.GetChildCount(); j++)
                {
                    LoadSafeBag(bags.GetChild(j));
                }
            }
            else if (text == PdfNamedAction.b(1, 831))
            {
                // privirel() supplies the OID, child 0 content and child 1 integer that, with the
                // password bytes and handler.tko(), build the CryptFilter whose iyj() output is
                // the bag list.
                SecurityHandler handler = new SecurityHandler(info.tll().GetChild(0));
                CryptFilter filter = new CryptFilter(GetUnicodeBytes(), handler.privirel().tlj(), handler.privirel().tll().GetChild(0).EncodeContent(), handler.privirel().tll().GetChild(1).DecodeInteger(), handler.tko());
                Asn1Element bags = new Asn1Element(filter.iyj());
                for (int j = 0; j < bags.GetChildCount(); j++)
                {
                    LoadSafeBag(bags.GetChild(j));
                }
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.b(1, 828));
            }
        }
    }
}
