/*
 * Turns a PDF font dictionary on a page into WPF and GDI+ font objects and per-character widths.
 * The constructor keeps the page, its resources and the font dictionary, and tries to build a
 * FontViewer from them. LoadDescriptor reads entries from the dictionary into codeOffset,
 * defaultWidth, CharWidths and descriptor, and for one subtype it also takes the widths of the
 * first descendant font; GetCharWidth and MapName depend on these fields. GetCachedFont,
 * FindCachedFont and FindOrCreateFont share one cache of WpfFont objects keyed by size and fill it
 * on the first request for each size. The two Find methods first load the static FontNameMap if it
 * is null, then trim FontName before looking it up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal partial class FontLoader2
{
	public static readonly string DefaultFontName;
	public const string FontFileKey = "FontFile";
	public const string FontFile2Key = "FontFile2";
	public const string FontFile3Key = "FontFile3";
	public const string FlagsKey = "Flags";
	private const string ScrambledMarker = "�";
	private System.Collections.Generic.Dictionary<double, string> codeNames;
	private System.Collections.Generic.Dictionary<string, string> fontAliases;
	private PdfObjectDictionary resources;
	private string fontName;
	private string baseFontName = string.Empty;
	private bool isEmbedded;
	private System.Collections.Generic.KeyValuePair<string, string> defaultEntry;
	private bool hasViewer;
	internal FontLoader2.FontResolver OperatorHandler;
	internal FontResources Resources;
	private System.Drawing.Text.PrivateFontCollection FontCollection = new System.Drawing.Text.PrivateFontCollection();
	private readonly FontRegistry textBuffer = new FontRegistry();
	private string fontFamily = string.Empty;
	private string fontStyle2 = string.Empty;
	/// <summary>
	/// Keyed by point size and created on first use. Once a size is stored, later calls return that
	/// same instance, even if Style or FontName would now give a different result.
	/// </summary>
	private System.Collections.Generic.Dictionary<float, WpfFont> fontCache;
	private LanvoDex.General.Render.Graphics.WPFFontStyle fontStyle;
	/// <summary>
	/// Set by LoadDescriptor from the entry read into firstChar. GetCharWidth subtracts it from a
	/// code's low byte to index CharWidths; left at -1, code 0 maps to index 1.
	/// </summary>
	private int codeOffset = -1;
	/// <summary>
	/// Set by LoadDescriptor from the integer read into lastChar.
	/// </summary>
	private int defaultWidth = -1;
	private LanvoDex.PdfPageBase currentPage;
	private ResourceRegistry resources2;
	internal LanvoDex.General.Render.Font.PDFFontViewer FontViewer;
	/// <summary>
	/// Static, so it is shared by every instance; the Find methods test trimmed font names against
	/// its values.
	/// </summary>
	internal static System.Collections.Generic.Dictionary<string, string> FontNameMap;
	internal static object SyncRoot = null;
	internal ITextRun Program;
	internal TrueTypeFont2 OutputFont;
	internal System.Collections.Generic.List<char> ActiveChars;
	internal System.Collections.Generic.Dictionary<char, char> CharMap;
	private EncodingTable currentEncoding;
	private bool isLoaded;
	internal LanvoDex.General.Render.Font.PDFFontDescriptor descriptor;
	/// <summary>
	/// Widths already divided by 1000 in LoadDescriptor and indexed by code minus codeOffset; for
	/// example, a raw 500 is stored as 0.5.
	/// </summary>
	internal float[] CharWidths = null;
	private bool fallbackApplied;
	/// <summary>
	/// Descendant-font widths keyed by character and still in thousandths; GetCharWidth divides
	/// them by 1000 when it reads them.
	/// </summary>
	internal System.Collections.Generic.IDictionary<char, float> charWidths;
	internal bool hasCidWidths = false;
	private float lineSpacing;
	internal static System.Collections.Generic.List<string> KnownFonts;
	internal bool IsLoaded
	{
		get
		{
			return this.isLoaded;
		}
		set
		{
			this.isLoaded = value;
		}
	}
	public FontLoader2()
	{
	}
	/// <summary>
	/// An exception from building the viewer is swallowed, so construction still succeeds;
	/// hasViewer records whether a viewer exists.
	/// </summary>
	public FontLoader2(LanvoDex.PdfPageBase page, IEnabledState fontObject)
	{
		this.currentPage = page;
		this.resources2 = page.GetResources();
		this.resources = fontObject as PdfObjectDictionary;
		try
		{
			this.FontViewer = LanvoDex.General.Render.Font.PDFFontViewer.fbj(this.resources, this.resources2);
		}
		catch (System.Exception)
		{
		}
		this.hasViewer = !(this.FontViewer == null);
	}
	internal LanvoDex.PdfPageBase Page
	{
		get
		{
			return this.currentPage;
		}
	}
	internal bool IsType0
	{
		get
		{
			// False when FontViewer is null, because the is test fails on null.
			return this.FontViewer is LanvoDex.General.Render.Font.Type0Font;
		}
	}
	/// <summary>
	/// Returns false if there is no font dictionary, or if the entry is missing or is not a
	/// PdfName. Otherwise the result is a suffix test on the name's encoded text.
	/// </summary>
	internal bool IsSubsetFont()
	{
		if (this.resources == null)
		{
			return false;
		}
		string text = null;
		IEnabledState entry = LanvoDex.General.Render.Font.PDFFontViewer.fbm(this.resources, PdfNamedAction.b("췦앨뙪昪", 13));
		if (entry is PdfName)
		{
			text = ((PdfName)entry).Encoded;
		}
		if (entry == null || text == null)
		{
			return false;
		}
		return text.EndsWith(PdfNamedAction.b("쬨憪", 13));
	}
	/// <summary>
	/// Maps only one exact flag value. A combined value such as Bold|Italic matches no case and
	/// returns Regular.
	/// </summary>
	public System.Drawing.FontStyle ToDrawingStyle(LanvoDex.General.Render.Graphics.WPFFontStyle style)
	{
		switch (style)
		{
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
	public System.Drawing.Font ToDrawingFont(WpfFont font)
	{
		System.Drawing.FontStyle style = this.ToDrawingStyle(font.Style);
		return new System.Drawing.Font(font.Family.Name, (float)font.Size, style);
	}
	/// <summary>
	/// Uses FontName as it stands, without the trimming and FontNameMap lookup that FindCachedFont
	/// applies.
	/// </summary>
	public WpfFont GetCachedFont(float size)
	{
		if (this.fontCache == null)
		{
			this.fontCache = new System.Collections.Generic.Dictionary<float, WpfFont>();
		}
		if (!this.fontCache.ContainsKey(size))
		{
			string text = this.FontName;
			this.fontCache.Add(size, new WpfFont(text, (double)size, this.Style));
		}
		return this.fontCache[size];
	}
	/// <summary>
	/// Skips the cache and builds a new WpfFont on every call.
	/// </summary>
	public WpfFont CreateEntry(double size)
	{
		string text = this.FontName;
		return new WpfFont(text, size, this.Style);
	}
	internal PdfObjectDictionary GetFontObject()
	{
		return this.resources;
	}
	/// <summary>
	/// Returns Regular when the key is missing or the name contains neither of two markers.
	/// Otherwise it takes the part after the first '-' or ',' and tests it for style markers.
	/// </summary>
	private LanvoDex.General.Render.Graphics.WPFFontStyle ParseStyle()
	{
		LanvoDex.General.Render.Graphics.WPFFontStyle result = LanvoDex.General.Render.Graphics.WPFFontStyle.Regular;
		if (!this.resources.ContainsName(PdfNamedAction.b("䄊", 16)))
		{
			return result;
		}
		PdfName baseFont = this.resources.izy(PdfNamedAction.b("䄊", 16)) as PdfName;
		if (!baseFont.Encoded.Contains(PdfNamedAction.b("眬", 16)) && !baseFont.Encoded.Contains(PdfNamedAction.b("", 16)))
		{
			return result;
		}
		string bstr = string.Empty;
		if (baseFont.Encoded.Contains(PdfNamedAction.b("칪", 16)))
		{
			bstr = baseFont.Encoded.Split(new char[]
			{
				'-'
			})[1];
		}
		else if (baseFont.Encoded.Contains(PdfNamedAction.b("猬", 16)))
		{
			bstr = baseFont.Encoded.Split(new char[]
			{
				','
			})[1];
		}
		// Italic is tested first and returns at once, so a suffix that matches both tests yields
		// Italic alone, never Italic|Bold.
		if (bstr.Contains(PdfNamedAction.b("숂", 16)) || bstr.Contains(PdfNamedAction.b("", 16)))
		{
			return result | LanvoDex.General.Render.Graphics.WPFFontStyle.Italic;
		}
		if (bstr.Contains(PdfNamedAction.b("콂", 16)) || bstr.Contains(PdfNamedAction.b("", 16)))
		{
			return result | LanvoDex.General.Render.Graphics.WPFFontStyle.Bold;
		}
		return result;
	}
	public LanvoDex.General.Render.Graphics.WPFFontStyle Style
	{
		get
		{
			// Regular doubles as "not parsed yet". A font whose parse result is Regular is
			// therefore parsed again on every read.
			if (this.fontStyle == LanvoDex.General.Render.Graphics.WPFFontStyle.Regular)
			{
				this.fontStyle = this.ParseStyle();
			}
			return this.fontStyle;
		}
	}
	/// <summary>
	/// Gets the font from the size cache first and only then passes the flag to SetSymbolic.
	/// </summary>
	public WpfFont GetFont(float size, bool isSymbolic)
	{
		WpfFont result = this.GetCachedFont(size);
		this.SetSymbolic(isSymbolic);
		return result;
	}
	public bool UsesPrivateFont
	{
		get
		{
			return this.fallbackApplied;
		}
		set
		{
			this.fallbackApplied = value;
		}
	}
	public float GetCharWidth(char ch)
	{
		int num = (ch & 255) - this.codeOffset;
		if (num >= 0 && this.CharWidths != null && num < this.CharWidths.Length)
		{
			return this.CharWidths[num];
		}
		// Reading from this dictionary sets hasCidWidths, so callers can tell that a
		// descendant-font width was used.
		if (this.charWidths != null && this.charWidths.ContainsKey(ch))
		{
			this.hasCidWidths = true;
			return this.charWidths[ch] / 1000f;
		}
		if (this.descriptor != null)
		{
			return this.descriptor.MissingWidth / 1000;
		}
		// -1 means no width source was available, for example when LoadDescriptor has never run.
		return -1f;
	}
	/// <summary>
	/// The name argument is never read. Each call reruns LoadDescriptor and then picks one of three
	/// names: flag bit 0 is checked before bit 1, so when both bits are set, bit 0 wins.
	/// </summary>
	public string MapName(string name)
	{
		string text = null;
		this.LoadDescriptor();
		int flags = this.descriptor.Flags;
		if ((flags & 1) != 0)
		{
			text = PdfNamedAction.b("쬪眼", 13);
		}
		else if ((flags & 2) != 0)
		{
			text = PdfNamedAction.b("혾쮬윮᳦ꄊ홣߲푦", 13);
		}
		else
		{
			text = PdfNamedAction.b("", 13);
		}
		return text;
	}
	/// <summary>
	/// Every call re-reads the dictionary and replaces CharWidths, descriptor and, for one subtype,
	/// charWidths. A missing entry leaves the earlier field value unchanged.
	/// </summary>
	public void LoadDescriptor()
	{
		PdfObjectDictionary fontDictionary = this.resources;
		IEnabledState baseFont = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("췦앨뙪昪", 12));
		IEnabledState fontDescriptor = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("컨좪搫昪", 12));
		IEnabledState firstChar = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("롞쫠됢ᳬ灮", 12));
		IEnabledState lastChar = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("륆껈쯊알뿎Ⳑ湒衔", 12));
		IEnabledState widths = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("쯔첨꾸橚쯌꿢谰太", 12));
		// The widths entry can be an indirect reference. It is resolved here so that the as-cast
		// to PdfArray2 sees the real array.
		if (widths is IndirectObjectEntry)
		{
			widths = ((IndirectObjectEntry)widths).GetOrCreateObject();
		}
		PdfArray2 widthArray = widths as PdfArray2;
		string text = string.Empty;
		// Set to true on every call, so UsesPrivateFont reports true once this method has run.
		this.fallbackApplied = true;
		string subtype = string.Empty;
		IEnabledState subtypeEntry = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("라킾耀", 12));
		if (firstChar != null)
		{
			this.codeOffset = (firstChar as PdfNumber).IntValue;
		}
		if (lastChar != null)
		{
			this.defaultWidth = (lastChar as PdfNumber).IntValue;
		}
		if (widthArray != null)
		{
			this.CharWidths = new float[widthArray.ItemCount];
			for (int i = 0; i < widthArray.ItemCount; i++)
			{
				this.CharWidths[i] = (widthArray.GetItem(i) as PdfNumber).FloatValue / 1000f;
			}
		}
		// The font name comes from one entry, or from a second entry when the first is absent. If
		// both are absent, text stays empty.
		if (baseFont != null)
		{
			text = PathHelper.ExtractDestination(baseFont).Encoded;
		}
		else
		{
			baseFont = LanvoDex.General.Render.Font.PDFFontViewer.fbm(fontDictionary, PdfNamedAction.b("", 12));
			if (baseFont != null)
			{
				text = (baseFont as PdfName).Encoded;
			}
		}
		if (subtypeEntry != null)
		{
			subtype = PathHelper.ExtractDestination(subtypeEntry).Encoded;
		}
		if (text.Contains(PdfNamedAction.b("Ḁ⠂䄄넆", 12)) && subtype == PdfNamedAction.b("짐昪", 12))
		{
			this.isLoaded = true;
		}
		// With no descriptor entry, the descriptor is built from the font name instead.
		if (fontDescriptor == null)
		{
			this.descriptor = new LanvoDex.General.Render.Font.PDFFontDescriptor(text);
		}
		else
		{
			this.descriptor = new LanvoDex.General.Render.Font.PDFFontDescriptor(fontDescriptor);
		}
		if (subtype == PdfNamedAction.b("", 12))
		{
			LanvoDex.General.Render.Font.Type0Font type0Font = new LanvoDex.General.Render.Font.Type0Font(text, fontDictionary, this.descriptor);
			// When descendant fonts exist, the first one's descriptor replaces the one built
			// above. That font is cast to CIDFontType2 to get the widths that GetCharWidth falls
			// back to.
			if (type0Font.DescendantFonts != null && type0Font.DescendantFonts.Length > 0)
			{
				this.descriptor = type0Font.DescendantFonts[0].Descriptor;
				this.charWidths = (type0Font.DescendantFonts[0] as LanvoDex.General.Render.Font.CIDFontType2).Widths;
			}
		}
	}
	/// <summary>
	/// On a cache miss, FontName is cut at the first of two markers. A marker substring is removed
	/// when the result is not a key of FontNameMap, and the name is used only if it is a value
	/// there; otherwise MapName supplies one of three fallback names.
	/// </summary>
	public WpfFont FindCachedFont(float size)
	{
		if (this.fontCache == null)
		{
			this.fontCache = new System.Collections.Generic.Dictionary<float, WpfFont>();
		}
		if (!this.fontCache.ContainsKey(size))
		{
			if (FontLoader2.FontNameMap == null)
			{
				this.LoadInstalledFonts();
			}
			string text = this.FontName;
			int num = text.IndexOf(PdfNamedAction.b("Ḁ", 10));
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			num = text.IndexOf(PdfNamedAction.b("", 10));
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			// The check uses keys while the acceptance test below uses values, so a name can be
			// stripped here and still be accepted later.
			if (text.Contains(PdfNamedAction.b("Ḁ⠂䄄넆", 10)) && !FontLoader2.FontNameMap.ContainsKey(text))
			{
				text = text.Replace(PdfNamedAction.b("Ḁ⠂䄄넆", 10), "");
			}
			if (FontLoader2.FontNameMap.ContainsValue(text))
			{
				this.fontCache.Add(size, new WpfFont(text, (double)size, this.Style));
			}
			else
			{
				// MapName reruns LoadDescriptor, so this fallback also reloads the widths and the
				// descriptor.
				this.fontCache.Add(size, new WpfFont(this.MapName(text), (double)size, this.Style));
			}
		}
		return this.fontCache[size];
	}
	public WpfFont FindOrCreateFont(float size)
	{
		if (this.fontCache == null)
		{
			this.fontCache = new System.Collections.Generic.Dictionary<float, WpfFont>();
		}
		// When IsSymbolic is true, nothing is added. The final lookup then succeeds only for a
		// size another method cached earlier; otherwise the Dictionary indexer throws
		// KeyNotFoundException.
		if (!this.fontCache.ContainsKey(size) && !this.IsSymbolic)
		{
			if (FontLoader2.FontNameMap == null)
			{
				this.LoadInstalledFonts();
			}
			string text = this.FontName;
			int num = text.IndexOf(PdfNamedAction.b("Ḁ", 17));
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			num = text.IndexOf(PdfNamedAction.b("", 17));
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			if (text.Contains(PdfNamedAction.b("Ḁ⠂䄄넆", 17)) && !FontLoader2.FontNameMap.ContainsKey(text))
			{
				text = text.Replace(PdfNamedAction.b("Ḁ⠂䄄넆", 17), "");
			}
			if (FontLoader2.FontNameMap.ContainsValue(text))
			{
				this.fontCache.Add(size, new WpfFont(text, (double)size, this.Style));
			}
			else
			{
				// Same fallback as in FindCachedFont, including the LoadDescriptor reload done
				// through MapName.
				this.fontCache.Add(size, new WpfFont(this.MapName(text), (double)size, this.Style));
			}
		}
		return this.fontCache[size];
	}
}
