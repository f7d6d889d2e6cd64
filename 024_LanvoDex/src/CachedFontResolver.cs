/*
 * Builds the font descriptor for a set of run properties from its effective font's label, size and
 * style through the font factory, once per distinct key, and returns the cached descriptor
 * afterwards.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CachedFontResolver : IConverterFactory
{
	private readonly FontFactory2 fontFactory;

	private readonly Hashtable cache = new Hashtable();

	public CachedFontResolver(FontFactory2 factory)
	{
		fontFactory = factory;
	}

	public FontDescriptor2 GetFont(RunProperties properties)
	{
		// The lookup relies on the properties object's own hash and equality, and a missing key
		// yields null, which triggers creation.
		FontDescriptor2 font = (FontDescriptor2)cache[properties];
		if (font == null)
		{
			LabeledObject effectiveFont = properties.GetEffectiveFont();
			string fontName = effectiveFont.Label();
			double num = properties.GetFontSize().ToDouble();
			FontStyle fontStyle = properties.GetFontStyle();
			font = fontFactory.CreateFont(fontName, (float)num, fontStyle);
			cache[properties] = font;
		}
		return font;
	}
}
