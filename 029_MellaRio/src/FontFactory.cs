// Written from its callers (FontCache, CachedFont, EmfPageConverter, RichTextLayout, TextLayout2, TextRunRenderer, TableRenderer,
// ColorConverter2, ImageRenderer, CellRecordWriter4, ChartPainter2): the text item of the page drawing model and its font side
// (font metrics of a family, a font at a size, the factory that makes them and the locator that hands out the factory).
using System;
using System.Collections;
using System.Drawing;

// The metrics of a font family in one style, in design units of its em square, scaled to a size with ToPixels
// (the result is in the unit of the size). Read from the GDI+ family; a family the system lacks falls back to sans serif.
internal class DocumentSource
{
	private static readonly Graphics measuring = Graphics.FromImage(new Bitmap(1, 1));

	private readonly FontFamily family;
	private readonly FontStyle style;

	public DocumentSource(string name, FontStyle style)
	{
		try
		{
			family = new FontFamily(name);
		}
		catch (ArgumentException)
		{
			family = FontFamily.GenericSansSerif;
		}
		this.style = family.IsStyleAvailable(style) ? style : FindStyle(family, style);
	}

	private static FontStyle FindStyle(FontFamily family, FontStyle style)
	{
		FontStyle[] styles = new FontStyle[] { style & ~(FontStyle.Underline | FontStyle.Strikeout), FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic };
		foreach (FontStyle candidate in styles)
		{
			if (family.IsStyleAvailable(candidate))
			{
				return candidate;
			}
		}
		return style;
	}

	// The family name the system resolved.
	public string Name
	{
		get
		{
			return family.Name;
		}
	}

	public FontFamily Family
	{
		get
		{
			return family;
		}
	}

	public FontStyle Style
	{
		get
		{
			return style;
		}
	}

	public int GetEmHeight()
	{
		return family.GetEmHeight(style);
	}

	public int GetAscent()
	{
		return family.GetCellAscent(style);
	}

	public int GetDescent()
	{
		return family.GetCellDescent(style);
	}

	// ascent and descent together
	public int GetHeight()
	{
		return GetAscent() + GetDescent();
	}

	// the part of the height above the em square
	public int GetInternalLeading()
	{
		return GetHeight() - GetEmHeight();
	}

	public float GetLineSpacing(float size)
	{
		return ToPixels(family.GetLineSpacing(style), size);
	}

	// Design units at a size.
	public float ToPixels(float units, float size)
	{
		return units * size / GetEmHeight();
	}

	// The advance width of a text at a size.
	public float ToPixels(string text, float size)
	{
		if (string.IsNullOrEmpty(text) || size <= 0f)
		{
			return 0f;
		}
		using (Font font = new Font(family, size, style, GraphicsUnit.World))
		{
			lock (measuring)
			{
				return measuring.MeasureString(text, font, PointF.Empty, FontCache.StringFormat).Width;
			}
		}
	}
}

// A font at a size: its size, style and family metrics (FontCache.ToDescriptor, FontFactory.CreateFont).
internal class FontDescriptor
{
	private readonly float size;
	private readonly FontStyle style;
	private readonly DocumentSource metrics;

	public FontDescriptor(float size, FontStyle style, DocumentSource metrics)
	{
		this.size = size;
		this.style = style;
		this.metrics = metrics;
	}

	public float GetSize()
	{
		return size;
	}

	public FontStyle GetStyle()
	{
		return style;
	}

	public DocumentSource GetMetrics()
	{
		return metrics;
	}

	public float GetAscent()
	{
		return metrics.ToPixels(metrics.GetAscent(), size);
	}

	public float GetHeight()
	{
		return metrics.ToPixels(metrics.GetHeight(), size);
	}

	public float MeasureWidth(string text)
	{
		return metrics.ToPixels(text, size);
	}

	// A GDI+ font of this size in world units (the units of the page it is drawn on), in the face the family has.
	public Font CreateNativeFont()
	{
		return new Font(metrics.Family, size, metrics.Style | (style & (FontStyle.Underline | FontStyle.Strikeout)), GraphicsUnit.World);
	}
}

// Makes the family metrics of a font name and style (kept per name and style) and fonts at a size.
internal class FontFactory
{
	private readonly Hashtable families = Hashtable.Synchronized(new Hashtable());

	// The file name names the font file a family is read from; the system families are found by name.
	public DocumentSource GetFontFamily(string name, FontStyle style, string fileName)
	{
		string key = name + style;
		DocumentSource family = (DocumentSource)families[key];
		if (family == null)
		{
			family = new DocumentSource(name, style);
			families[key] = family;
		}
		return family;
	}

	public FontDescriptor CreateFont(string name, float size, FontStyle style)
	{
		return new FontDescriptor(size, style, GetFontFamily(name, style, name));
	}
}

// Hands out the shared font factory.
internal static class ServiceLocator
{
	private static readonly FontFactory fontFactory = new FontFactory();

	public static FontFactory GetFontFactory()
	{
		return fontFactory;
	}
}

// A text item of a page: a text in a font and colour, its location the left end of its baseline (in the group's coordinates,
// under its own transform when it has one). Superscript and subscript items are drawn raised or lowered; the spacing is
// set by the layouts as the canvas reads it (ChartCanvas.UsesRatioSpacing: a horizontal scale, else added space per character).
internal class TextElement2 : ChartPageData
{
	private FontDescriptor font;
	private Color color;
	private PointF location;
	private string text;
	private bool superscript;
	private bool subscript;
	private float spacing;
	private TransformMatrix transform;
	// the underline kind of the text's font (0 none)
	internal int Underline;

	public TextElement2()
	{
		color = Color.Black;
		text = string.Empty;
	}

	public TextElement2(FontDescriptor font, Color color, PointF location, string text)
		: this(font, color, location, text, false, false)
	{
	}

	public TextElement2(FontDescriptor font, Color color, PointF location, string text, bool superscript, bool subscript)
	{
		this.font = font;
		this.color = color;
		this.location = location;
		this.text = text;
		this.superscript = superscript;
		this.subscript = subscript;
	}

	public void Set(FontDescriptor value)
	{
		font = value;
	}

	public void Set(Color value)
	{
		color = value;
	}

	public void Set(PointF value)
	{
		location = value;
	}

	public void Set(string value)
	{
		text = value;
	}

	public void Set(TransformMatrix value)
	{
		transform = value;
	}

	public FontDescriptor GetFont()
	{
		return font;
	}

	public Color GetColor()
	{
		return color;
	}

	public PointF GetLocation()
	{
		return location;
	}

	public string GetText()
	{
		return text;
	}

	public TransformMatrix GetTransform()
	{
		return transform;
	}

	public bool IsSuperscript()
	{
		return superscript;
	}

	public bool IsSubscript()
	{
		return subscript;
	}

	public float GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(float value)
	{
		spacing = value;
	}

	// Width of the text and height of its font.
	public SizeF MeasureSize()
	{
		if (font == null || text == null)
		{
			return SizeF.Empty;
		}
		return new SizeF(font.MeasureWidth(text), font.GetHeight());
	}

	// The box of the text: from the top of its font above the baseline, as wide as the text.
	public RectangleF GetBounds()
	{
		SizeF size = MeasureSize();
		float ascent = font != null ? font.GetAscent() : 0f;
		return new RectangleF(location.X, location.Y - ascent, size.Width, size.Height);
	}

	public override ChartPageData Clone()
	{
		TextElement2 copy = (TextElement2)base.Clone();
		if (transform != null)
		{
			copy.transform = transform.Clone();
		}
		return copy;
	}
}

// The font face metrics of the cell text layouts (TextLayout2, TextLayout3, FontCache.MeasureString): ascent and line height
// (ascent and descent) at a point size, in points.
internal partial class TextMeasurer
{
	public float GetAscent(float pointSize)
	{
		return ToUnits(Ascent, pointSize);
	}

	public float GetLineHeight(float pointSize)
	{
		return ToUnits(LineHeight, pointSize);
	}
}
