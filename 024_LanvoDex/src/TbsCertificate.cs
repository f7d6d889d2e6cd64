/*
 * Splits an ASN.1 certificate body into a version, a serial number, a third element kept as it is,
 * an optional extra element and optional extensions, and reassembles a constructed sequence from
 * them in that order. The constructor uses the child count and the fourth child's tag to decide
 * which trailing children are extensions. Encode writes the stored parts back and wraps any
 * extensions in their own sequence.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

internal sealed class TbsCertificate
{
    private readonly VersionInfo version;
    private readonly SerialNumberValue serialNumber;
    private readonly Asn1Element algorithm;
    private readonly Asn1Element content;
    private readonly X509ExtensionCollection extensions;

    public VersionInfo Version
    {
        get
        {
            return version;
        }
    }

    public SerialNumberValue SerialNumber
    {
        get
        {
            return serialNumber;
        }
    }

    public X509ExtensionCollection Extensions
    {
        get
        {
            return extensions;
        }
    }

    public TbsCertificate(Asn1Element A_0)
    {
        version = new VersionInfo(A_0.GetChild(0));
        serialNumber = new SerialNumberValue(A_0.GetChild(1));
        algorithm = A_0.GetChild(2);
        // With five or more children, the fourth is kept as the extra element and the fifth
        // becomes one extension built from its encoded bytes; any later children are ignored. With
        // three children, only the first three parts are set.
        if (A_0.GetChildCount() > 4L)
        {
            content = A_0.GetChild(3);
            extensions = new X509ExtensionCollection();
            extensions.Add(new X509Extension(new AsnEncodedData(A_0.GetChild(4).ToBytes()), false));
        }
        else if (A_0.GetChildCount() > 3L)
        {
            // With exactly four children, a nonzero tag number marks the fourth child as an
            // extension. Its identifier and value come from the first and second children of the
            // element two levels inside it. Tag 0 keeps the fourth child as the extra element.
            int num = A_0.GetChild(3).ReadTagNumber();
            if (num != 0)
            {
                extensions = new X509ExtensionCollection();
                extensions.Add(new X509Extension(new AsnEncodedData(A_0.GetChild(3).GetChild(0).GetChild(0).GetChild(0).DecodeObjectIdentifier(), A_0.GetChild(3).GetChild(0).GetChild(0).GetChild(1).ToBytes()), false));
            }
            else
            {
                content = A_0.GetChild(3);
            }
        }
    }

    public Asn1Element Encode()
    {
        Asn1Element result = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        result.AddChild(version.ToAsn1());
        result.AddChild(serialNumber.ToAsn1());
        result.AddChild(algorithm);
        if (content != null)
        {
            result.AddChild(content);
        }
        if (extensions != null)
        {
            Asn1Element extensionSequence = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
            foreach (X509Extension extension in extensions)
            {
                extensionSequence.AddChild(new Asn1Element(extension.RawData));
            }
            if (extensionSequence.GetChildCount() > 0L)
            {
                result.AddChild(extensionSequence);
            }
        }
        return result;
    }

    public bool HasExtensions()
    {
        return !(serialNumber.GetValue() == 0);
    }
}
