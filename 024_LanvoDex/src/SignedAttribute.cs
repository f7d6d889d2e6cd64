/*
 * Reads a sequence of ASN.1 children into a version, an identifier, a raw element, an optional
 * element and an optional extension collection. Encode writes them back as a constructed SEQUENCE
 * in the same order.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

internal sealed class SignedAttribute {
    private readonly VersionNumber version;
    private readonly AlgorithmIdentifier2 serialNumber;
    private readonly Asn1Element element;
    private readonly Asn1Element optionalElement;
    private readonly X509ExtensionCollection extensions;

    public VersionNumber Version {
        get { return version; }
    }

    public AlgorithmIdentifier2 SerialNumber {
        get { return serialNumber; }
    }

    public X509ExtensionCollection Extensions {
        get { return extensions; }
    }

    public SignedAttribute(Asn1Element asn) {
        version = new VersionNumber(asn.GetChild(0));
        serialNumber = new AlgorithmIdentifier2(asn.GetChild(1));
        element = asn.GetChild(2);
        // With five or more children, child 3 is kept as the optional element and child 4's
        // encoding becomes the single extension.
        if (asn.GetChildCount() > 4L) {
            optionalElement = asn.GetChild(3);
            extensions = new X509ExtensionCollection();
            extensions.Add(new X509Extension(new AsnEncodedData(asn.GetChild(4).GetEncoded()), false));
            return;
        }
        if (asn.GetChildCount() > 3L) {
            int tag = asn.GetChild(3).ReadTagNumber();
            // With exactly four children, a nonzero tag marks child 3 as an extensions wrapper
            // whose first nested entry supplies the object identifier and the encoded value; tag 0
            // keeps it as the optional element.
            if (tag != 0) {
                extensions = new X509ExtensionCollection();
                extensions.Add(new X509Extension(new AsnEncodedData(asn.GetChild(3).GetChild(0).GetChild(0).GetChild(0).DecodeObjectIdentifier(), asn.GetChild(3).GetChild(0).GetChild(0).GetChild(1).GetEncoded()), false));
            } else {
                optionalElement = asn.GetChild(3);
            }
        }
    }

    public Asn1Element Encode() {
        Asn1Element result = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        result.AddChild(version.Encode());
        result.AddChild(serialNumber.Encode());
        result.AddChild(element);
        if (optionalElement != null)
            result.AddChild(optionalElement);
        if (extensions != null) {
            Asn1Element sequence = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
            foreach (X509Extension extension in extensions)
                sequence.AddChild(new Asn1Element(extension.RawData));
            // An empty collection adds no SEQUENCE at all.
            if (sequence.GetChildCount() > 0L)
                result.AddChild(sequence);
        }
        return result;
    }

    /// <summary>
    /// The result depends only on SerialNumber.Count, for example false when it is 0.
    /// </summary>
    public bool HasExtensions() {
        return SerialNumber.Count != 0;
    }
}
