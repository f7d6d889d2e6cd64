/*
 * Resolves the stored font name to a renderable font and measures text width with it.
 * BuildFontEntries cleans the name and picks an installed font by it. CreateFont and
 * ApplyFontSettings both fill OutputFont from the render font (Program): they copy its TrueType
 * cvt, prep and fpgm tables and its maxp limits, apply its metrics, and register the result under
 * DefaultEntry. CreateFont also serializes a renamed font program into the GDI+ FontCollection and
 * returns a font built from it. The measuring methods scale glyph or character advances by font
 * size and horizontal scale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontLoader2
{
    /// <summary>
    /// Returns a dictionary that holds a single entry keyed by size. FontNameMap is filled on first
    /// use, so the installed fonts are loaded lazily.
    /// </summary>
    private Dictionary<float, WpfFont> BuildFontEntries(float size)
    {
        Dictionary<float, WpfFont> widths = new Dictionary<float, WpfFont>();

        if (FontNameMap == null)
        {
            LoadInstalledFonts();
        }

        // For a name that contains a plus, the map gains a key made of the name with its plus
        // signs removed, pointing to the full name. An existing key is left as it is, so repeated
        // calls add no duplicates.
        if (!string.IsNullOrEmpty(FontName()) && FontName().Contains("+"))
        {
            if (!FontNameMap.ContainsKey(FontName().Replace("+", "")))
            {
                FontNameMap.Add(FontName().Replace("+", ""), FontName());
            }
        }

        string name = FontName();
        int index = name.IndexOf("+");

        // Keeps only the part before the first plus, e.g. "ABCDEF+Arial" becomes "ABCDEF".
        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        index = name.IndexOf(PdfNamedAction.b("", 1));

        if (index >= 0)
        {
            name = name.Substring(0, index);
        }

        if (name.Contains(PdfNamedAction.b("", 1)) && !FontNameMap.ContainsKey(name))
        {
            name = name.Replace(PdfNamedAction.b("", 1), "");
        }

        if (name.Contains(PdfNamedAction.b("", 1)))
        {
            name = name.Replace(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }

        if (name.Contains(PdfNamedAction.b("", 1)))
        {
            name = name.Replace(PdfNamedAction.b("", 1), "");
        }

        name = name.Trim();

        // An exact match of the raw name overrides all the cleanup above.
        if (FontName() == PdfNamedAction.b("", 1))
        {
            name = PdfNamedAction.b("", 1);
        }

        //If find the font from file list.
        if (FontNameMap.ContainsValue(name))
        {
            widths.Add(size, new WpfFont(name, size, Style()));
        }
        else
        {
            widths.Add(size, new WpfFont(MapName(name), size, Style()));
        }

        return widths;
    }

    /// <summary>
    /// Builds the embedded font only when the collection is still empty; later calls reuse the
    /// family already loaded. Returns null when no render font is available.
    /// </summary>
    private System.Drawing.Font CreateFont(float size)
    {
        byte[] fontData = null;

        if (FontCollection.Families.Length == 0)
        {
            Program = FontViewer.GetRenderTTFont();

            if (Program == null)
            {
                return null;
            }

            // OutputFont is shared with ApplyFontSettings, so whichever method runs first builds
            // it and the other one reuses it.
            if (OutputFont == null)
            {
                OutputFont = new TrueTypeFont2();

                // Only a TrueTypeFont2 source supplies tables. For any other program type,
                // OutputFont receives only the metrics, name and family applied below.
                if (Program is TrueTypeFont2)
                {
                    TrueTypeFont2 source = Program as TrueTypeFont2;
                    byte[] data;
                    uint checksum, length;

                    OutputFont.SetSourceFont(source.Tables().GetHeaderTable().Font());

                    if (source.Tables().GetCvtTable() != null)
                    {
                        OutputFont.Tables().AddTable(new CvtTableLoader(OutputFont.Tables()));
                        source.Tables().GetCvtTable().ReadRawTable(out data, out checksum, out length);
                        OutputFont.Tables().GetCvtTable().tableData = data;
                    }

                    if (source.Tables().GetPrepTable() != null)
                    {
                        OutputFont.Tables().AddTable(new PrepProgram(OutputFont.Tables()));
                        source.Tables().GetPrepTable().ReadRawTable(out data, out checksum, out length);
                        OutputFont.Tables().GetPrepTable().Instructions = data;
                    }

                    if (source.Tables().GetFpgmTable() != null)
                    {
                        OutputFont.Tables().AddTable(new FpgmTableReader(OutputFont.Tables()));
                        source.Tables().GetFpgmTable().ReadRawTable(out data, out checksum, out length);
                        OutputFont.Tables().GetFpgmTable().programData = data;
                    }

                    // Copies the maxp limits along with the instruction tables above, so that the
                    // copied cvt, prep and fpgm data keep the zone, storage, function and stack
                    // sizes they were written for.
                    if (source.Tables().GetMaxProfile() != null)
                    {
                        OutputFont.Tables().GetMaxProfile().SetMaxZones(source.Tables().GetMaxProfile().GetMaxZones());
                        OutputFont.Tables().GetMaxProfile().SetMaxTwilightPoints(source.Tables().GetMaxProfile().GetMaxTwilightPoints());
                        OutputFont.Tables().GetMaxProfile().SetMaxStorage(source.Tables().GetMaxProfile().GetMaxStorage());
                        OutputFont.Tables().GetMaxProfile().SetMaxFunctionDefs(source.Tables().GetMaxProfile().GetMaxFunctionDefs());
                        OutputFont.Tables().GetMaxProfile().SetMaxInstructionDefs(source.Tables().GetMaxProfile().GetMaxInstructionDefs());
                        OutputFont.Tables().GetMaxProfile().SetMaxStackElements(source.Tables().GetMaxProfile().GetMaxStackElements());
                    }
                }

                OutputFont.Metrics().Apply(Program.Metrics().Text());
                OutputFont.Metrics().SetName(Program.Metrics().Name());
                OutputFont.Metrics().Apply(Program.Metrics().Style());
                OutputFont.SetFamilyName(DefaultEntry().Value);
                fontData = SerializeFontData(fontData);
            }

            // Reached when OutputFont already existed before this call, so the step above that
            // serializes did not run.
            if (fontData == null)
            {
                fontData = SerializeFontData(fontData);
            }

            LoadFontData(fontData);

            FontCache3 cache = GetDocumentFontCache();
            // Registers the alias only when the current page belongs to a document;
            // GetDocumentFontCache returns null otherwise.
            cache.RegisterAlias(DefaultEntry().Key, DefaultEntry().Value, OutputFont);
        }

        // Uses the last family on the assumption that the font just loaded by LoadFontData was
        // appended at the end.
        return new System.Drawing.Font(FontCollection.Families[FontCollection.Families.Length - 1], size);
    }

    /// <summary>
    /// Repeats CreateFont's OutputFont setup without loading any GDI+ data. Metrics, name and
    /// family are reapplied on every call, even when OutputFont already exists.
    /// </summary>
    internal void ApplyFontSettings(FontCache3 cache)
    {
        if (Program == null)
        {
            Program = FontViewer.GetRenderTTFont();
        }

        if (OutputFont == null && Program != null)
        {
            OutputFont = new TrueTypeFont2();

            if (Program is TrueTypeFont2)
            {
                TrueTypeFont2 source = Program as TrueTypeFont2;
                byte[] data;
                uint checksum, length;

                OutputFont.SetSourceFont(source.Tables().GetHeaderTable().Font());

                if (source.Tables().GetCvtTable() != null)
                {
                    OutputFont.Tables().AddTable(new CvtTableLoader(OutputFont.Tables()));
                    source.Tables().GetCvtTable().ReadRawTable(out data, out checksum, out length);
                    OutputFont.Tables().GetCvtTable().tableData = data;
                }

                if (source.Tables().GetPrepTable() != null)
                {
                    OutputFont.Tables().AddTable(new PrepProgram(OutputFont.Tables()));
                    source.Tables().GetPrepTable().ReadRawTable(out data, out checksum, out length);
                    OutputFont.Tables().GetPrepTable().Instructions = data;
                }

                if (source.Tables().GetFpgmTable() != null)
                {
                    OutputFont.Tables().AddTable(new FpgmTableReader(OutputFont.Tables()));
                    source.Tables().GetFpgmTable().ReadRawTable(out data, out checksum, out length);
                    OutputFont.Tables().GetFpgmTable().programData = data;
                }

                if (source.Tables().GetMaxProfile() != null)
                {
                    OutputFont.Tables().GetMaxProfile().SetMaxZones(source.Tables().GetMaxProfile().GetMaxZones());
                    OutputFont.Tables().GetMaxProfile().SetMaxTwilightPoints(source.Tables().GetMaxProfile().GetMaxTwilightPoints());
                    OutputFont.Tables().GetMaxProfile().SetMaxStorage(source.Tables().GetMaxProfile().GetMaxStorage());
                    OutputFont.Tables().GetMaxProfile().SetMaxFunctionDefs(source.Tables().GetMaxProfile().GetMaxFunctionDefs());
                    OutputFont.Tables().GetMaxProfile().SetMaxInstructionDefs(source.Tables().GetMaxProfile().GetMaxInstructionDefs());
                    OutputFont.Tables().GetMaxProfile().SetMaxStackElements(source.Tables().GetMaxProfile().GetMaxStackElements());
                }
            }
        }

        OutputFont.Metrics().Apply(Program.Metrics().Text());
        OutputFont.Metrics().SetName(Program.Metrics().Name());
        OutputFont.Metrics().Apply(Program.Metrics().Style());
        OutputFont.SetFamilyName(DefaultEntry().Value);

        // A cache that is passed in takes precedence. Without one, the alias goes to the global
        // FontResolver instance instead.
        if (cache != null)
        {
            cache.RegisterAlias(DefaultEntry().Key, DefaultEntry().Value, OutputFont);
            return;
        }

        global::FontResolver.GetInstance().AddAlias(DefaultEntry().Key, DefaultEntry().Value, OutputFont);
    }

    /// <summary>
    /// Copies the bytes to unmanaged memory because AddMemoryFont takes a pointer and a length. The
    /// buffer is released right after the call.
    /// </summary>
    private void LoadFontData(byte[] data)
    {
        IntPtr ptrData = Marshal.AllocCoTaskMem(data.Length);
        Marshal.Copy(data, 0, ptrData, data.Length);
        FontCollection.AddMemoryFont(ptrData, data.Length);
        Marshal.FreeCoTaskMem(ptrData);
    }

    internal void Refresh()
    {
    }

    /// <summary>
    /// Returns the cache of the current page's document, or null when there is no page or the page
    /// has no document.
    /// </summary>
    internal FontCache3 GetDocumentFontCache()
    {
        if (currentPage != null && currentPage.Document != null)
        {
            return currentPage.Document.DocumentFontCache;
        }
        else if (currentPage != null)
        {
            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The argument is not read. The result always comes from the font the resolver loads by the
    /// given name in the current style, renamed to DefaultEntry's value.
    /// </summary>
    private byte[] SerializeFontData(byte[] fontProgram)
    {
        StreamSource embedFont = global::FontResolver.GetInstance().Load(PdfNamedAction.b("FontArabic8", 8), ToDrawingStyle(Style()), string.Empty).GetStreamSource();
        byte[] fontBytes = new byte[embedFont.GetStream().Length];
        // Fills the buffer from the stream's current position with a single Read call.
        embedFont.GetStream().Read(fontBytes, 0, fontBytes.Length);

        TrueTypeFont2 ttfRead = (TrueTypeFont2)ServiceLocator2.GetInstance().ParserFactory().Load((NamedItem)SharedServices.GetContext(), (ContentSource2)new MemoryStreamSource(fontBytes));

        NameTable3 sec = ttfRead.Tables().GetNameTable();
        sec.SetFontName(DefaultEntry().Value);

        //Embed Font.
        using (MemoryStream subsetStream = new MemoryStream())
        {
            // StreamProcessor writes the renamed font into the memory stream, and the bytes it
            // produced are returned.
            StreamProcessor processor = StreamProcessor.Create((ITextRun)ttfRead, (Stream)subsetStream);
            processor.Process();

            return subsetStream.ToArray();
        }
    }

    /// <summary>
    /// The horizontal scale is a percentage whose sign is dropped. For example, -150 gives a factor
    /// of 1.5, and a glyph advance of 0.5 at size 12 then adds 0.5 × 12 × 1.5 = 9.
    /// </summary>
    public double MeasureTextAdvance(AppearanceWriter writer, TextElement element, string text, int index)
    {
        float width = 0f;
        float scale = Math.Abs(element.GetHorizontalScale() / 100f);

        if (FontViewer != null)
        {
            IList<PDFGlyph> glyphs = null;

            try
            {
                glyphs = FontViewer.GetGlyphs(NormalizeDelimiters(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return width;
            }

            foreach (PDFGlyph glyph in glyphs)
            {
                float advance = (float)glyph.Advance.X;
                advance *= element.GetFontSize();
                advance *= scale;
                width += advance;
            }

            return width;
        }

        // This path runs when there is no viewer. It sums per-character widths, and a negative
        // width from GetCharWidth is returned immediately as the result.
        for (int i = 0; i < text.Length; i++)
        {
            float charWidth = GetCharWidth(text[i]);

            if (charWidth < 0f)
            {
                return charWidth;
            }

            width += charWidth;
        }

        width *= element.GetFontSize();
        width *= scale;
        return width;
    }

    /// <summary>
    /// Unlike MeasureTextAdvance, horizontalScale here is used directly as a factor, not as a
    /// percentage. There are three tiers: character widths, then symbolic glyphs, then GDI+
    /// measurement.
    /// </summary>
    public double MeasureStringWidth(string text, float fontSize, float horizontalScale)
    {
        float width = 0f;
        float scale = Math.Abs(horizontalScale);

        if (CharWidths != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                float charWidth = GetCharWidth(text[i]);

                // Summing stops at the first character with a width of zero or less, so only the
                // prefix before it counts. For example, widths 0.5, 0.6, 0 at size 10 with scale 1
                // give 11.
                if (charWidth <= 0f)
                {
                    break;
                }

                width += charWidth;
            }

            width *= fontSize;
            width *= scale;

            // A positive total is final. A zero total is reset and measured again by the later
            // tiers.
            if (width > 0f)
            {
                return width;
            }

            width = 0f;
        }

        if (IsSymbolic())
        {
            IList<PDFGlyph> glyphs = null;

            try
            {
                glyphs = FontViewer.GetGlyphs(NormalizeDelimiters(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return width;
            }

            foreach (PDFGlyph glyph in glyphs)
            {
                float advance = (float)glyph.Advance.X;
                advance *= fontSize;
                advance *= scale;
                width += advance;
            }

            return width;
        }

        // This GDI+ fallback measures the string on a 1×1 bitmap. MeasureString's result ignores
        // fontSize scaling beyond what the cached font carries, and it ignores horizontalScale.
        WpfFont cachedFont = GetCachedFont(fontSize);
        System.Drawing.Font font = ToDrawingFont(cachedFont);

        using (System.Drawing.Image image = new System.Drawing.Bitmap(1, 1))
        {
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
            {
                System.Drawing.SizeF size = graphics.MeasureString(text, font, System.Drawing.PointF.Empty, new System.Drawing.StringFormat());
                width = size.Width;
            }
        }

        return width;
    }

    /// <summary>
    /// Returns one scaled advance per glyph, with the same percentage scale as MeasureTextAdvance.
    /// The list is empty when glyph lookup throws ArgumentOutOfRangeException.
    /// </summary>
    public List<float> GetGlyphAdvances(AppearanceWriter writer, TextElement element, string text, int index)
    {
        float scale = Math.Abs(element.GetHorizontalScale() / 100f);
        List<float> advances = new List<float>();
        IList<PDFGlyph> glyphs = null;

        try
        {
            glyphs = FontViewer.GetGlyphs(NormalizeDelimiters(text));
        }
        catch (ArgumentOutOfRangeException)
        {
            return advances;
        }

        foreach (PDFGlyph glyph in glyphs)
        {
            float advance = (float)glyph.Advance.X;
            advance *= element.GetFontSize();
            advance *= scale;
            advances.Add(advance);
        }

        return advances;
    }
}
