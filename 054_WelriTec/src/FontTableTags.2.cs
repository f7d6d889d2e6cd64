/// <summary>
/// Each tag is exactly four characters and compared case-sensitively, so the padding spaces in "cvt
/// " and "CFF " and the capitals in "VDMX" and "OS/2" must stay as written.
/// </summary>
internal class FontTableTags
{
	public const string GlyfTable = "glyf";

	/// <summary>
	/// loca holds each glyph's offset into glyf, so changing glyf means rewriting loca as well.
	/// </summary>
	public const string LocaTable = "loca";

	/// <summary>
	///     Control Value Table (OpenType spec)
	/// </summary>
	public const string CvtTable = "cvt ";

	/// <summary>
	///     Horizontal device metrics(optional, not required for Type42 fonts)
	/// </summary>
	public const string HdmxTable = "hdmx";

	/// <summary>
	///     Vertical Device Metrics table (VDMX)(optional, not required for Type42 fonts)
	/// </summary>
	public const string VdmxTable = "VDMX";

	/// <summary>
	///     CVT Program (OpenType spec)
	/// </summary>
	public const string PrepTable = "prep";

	public const string FpgmTable = "fpgm";

	/// <summary>
	///     Horizontal metrics
	/// </summary>
	public const string HmtxTable = "hmtx";

	/// <summary>
	///     Maximum profile
	/// </summary>
	public const string MaxpTable = "maxp";

	/// <summary>
	///     Horizontal header
	/// </summary>
	public const string HheaTable = "hhea";

	/// <summary>
	///     Font Header
	/// </summary>
	public const string HeadTable = "head";

	/// <summary>
	/// 
	///     OS/2 and Windows Metrics 
	/// </summary>
	public const string Os2Table = "OS/2";

	public const string NameTable = "name";

	/// <summary>
	///     Character To Glyph Index Mapping 
	/// </summary>
	public const string CmapTable = "cmap";

	/// <summary>
	///     PostScript information table
	/// </summary>
	public const string PostTable = "post";

	/// <summary>
	/// The trailing space is part of the tag; trimming it would stop it matching the table name.
	/// </summary>
	public const string CffTable = "CFF ";

	/// <summary>
	///     Kerning(optional, not required for Type42 fonts)
	/// </summary>
	public const string KernTable = "kern";
}
