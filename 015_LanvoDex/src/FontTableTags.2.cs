/// <summary>
/// Holds the four-character tags of TrueType and OpenType font tables, such as the glyph, location,
/// metrics and naming tables. Every tag is exactly four characters, so the shorter names cvt and
/// CFF keep a trailing space.
/// </summary>
internal class FontTableTags
{
    public const string GlyphTableTag = "glyf";

    public const string LocaTableTag = "loca";

    public const string CvtTableTag = "cvt ";

    public const string HdmxTableTag = "hdmx";

    public const string VdmxTableTag = "VDMX";

    public const string PrepTableTag = "prep";

    public const string FpgmTableTag = "fpgm";

    public const string HmtxTableTag = "hmtx";

    public const string MaxpTableTag = "maxp";

    public const string HheaTableTag = "hhea";

    public const string HeadTableTag = "head";

    public const string Os2TableTag = "OS/2";

    public const string NameTableTag = "name";

    public const string CmapTableTag = "cmap";

    public const string PostTableTag = "post";

    public const string CffTableTag = "CFF ";

    public const string KernTableTag = "kern";
}
