/*
 * Keeps one shared font object for each resolved family, size and style, with metrics read from a
 * font measurer. GetOrCreate first maps the requested family and style to the measurer's own
 * family name through a static name cache. It then finds or builds the instance in a static font
 * cache, under a lock. Create only turns two flags into a style. The constructor reads line
 * height, spacing and leading from the measurer, while NativeFont builds the System.Drawing font
 * lazily and retries with plainer styles when construction throws.
 */
using System.Collections;
using System.Drawing;
using WelriTec;

internal class CachedFont
{
	private static readonly StringFormat defaultFormat;

	/// <summary>
	/// Set once by the constructor and exposed read-only through Size.
	/// </summary>
	internal float FontSize;

	private FontStyle style;

	private System.Drawing.Font nativeFont;

	private readonly float lineHeight;

	private readonly float wideSpacing;

	private readonly float narrowSpacing;

	private readonly float leading;

	private readonly bool isFixedPitch;

	private readonly FontMeasurer measurer;

	private static readonly Hashtable fontCache;

	private string familyName = "";

	private static Hashtable familyNameCache;

	public string FamilyName
	{
		get
		{
			return familyName;
		}
	}

	public float Size
	{
		get
		{
			return FontSize;
		}
	}

	public FontStyle Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public bool IsBold
	{
		get
		{
			return (Style & FontStyle.Bold) != 0;
		}
	}

	public bool IsItalic
	{
		get
		{
			return (Style & FontStyle.Italic) != 0;
		}
	}

	public bool IsStrikeout
	{
		get
		{
			return (Style & FontStyle.Strikeout) != 0;
		}
	}

	public bool IsUnderline
	{
		get
		{
			return (Style & FontStyle.Underline) != 0;
		}
	}

	public bool IsFixedPitch
	{
		get
		{
			return isFixedPitch;
		}
	}

	public float LineHeight
	{
		get
		{
			return lineHeight;
		}
	}

	public float WideSpacing
	{
		get
		{
			return wideSpacing;
		}
	}

	public float NarrowSpacing
	{
		get
		{
			return narrowSpacing;
		}
	}

	public float Leading
	{
		get
		{
			return leading;
		}
	}

	public FontMeasurer Measurer
	{
		get
		{
			return measurer;
		}
	}

	public System.Drawing.Font NativeFont
	{
		get
		{
			// The first attempt masks out Underline and keeps Bold, Italic and Strikeout. It then
			// falls back to Regular, Bold and Italic in turn, and the last catch switches family
			// with the full Style. Once a font is built, later calls reuse it.
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new System.Drawing.Font(FamilyName, FontSize, Style & (FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout));
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new System.Drawing.Font(FamilyName, FontSize, FontStyle.Regular);
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new System.Drawing.Font(FamilyName, FontSize, FontStyle.Bold);
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new System.Drawing.Font(FamilyName, FontSize, FontStyle.Italic);
				}
				catch
				{
					nativeFont = new System.Drawing.Font(BookmarkStart.b("", 15), FontSize, Style);
				}
			}
			return nativeFont;
		}
	}

	public static SizeF MeasureText(string text, CachedFont font)
	{
		// Height comes from the font's line spacing at FontSize, not from the text, so a string
		// with several lines still gets the height of one line.
		float height = font.Measurer.Measure(font.Measurer.LineSpacingUnits(), font.FontSize);
		float width = font.Measurer.Measure(text, font.FontSize);
		return new SizeF(width, height);
	}

	public static CachedFont GetOrCreate(string familyName, float size, FontStyle style)
	{
		lock (familyNameCache)
		{
			// The key joins the family with the style's name, e.g. "Arial" and FontStyle.Bold give
			// "ArialBold".
			string cachedName = (string)familyNameCache[familyName + style];
			if (cachedName != null && cachedName.Length != 0)
			{
				familyName = cachedName;
			}
			else
			{
				// On a miss, the measurer's FamilyName replaces the requested name for both the
				// name cache and the font cache lookup below.
				FontMeasurer fontMeasurer = ((FontMeasureFactory)FontFactory2.Instance()).GetMeasurer(familyName, style, familyName);
				familyNameCache[familyName + style] = fontMeasurer.FamilyName();
				familyName = fontMeasurer.FamilyName();
			}
		}
		// Built from the resolved name, so two requested names that resolve alike share one
		// instance.
		int key = GetCacheKey(familyName, size, style);
		CachedFont font;
		// Lookup and insert happen under one lock, so concurrent callers asking for the same key
		// get the same object.
		lock (fontCache)
		{
			font = (CachedFont)fontCache[key];
			if (font == null)
			{
				font = new CachedFont(familyName, size, style);
				fontCache[key] = font;
			}
		}
		return font;
	}

	public static CachedFont Create(string familyName, float size, bool bold, bool italic)
	{
		// Neither flag gives Regular, and both give Bold | Italic.
		FontStyle fontStyle = FontStyle.Regular;
		if (bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		return GetOrCreate(familyName, size, fontStyle);
	}

	public FontDescriptor ToDescriptor()
	{
		return new FontDescriptor(FontSize, style, Measurer);
	}

	private static int GetCacheKey(string familyName, float size, FontStyle style)
	{
		// XORs the family's string hash, the float's hash and the style bits into one int.
		return familyName.GetHashCode() ^ size.GetHashCode() ^ (int)style;
	}

	public static StringFormat DefaultFormat
	{
		get
		{
			return defaultFormat;
		}
	}

	static CachedFont()
	{
		fontCache = new Hashtable();
		familyNameCache = Hashtable.Synchronized(new Hashtable());
		defaultFormat = StringFormat.GenericTypographic;
		// Adds trailing spaces to measured widths.
		defaultFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}

	public CachedFont(string familyName, float size, FontStyle style)
	{
		this.style = style;
		FontSize = size;
		measurer = ((FontMeasureFactory)Factory).GetMeasurer(familyName, style, familyName);
		this.familyName = familyName;
		isFixedPitch = measurer.IsFixedPitch();
		float lineSpacing = measurer.Measure(measurer.LineSpacingUnits(), size);
		// When line spacing measures zero, ascent and descent are replaced by golden-ratio shares
		// of line height, and leading stays 0. For example, a line height of 14 gives 8.652 and
		// 5.348.
		if (lineSpacing < float.Epsilon)
		{
			lineHeight = measurer.GetLineHeight(size);
			wideSpacing = lineHeight * 0.618f;
			narrowSpacing = lineHeight * 0.382f;
			return;
		}
		lineHeight = measurer.GetLineHeight(size);
		// WideSpacing holds the ascent and NarrowSpacing the descent, both scaled to size.
		wideSpacing = measurer.Measure(measurer.AscentUnits(), size);
		narrowSpacing = measurer.Measure(measurer.DescentUnits(), size);
		leading = measurer.Measure(measurer.LeadingUnits(), size);
	}

	private FontFactory2 Factory
	{
		get
		{
			return FontFactory2.Instance();
		}
	}
}
