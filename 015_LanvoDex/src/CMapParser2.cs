/*
 * Maps a PDF font dictionary on a page to system fonts for drawing text. The constructor takes the
 * dictionary and page resources and tries to build a font viewer. LoadDescriptor reads the
 * first-code, widths and descriptor entries that GetGlyphWidth and the name-resolving overload
 * rely on. The lookup methods keep one font entry per requested size in a lazily created cache.
 * They also fill a static family table on first use and fall back to a descriptor-flag based name
 * when the cleaned font name is not a known family value.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal partial class CMapParser2
{
	public const string FontFile = "FontFile";

	public const string FontFile2 = "FontFile2";

	public const string FontFile3 = "FontFile3";

	public const string Flags = "Flags";

	private const string PlaceholderText = "\0";

	/// <summary>
	/// Code-to-name and alias tables; nothing shown here fills or reads them.
	/// </summary>
	private Dictionary<double, string> CodeToName;

	private Dictionary<string, string> NameAliases;

	private PdfDictionary fontDictionary;

	private string baseFontName;

	private KeyValuePair<string, string> lastResult;

	private bool isViewerLoaded;

	internal ExtraInfo extraInfo;

	internal EncodingTable encodingTable;

	/// <summary>
	/// Shared by every instance and loaded once by LoadFontFamilies, the first time a lookup finds
	/// it null.
	/// </summary>
	internal static Dictionary<string, string> FontFamilies;

	/// <summary>
	/// One entry per requested size, created on first lookup; float keys must match exactly, so 12f
	/// and 12.0001f get separate entries.
	/// </summary>
	private Dictionary<float, FontEntry2> fontCache;

	private LanvoDex.General.Render.Graphics.WPFFontStyle fontStyle;

	private LanvoDex.PdfPageBase page;

	private PageResources resources;

	internal PDFFontViewer fontViewer;

	internal FontEncodingMap SourceFont;

	internal CidCache TargetFont;

	internal List<char> charCodes;

	private FontState encoding;

	internal PDFFontDescriptor descriptor;

	internal float[] Widths;

	private bool isFallback;

	private float defaultWidth;

	private readonly TextBuffer lineBuffer = new TextBuffer();

	private string baseName = string.Empty;

	private string fontPath = string.Empty;

	private PrivateFontCollection privateFonts = new PrivateFontCollection();

	/// <summary>
	/// Both stay -1 until LoadDescriptor finds the first-char and last-char entries.
	/// </summary>
	private int firstCode = -1;

	private int codeLimit = -1;

	public CMapParser2()
	{
	}

	public CMapParser2(LanvoDex.PdfPageBase pageBase, IToggle fontObject)
	{
		page = pageBase;
		resources = pageBase.GetResources();
		fontDictionary = fontObject as PdfDictionary;
		// A failure while building the viewer is swallowed, so the parser can still be built;
		// isViewerLoaded records whether it worked.
		try
		{
			fontViewer = PDFFontViewer.aidl(fontDictionary, resources);
		}
		catch (Exception)
		{
		}
		isViewerLoaded = fontViewer != null;
	}

	internal LanvoDex.PdfPageBase Page
	{
		get
		{
			return page;
		}
	}

	internal bool IsType0
	{
		get
		{
			return fontViewer is Type0Font;
		}
	}

	/// <summary>
	/// Returns true only when the looked-up value is a PdfName whose text ends with the given
	/// marker; a missing dictionary, a missing entry, a non-name value or null text all give false.
	/// </summary>
	internal bool IsEmbeddedFont()
	{
		if (fontDictionary == null)
		{
			return false;
		}
		IToggle fontObject = PDFFontViewer.aidm(fontDictionary, PdfNamedAction.b("", 17));
		if (fontObject == null)
		{
			return false;
		}
		if (!(fontObject is PdfName))
		{
			return false;
		}
		string text = (fontObject as PdfName).skz();
		if (text == null)
		{
			return false;
		}
		return text.EndsWith(PdfNamedAction.b("", 17));
	}

	public System.Drawing.FontStyle ToFontStyle(LanvoDex.General.Render.Graphics.WPFFontStyle style)
	{
		// Any value other than the five listed cases maps to Regular.
		switch (style)
		{
		case LanvoDex.General.Render.Graphics.WPFFontStyle.Regular:
			return System.Drawing.FontStyle.Regular;
		case LanvoDex.General.Render.Graphics.WPFFontStyle.Bold:
			return System.Drawing.FontStyle.Bold;
		case LanvoDex.General.Render.Graphics.WPFFontStyle.Italic:
			return System.Drawing.FontStyle.Italic;
		case LanvoDex.General.Render.Graphics.WPFFontStyle.Underline:
			return System.Drawing.FontStyle.Underline;
		case LanvoDex.General.Render.Graphics.WPFFontStyle.Strikeout:
			return System.Drawing.FontStyle.Strikeout;
		default:
			return System.Drawing.FontStyle.Regular;
		}
	}

	public System.Drawing.Font CreateFont(FontEntry2 entry)
	{
		System.Drawing.FontStyle style = ToFontStyle(entry.tjp());
		return new System.Drawing.Font(entry.tjj().Name, (float)entry.tjl(), style);
	}

	/// <summary>
	/// Fills the cache on a miss, so later calls with the same size return the same entry instance.
	/// </summary>
	public FontEntry2 GetCachedFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, FontEntry2>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		string name = ResolveFontName();
		fontCache.Add(size, new FontEntry2(name, size, FontStyle));
		return fontCache[size];
	}

	/// <summary>
	/// Unlike GetCachedFont, this builds a new entry on every call and never touches the cache.
	/// </summary>
	public FontEntry2 CreateEntry(double size)
	{
		string name = ResolveFontName();
		return new FontEntry2(name, size, FontStyle);
	}

	internal PdfDictionary FontDictionary
	{
		get
		{
			return fontDictionary;
		}
	}

	/// <summary>
	/// Reads a name entry and takes the part after the first '-' or ','. The first pair of tests on
	/// that part that matches decides the result, so at most one of Italic or Bold is added.
	/// </summary>
	private LanvoDex.General.Render.Graphics.WPFFontStyle ReadFontStyle()
	{
		LanvoDex.General.Render.Graphics.WPFFontStyle style = LanvoDex.General.Render.Graphics.WPFFontStyle.Regular;
		if (!fontDictionary.fgz(PdfNamedAction.b("", 15)))
		{
			return style;
		}
		PdfName name = fontDictionary.fgo(PdfNamedAction.b("", 15)) as PdfName;
		if (!name.skz().Contains(PdfNamedAction.b("", 15)) && !name.skz().Contains(PdfNamedAction.b("", 15)))
		{
			return style;
		}
		string styleName = string.Empty;
		if (name.skz().Contains(PdfNamedAction.b("", 15)))
		{
			styleName = name.skz().Split('-')[1];
		}
		else if (name.skz().Contains(PdfNamedAction.b("", 15)))
		{
			styleName = name.skz().Split(',')[1];
		}
		if (styleName == null)
		{
			return style;
		}
		if (styleName.Contains(PdfNamedAction.b("", 15)) || styleName.Contains(PdfNamedAction.b("", 15)))
		{
			style |= LanvoDex.General.Render.Graphics.WPFFontStyle.Italic;
			return style;
		}
		if (styleName.Contains(PdfNamedAction.b("", 15)) || styleName.Contains(PdfNamedAction.b("", 15)))
		{
			style |= LanvoDex.General.Render.Graphics.WPFFontStyle.Bold;
			return style;
		}
		return style;
	}

	public LanvoDex.General.Render.Graphics.WPFFontStyle FontStyle
	{
		get
		{
			// Regular doubles as "not yet read", so a font whose style really is Regular is parsed
			// again on every access.
			if (fontStyle == LanvoDex.General.Render.Graphics.WPFFontStyle.Regular)
			{
				fontStyle = ReadFontStyle();
			}
			return fontStyle;
		}
	}

	public FontEntry2 GetFontEntry(float size, bool fallback)
	{
		// The flag is set after the lookup, so it only records the caller's choice and does not
		// affect which entry comes back.
		FontEntry2 entry = GetCachedFont(size);
		IsFallback = fallback;
		return entry;
	}

	public bool IsFallback
	{
		get
		{
			return isFallback;
		}
		set
		{
			isFallback = value;
		}
	}

	/// <summary>
	/// Only the low byte of the code is used, offset by firstCode. With firstCode 32, 'A' (65)
	/// gives index 33. Codes outside the widths array fall back to the descriptor's missing width,
	/// or -1 if no descriptor is loaded yet.
	/// </summary>
	public float GetGlyphWidth(char code)
	{
		int index = (code & 0xFF) - firstCode;
		if (index >= 0 && Widths != null && index < Widths.Length)
		{
			return Widths[index];
		}
		if (descriptor == null)
		{
			return -1f;
		}
		return descriptor.MissingWidth;
	}

	/// <summary>
	/// The fontName argument does not affect the result. The name depends only on descriptor flags,
	/// with bit value 1 tested before 2, so flags 3 takes the first branch. LoadDescriptor runs on
	/// every call, replacing the descriptor and widths.
	/// </summary>
	public string ResolveFontName(string fontName)
	{
		string result = null;
		LoadDescriptor();
		int flags = descriptor.Flags;
		if ((flags & 1) != 0)
		{
			result = PdfNamedAction.b("", 13);
		}
		else if ((flags & 2) != 0)
		{
			result = PdfNamedAction.b("", 13);
		}
		else
		{
			result = PdfNamedAction.b("", 13);
		}
		return result;
	}

	public void LoadDescriptor()
	{
		PdfDictionary dictionary = fontDictionary;
		IToggle baseFont = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		IToggle fontDescriptor = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		IToggle firstChar = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		IToggle lastChar = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		IToggle widths = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		// The widths value may be stored indirectly; it is resolved once so the array cast below
		// can succeed.
		if (widths is PdfReference)
		{
			widths = (widths as PdfReference).yki();
		}
		PdfArray widthArray = widths as PdfArray;
		string name = string.Empty;
		// Resets the fallback flag on every load, whatever the caller last set through IsFallback.
		isFallback = true;
		if (firstChar != null)
		{
			firstCode = (firstChar as PdfNumber).sko();
		}
		if (lastChar != null)
		{
			codeLimit = (lastChar as PdfNumber).sko();
		}
		if (widthArray != null)
		{
			Widths = new float[widthArray.aavs()];
			for (int i = 0; i < widthArray.aavs(); i++)
			{
				// PDF widths are in thousandths of a text-space unit, so a stored 500 becomes 0.5.
				Widths[i] = (widthArray.aavr(i) as PdfNumber).skp() / 1000f;
			}
		}
		if (baseFont == null)
		{
			baseFont = PDFFontViewer.aidm(dictionary, PdfNamedAction.b("", 1));
		}
		if (baseFont != null)
		{
			name = (baseFont as PdfName).skz();
		}
		// Without a descriptor object, one is built from the base font name alone; the name stays
		// empty if no name entry was found.
		if (fontDescriptor == null)
		{
			descriptor = new PDFFontDescriptor(name);
			return;
		}
		descriptor = new PDFFontDescriptor(fontDescriptor);
	}

	/// <summary>
	/// On a cache miss, the resolved name is cut at the first two occurrences of the marker and any
	/// leftover markers are removed. The cleaned name is kept if it appears among the family
	/// table's values; otherwise the flag-based name from ResolveFontName(string) is used.
	/// </summary>
	public FontEntry2 FindOrAddFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, FontEntry2>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		if (FontFamilies == null)
		{
			LoadFontFamilies();
		}
		string name = ResolveFontName();
		int index = name.IndexOf(PdfNamedAction.b("", 19));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		index = name.IndexOf(PdfNamedAction.b("", 19));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		name = name.Replace(PdfNamedAction.b("", 19), "");
		if (FontFamilies.ContainsValue(name))
		{
			fontCache.Add(size, new FontEntry2(name, size, FontStyle));
		}
		else
		{
			fontCache.Add(size, new FontEntry2(ResolveFontName(name), size, FontStyle));
		}
		return fontCache[size];
	}

	public FontEntry2 ResolveFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, FontEntry2>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		// When kzt() returns true, the entry for this size is read straight from the cache, so
		// that path expects the entry to exist by then.
		if (kzt())
		{
			return fontCache[size];
		}
		if (FontFamilies == null)
		{
			LoadFontFamilies();
		}
		string name = ResolveFontName();
		int index = name.IndexOf(PdfNamedAction.b("", 3));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		index = name.IndexOf(PdfNamedAction.b("", 3));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		name = name.Replace(PdfNamedAction.b("", 3), "");
		if (FontFamilies.ContainsValue(name))
		{
			fontCache.Add(size, new FontEntry2(name, size, FontStyle));
		}
		else
		{
			fontCache.Add(size, new FontEntry2(ResolveFontName(name), size, FontStyle));
		}
		return fontCache[size];
	}

	/// <summary>
	/// Same name cleaning and family check as FindOrAddFont, but the result goes into a new
	/// one-entry dictionary and the instance cache is left unchanged.
	/// </summary>
	private Dictionary<float, FontEntry2> BuildFontCache(float size)
	{
		Dictionary<float, FontEntry2> dictionary = new Dictionary<float, FontEntry2>();
		if (FontFamilies == null)
		{
			LoadFontFamilies();
		}
		string name = ResolveFontName();
		int index = name.IndexOf(PdfNamedAction.b("", 4));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		index = name.IndexOf(PdfNamedAction.b("", 4));
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		name = name.Replace(PdfNamedAction.b("", 4), "");
		if (FontFamilies.ContainsValue(name))
		{
			dictionary.Add(size, new FontEntry2(name, size, FontStyle));
		}
		else
		{
			dictionary.Add(size, new FontEntry2(ResolveFontName(name), size, FontStyle));
		}
		return dictionary;
	}
}
