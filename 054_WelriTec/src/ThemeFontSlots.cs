/// <summary>
/// Converts between byte slots 0 to 7 and FontSetting values: major fonts take 0 to 3 and minor
/// fonts 4 to 7, each group in the order Ascii, Bidi, EastAsia, HAnsi. TryGetThemeFont maps a slot
/// to its FontSetting and a camel-case name such as "minorBidi". For any slot above 7 it returns
/// false and leaves the outputs as MajorAscii and an empty name. GetThemeFontSlot does the reverse
/// and returns 99 for any FontSetting outside the eight listed. For those eight, the methods undo
/// each other; for example, MinorBidi gives 5, and slot 5 gives MinorBidi back.
/// </summary>
internal class ThemeFontSlots
{
	internal const byte MajorAsciiSlot = 0;

	internal const byte MajorBidiSlot = 1;

	internal const byte MajorEastAsiaSlot = 2;

	internal const byte MajorHAnsiSlot = 3;

	internal const byte MinorAsciiSlot = 4;

	internal const byte MinorBidiSlot = 5;

	internal const byte MinorEastAsiaSlot = 6;

	internal const byte MinorHAnsiSlot = 7;

	internal static bool TryGetThemeFont(byte slot, out FontSetting fontSetting, out string fontName)
	{
		fontSetting = FontSetting.MajorAscii;
		fontName = string.Empty;
		switch (slot)
		{
		default:
			return false;
		case 0:
			fontSetting = FontSetting.MajorAscii;
			fontName = "majorAscii";
			break;
		case 1:
			fontSetting = FontSetting.MajorBidi;
			fontName = "majorBidi";
			break;
		case 2:
			fontSetting = FontSetting.MajorEastAsia;
			fontName = "majorEastAsia";
			break;
		case 3:
			fontSetting = FontSetting.MajorHAnsi;
			fontName = "majorHAnsi";
			break;
		case 4:
			fontSetting = FontSetting.MinorAscii;
			fontName = "minorAscii";
			break;
		case 5:
			fontSetting = FontSetting.MinorBidi;
			fontName = "minorBidi";
			break;
		case 6:
			fontSetting = FontSetting.MinorEastAsia;
			fontName = "minorEastAsia";
			break;
		case 7:
			fontSetting = FontSetting.MinorHAnsi;
			fontName = "minorHAnsi";
			break;
		}
		return true;
	}

	internal static byte GetThemeFontSlot(FontSetting fontSetting)
	{
		switch (fontSetting)
		{
		case FontSetting.MinorAscii:
			return 4;
		case FontSetting.MinorBidi:
			return 5;
		case FontSetting.MinorEastAsia:
			return 6;
		case FontSetting.MinorHAnsi:
			return 7;
		case FontSetting.MajorAscii:
			return 0;
		case FontSetting.MajorBidi:
			return 1;
		case FontSetting.MajorEastAsia:
			return 2;
		case FontSetting.MajorHAnsi:
			return 3;
		}
		return 99;
	}
}
