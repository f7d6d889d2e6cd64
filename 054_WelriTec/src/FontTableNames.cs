/// <summary>Defines constants for the names of some common (OpenType tables).</summary>
internal class FontTableNames
{
	// Fields
	/// <summary>glyf</summary>
	public const string GlyfTable = "glyf";
	/// <summary>loca</summary>
	public const string LocaTable = "loca";
	/// <summary>cvt </summary>
	public const string CvtTable = "cvt ";
	/// <summary>hdmx</summary>
	public const string HdmxTable = "hdmx";
	/// <summary>VDMX</summary>
	public const string VdmxTable = "VDMX";
	/// <summary>prep</summary>
	public const string PrepTable = "prep";
	/// <summary>fpgm</summary>
	public const string FpgmTable = "fpgm";
	/// <summary>hmtx</summary>
	public const string HmtxTable = "hmtx";
	/// <summary>maxp</summary>
	public const string MaxpTable = "maxp";
	/// <summary>hhea</summary>
	public const string HheaTable = "hhea";
	/// <summary>head</summary>
	public const string HeadTable = "head";
	/// <summary>OS/2</summary>
	public const string Os2Table = "OS/2";
	/// <summary>name</summary>
	public const string NameTable = "name";
	/// <summary>cmap</summary>
	public const string CmapTable = "cmap";
	/// <summary>post</summary>
	public const string PostTable = "post";
	/// <summary>CFF </summary>
	public const string CffTable = "CFF ";
	/// <summary>kern</summary>
	public const string KernTable = "kern";
}
