/*
 * Names fourteen four-character TrueType and OpenType table tags as string constants.
 */
using System.Diagnostics.CodeAnalysis;

struct TableTags
{
	public const string CmapTableTag = "cmap";
	public const string GlyfTableTag = "glyf";
	public const string HeadTableTag = "head";
	public const string HheaTableTag = "hhea";
	public const string HmtxTableTag = "hmtx";
	public const string LocaTableTag = "loca";
	public const string MaxpTableTag = "maxp";
	public const string NameTableTag = "name";
	public const string PostTableTag = "post";
	public const string Os2TableTag = "OS/2";
	/// <summary>
	/// Tags are exactly four characters long, so the shorter names carry a trailing space that must
	/// be kept for matches to succeed.
	/// </summary>
	public const string CffTableTag = "CFF ";
	public const string CvtTableTag = "cvt ";
	public const string FpgmTableTag = "fpgm";
	public const string PrepTableTag = "prep";
}
