/// <summary>
/// Names the four-character tags of TrueType and OpenType font tables as string constants. Shorter
/// tags are padded with a trailing space, as in "cvt " and "CFF ", and letter case is part of each
/// tag.
/// </summary>
class FontTableTags
{
	public const string GlyfTag = "glyf";
	public const string LocaTag = "loca";
	public const string CvtTag = "cvt ";
	public const string HdmxTag = "hdmx";
	public const string VdmxTag = "VDMX";
	public const string PrepTag = "prep";
	public const string FpgmTag = "fpgm";
	public const string HmtxTag = "hmtx";
	public const string MaxpTag = "maxp";
	public const string HheaTag = "hhea";
	public const string HeadTag = "head";
	public const string Os2Tag = "OS/2";
	public const string NameTag = "name";
	public const string CmapTag = "cmap";
	public const string PostTag = "post";
	public const string CffTag = "CFF ";
	public const string KernTag = "kern";
}
