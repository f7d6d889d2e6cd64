/*
 * Holds an ASN.1 element split into parts and can rebuild it. The constructor reads positions 0, 1
 * and 2 through klr into an AlgorithmIdentifier, an Asn1Container and a raw content element. Then,
 * depending on klt() and on kmb() of position 3, it keeps position 3 as an optional element or
 * turns a later item into a one-entry X509ExtensionCollection. ToAsn1 writes the held parts back
 * into a new constructed SEQUENCE in that same order, so the two methods must stay in step when
 * positions change.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

internal sealed class CertificateSequence
{
    private readonly AlgorithmIdentifier _algorithm;
    private readonly Asn1Container _version;
    private readonly Asn1Element _contentElement;
    private readonly Asn1Element _optionalElement;
    private readonly X509ExtensionCollection _extensions;

    public AlgorithmIdentifier Algorithm
    {
        get { return _algorithm; }
    }

    public Asn1Container Version
    {
        get { return _version; }
    }

    public X509ExtensionCollection Extensions
    {
        get { return _extensions; }
    }

    public CertificateSequence(Asn1Element element)
    {
        _algorithm = new AlgorithmIdentifier(element.klr(0));
        _version = new Asn1Container(element.klr(1));
        _contentElement = element.klr(2);

        // Above 4, position 3 is the optional element and position 4 supplies a single
        // non-critical extension; the return skips the check below.
        if (element.klt() > 4L)
        {
            _optionalElement = element.klr(3);
            _extensions = new X509ExtensionCollection();
            _extensions.Add(new X509Extension(new AsnEncodedData(element.klr(4).klp()), false));
            return;
        }

        // Here klt() is exactly 4, so position 3 is either the extension holder, when its kmb() is
        // nonzero, or the optional element.
        if (element.klt() > 3L)
        {
            int kind = element.klr(3).kmb();
            if (kind != 0)
            {
                _extensions = new X509ExtensionCollection();
                _extensions.Add(new X509Extension(new AsnEncodedData(element.klr(3).klr(0).klr(0).klr(0).kly(), element.klr(3).klr(0).klr(0).klr(1).klp()), false));
            }
            else
            {
                _optionalElement = element.klr(3);
            }
        }
    }

    public Asn1Element ToAsn1()
    {
        // Parts are appended as algorithm, version content, content, optional element, then
        // extensions, mirroring the positions the constructor reads them from.
        Asn1Element result = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        result.kls(_algorithm.aict());
        result.kls(_version.Content);
        result.kls(_contentElement);

        if (_optionalElement != null)
            result.kls(_optionalElement);

        if (_extensions != null)
        {
            Asn1Element extensionSequence = new Asn1Element(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
            foreach (X509Extension extension in _extensions)
            {
                extensionSequence.kls(new Asn1Element(extension.RawData));
            }

            // The extension wrapper is left out when klt() reports 0 for it.
            if (extensionSequence.klt() > 0L)
                result.kls(extensionSequence);
        }

        return result;
    }

    public bool HasVersion()
    {
        return Version.Tag != 0;
    }
}
