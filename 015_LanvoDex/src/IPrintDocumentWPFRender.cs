#if LANVODEX_015_ASN1_EMBEDDEDFONT_COPY
// Out: no user. Every compiled EmbeddedFont caller (015 GdiToZalviTraer resource cache) means the font stream entry of 015 EmbeddedFont.cs.
internal class EmbeddedFont : Asn1Object
{
    private string _type;
    private string _mediaType;
    private byte[] _data;
    private byte[] _imageAlpha;

    public byte[] GetFontData()
    {
        return _data;
    }

    public byte[] GetFontSignature()
    {
        return _imageAlpha;
    }
}
#endif

internal class NamedObject : Asn1Object
{

    int _id;
    string _fontName;

    Asn1Container _fontDictionary;
    byte[] _fontContent;

    public int GetIndex()
    {
        return _id;
    }

    public string GetName()
    {
        return _fontName;
    }

    public Asn1Container GetOwner()
    {
        return _fontDictionary;
    }

    public byte[] GetContent()
    {
        return _fontContent;
    }
}
