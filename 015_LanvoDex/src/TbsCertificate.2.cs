/*
 * Wraps a parsed ASN.1 sequence whose first two children become an AlgorithmIdentifier2 and a
 * Descriptor. The third child, and in some cases a fourth, are kept as raw elements. Extensions
 * found in the sequence are loaded into an X509ExtensionCollection, and Encode rebuilds a sequence
 * from these parts in the same child order.
 */
using LanvoDex.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal sealed class TbsCertificate
{
    private readonly AlgorithmIdentifier2 algorithm;

    private readonly Descriptor header;

    private readonly Asn1Element innerData;

    private readonly Asn1Element extraData;

    private readonly X509ExtensionCollection extensions;

    public AlgorithmIdentifier2 Algorithm
    {
        get
        {
            return algorithm;
        }
    }

    public Descriptor Header
    {
        get
        {
            return header;
        }
    }

    public X509ExtensionCollection Extensions
    {
        get
        {
            return extensions;
        }
    }

    /// <summary>
    /// With five or more children, child 3 is kept raw and the whole encoding of child 4 becomes
    /// one non-critical extension. Any further children are ignored.
    /// </summary>
    public TbsCertificate(Asn1Element A_0)
    {
        algorithm = new AlgorithmIdentifier2(A_0.GetChild(0));
        header = new Descriptor(A_0.GetChild(1));
        innerData = A_0.GetChild(2);
        if (A_0.GetChildCount() > 4)
        {
            extraData = A_0.GetChild(3);
            extensions = new X509ExtensionCollection();
            extensions.Add(new X509Extension(new AsnEncodedData(A_0.GetChild(4).GetEncoded()), false));
            return;
        }

        // With exactly four children, child 3 is kept as raw data when its tag number is 0.
        // Otherwise it is read as nested extensions and only the first is taken, with its object
        // identifier at path 0/0/0 and its value at 0/0/1 under child 3.
        if (A_0.GetChildCount() > 3)
        {
            int num = A_0.GetChild(3).GetTagNumber();
            if (num == 0)
            {
                extraData = A_0.GetChild(3);
                return;
            }

            extensions = new X509ExtensionCollection();
            extensions.Add(new X509Extension(new AsnEncodedData(A_0.GetChild(3).GetChild(0).GetChild(0).GetChild(0).DecodeObjectIdentifier(), A_0.GetChild(3).GetChild(0).GetChild(0).GetChild(1).GetEncoded()), false));
        }
    }

    public Asn1Element Encode()
    {
        Asn1Element element = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        element.AddChild(algorithm.Encode());
        element.AddChild(header.Encode());
        element.AddChild(innerData);
        if (extraData != null)
        {
            element.AddChild(extraData);
        }

        if (extensions == null)
        {
            return element;
        }

        // Each extension's RawData is wrapped in its own element, and all of them go into one
        // sequence. That sequence is appended only when it holds at least one extension.
        Asn1Element sequence = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        X509ExtensionEnumerator enumerator = extensions.GetEnumerator();
        while (enumerator.MoveNext())
        {
            X509Extension current = enumerator.Current;
            sequence.AddChild(new Asn1Element(current.RawData));
        }

        if (sequence.GetChildCount() > 0)
        {
            element.AddChild(sequence);
        }

        return element;
    }

    /// <summary>
    /// True when the Descriptor's GetValue result is nonzero.
    /// </summary>
    public bool HasHeaderValue()
    {
        return Header.GetValue() != 0;
    }
}
