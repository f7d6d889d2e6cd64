// The font-cache entry (one family's faces by style, the tag and font data registered with it) under the name 024's font cache
// (FontCache.2.cs, PdfFontCache) calls it by; 024's own copy of this class is FontCache2.cs (not compiled: the name is 015's
// font-group cache), member for member: Name, Count, IsEmbedded/SetEmbedded = IsLoaded, SetTag, Add, SetData, Add(font, style)
// = AddForStyle, GetFont. One overloaded name there: (style, exactOnly) GetFont, (bool) the loaded flag, (tag) SetTag,
// (data) SetData, (face) Add.
using System.Drawing;

internal partial class FontResource
{
	internal FontMetrics __n4e07408562bedb8b60ce05c1(FontStyle style, bool exactOnly)
	{
		return GetFont(style, exactOnly);
	}

	internal void __n4e07408562bedb8b60ce05c1(bool value)
	{
		IsLoaded = value;
	}

	internal void __n4e07408562bedb8b60ce05c1(object value)
	{
		SetTag(value);
	}

	internal void __n4e07408562bedb8b60ce05c1(byte[] value)
	{
		SetData(value);
	}

	internal void __n4e07408562bedb8b60ce05c1(FontMetrics font)
	{
		Add(font);
	}
}
