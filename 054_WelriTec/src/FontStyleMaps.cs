/*
 * Converts between style names and FontStyle values through two hashtables, which the static
 * constructor fills once from four name/style pairs.
 */
using System.Collections;
using System.Drawing;

internal class FontStyleMaps
{
	private static readonly Hashtable nameToStyle;

	private static readonly Hashtable styleToName;

	internal static FontStyle ParseFontStyle(string name)
	{
		return (FontStyle)HashtableHelper.smethod_3(FontStyleMaps.nameToStyle, name, FontStyle.Regular);
	}

	internal static string FontStyleName(FontStyle fontStyle)
	{
		return (string)HashtableHelper.smethod_3(FontStyleMaps.styleToName, fontStyle, "Regular");
	}

	static FontStyleMaps()
	{
		FontStyleMaps.nameToStyle = new Hashtable();
		FontStyleMaps.styleToName = new Hashtable();
		// BoldItalic maps to the combined flags Bold | Italic, so only that exact combination
		// matches it.
		HashtableHelper.smethod_0(new object[]
		{
			"Regular",
			FontStyle.Regular,
			"Bold",
			FontStyle.Bold,
			"Italic",
			FontStyle.Italic,
			"BoldItalic",
			FontStyle.Bold | FontStyle.Italic
		}, FontStyleMaps.nameToStyle, FontStyleMaps.styleToName);
	}
}
