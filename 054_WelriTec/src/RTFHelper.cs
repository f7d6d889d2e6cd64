// RTFHelper: the named attribute names and values DocumentReader (the docx attribute reader) compares what it reads from
// WordprocessingML against, each the literal of ECMA-376 Part 1: ST_OnOff values, CT_Sym, CT_Border, CT_Shd and
// CT_TblWidth attribute names, ST_UniversalMeasure unit suffixes. Members whose name leaves the text unclear are not here.
internal static class RTFHelper
{
	// ST_OnOff
	internal const string True = "true";
	internal const string False = "false";
	internal const string On = "on";
	internal const string Off = "off";
	internal const string One = "1";
	internal const string Zero = "0";

	// CT_Sym attributes (sym)
	internal const string F = "font";
	internal const string Char = "char";

	// CT_Border attributes (border elements)
	internal const string Brdrs = "val";
	internal const string BrdrSp = "space";
	internal const string BrdrColor = "color";
	internal const string BrdrShadow = "shadow";
	internal const string BrdrThemeColor = "themeColor";
	internal const string BrdrThemeShade = "themeShade";
	internal const string BrdrTint = "themeTint";

	// CT_Shd attributes (shd)
	internal const string ShdVal = "val";
	internal const string ShdColor = "color";
	internal const string ShdFill = "fill";
	internal const string ShdThemeFill = "themeFill";
	internal const string ShdThemeFillShade = "themeFillShade";
	internal const string ShdThemeColor = "themeColor";
	internal const string ShdThemeFillTint = "themeFillTint";
	internal const string ShdThemeShade = "themeShade";
	internal const string ShdThemeTint = "themeTint";

	// CT_TblWidth attributes (tblW and the other width elements)
	internal const string TblW = "w";
	internal const string TblWDef = "type";
	internal const string W = "w";
	internal const string Type = "type";

	// ST_UniversalMeasure unit suffixes
	internal const string UnitIn = "in";
	internal const string UnitPt = "pt";
	internal const string UnitCm = "cm";
	internal const string UnitMm = "mm";
	internal const string UnitPc = "pc";
	internal const string UnitPi = "pi";
	internal const string Pt = "pt";

	// Named values whose twin statements hold a hidden-string call, each that call as it stands (no text of its own). Twin:
	// DocFieldReader, the rendering of DocumentReader over the same ContentReaderBase (same constructors, same member order).
	// The attribute ReadValue reads (DocFieldReader.ReadValueText:61, the value ReadInt/ReadLong/ReadFlag parse).
	internal static readonly string Gr = WelriTec.BookmarkStart.b("", 16);
	// IsOnValue's first "on" value, last "off" value and its error message (DocFieldReader.ParseBoolean:778-785: every value
	// and the message are the same call).
	internal static readonly string D = WelriTec.BookmarkStart.b("", 11);
	internal static readonly string None = WelriTec.BookmarkStart.b("", 11);
	internal static readonly string InvalidBooleanError = WelriTec.BookmarkStart.b("", 11);
}
