/*
 * Caches font objects by resolved family name, size and style, and supplies their metrics for
 * measuring text. GetOrCreate first turns the requested name plus style into the family name that
 * the font factory returns, and remembers that mapping. It then finds or builds a CachedFont in
 * the font table while holding a lock on it. The constructor reads metrics from the factory and
 * derives the three heights. NativeFont builds a System.Drawing.Font on first use.
 */
using System.Collections;
using System.Drawing;
using System.Threading;

internal class CachedFont
{
	internal float EmSize;

	private FontStyle style;

	private Font nativeFont;

	private DocumentSource metrics;

	private readonly float height;

	private readonly float majorHeight;

	private readonly float minorHeight;

	private static readonly StringFormat genericFormat;

	/// <summary>
	/// Keyed by the int from ComputeKey. This is a plain Hashtable, so every access goes through
	/// the Monitor lock in GetOrCreate.
	/// </summary>
	private static readonly Hashtable fontCache;

	/// <summary>
	/// Maps the requested name joined with the style's string form (for example "Arial" plus Bold
	/// gives "ArialBold") to the family name the factory resolved.
	/// </summary>
	private static Hashtable nameCache;

	private string name;

	public string Name
	{
		get
		{
			return name;
		}
	}

	public float Size
	{
		get
		{
			return EmSize;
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

	public float Height
	{
		get
		{
			return height;
		}
	}

	public float MajorHeight
	{
		get
		{
			return majorHeight;
		}
	}

	public float MinorHeight
	{
		get
		{
			return minorHeight;
		}
	}

	public DocumentSource Metrics
	{
		get
		{
			return metrics;
		}
	}

	/// <summary>
	/// The font is built once and reused. Underline is dropped from the first attempt. If a
	/// constructor throws, the next is tried in this order: Regular, Bold, then Italic. The last
	/// fallback uses the name from the CellsColor call with the full Style, and an exception thrown
	/// there is not caught.
	/// </summary>
	public Font NativeFont
	{
		get
		{
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new Font(Name, EmSize, Style & (FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout));
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new Font(Name, EmSize, FontStyle.Regular);
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new Font(Name, EmSize, FontStyle.Bold);
				}
				catch
				{
				}
			}
			if (nativeFont == null)
			{
				try
				{
					nativeFont = new Font(Name, EmSize, FontStyle.Italic);
				}
				catch
				{
					nativeFont = new Font(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), EmSize, Style);
				}
			}
			return nativeFont;
		}
	}

	/// <summary>
	/// Sizes the text from registry metrics for the Font's name and style, scaled by its size in
	/// points rather than the em size.
	/// </summary>
	public static SizeF MeasureText(string text, Font font)
	{
		TextMetrics format = FontRegistry.GetFontOrDefault(font.Name, font.Style, false);
		float height = format.ConvertUnits(format.LineHeight, font.SizeInPoints);
		float width = format.ScaleStringWidth(text, font.SizeInPoints);
		return new SizeF(width, height);
	}

	public static SizeF MeasureText(string text, CachedFont font)
	{
		float height = font.Metrics.ToPixels(font.Metrics.GetHeight(), font.EmSize);
		float width = font.Metrics.ToPixels(text, font.EmSize);
		return new SizeF(width, height);
	}

	/// <summary>
	/// Resolving the name first makes aliases of one family share a single cached entry. Each stage
	/// takes its own lock, so the two lookups are not atomic together.
	/// </summary>
	public static CachedFont GetOrCreate(string fontName, float emSize, FontStyle fontStyle)
	{
		bool lockTaken = false;
		Hashtable syncRoot = null;
		try
		{
			Monitor.Enter(syncRoot = nameCache, ref lockTaken);
			string text = (string)nameCache[fontName + fontStyle];
			// A missing or empty mapping sends the request to the factory, and the factory's
			// answer is stored for later calls.
			if (text != null && text.Length > 0)
			{
				fontName = text;
			}
			else
			{
				FontFactory provider = ServiceLocator.GetFontFactory();
				DocumentSource source = provider.GetFontFamily(fontName, fontStyle, fontName);
				nameCache[fontName + fontStyle] = source.Name;
				fontName = source.Name;
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
		// The key is built from the resolved name, not the requested one.
		int key = ComputeKey(fontName, emSize, fontStyle);
		lockTaken = false;
		try
		{
			Monitor.Enter(syncRoot = fontCache, ref lockTaken);
			CachedFont font = (CachedFont)fontCache[key];
			if (font == null)
			{
				font = new CachedFont(fontName, emSize, fontStyle);
				fontCache[key] = font;
			}
			return font;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(syncRoot);
			}
		}
	}

	public static CachedFont Create(string fontName, float emSize, bool bold, bool italic)
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (bold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		return GetOrCreate(fontName, emSize, fontStyle);
	}

	public FontDescriptor ToSnapshot()
	{
		return new FontDescriptor(EmSize, style, Metrics);
	}

	private static int ComputeKey(string fontName, float emSize, FontStyle fontStyle)
	{
		return fontName.GetHashCode() ^ emSize.GetHashCode() ^ (int)fontStyle;
	}

	public static StringFormat GenericFormat
	{
		get
		{
			return genericFormat;
		}
	}

	static CachedFont()
	{
		fontCache = new Hashtable();
		nameCache = Hashtable.Synchronized(new Hashtable());
		genericFormat = StringFormat.GenericTypographic;
		// Without this flag, trailing spaces would not count in measured widths.
		genericFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
	}

	public CachedFont(string fontName, float emSize, FontStyle fontStyle)
	{
		name = "";
		style = fontStyle;
		EmSize = emSize;
		metrics = ServiceLocator.GetFontFactory().GetFontFamily(fontName, fontStyle, fontName);
		name = fontName;
		// A metrics height below float.Epsilon means the family reports no usable height. In that
		// case the line spacing is split by the golden ratio, so a spacing of 20 gives a major
		// height of 12.36 and a minor height of 7.64.
		float num = metrics.ToPixels(metrics.GetHeight(), emSize);
		if (num < float.Epsilon)
		{
			height = metrics.GetLineSpacing(emSize);
			majorHeight = height * 0.618f;
			minorHeight = height * 0.382f;
		}
		else
		{
			// Otherwise the ascent and the internal leading are each converted at the em size.
			height = metrics.GetLineSpacing(emSize);
			majorHeight = metrics.ToPixels(metrics.GetAscent(), emSize);
			minorHeight = metrics.ToPixels(metrics.GetInternalLeading(), emSize);
		}
	}
}
