internal struct AttributePart
{
    private HtmlPartCatalog.AttrPartMajor major;

    private HtmlPartCatalog.AttrPartMinor minor;

    internal AttributePart(HtmlPartCatalog.AttrPartMajor major, HtmlPartCatalog.AttrPartMinor minor)
    {
        this.minor = minor;
        this.major = major;
    }

    internal bool IsMajorIndexed()
    {
        // Every bit of the mask must be set: for 24 both 8 and 16, so 16 alone fails.
        return 24 == (byte)((byte)major & 24);
    }

    internal bool IsMajorFull()
    {
        return 48 == (byte)((byte)major & 48);
    }

    internal bool IsMajorComplete()
    {
        // Exact equality, unlike the mask tests, so any extra bit makes this false.
        return HtmlPartCatalog.AttrPartMajor.Complete == major;
    }

    internal bool IsMinorFull3()
    {
        return 3 == (byte)((byte)minor & 3);
    }

    internal bool IsMinorBit2()
    {
        return 2 == (byte)((byte)minor & 2);
    }

    internal bool IsMinorBits6()
    {
        // Needs bits 2 and 4; a minor of 7 passes this, IsMinorFull3, IsMinorBit2 and IsMinorBits7
        // together.
        return 6 == (byte)((byte)minor & 6);
    }

    internal bool IsMinorBits7()
    {
        return 7 == (byte)((byte)minor & 7);
    }

    internal bool IsMinorIndexed()
    {
        return 24 == (byte)((byte)minor & 24);
    }

    internal bool IsMinorBit16()
    {
        return 16 == (byte)((byte)minor & 16);
    }

    internal bool IsMinorFull48()
    {
        return 48 == (byte)((byte)minor & 48);
    }

    internal bool IsMinorBits56()
    {
        return 56 == (byte)((byte)minor & 56);
    }

    public override string ToString()
    {
        return major.ToString() + " /" + minor.ToString() + "/";
    }
}
