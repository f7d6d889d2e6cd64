/// <summary>
/// Defines font table tags as four-character constants such as "glyf", "loca" and "cmap". Shorter
/// names are padded with a trailing space, as in "cvt " and "CFF ", so every tag is exactly four
/// characters. "OS/2" and "VDMX" differ in case from the others, so tag comparisons must be exact.
/// </summary>
internal class TableTags
{
	public const string GlyphDataTag = "glyf";

	public const string IndexToLocTag = "loca";

	public const string ControlValueTag = "cvt ";

	public const string HorizontalDeviceMetricsTag = "hdmx";

	public const string VerticalDeviceMetricsTag = "VDMX";

	public const string PrepTag = "prep";

	public const string FontProgramTag = "fpgm";

	public const string HorizontalMetricsTag = "hmtx";

	public const string MaximumProfileTag = "maxp";

	public const string HorizontalHeaderTag = "hhea";

	public const string FontHeaderTag = "head";

	public const string OS2Tag = "OS/2";

	public const string NamingTag = "name";

	public const string CharacterMapTag = "cmap";

	public const string PostScriptTag = "post";

	public const string CffTag = "CFF ";

	public const string KerningTag = "kern";

	public TableTags()
	{
	}
}
