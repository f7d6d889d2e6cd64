internal class ImageHeader
{
    private const int TrueTypeSignature = 65536;

    private const int OpenTypeSignature = 1330926671;

    public ushort flags;

    public int signature;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsValid()
    {
        if (this.signature != 65536 && this.signature != 1330926671)
        {
            return false;
        }
        return this.flags > 0;
    }

#if WELRITEC_IMAGEHEADER_READ_UNUSED // named by nothing built; BigEndianReader is LanvoDex-internal and WelriTec holds no copy
    public static ImageHeader Read(BigEndianReader reader)
    {
        ImageHeader header = new ImageHeader();
        header.signature = reader.gnj();
        header.flags = reader.gnm();
        reader.gnm();
        reader.gnm();
        reader.gnm();
        return header;
    }
#endif
}
