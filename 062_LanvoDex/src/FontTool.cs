/*
 * Turns a PDF font dictionary into System.Drawing Font objects and caches one Font per em size in
 * fontsBySize. The constructor first asks PDFFontViewer.CreateFont for a parsed font. If that
 * throws or returns null, InitializeFontData reads the character range, widths, base name and
 * descriptor straight from the dictionary. GetFont and the Resolve methods derive a family name
 * from FontName and look it up in the static FontAliases map or the static FontTable index. When
 * neither knows the name, a family picked from the descriptor flags is used instead. FontAliases
 * and fileIndex are static, so every instance reads and extends the same data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontTool
{
    public const string FontFileKey = "FontFile";
    public const string FontFile2Key = "FontFile2";
    public const string FontFile3Key = "FontFile3";
    public const string FlagsKey = "Flags";
    private const string placeholder = "�";

    public static readonly string CachedName;

    /// <summary>
    /// Per-size cache of created fonts, keyed by em size; created lazily by the methods that read
    /// it.
    /// </summary>
    private Dictionary<double, string> glyphNameMap;
    private Dictionary<string, string> fontNameMap;

    private PdfDictionary resources;
    private string fontName;
    private KeyValuePair<string, string> fallbackEntry;
    bool hasViewer;

    internal FontCallback LoadState;

    internal FontContext Context;

    /// <summary>
    /// Shared by all instances; filled by LoadInstalledFonts when null, and CreateFontsForSize adds
    /// entries to it.
    /// </summary>
    internal static Dictionary<string, string> FontAliases;
    internal static object SyncRoot;
    internal static List<string> ExcludedNames;
    private Dictionary<float, Font> fontsBySize;
    private FontStyle fontStyle;
    /// <summary>
    /// Static index behind FontTable, built once on first access and then shared by every instance.
    /// </summary>
    private static Hashtable fileIndex;
    private LanvoDex.PdfPageBase page;
    private PdfResources resources2;
    private readonly PrivateFontCollection privateFontCollection = new PrivateFontCollection();
    internal PDFFontViewer fontViewer;
    internal IFontFace Encoding;
    internal PdfToUnicodeMap Metrics;
    internal List<char> UsedCharacters;
    internal Dictionary<char, char> CharMap;
    private EncodingMap codeTable;
    private bool isReady;
    internal PDFFontDescriptor Descriptor;
    /// <summary>
    /// Glyph widths divided by 1000, indexed from firstChar; for example a stored 500 becomes 0.5.
    /// </summary>
    internal float[] Widths;
    private bool fontsRegistered;
    private float horizontalOffset;
    private float defaultSize;
    private string fallbackFamily = string.Empty;
    private string fallbackStyle = string.Empty;
    private PrivateFontCollection fontCollection = new PrivateFontCollection();
    /// <summary>
    /// -1 means the dictionary has not supplied a first character code yet; InitializeFontData
    /// overwrites it when the entry exists.
    /// </summary>
    private int firstChar = -1;
    private int lastChar = -1;

    // Methods
    public FontTool()
    {
    }

    /// <summary>
    /// Exceptions from PDFFontViewer.CreateFont are swallowed, so a font it cannot parse still gets
    /// its basic data from the dictionary through InitializeFontData.
    /// </summary>
    public FontTool(LanvoDex.PdfPageBase page, PdfObject dictfont)
    {
        this.page = page;
        this.resources2 = page.GetResources();
        this.resources = dictfont as PdfDictionary;
        try
        {
            this.fontViewer = PDFFontViewer.CreateFont(this.resources, this.resources2);
        }
        catch (Exception)
        {
        }

        // hasViewer records whether a parsed font exists; only without one are the dictionary
        // values read here.
        this.hasViewer = this.fontViewer != null;
        if (!this.hasViewer)
        {
            this.InitializeFontData();

            // InitializeFontData sets this flag to true, so it is reset to false right after the
            // call.
            fontsRegistered = false;
        }
    }

    internal bool IsReady
    {
        get
        {
            return this.isReady;
        }
        set
        {
            this.isReady = value;
        }
    }

    internal float DefaultSize
    {
        get
        {
            return this.defaultSize;
        }
        set
        {
            this.defaultSize = value;
        }
    }

    /// <summary>
    /// The static fileIndex is built on the first read of this property, so every later instance
    /// reuses the same table.
    /// </summary>
    public Hashtable FontTable
    {
        get
        {
            if (fileIndex == null)
            {
                this.BuildFileIndex();
            }
            return fileIndex;
        }
    }

    internal LanvoDex.PdfPageBase Page
    {
        get
        {
            return this.page;
        }
    }

    /// <summary>
    /// True only when the parsed font is a Type0Font; false when there is no parsed font.
    /// </summary>
    internal bool IsCompositeFont
    {
        get
        {
            return this.fontViewer is Type0Font;
        }
    }

    /// <summary>
    /// Returns true only when the looked-up entry is a PdfName whose exported text ends with the
    /// suffix key; null resources, a missing entry or a non-name entry all give false.
    /// </summary>
    internal bool HasMatchingFontName()
    {
        PdfObject objFontFile;
        string fileName;

        if (resources == null)
            return false;

        objFontFile = PDFFontViewer.GetFontFile(resources, PdfNamedAction.DecryptString("", 0));
        if (objFontFile == null || !(objFontFile is PdfName))
            return false;

        fileName = (objFontFile as PdfName).PdfExportString();
        if (fileName != null)
            return fileName.EndsWith(PdfNamedAction.DecryptString("", 0));
        else
            return false;
    }

    /// <summary>
    /// Returns the cached Font for emSize when present. Otherwise it either rebuilds by name, or
    /// uses CreateFont, or reinitializes from the dictionary and rebuilds by name.
    /// </summary>
    public Font GetFont(float emSize)
    {
        if (fontsBySize == null)
        {
            fontsBySize = new Dictionary<float, Font>();
        }

        if (fontsBySize.ContainsKey(emSize))
        {
            return fontsBySize[emSize];
        }

        // In the unresolved case the whole cache is replaced by the one-entry dictionary from
        // CreateFontsForSize, so fonts cached for other sizes are dropped.
        if (!this.IsResolved)
        {
            fontsBySize = CreateFontsForSize(emSize);
            return fontsBySize[emSize];
        }

        Font created = this.CreateFont(emSize);
        if (created != null)
        {
            fontsBySize.Add(emSize, this.CreateFont(emSize));
            return fontsBySize[emSize];
        }

        // embedded stays true unless the font is Type0 with a TTFFont at descendant index 0; then
        // that descendant's isEmbedded flag decides.
        bool embedded = true;
        if (fontViewer != null && fontViewer is Type0Font)
        {
            TTFFont descendantFont = (fontViewer as Type0Font).GetDescendantFont(0) as TTFFont;
            if (descendantFont != null)
            {
                embedded = descendantFont.isEmbedded;
            }
        }

        if (embedded)
        {
            this.SetResolved(false);
        }

        // Rereads the dictionary data before building a Font by name, and clears the flag that the
        // read sets.
        InitializeFontData();
        fontsRegistered = false;
        fontsBySize = CreateFontsForSize(emSize);
        return fontsBySize[emSize];
    }

    /// <summary>
    /// GetFont runs with the current resolved state; the new state only affects later calls.
    /// </summary>
    public Font GetFontWithRefresh(float emSize, bool resolved)
    {
        Font font = GetFont(emSize);
        SetResolved(resolved);
        return font;
    }

    public bool NeedsRefresh
    {
        get { return fontsRegistered; }
        set { fontsRegistered = value; }
    }

    /// <summary>
    /// Only the low byte of the code is used, relative to firstChar. For example, 0x141 with
    /// firstChar 32 gives 65 - 32 = 33, so Widths[33] is returned if it exists. Codes outside the
    /// array fall back to the descriptor's MissingWidth divided by 1000, or -1 when there is no
    /// descriptor.
    /// </summary>
    public float GetCharWidth(char charCode)
    {
        int code = (charCode & 0xff) - firstChar;
        if (code >= 0 && (Widths != null) && code < Widths.Length)
        {
            return Widths[code];
        }
        if (Descriptor != null)
        {
            return Descriptor.MissingWidth / 1000;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Calls InitializeFontData on every call, so the descriptor is reread from the dictionary
    /// first. Bit 0 of Flags is tested before bit 1, so when both bits are set the bit 0 branch
    /// wins.
    /// </summary>
    public string GetFontNameFromFlags(string charCode)
    {
        string stringCode;
        int flags;

        stringCode = null;
        InitializeFontData();
        flags = Descriptor.Flags;
        if ((flags & (1 << 0)) == (1 << 0))
        {
            stringCode = PdfNamedAction.DecryptString("", 16);

        }
        else if ((flags & (1 << 1)) == (1 << 1))
        {
            stringCode = PdfNamedAction.DecryptString("", 16);
        }
        else
        {
            stringCode = PdfNamedAction.DecryptString("", 16);
        }
        return stringCode;

    }

    /// <summary>
    /// Reads the optional entries from the dictionary into fields. Missing first or last character
    /// entries leave the current firstChar and lastChar values, and a missing widths array leaves
    /// Widths as it was.
    /// </summary>
    public void InitializeFontData()
    {
        PdfDictionary fontDictionary;
        string name;
        PdfObject baseFontObj;
        PdfObject fontDescriptorObj;
        PdfObject firstCharObj;
        PdfObject lastCharObj;
        PdfObject widthsObj;
        PdfArray widthsArray;
        int i;

        fontDictionary = this.resources;

        baseFontObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));
        fontDescriptorObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));
        firstCharObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));
        lastCharObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));
        widthsObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));

        // The widths entry may be an indirect reference, so it is dereferenced before the PdfArray
        // cast.
        if (widthsObj is PdfReference)
        {
            widthsObj = (widthsObj as PdfReference).GetObject();
        }

        widthsArray = widthsObj as PdfArray;
        name = string.Empty;
        fontsRegistered = true;

        if (firstCharObj != null)
        {
            firstChar = (firstCharObj as PdfNumber).GetStatus();
        }

        if (lastCharObj != null)
        {
            lastChar = (lastCharObj as PdfNumber).GetStatus();
        }

        if (widthsArray != null)
        {
            Widths = new float[widthsArray.Count()];

            for (i = 0; i < widthsArray.Count(); i++)
            {
                Widths[i] = (widthsArray.GetItem(i) as PdfNumber).GetIndex() / 1000f;
            }
        }

        // If the first name lookup finds nothing, a second key is tried, and that entry is read as
        // a PdfName.
        if (baseFontObj != null)
        {
            name = NameUtil.ToTextNode(baseFontObj).PdfExportString();
        }
        else
        {
            baseFontObj = PDFFontViewer.GetFontFile(fontDictionary, PdfNamedAction.DecryptString("", 14));
            if (baseFontObj != null)
            {
                name = (baseFontObj as PdfName).PdfExportString();
            }
        }

        // A descriptor object takes priority; only without one is the descriptor built from the
        // font name, which may be empty.
        if (fontDescriptorObj != null)
        {
            this.Descriptor = new PDFFontDescriptor(fontDescriptorObj);
            return;
        }

        this.Descriptor = new PDFFontDescriptor(name);
    }

    /// <summary>
    /// Unlike GetFont, this path never consults IsResolved. It cuts FontName at the first
    /// occurrence of the key, then uses the name directly if FontAliases holds it as a value, or
    /// otherwise uses the flags-based family.
    /// </summary>
    public Font ResolveFont(float emSize)
    {
        string name;
        int index;

        if (fontsBySize == null)
        {
            fontsBySize = new Dictionary<float, Font>();
        }

        if (fontsBySize.ContainsKey(emSize))
        {
            return fontsBySize[emSize];
        }

        // The static alias map is loaded once, on first need by any instance.
        if (FontAliases == null)
        {
            LoadInstalledFonts();
        }

        name = this.FontName;
        index = name.IndexOf(PdfNamedAction.DecryptString("", 7));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(PdfNamedAction.DecryptString("", 7));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        if (name.Contains(PdfNamedAction.DecryptString("", 7)) && !FontAliases.ContainsKey(name))
        {
            name = name.Replace(PdfNamedAction.DecryptString("", 7), "");
        }

        if (FontAliases.ContainsValue(name))
        {
            fontsBySize.Add(emSize, new Font(name, emSize, GetStyle()));
        }
        else
        {
            fontsBySize.Add(emSize, new Font(GetFontNameFromFlags(name), emSize, GetStyle()));
        }

        return fontsBySize[emSize];
    }

    /// <summary>
    /// The name is cleaned and resolved as in ResolveFont, but with a different key and only when
    /// IsResolved is false.
    /// </summary>
    public Font ResolveFontWithFallback(float emSize)
    {
        string name;
        int index;

        if (fontsBySize == null)
        {
            fontsBySize = new Dictionary<float, Font>();
        }

        if (fontsBySize.ContainsKey(emSize))
        {
            return fontsBySize[emSize];
        }

        if (this.IsResolved)
        {
            return fontsBySize[emSize];
        }

        if (FontAliases == null)
        {
            LoadInstalledFonts();
        }

        name = this.FontName;
        index = name.IndexOf(PdfNamedAction.DecryptString("", 17));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(PdfNamedAction.DecryptString("", 17));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        if (name.Contains(PdfNamedAction.DecryptString("", 17)) && !FontAliases.ContainsKey(name))
        {
            name = name.Replace(PdfNamedAction.DecryptString("", 17), "");
        }

        if (FontAliases.ContainsValue(name))
        {
            fontsBySize.Add(emSize, new Font(name, emSize, GetStyle()));
        }
        else
        {
            fontsBySize.Add(emSize, new Font(GetFontNameFromFlags(name), emSize, GetStyle()));
        }

        return fontsBySize[emSize];
    }

    /// <summary>
    /// Returns a new dictionary holding only emSize; the caller replaces fontsBySize with it.
    /// </summary>
    private Dictionary<float, Font> CreateFontsForSize(float emSize)
    {
        string name;
        int index;

        var fonts = new Dictionary<float, Font>();

        if (FontAliases == null)
        {
            LoadInstalledFonts();
        }

        // Records the name with the key removed as an alias of the full FontName in the shared
        // map, unless that alias already exists.
        if (!string.IsNullOrEmpty(this.FontName)
            && this.FontName.Contains(PdfNamedAction.DecryptString("", 1))
            && !FontAliases.ContainsKey(this.FontName.Replace(PdfNamedAction.DecryptString("", 1), "")))
        {
            FontAliases.Add(this.FontName.Replace(PdfNamedAction.DecryptString("", 1), ""), this.FontName);
        }

        name = this.FontName;
        index = name.IndexOf(PdfNamedAction.DecryptString("", 1));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(PdfNamedAction.DecryptString("", 1));
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        if (name.Contains(PdfNamedAction.DecryptString("", 1)) && !FontAliases.ContainsKey(name))
        {
            name = name.Replace(PdfNamedAction.DecryptString("", 1), "");
        }

        if (name.Contains(PdfNamedAction.DecryptString("", 1)))
        {
            name = name.Replace(PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1));
        }

        if (name.Contains(PdfNamedAction.DecryptString("", 1)))
        {
            name = name.Replace(PdfNamedAction.DecryptString("", 1), "");
        }

        // After trimming, the name counts as known if it is a FontAliases value or a FontTable
        // key; otherwise the flags-based family is used.
        name = name.Trim();

        if (FontAliases.ContainsValue(name) || FontTable.ContainsKey(name))
        {
            fonts.Add(emSize, new Font(name, emSize, GetStyle()));
        }
        else
        {
            fonts.Add(emSize, new Font(GetFontNameFromFlags(name), emSize, GetStyle()));
        }

        return fonts;
    }
}
