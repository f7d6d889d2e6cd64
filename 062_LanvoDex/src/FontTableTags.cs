/// <summary>
/// Holds, as string constants, the four-character tags that name tables in a TrueType or OpenType
/// font directory; tags shorter than four letters, such as cvt and CFF, keep a trailing space to
/// make up four characters.
/// </summary>
internal class FontTableTags
{
    public const string GlyfTable = "glyf";
    public const string LocaTable = "loca";
    public const string CvtTable = "cvt ";
    public const string HdmxTable = "hdmx";
    public const string VdmxTable = "VDMX";
    public const string PrepTable = "prep";
    public const string FpgmTable = "fpgm";
    public const string HmtxTable = "hmtx";
    public const string MaxpTable = "maxp";
    public const string HheaTable = "hhea";
    public const string HeadTable = "head";
    public const string Os2Table = "OS/2";
    public const string NameTable = "name";
    public const string CmapTable = "cmap";
    public const string PostTable = "post";
    public const string CffTable = "CFF ";
    public const string KernTable = "kern";
}
