/// <summary>
/// Pairs a content type with ASN.1 content by reusing the base class's pairing.
/// </summary>
internal class ContentInfo : AlgorithmIdentifier
{
    public ContentInfo(string contentType, Asn1Element content)
        : base(contentType, content)
    {
    }

    public ContentInfo(Asn1Element element)
        : base(element)
    {
    }
}
