/*
 * Builds FontMetrics from family, size and style; shorter overloads default the variant to null
 * and the lookup style to the requested style, and subclasses supply the FontInfo lookup.
 */
using System.Drawing;

internal abstract class FontFactory
{
	public FontMetrics CreateFont(string familyName, float size, FontStyle style)
	{
		return CreateFont(familyName, size, style, null);
	}

	public FontMetrics CreateFont(string familyName, float size, FontStyle style, string variant)
	{
		return CreateFont(familyName, size, style, variant, style);
	}

	/// <summary>
	/// The metrics keep the requested style, while the font info is looked up with lookupStyle,
	/// which may differ.
	/// </summary>
	public FontMetrics CreateFont(string familyName, float size, FontStyle style, string variant, FontStyle lookupStyle)
	{
		return new FontMetrics(size, style, GetFontInfo(familyName, lookupStyle, variant));
	}

	public abstract FontInfo GetFontInfo(string familyName, FontStyle style, string variant);
}
