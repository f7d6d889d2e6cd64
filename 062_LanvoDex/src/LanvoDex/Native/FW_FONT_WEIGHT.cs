// gdi32 font weights of a LOGFONT (wingdi.h FW_*), the Weight field of 015 LogFont and 062 LogFontData. Held by no folder.
namespace LanvoDex.Native
{
	internal enum FW_FONT_WEIGHT
	{
		FW_DONTCARE = 0,
		FW_THIN = 100,
		FW_EXTRALIGHT = 200,
		FW_ULTRALIGHT = 200,
		FW_LIGHT = 300,
		FW_NORMAL = 400,
		FW_REGULAR = 400,
		FW_MEDIUM = 500,
		FW_SEMIBOLD = 600,
		FW_DEMIBOLD = 600,
		FW_BOLD = 700,
		FW_EXTRABOLD = 800,
		FW_ULTRABOLD = 800,
		FW_HEAVY = 900,
		FW_BLACK = 900
	}
}
