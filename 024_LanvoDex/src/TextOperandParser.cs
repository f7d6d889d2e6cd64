/*
 * Turns a PDF font dictionary from a page's resources into System.Drawing fonts and per-character
 * widths. The constructor may seed WidthTable from the identity encodings, then tries to build a
 * PDFFontViewer. If that fails, it falls back to LoadFontData, which reads names, widths and a
 * descriptor straight from the dictionary. GetFont, FindFont and GetOrCreateFont share one
 * per-instance cache keyed by point size. GetCharWidth reads the widths that LoadFontData stored,
 * indexed relative to firstChar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using LanvoDex;
using LanvoDex.General.Render.Font;

internal partial class TextOperandParser
{
	public const string FontFile = "FontFile";

	public const string FontFile2 = "FontFile2";

	public const string FontFile3 = "FontFile3";

	public const string Flags = "Flags";

	private const string SeparatorPattern = "\\s͟";

	public static readonly string FontDirectory;

	private Dictionary<double, string> widthTable;

	private Dictionary<string, string> fontNameMap;

	private PdfDictionary fontDictionary;

	private string fontName;

	private bool isCached;

	private KeyValuePair<string, string> fontEntry;

	private bool hasFontViewer;

	internal LoadCallback operatorHandler;

	internal spr᩵ GlyphSource;

	internal static Dictionary<string, string> FontFiles;

	internal static object InstalledFontsLock;

	internal static List<string> ExcludedNames;

	/// <summary>
	/// Fonts already built, keyed by point size. The lookup methods create this lazily, and
	/// GetFontsForSize replaces it as a whole.
	/// </summary>
	private Dictionary<float, Font> fontCache;

	private FontStyle fontStyle;

	/// <summary>
	/// Static and shared by every instance; the FontTable getter fills it through IndexFontFiles on
	/// first access.
	/// </summary>
	private static Hashtable fontTable;

	private PdfPageBase page;

	private PdfResources resources;

	internal PDFFontViewer FontViewer;

	internal TrueTypeRenderFont CurrentFont;

	internal sprᜳ CurrentFontReader;

	internal List<char> SourceChars;

	internal Dictionary<char, char> CharMap;

	private EncodingMap charEncoding;

	private bool isLoaded;

	private bool isInitialized;

	internal PDFFontDescriptor FontDescriptor;

	/// <summary>
	/// Widths already divided by 1000, indexed by character code minus firstChar.
	/// </summary>
	internal float[] GlyphWidths;

	private bool isCompleted;

	/// <summary>
	/// Widths from a Type0 font's first descendant, still in thousandths of a unit.
	/// </summary>
	internal IDictionary<char, float> glyphWidths;

	internal bool widthsUsed;

	private float yOffset;

	private float scale;

	private string rawFontName = string.Empty;

	private readonly PrivateFontCollection privateFonts = new PrivateFontCollection();

	private string familyName = string.Empty;

	private string alternateName = string.Empty;

	private PrivateFontCollection memoryFonts = new PrivateFontCollection();

	/// <summary>
	/// Stays -1 unless the dictionary supplies a value.
	/// </summary>
	private int firstChar = -1;

	private int lastChar = -1;

	internal bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
		set
		{
			isLoaded = value;
		}
	}

	internal float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public Hashtable FontTable
	{
		get
		{
			if (fontTable == null)
			{
				IndexFontFiles();
			}
			return fontTable;
		}
	}

	internal bool IsInitialized
	{
		get
		{
			return isInitialized;
		}
		set
		{
			isInitialized = value;
		}
	}

	internal PdfPageBase Page
	{
		get
		{
			return page;
		}
	}

	internal bool IsType0Font
	{
		get
		{
			return FontViewer is Type0Font;
		}
	}

	public bool IsCompleted
	{
		get
		{
			return isCompleted;
		}
		set
		{
			isCompleted = value;
		}
	}

	public TextOperandParser()
	{
	}

	public TextOperandParser(PdfPageBase page, IStatusHolder fontObject)
	{
		this.page = page;
		resources = page.GetResources();
		fontDictionary = fontObject as PdfDictionary;
		// The identity table is built only when the "1" entry is absent and WidthTable is still
		// empty.
		if (PDFFontViewer.ᜁ(fontObject, "1") == null && WidthTable().Count == 0)
		{
			IStatusHolder val = PDFFontViewer.ᜁ(fontObject, "6");
			PdfArray val2;
			// The entry may be an indirect reference, so it is resolved before being treated as an
			// array.
			if (val is PdfReference)
			{
				val2 = ((PdfReference)val).ResolvedObject as PdfArray;
			}
			else
			{
				val2 = val as PdfArray;
			}
			if (val2 != null && val2.ᜊ() > 0)
			{
				IStatusHolder val3 = PDFFontViewer.ᜁ(val2.ᜂ(0), "7");
				if (PDFFontViewer.ᜁ(val2.ᜂ(0), "14") == null)
				{
					string text = string.Format("8", PDFFontViewer.ᜀ(val3, "9"), PDFFontViewer.ᜀ(val3, "10"));
					text = text.Replace("11", "");
					text = text.Replace("12", "");
					if (text == "13")
					{
						// Each key maps to the character whose code is the value; the hex round
						// trip keeps the number, e.g. 65 becomes "41", parses back to 65 and
						// yields 'A'.
						Dictionary<int, int> encodings = FontSupport.IndentityEncodings;
						foreach (KeyValuePair<int, int> current in encodings)
						{
							string hex = Convert.ToString(current.Value, 16);
							char c = (char)int.Parse(hex, NumberStyles.HexNumber);
							WidthTable().Add(current.Key, c.ToString());
						}
					}
				}
			}
		}
		// Any exception from CreateFont is swallowed, leaving FontViewer null so the fallback path
		// below runs.
		try
		{
			FontViewer = PDFFontViewer.CreateFont(fontDictionary, resources);
		}
		catch (Exception)
		{
		}
		hasFontViewer = !(FontViewer == null);
		// Without a viewer, widths and descriptor come from LoadFontData, and isCompleted is reset
		// to false after LoadFontData set it to true.
		if (!hasFontViewer)
		{
			LoadFontData();
			isCompleted = false;
			return;
		}
		// firstChar and lastChar are overwritten only when the dictionary holds the matching
		// names.
		if (fontDictionary.HasName("2"))
		{
			firstChar = FontNameUtility.ExtractAction(fontDictionary.ᜈ("3")).IntValue;
		}
		if (fontDictionary.HasName("4"))
		{
			lastChar = FontNameUtility.ExtractAction(fontDictionary.ᜈ("5")).IntValue;
		}
	}

	/// <summary>
	/// True only when entry "17" is a PdfName whose encoded value ends with the suffix; a missing
	/// entry, any other object type or a null value gives false.
	/// </summary>
	internal bool HasFontFileSuffix()
	{
		if (fontDictionary == null)
		{
			return false;
		}
		IStatusHolder val = PDFFontViewer.ᜁ(fontDictionary, "17");
		if (val == null)
		{
			return false;
		}
		if (!(val is PdfName))
		{
			return false;
		}
		string text = ((PdfName)val).EncodedValue;
		if (text == null)
		{
			return false;
		}
		return text.EndsWith("16");
	}

	/// <summary>
	/// Checks the cache first. If not loaded, GetFontsForSize rebuilds the whole cache. Otherwise
	/// CreateFontAtSize is tried, and on null the method reloads the dictionary data and rebuilds
	/// the cache.
	/// </summary>
	public Font GetFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, Font>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		if (!GetIsLoaded())
		{
			fontCache = GetFontsForSize(size);
			return fontCache[size];
		}
		Font val = CreateFontAtSize(size);
		if (val != null)
		{
			fontCache.Add(size, CreateFontAtSize(size));
			return fontCache[size];
		}
		// The flag stays true unless the font is Type0 with a non-embedded TrueType first
		// descendant; in that case the loaded state is left as it is.
		bool flag = true;
		if (FontViewer != null && FontViewer is Type0Font)
		{
			TTFFont descendant = ((Type0Font)FontViewer).GetDescendantFont(0) as TTFFont;
			if (descendant != null)
			{
				flag = descendant.isEmbedded;
			}
		}
		if (flag)
		{
			SetIsLoaded(false);
		}
		LoadFontData();
		isCompleted = false;
		fontCache = GetFontsForSize(size);
		return fontCache[size];
	}

	/// <summary>
	/// The loaded flag is set after the lookup, so it affects only later calls.
	/// </summary>
	public Font LoadFont(float size, bool loaded)
	{
		Font val = GetFont(size);
		SetIsLoaded(loaded);
		return val;
	}

	/// <summary>
	/// Lookup order: GlyphWidths, then glyphWidths, then the descriptor, else -1. Only the low byte
	/// counts: with firstChar 32, both 'A' (65) and 0x141 give index 33.
	/// </summary>
	public float GetCharWidth(char c)
	{
		int index = (c & 0xFF) - firstChar;
		if (index >= 0 && GlyphWidths != null && index < GlyphWidths.Length)
		{
			return GlyphWidths[index];
		}
		if (glyphWidths != null && glyphWidths.ContainsKey(c))
		{
			widthsUsed = true;
			return glyphWidths[c] / 1000f;
		}
		if (FontDescriptor == null)
		{
			return -1f;
		}
		// Last resort: the descriptor's MissingWidth divided by 1000.
		return FontDescriptor.MissingWidth / 1000;
	}

	/// <summary>
	/// The result depends only on the descriptor flag bits: bit 1 is tested before bit 2, and any
	/// other value takes the final branch. LoadFontData runs first so FontDescriptor is set.
	/// </summary>
	public string ResolveFontName(string name)
	{
		string result = null;
		LoadFontData();
		int flags = FontDescriptor.Flags;
		if ((flags & 1) != 0)
		{
			result = "22";
		}
		else if ((flags & 2) != 0)
		{
			result = "χ";
		}
		else
		{
			result = "21";
		}
		return result;
	}

	/// <summary>
	/// Re-reading the dictionary replaces GlyphWidths, FontDescriptor and possibly glyphWidths, and
	/// marks the parser completed.
	/// </summary>
	public void LoadFontData()
	{
		PdfDictionary val2 = fontDictionary;
		IStatusHolder val3 = PDFFontViewer.ᜁ(val2, "23");
		IStatusHolder val4 = PDFFontViewer.ᜁ(val2, "24");
		IStatusHolder val5 = PDFFontViewer.ᜁ(val2, "25");
		IStatusHolder val6 = PDFFontViewer.ᜁ(val2, "26");
		IStatusHolder val7 = PDFFontViewer.ᜁ(val2, "27");
		if (val7 is PdfReference)
		{
			val7 = ((PdfReference)val7).ResolvedObject;
		}
		PdfArray val = val7 as PdfArray;
		string text = string.Empty;
		isCompleted = true;
		string text2 = string.Empty;
		IStatusHolder val8 = PDFFontViewer.ᜁ(val2, "28");
		if (val5 != null)
		{
			firstChar = ((NumericPrimitive)val5).IntValue;
		}
		if (val6 != null)
		{
			lastChar = ((NumericPrimitive)val6).IntValue;
		}
		if (val != null)
		{
			// One slot per array entry, scaled by 1/1000, so 500 becomes 0.5.
			GlyphWidths = new float[val.ᜊ()];
			for (int num = 0; num < val.ᜊ(); num++)
			{
				GlyphWidths[num] = ((NumericPrimitive)val.ᜂ(num)).Priority() / 1000f;
			}
		}
		if (val3 != null)
		{
			text = FontNameUtility.ExtractDestination(val3).ᜅ();
		}
		else
		{
			// When the first name entry is absent, entry "29" is read as a plain PdfName instead.
			val3 = PDFFontViewer.ᜁ(val2, "29");
			if (val3 != null)
			{
				text = ((PdfName)val3).EncodedValue;
			}
		}
		if (val8 != null)
		{
			text2 = FontNameUtility.ExtractDestination(val8).ᜅ();
		}
		// isInitialized is only ever set to true here, never cleared.
		if (text.Contains("30") && text2 == "31")
		{
			isInitialized = true;
		}
		// Without a descriptor entry, the descriptor is derived from the font name alone.
		if (val4 == null)
		{
			FontDescriptor = new PDFFontDescriptor(text);
		}
		else
		{
			FontDescriptor = new PDFFontDescriptor(val4);
		}
		// Only the "32" subtype goes on to read descendant fonts.
		if (!(text2 == "32"))
		{
			return;
		}
		Type0Font type0Font = new Type0Font(text, val2, FontDescriptor);
		if (type0Font.descendantFonts == null || type0Font.descendantFonts.Length <= 0)
		{
			return;
		}
		// The first descendant's descriptor and widths replace those read above.
		FontDescriptor = type0Font.descendantFonts[0].Descriptor;
		glyphWidths = (type0Font.descendantFonts[0] as CIDFontType2).Widths;
	}

	/// <summary>
	/// Strips the name at two markers, drops a substring when the result is not a FontFiles key,
	/// and uses it if it is a FontFiles value; otherwise it uses the family chosen by
	/// ResolveFontName.
	/// </summary>
	public Font FindFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, Font>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		// FontFiles is static, so CacheInstalledFontFamilies is called only while it is still
		// null.
		if (FontFiles == null)
		{
			CacheInstalledFontFamilies();
		}
		string name = GetFontName();
		// Each marker cuts the name at its first occurrence, keeping the part before it.
		int index = name.IndexOf("46");
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		index = name.IndexOf("47");
		if (index >= 0)
		{
			name = name.Substring(0, index);
		}
		if (name.Contains("48") && !FontFiles.ContainsKey(name))
		{
			name = name.Replace("49", "");
		}
		// This looks up values, whereas the check above looked up keys.
		if (FontFiles.ContainsValue(name))
		{
			fontCache.Add(size, new Font(name, size, Style));
		}
		else
		{
			fontCache.Add(size, new Font(ResolveFontName(name), size, Style));
		}
		return fontCache[size];
	}

	/// <summary>
	/// Follows the same name cleanup as FindFont with its own marker strings, but first consults
	/// GetIsLoaded before any name handling.
	/// </summary>
	public Font GetOrCreateFont(float size)
	{
		if (fontCache == null)
		{
			fontCache = new Dictionary<float, Font>();
		}
		if (fontCache.ContainsKey(size))
		{
			return fontCache[size];
		}
		if (GetIsLoaded())
		{
			return fontCache[size];
		}
		if (FontFiles == null)
		{
			CacheInstalledFontFamilies();
		}
		string val = GetFontName();
		int index = val.IndexOf("42");
		if (index >= 0)
		{
			val = val.Substring(0, index);
		}
		index = val.IndexOf("43");
		if (index >= 0)
		{
			val = val.Substring(0, index);
		}
		if (val.Contains("44") && !FontFiles.ContainsKey(val))
		{
			val = val.Replace("45", "");
		}
		if (FontFiles.ContainsValue(val))
		{
			fontCache.Add(size, new Font(val, size, Style));
		}
		else
		{
			fontCache.Add(size, new Font(ResolveFontName(val), size, Style));
		}
		return fontCache[size];
	}
}
