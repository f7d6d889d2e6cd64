using LanvoDex.Security;

internal sealed class Asn1Container
{
    private readonly int mVersion;
    private readonly Asn1Element mObj;
    public int Tag
    {
        get
        {
            return mVersion;
        }
    }
    public Asn1Element Content
    {
        get
        {
            return mObj;
        }
    }
#if LANVODEX_024_UNNAMED_DECLS // Asn1Container(Asn1Element): its one caller 024 CertificateSequence is not built; the element reader Asn1Reader is held nowhere
    /// <summary>
    /// Tag 1 wraps the element in a reader, while tags 0 and 2 become a one-byte Null element. Any
    /// other tag leaves Content null.
    /// </summary>
    public Asn1Container(Asn1Element obj)
    {
        byte tag = obj.GetTagByte();
        switch (tag)
        {
            case 1:
                mObj=new Asn1Reader(obj);
                break;
            case 0:
            case 2:
                mObj=new Asn1Element(ASN1Tag.Null,new byte[1]);
                break;
        }
    }
#endif
}
