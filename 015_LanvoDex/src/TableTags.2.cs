/// <summary>
/// Lists the four-character table tags of TrueType and OpenType fonts as string constants. Tags
/// shorter than four letters are padded with a trailing space, as in "CFF " and "cvt ", and OS/2
/// keeps its slash.
/// </summary>
internal struct TableTags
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
