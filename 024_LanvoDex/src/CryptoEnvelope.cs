/// <summary>
/// Holds an algorithm identifier and three ASN.1 elements, built either from the four parts
/// directly or from an element whose jub(0) to jub(3) supply them. ToAsn1 writes them back, in that
/// same order, into a constructed SEQUENCE.
/// </summary>
internal sealed class CryptoEnvelope
{
    private readonly AlgorithmIdentifier algorithm;
    private readonly Asn1Element publicKey;
    private readonly Asn1Element signer;
    private readonly Asn1Element digest;
    [System.Runtime.CompilerServices.SpecialName]
    public AlgorithmIdentifier GetVersion()
    {
        return algorithm;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Asn1Element GetPublicKey()
    {
        return publicKey;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Asn1Element GetSigner()
    {
        return signer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Asn1Element GetDigest()
    {
        return digest;
    }

    /// <summary>
    /// Stores the four parts as given, without checking them.
    /// </summary>
    public CryptoEnvelope(AlgorithmIdentifier algorithm, Asn1Element publicKey, Asn1Element signer, Asn1Element digest)
    {
        this.algorithm = algorithm;
        this.publicKey = publicKey;
        this.signer = signer;
        this.digest = digest;
    }

    public CryptoEnvelope(Asn1Element element)
    {
        // Any element for which juc() is not 4 is rejected with a PdfException before any field is
        // set.
        if (element.juc() != 4L)
        {
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        // Positions 0 to 3 map to algorithm, publicKey, signer and digest, and ToAsn1 appends them
        // in this same order.
        algorithm = new AlgorithmIdentifier(element.jub(0));
        publicKey = new Asn1Element(element.jub(1));
        signer = new Asn1Element(element.jub(2));
        digest = new Asn1Element(element.jub(3));
    }

    public Asn1Element ToAsn1()
    {
        // The tag combines the SEQUENCE and CONSTRUCTED flags with a bitwise OR.
        var sequence = new Asn1Element(LanvoDex.Security.ASN1Tag.SEQUENCE|LanvoDex.Security.ASN1Tag.CONSTRUCTED);
        sequence.jtx(algorithm);
        sequence.jtx(publicKey);
        sequence.jtx(signer);
        sequence.jtx(digest);
        return sequence;
    }
}
