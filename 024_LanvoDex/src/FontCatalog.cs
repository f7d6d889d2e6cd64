/*
 * Resolves a PDF font dictionary into System.Drawing fonts and per-character widths for rendering.
 * The page-and-object constructor stores the page, its resources and the dictionary. It may seed
 * an identity character-code map, then tries to build a PDFFontViewer; if that fails it falls back
 * to LoadFontDescriptor, which reads FirstChar, LastChar, Widths, BaseFont and the descriptor.
 * GetCharWidth then tries GlyphWidths, CharWidths and the descriptor's MissingWidth, in that
 * order. GetFontBySize, ResolveFont and GetCachedFont share a per-instance cache keyed by point
 * size, and the last two rely on the static FontFileNames table that LoadInstalledFonts fills on
 * first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

using Encoding = System.Text.Encoding;

internal partial class FontCatalog
{
    public const string FontFileKey = "FontFile";
    public const string FontFile2Key = "FontFile2";
    public const string FontFile3Key = "FontFile3";
    public const string FlagsKey = "Flags";

    private const string encodedData = "╟Ë║×╔Û║Ý─╠║╨Ú║╪║╘║Ý╥еголок╙Ž╓╨░ие╓╨▓кп╩§░яшнгР╫жа╥║Ь╟Щ╞▓╟лр└╣м╔╞т╩м╟ы╞вц╜ь═ь╬Ь░Ю╟Ёь┤ь╚ь╠ь╦ьькиыпьои╫р┴▄Р┌оц╨╞╨╜╨р╬Ь╔Г▓Й┌Ь┌Ы░Ю";

    public static readonly string DefaultDirectory;
    private string fontKey = string.Empty;
    private readonly PrivateFontCollection privateFonts = new PrivateFontCollection();
    private string fontPath = string.Empty;
    private string fontName = string.Empty;
    private PrivateFontCollection memoryFonts = new PrivateFontCollection();
    private Dictionary<double, string> charCodes;
    private Dictionary<string, string> nameMap;
    /// <summary>
    /// Stays -1 until FirstChar is read; GetCharWidth subtracts this value, so while it is -1, code
    /// 65 maps to index 66.
    /// </summary>
    private int firstChar = -1;
    private int lastChar = -1;

    private PdfDictionary fontDictionary;
    private string baseFontName;

    private bool resolved;

    private KeyValuePair<string, string> fontEntry;

    private bool hasFontViewer;

    internal FontCatalog.FontOperationHandler textCallback;

    internal Type3GraphicsFactory GlyphSource;

    internal static Dictionary<string, string> FontFileNames;

    internal static object SyncRoot = new object();

    internal static List<string> FamilyNames;

    /// <summary>
    /// Fonts already built for this instance, keyed by the exact float size, so 12f and 12.0001f
    /// are separate entries; each of the three font getters creates it lazily when it is null.
    /// </summary>
    private Dictionary<float, Font> fontsBySize;

    private FontStyle fontStyle = FontStyle.Regular;

    /// <summary>
    /// Shared by every instance and built once by InitializeFontIndex on the first GetFontTable
    /// call that finds it null.
    /// </summary>
    private static Hashtable fontTable;

    private bool isPending;
    
    private bool hasFontFile;
    
    internal bool GetIsPending()
    {
        return isPending;
    }

    internal void SetIsPending(bool A_0)
    {
        isPending = A_0;
    }

    private PdfPageBase page;

    private PageResourceDictionary resources;

    internal PDFFontViewer CurrentFont;

    internal FontProgram3 CharMap;

    internal EmbeddedFont LastFontFace;

    internal List<char> MappedChars;

    internal Dictionary<char, char> CharMapping;

    private EncodingTable encodingTable;

    internal PDFFontDescriptor Descriptor;

    internal float[] GlyphWidths;

    private bool isReady;

    internal IDictionary<char, float> CharWidths;

    internal bool UsesWidthTable;

    private float offsetX;

    private float scale;

    internal float GetScale()
    {
        return scale;
    }

    internal void SetScale(float A_0)
    {
        scale = A_0;
    }

    public Hashtable GetFontTable()
    {
        if (fontTable == null)
        {
            this.InitializeFontIndex();
        }
        return fontTable;
    }

    public FontCatalog()
    {
    }

    /// <summary>
    /// The page and its resources are stored before any lookup, so later steps can pass the
    /// resources to PDFFontViewer.axms.
    /// </summary>
    public FontCatalog(PdfPageBase A_0, PdfObject A_1)
    {
        this.page = A_0;
        this.resources = A_0.GetResources();
        this.fontDictionary = (A_1 as PdfDictionary);
        // Only a font with no FontDescriptor entry and an empty CharCodeMap gets the identity code
        // map taken from its first descendant font.
        if (PDFFontViewer.axmv(A_1, "FontDescriptor") == null && this.CharCodeMap.Count == 0)
        {
            PdfObject descendants = PDFFontViewer.axmv(A_1, "DescendantFonts");
            PdfArray descendantArray;
            // DescendantFonts may be an indirect reference or the array itself; both paths end in
            // descendantArray, which is null if the object is neither.
            if (descendants is IndirectReference)
            {
                descendantArray = ((IndirectReference)descendants).GetInnerObject() as PdfArray;
            }
            else
            {
                descendantArray = descendants as PdfArray;
            }
            if (descendantArray != null && descendantArray.GetCount() > 0)
            {
                PdfObject descendant = PDFFontViewer.axmv(descendantArray.GetItem(0), "DescendantFonts");
                if (PDFFontViewer.axmv(descendantArray.GetItem(0), "DescendantFonts") == null)
                {
                    string text = string.Format("Helvetica,{0}{1}", PDFFontViewer.axms(descendant, "Flags"), PDFFontViewer.axms(descendant, "Flags"));
                    text = text.Replace(PdfNamedAction.b("", 2), "");
                    text = text.Replace(PdfNamedAction.b("", 2), "");
                    // After the two removals, text equals the bare prefix only when both Flags
                    // lookups added nothing to it.
                    if (text == "Helvetica,")
                    {
                        foreach (KeyValuePair<int, int> keyValuePair in FontSupport.IndentityEncodings)
                        {
                            // Each value is turned into hex text and parsed back, so c is the
                            // value itself cast to char; for example, 0x41 gives "41", then 65,
                            // then 'A'.
                            string hex = Convert.ToString(keyValuePair.Value, 16);
                            char c = (char)int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                            this.CharCodeMap.Add((double)keyValuePair.Key, c.ToString());
                        }
                    }
                }
            }
        }
        // Any failure while building the viewer is swallowed and leaves CurrentFont null, which
        // sends construction down the descriptor path below.
        try
        {
            this.CurrentFont = PDFFontViewer.axms((PdfObject)this.fontDictionary, this.resources);
        }
        catch (Exception)
        {
        }
        this.hasFontViewer = (this.CurrentFont != null);
        if (!this.hasFontViewer)
        {
            // Without a viewer, the widths and descriptor are read directly, and isReady is
            // cleared again after LoadFontDescriptor has set it to true.
            this.LoadFontDescriptor();
            this.isReady = false;
            return;
        }
        // These reads run only when a viewer exists; on the other path LoadFontDescriptor has
        // already set both bounds.
        if (this.fontDictionary.ContainsKey2("FirstChar"))
        {
            this.firstChar = PdfStringHelpers.ConvertToPdfObject(this.fontDictionary.kiu("FirstChar")).aeds();
        }
        if (this.fontDictionary.ContainsKey2("LastChar"))
        {
            this.lastChar = PdfStringHelpers.ConvertToPdfObject(this.fontDictionary.kiu("LastChar")).aeds();
        }
    }

    internal bool GetHasFontFile()
    {
        return this.hasFontFile;
    }

    internal void SetHasFontFile(bool A_0)
    {
        this.hasFontFile = A_0;
    }

    internal PdfPageBase GetPage()
    {
        return this.page;
    }

    internal bool IsType0Font()
    {
        return this.CurrentFont is Type0Font;
    }

    internal bool HasSubsetPrefix()
    {
        if (this.fontDictionary == null)
        {
            return false;
        }
        PdfObject encoding = PDFFontViewer.axmv(this.fontDictionary, "Encoding");
        if (encoding == null)
        {
            return false;
        }
        if (encoding is PdfName)
        {
            string text = ((PdfName)encoding).aeee();
            // Only a name operand counts: a name such as WinAnsiEncoding returns true, while an
            // encoding dictionary or a missing entry returns false.
            return text != null && text.EndsWith("Encoding");
        }
        return false;
    }

    /// <summary>
    /// Serves a cached font for the size when one exists; otherwise the IsSymbolic state decides
    /// how the entry is built.
    /// </summary>
    public Font GetFontBySize(float A_0)
    {
        if (this.fontsBySize != null)
        {
            if (this.fontsBySize.ContainsKey(A_0))
            {
                return this.fontsBySize[A_0];
            }
        }
        else
        {
            this.fontsBySize = new Dictionary<float, Font>();
        }
        // For a non-symbolic font, BuildFontsBySize supplies a whole new cache that replaces the
        // current one, and that cache is expected to contain A_0.
        if (!this.IsSymbolic)
        {
            this.fontsBySize = this.BuildFontsBySize(A_0);
            return this.fontsBySize[A_0];
        }
        Font font = this.CreateSystemFont(A_0);
        if (font != null)
        {
            this.fontsBySize.Add(A_0, this.CreateSystemFont(A_0));
            return this.fontsBySize[A_0];
        }
        // flag stays true unless the first descendant of a Type0 font is a TTFFont whose axoe
        // value is false; when flag is true, the font is treated as non-symbolic from then on.
        bool flag = true;
        if (this.CurrentFont != null && this.CurrentFont is Type0Font)
        {
            TTFFont ttffont = ((Type0Font)this.CurrentFont).GetDescendantFont(0) as TTFFont;
            if (ttffont != null)
            {
                flag = ttffont.axoe;
            }
        }
        if (flag)
        {
            this.IsSymbolic = false;
        }
        // The descriptor is reloaded and isReady cleared, then the cache is rebuilt the same way
        // as for a non-symbolic font.
        this.LoadFontDescriptor();
        this.isReady = false;
        this.fontsBySize = this.BuildFontsBySize(A_0);
        return this.fontsBySize[A_0];
    }

    public Font CreateFont(float A_0, bool A_1)
    {
        // The font is fetched under the current IsSymbolic value; A_1 only affects later calls.
        Font result = this.GetFontBySize(A_0);
        this.IsSymbolic = A_1;
        return result;
    }

    public bool GetIsReady()
    {
        return this.isReady;
    }

    public void SetIsReady(bool A_0)
    {
        this.isReady = A_0;
    }

    public float GetCharWidth(char A_0)
    {
        // Only the low byte of the character indexes Widths: with firstChar 32, both 'A' (65) and
        // U+0141 (321, low byte 65) read GlyphWidths[33].
        int num = (A_0 & '\u00ff') - this.firstChar;
        if (num >= 0 && this.GlyphWidths != null)
        {
            if (num < this.GlyphWidths.Length)
            {
                return this.GlyphWidths[num];
            }
        }
        // CharWidths is keyed by the full character and holds thousandths, so 600 becomes 0.6; a
        // hit also sets UsesWidthTable.
        if (this.CharWidths != null)
        {
            if (this.CharWidths.ContainsKey(A_0))
            {
                this.UsesWidthTable = true;
                return this.CharWidths[A_0] / 1000f;
            }
        }
        if (this.Descriptor != null)
        {
            return (float)this.Descriptor.MissingWidth / 1000f;
        }
        // -1 signals that none of the three width sources had a value.
        return -1f;
    }

    public string ResolveFontName(string A_0)
    {
        // Only the descriptor's Flags decide the family, and bit 1 is checked before bit 2: Flags
        // 3 gives smallfonts, 2 gives Arial, and 0 or 4 gives Helvetica.
        this.LoadFontDescriptor();
        int flags = this.Descriptor.Flags;
        if ((flags & 1) != 0)
        {
            return "smallfonts";
        }
        if ((flags & 2) != 0)
        {
            return "Arial";
        }
        return "Helvetica";
    }

    public void LoadFontDescriptor()
    {
        PdfDictionary dictionary = this.fontDictionary;
        PdfObject baseFont = PDFFontViewer.axmv(dictionary, "BaseFont");
        PdfObject descriptor = PDFFontViewer.axmv(dictionary, "FontDescriptor");
        PdfObject firstCharObject = PDFFontViewer.axmv(dictionary, "FirstChar");
        PdfObject lastCharObject = PDFFontViewer.axmv(dictionary, "LastChar");
        PdfObject widthsObject = PDFFontViewer.axmv(dictionary, "Widths");
        if (widthsObject is IndirectReference)
        {
            widthsObject = ((IndirectReference)widthsObject).GetInnerObject();
        }
        PdfArray widths = widthsObject as PdfArray;
        string name = string.Empty;
        // isReady is set before any data is read; the fallback callers clear it again afterwards.
        this.isReady = true;
        string subtype = string.Empty;
        PdfObject subtypeObject = PDFFontViewer.axmv(dictionary, PdfNamedAction.b("", 16));
        if (firstCharObject != null)
        {
            this.firstChar = (firstCharObject as PdfNumber).aeds();
        }
        if (lastCharObject != null)
        {
            this.lastChar = (lastCharObject as PdfNumber).aeds();
        }
        if (widths != null)
        {
            // Each Widths entry is stored divided by 1000, so 500 becomes 0.5, the same scale that
            // GetCharWidth returns.
            this.GlyphWidths = new float[widths.GetCount()];
            int num = 0;
            while (num < widths.GetCount())
            {
                this.GlyphWidths[num] = (widths.GetItem(num) as PdfNumber).aedt() / 1000f;
                num++;
            }
        }
        // The name comes from BaseFont when present and otherwise from a second lookup on the same
        // dictionary; without either it stays empty.
        if (baseFont != null)
        {
            name = PdfStringHelpers.ConvertToPdfName(baseFont).aeee();
        }
        else
        {
            baseFont = PDFFontViewer.axmv(dictionary, PdfNamedAction.b("", 16));
            if (baseFont != null)
            {
                name = (baseFont as PdfName).aeee();
            }
        }
        if (subtypeObject != null)
        {
            subtype = PdfStringHelpers.ConvertToPdfName(subtypeObject).aeee();
        }
        if (name.Contains(PdfNamedAction.b("", 16)) && subtype == PdfNamedAction.b("", 16))
        {
            this.hasFontFile = true;
        }
        // A descriptor object from the dictionary is preferred; otherwise one is built from the
        // font name alone.
        if (descriptor != null)
        {
            this.Descriptor = new PDFFontDescriptor(descriptor);
        }
        else
        {
            this.Descriptor = new PDFFontDescriptor(name);
        }
        if (subtype == PdfNamedAction.b("", 16))
        {
            Type0Font type0Font = new Type0Font(name, dictionary, this.Descriptor);
            // When the Type0 font has descendants, the first one's descriptor replaces the one set
            // above, and its widths become CharWidths.
            if (type0Font.axtp != null && type0Font.axtp.Length > 0)
            {
                this.Descriptor = type0Font.axtp[0].Descriptor;
                this.CharWidths = (type0Font.axtp[0] as CIDFontType2).Widths;
            }
        }
    }

    /// <summary>
    /// Resolves a font by name against the installed-font table and caches it under the requested
    /// size.
    /// </summary>
    public Font ResolveFont(float A_0)
    {
        if (this.fontsBySize != null)
        {
            if (this.fontsBySize.ContainsKey(A_0))
            {
                return this.fontsBySize[A_0];
            }
        }
        else
        {
            this.fontsBySize = new Dictionary<float, Font>();
        }
        // FontFileNames is static, so the installed-font table is loaded once and then shared
        // across instances.
        if (FontCatalog.FontFileNames == null)
        {
            this.LoadInstalledFonts();
        }
        // The name is cut at the first comma and then at the first hyphen: Times-Roman becomes
        // Times, and Arial,Bold becomes Arial.
        string text = this.EncodedName;
        int num = text.IndexOf(",");
        if (num >= 0)
        {
            text = text.Substring(0, num);
        }
        int num2 = text.IndexOf("-");
        if (num2 >= 0)
        {
            text = text.Substring(0, num2);
        }
        // The plus sign is removed only when the trimmed name is not itself a key, so ABCDEF+Arial
        // becomes ABCDEFArial.
        if (text.Contains("+") && !FontCatalog.FontFileNames.ContainsKey(text))
        {
            text = text.Replace("+", "");
        }
        // The name is used directly when it appears among the table's values; otherwise
        // ResolveFontName picks a family from the descriptor flags.
        if (FontCatalog.FontFileNames.ContainsValue(text))
        {
            // The size key is known to be absent here because of the cache check at the top, so
            // Add does not meet a duplicate.
            this.fontsBySize.Add(A_0, new Font(text, A_0, this.Style()));
        }
        else
        {
            this.fontsBySize.Add(A_0, new Font(this.ResolveFontName(text), A_0, this.Style()));
        }
        return this.fontsBySize[A_0];
    }

    /// <summary>
    /// Follows the same resolution as ResolveFont, except that a symbolic font is never built here.
    /// </summary>
    public Font GetCachedFont(float A_0)
    {
        if (this.fontsBySize != null)
        {
            if (this.fontsBySize.ContainsKey(A_0))
            {
                return this.fontsBySize[A_0];
            }
        }
        else
        {
            this.fontsBySize = new Dictionary<float, Font>();
        }
        if (this.IsSymbolic)
        {
            // A symbolic font is only served from the cache, so an entry for A_0 must already
            // exist before this call.
            return this.fontsBySize[A_0];
        }
        if (FontCatalog.FontFileNames == null)
        {
            this.LoadInstalledFonts();
        }
        // The name trimming and the table lookup below repeat ResolveFont step for step.
        string text = this.EncodedName;
        int num = text.IndexOf(",");
        if (num >= 0)
        {
            text = text.Substring(0, num);
        }
        int num2 = text.IndexOf("-");
        if (num2 >= 0)
        {
            text = text.Substring(0, num2);
        }
        if (text.Contains("+") && !FontCatalog.FontFileNames.ContainsKey(text))
        {
            text = text.Replace("+", "");
        }
        if (FontCatalog.FontFileNames.ContainsValue(text))
        {
            this.fontsBySize.Add(A_0, new Font(text, A_0, this.Style()));
        }
        else
        {
            this.fontsBySize.Add(A_0, new Font(this.ResolveFontName(text), A_0, this.Style()));
        }
        return this.fontsBySize[A_0];
    }
}
