/*
 * Builds a font that Windows can draw with from the font held by fontViewer, and measures text
 * widths in that font. CreateFont and CopyFontState build TargetFont as a CidCache copy of
 * SourceFont's tables and settings, then register it in FontRegistry under the kzs() key and
 * value. CreateFont also has SubsetFont write a renamed font to bytes, and RegisterFontData loads
 * those bytes into privateFonts. The measuring methods take glyph advances from fontViewer, or
 * per-character widths from GetGlyphWidth, and scale them by a size factor and by horizontal
 * scaling. MeasureStringWidth can instead fall back to GDI+ measurement, using a font from
 * CreateFont.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class CMapParser2
{
    #region Methods

    /// <summary>
    /// Returns a GDI+ font with em size A_0. Only a call that finds privateFonts empty builds and
    /// registers a font; later calls reuse the most recently added family. If fontViewer has no
    /// render font, it returns null and privateFonts stays empty, so the next call tries again.
    /// </summary>
    private System.Drawing.Font CreateFont(float A_0)
    {
        CidCache tf;
        byte[] fontBytes = null;
        byte[] tableData;
        uint index, length;
        if (privateFonts.Families.Length == 0)
        {
            // SourceFont is fetched again on each pass through this branch, unlike in
            // CopyFontState, which fetches it only when it is null.
            SourceFont = fontViewer.GetRenderTTFont();
            if (SourceFont == null)
            {
                return null;
            }
            if (TargetFont == null)
            {
                TargetFont = new CidCache();
                // Only a CidCache source has its tables copied; any other source leaves TargetFont
                // fresh apart from the settings applied below.
                if (SourceFont is CidCache)
                {
                    tf = SourceFont as CidCache;
                    TargetFont.lhx(tf.__nbbb965ab0c80d6538cf2184b().adkz().eqm());

                    // Each table is copied only if the source has it. A new table of the same kind
                    // is attached to the target, then the source table's raw bytes from eqo are
                    // assigned to it; the index and length outputs are not used.
                    if (tf.__nbbb965ab0c80d6538cf2184b().adlk() != null)
                    {
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new CmapTable(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                        tf.__nbbb965ab0c80d6538cf2184b().adlk().eqo(out tableData, out index, out length);
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlk().aacv = tableData;
                    }
                    if (tf.__nbbb965ab0c80d6538cf2184b().adlm() != null)
                    {
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new HmtxTable(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                        tf.__nbbb965ab0c80d6538cf2184b().adlm().eqo(out tableData, out index, out length);
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlm().svp = tableData;
                    }
                    if (tf.__nbbb965ab0c80d6538cf2184b().adll() != null)
                    {
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new NameTable2(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                        tf.__nbbb965ab0c80d6538cf2184b().adll().eqo(out tableData, out index, out length);
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adll().ulv = tableData;
                    }
                    if (tf.__nbbb965ab0c80d6538cf2184b().adlb() != null)
                    {
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxe(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxm());
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxd(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxn());
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxg(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxo());
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxi(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxj());
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxk(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxl());
                        TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxl(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxk());
                    }
                }
                // These settings and the kzs() value are applied to TargetFont whether or not the
                // source was a CidCache.
                TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4a44dc15364204a80fe80e90(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__n3fdba35f04dc8c462986c992());
                TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4fc82b26aecb47d2868c4efb(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__nb17ef6d19c7a5b1ee83b907c());
                TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4a44dc15364204a80fe80e90(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__n8527a891e224136950ff32ca());
                TargetFont.__neb624dbe56eb6620ae62080c(kzs().Value);
                // fontBytes is still null at this point; SubsetFont does not read its argument's
                // contents and returns newly written bytes.
                fontBytes = SubsetFont(fontBytes);
            }
            // fontBytes is null here when TargetFont already existed, for example after
            // CopyFontState, so the bytes are still built before registration.
            if (fontBytes == null)
            {
                fontBytes = SubsetFont(fontBytes);
            }
            // This must run before the return below, which reads the last family in privateFonts.
            RegisterFontData(fontBytes);

            FontRegistry.nje().njf(kzs().Key, kzs().Value, TargetFont);
        }

        // Families.Length - 1 selects the newest family; with a single registered font that is
        // index 0.
        return new System.Drawing.Font(privateFonts.Families[privateFonts.Families.Length - 1], A_0);
    }

    /// <summary>
    /// Builds TargetFont the same way CreateFont does and registers it in FontRegistry, but it
    /// writes no font bytes and adds nothing to privateFonts.
    /// </summary>
    internal void CopyFontState()
    {
        CidCache tf;
        byte[] tableData;
        uint index, length;
        if (SourceFont == null)
        {
            SourceFont = fontViewer.GetRenderTTFont();
        }
        if (TargetFont == null && SourceFont != null)
        {
            TargetFont = new CidCache();
            if (SourceFont is CidCache)
            {
                tf = SourceFont as CidCache;
                TargetFont.lhx(tf.__nbbb965ab0c80d6538cf2184b().adkz().eqm());

                if (tf.__nbbb965ab0c80d6538cf2184b().adlk() != null)
                {
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new CmapTable(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                    tf.__nbbb965ab0c80d6538cf2184b().adlk().eqo(out tableData, out index, out length);
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlk().aacv = tableData;
                }
                if (tf.__nbbb965ab0c80d6538cf2184b().adlm() != null)
                {
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new HmtxTable(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                    tf.__nbbb965ab0c80d6538cf2184b().adlm().eqo(out tableData, out index, out length);
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlm().svp = tableData;
                }
                if (tf.__nbbb965ab0c80d6538cf2184b().adll() != null)
                {
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adkx(new NameTable2(TargetFont.__nbbb965ab0c80d6538cf2184b()));
                    tf.__nbbb965ab0c80d6538cf2184b().adll().eqo(out tableData, out index, out length);
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adll().ulv = tableData;
                }
                if (tf.__nbbb965ab0c80d6538cf2184b().adlb() != null)
                {
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxe(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxm());
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxd(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxn());
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxg(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxo());
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxi(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxj());
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxk(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxl());
                    TargetFont.__nbbb965ab0c80d6538cf2184b().adlb().yxl(tf.__nbbb965ab0c80d6538cf2184b().adlb().yxk());
                }
            }
        }
        // Unlike the table copies, these settings are applied on every call, so an existing
        // TargetFont picks up the current SourceFont values.
        TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4a44dc15364204a80fe80e90(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__n3fdba35f04dc8c462986c992());
        TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4fc82b26aecb47d2868c4efb(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__nb17ef6d19c7a5b1ee83b907c());
        TargetFont.__nf5ca38f748a1d6eaf726b8a4().__n4a44dc15364204a80fe80e90(SourceFont.__nf5ca38f748a1d6eaf726b8a4().__n8527a891e224136950ff32ca());
        TargetFont.__neb624dbe56eb6620ae62080c(kzs().Value);

        FontRegistry.nje().njf(kzs().Key, kzs().Value, TargetFont);
    }

    /// <summary>
    /// Copies the font bytes into unmanaged memory for PrivateFontCollection.AddMemoryFont and
    /// frees that buffer right after the call. A null array throws at A_0.Length.
    /// </summary>
    private void RegisterFontData(byte[] A_0)
    {
        IntPtr pdfFontPointer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(A_0.Length);
        System.Runtime.InteropServices.Marshal.Copy(A_0, 0, pdfFontPointer, A_0.Length);
        privateFonts.AddMemoryFont(pdfFontPointer, A_0.Length);
        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pdfFontPointer);
    }

    internal void ClearState()
    {
    }

    /// <summary>
    /// Produces the bytes that CreateFont passes to RegisterFontData. The incoming contents of A_0
    /// are never read; A_0 is replaced by the written font.
    /// </summary>
    private byte[] SubsetFont(byte[] A_0)
    {
        byte[] fontBytes = null;
        CidCache pdfFont;

        // The source font data comes from FontRegistry, looked up by the name that
        // PdfNamedAction.b returns and the style mapped from this.FontStyle.
        ContentSource fontData = FontRegistry.nje().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 5), ToFontStyle(this.FontStyle), string.Empty).ngc();
        fontBytes = new byte[fontData.__n4e07408562bedb8b60ce05c1().Length];
        // The buffer is sized from the stream length, and the whole stream is read into it in one
        // call.
        fontData.__n4e07408562bedb8b60ce05c1().Read(fontBytes, 0, fontBytes.Length);
        pdfFont = (CidCache)ObjectFactory.zay().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c((NamedResource)ContextFactory.huo(), (StreamSource)new ByteArgument(fontBytes));
        FontNameSetter nameSetter = pdfFont.__nbbb965ab0c80d6538cf2184b().adla();
        // The parsed font is renamed to kzs().Value, the same value that CreateFont and
        // CopyFontState give TargetFont.
        nameSetter.__n434c9b5ae514646bbd91b500(kzs().Value);
        using (MemoryStream fontMs = new MemoryStream())
        {
            EmbeddedFontWriterBase fontWriter = EmbeddedFontWriterBase.svs(pdfFont, fontMs);
            // The writer fills fontMs. ToArray still returns the data after Close, because a
            // MemoryStream keeps its buffer.
            fontWriter.svs();
            fontMs.Close();
            A_0 = fontMs.ToArray();
        }

        return A_0;
    }

    /// <summary>
    /// Returns the total scaled width of A_2. For example, advances 0.5 and 0.6 with acvr() = 10
    /// and acvo() = 150 give 1.1 × 10 × 1.5 = 16.5.
    /// </summary>
    public double MeasureTextWidth(FormRenderContext A_0, TextState A_1, string A_2, int A_3)
    {
        int i;
        float TJ = 0.0f;

        // acvo() is treated as a percentage, so 150 becomes 1.5. Taking the absolute value makes a
        // negative scaling measure the same as a positive one.
        float horScaling = Math.Abs(A_1.acvo() / 100.0f);

        if (fontViewer == null)
        {
            for (i = 0; i < A_2.Length; i++)
            {
                float glyphWidth = GetGlyphWidth(A_2[i]);
                // A negative width stops the loop and is returned unscaled, so the caller receives
                // the negative value itself.
                if (glyphWidth < 0f)
                {
                    return glyphWidth;
                }
                TJ += glyphWidth;
            }

            TJ *= A_1.acvr();
            TJ *= horScaling;
            return TJ;
        }

        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = fontViewer.GetGlyphs(UnescapeControlChars(A_2));
        }
        catch (ArgumentOutOfRangeException E)
        {
            // TJ is still 0 here, so a failed glyph lookup measures as zero width.
            return TJ;
        }
        foreach (PDFGlyph pdfGlyph in glyphs)
        {
            float temp;
            System.Windows.Point p = pdfGlyph.Advance;
            temp = (float)p.X;
            temp *= A_1.acvr();
            temp *= horScaling;
            TJ += temp;
        }
        return TJ;
    }

    /// <summary>
    /// Measures A_0 with A_1 as the size factor and A_2 as horizontal scaling. A_2 is used directly
    /// as a factor, not divided by 100 as in the other methods.
    /// </summary>
    public double MeasureStringWidth(string A_0, float A_1, float A_2)
    {
        int i;
        float TJ = 0.0f;

        float horScaling = Math.Abs(A_2);

        if (Widths != null)
        {
            for (i = 0; i < A_0.Length; i++)
            {
                float glyphWidth = GetGlyphWidth(A_0[i]);
                // Stops at the first character whose width is zero or negative and keeps the sum
                // so far. For example, widths 0.5, 0.6, 0 at size 12 with scaling 1 give 13.2.
                if (glyphWidth <= 0)
                {
                    break;
                }
                TJ += glyphWidth;
            }

            TJ *= A_1;
            TJ *= horScaling;
            // A zero or negative total is discarded, and the method falls through to the other
            // measuring paths.
            if (TJ > 0f)
            {
                return TJ;
            }
            TJ = 0f;
        }
        // When kzt() is false, the width comes from Graphics.MeasureString on a 1×1 bitmap and is
        // returned without the A_2 scaling.
        if (!this.kzt())
        {
            FontEntry2 newFont = GetCachedFont(A_1);
            System.Drawing.Font font = CreateFont(newFont);
            using (Image t = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(t))
                {
                    SizeF siz = g.MeasureString(A_0, font, PointF.Empty, new StringFormat());
                    TJ = siz.Width;
                }
            }
            return TJ;
        }

        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = fontViewer.GetGlyphs(UnescapeControlChars(A_0));
        }
        catch (ArgumentOutOfRangeException E)
        {
            // TJ is 0 here on every path, so a failed glyph lookup measures as zero width.
            return TJ;
        }
        foreach (PDFGlyph pdfGlyph in glyphs)
        {
            float temp;
            System.Windows.Point p = pdfGlyph.Advance;
            temp = (float)p.X;
            temp *= A_1;
            temp *= horScaling;
            TJ += temp;
        }
        return TJ;
    }

    /// <summary>
    /// Returns the advance of each glyph, scaled like the fontViewer path of MeasureTextWidth. The
    /// list is empty when GetGlyphs throws ArgumentOutOfRangeException.
    /// </summary>
    public List<float> GetGlyphAdvances(FormRenderContext A_0, TextState A_1, string A_2, int A_3)
    {
        float horScaling = Math.Abs(A_1.acvo() / 100.0f);

        List<float> lstReturn = new List<float>();

        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = fontViewer.GetGlyphs(UnescapeControlChars(A_2));
        }
        catch (ArgumentOutOfRangeException E)
        {
            return lstReturn;
        }
        foreach (PDFGlyph pdfGlyph in glyphs)
        {
            float temp;
            System.Windows.Point p = pdfGlyph.Advance;
            temp = (float)p.X;
            temp *= A_1.acvr();
            temp *= horScaling;
            lstReturn.Add(temp);
        }
        return lstReturn;
    }

    /// <summary>
    /// A_0 is a percentage and A_1 an integer size factor. For example, A_0 = 80 and A_1 = 10 turn
    /// an advance of 0.6 into 0.6 × 10 × 0.8 = 4.8.
    /// </summary>
    public List<float> GetScaledGlyphAdvances(float A_0, int A_1, string A_2)
    {
        float horScaling = Math.Abs(A_0 / 100.0f);

        List<float> lstReturn = new List<float>();

        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = fontViewer.GetGlyphs(UnescapeControlChars(A_2));
        }
        catch (ArgumentOutOfRangeException E)
        {
            return lstReturn;
        }
        foreach (PDFGlyph pdfGlyph in glyphs)
        {
            float temp;
            System.Windows.Point p = pdfGlyph.Advance;
            temp = (float)p.X;
            temp *= A_1;
            temp *= horScaling;
            lstReturn.Add(temp);
        }
        return lstReturn;
    }
    #endregion
}
