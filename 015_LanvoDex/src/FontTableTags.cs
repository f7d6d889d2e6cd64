/// <summary>
/// Four-character font table tags as used by the TrueType/OpenType format; CFF and cvt keep a
/// trailing space so each tag is exactly four characters long.
/// </summary>
internal struct FontTableTags
{
    public const string CmapTag = "cmap";
    public const string GlyfTag = "glyf";
    public const string HeadTag = "head";
    public const string HheaTag = "hhea";
    public const string HmtxTag = "hmtx";
    public const string LocaTag = "loca";
    public const string MaxpTag = "maxp";
    public const string NameTag = "name";
    public const string PostTag = "post";
    public const string Os2Tag = "OS/2";
    public const string CffTag = "CFF ";
    public const string CvtTag = "cvt ";
    public const string FpgmTag = "fpgm";
    public const string PrepTag = "prep";
}
