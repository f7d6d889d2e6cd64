/*
 * Measures, encodes and draws text for the font held in fontViewer. MeasureWidths picks one width
 * source in order: the Widths table, glyph advances from fontViewer when kzt() holds, or GDI+
 * string measurement. EncodeText tries a chain of lookups for each new Unicode character until one
 * gives a usable code, then stores the glyph in the CidCache that FontRegistry holds for
 * kzs().Value. RenderGlyphs gets glyphs, positions and scales the canvas according to the font
 * type, then draws each outline and advances, restoring the canvas state it saved. The charCodes
 * list persists across EncodeText calls, so each character is encoded only once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LanvoDex.General.Render.Graphics;
using LanvoDex.General.Render.Font;
using LanvoDex.Actions;

internal partial class CMapParser2
{
    #region Functions

    /// <summary>
    /// The list's length follows the path taken: one entry per unicode character from the table,
    /// one per glyph from fontViewer, or one per characterCode character from GDI+; only the first
    /// two multiply by fontSize and the width scale.
    /// </summary>
    public List<float> MeasureWidths(string unicode, string characterCode, float fontSize, float widthScale)
    {
        List<float> widths = new List<float>();
        // Taking the absolute value keeps widths non-negative when the scale is negative.
        float widthMultiple = Math.Abs(widthScale);
        bool useGlyphs = false;
        if (Widths != null)
        {
            for (int index = 0; index < unicode.Length; index++)
            {
                float width = GetGlyphWidth(unicode[index]);
                // A width of zero or less means the table has no entry, and when kzt() holds the
                // whole string is remeasured from glyphs rather than mixing sources; otherwise the
                // entry is kept. Example: a table width of 0.5 at size 12 and scale 1 gives 6.
                if (width <= 0f && kzt())
                {
                    useGlyphs = true;
                    break;
                }
                width = width * fontSize * widthMultiple;
                widths.Add(width);
            }
            if (!useGlyphs)
            {
                return widths;
            }
            // Partial table results are dropped so the glyph path starts from an empty list.
            widths.Clear();
        }
        if (kzt())
        {
            IList<PDFGlyph> gs = null;
            try
            {
                gs = fontViewer.GetGlyphs(UnescapeControlChars(unicode));
            }
            catch (ArgumentOutOfRangeException)
            {
                // A failed glyph lookup yields an empty list instead of an exception.
                return widths;
            }
            foreach (PDFGlyph g in gs)
            {
                float width = (float)g.Advance.X;
                width *= fontSize;
                width *= widthMultiple;
                widths.Add(width);
            }
            return widths;
        }
        FontEntry2 entry = ResolveFont(fontSize);
        System.Drawing.Font font = CreateFont(entry);
        // The 1×1 bitmap only supplies a Graphics to measure with; each character is measured
        // alone with a default StringFormat, so the widths include GDI+ padding.
        using (System.Drawing.Bitmap tmpImage = new System.Drawing.Bitmap(1, 1))
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tmpImage))
            {
                string str = characterCode;
                foreach (char chr in str)
                {
                    System.Drawing.SizeF size = g.MeasureString(chr.ToString(), font, System.Drawing.PointF.Empty, new System.Drawing.StringFormat());
                    float w = size.Width;
                    widths.Add(w);
                }
            }
        }
        return widths;
    }

    public void EncodeText(string unicode, string characterCode)
    {
        // Created on first use and kept for later calls, which lets repeated calls skip characters
        // already handled.
        if (charCodes == null)
        {
            charCodes = new List<char>();
        }
        FontRegistry registry = FontRegistry.nje();
        KeyValuePair<string, string> fontKey = kzs();
        CidCache cache = (CidCache)registry.njd(fontKey.Value);
        // Without a registered cache there is nowhere to store glyphs, so nothing is recorded.
        if (cache == null)
        {
            return;
        }
        // Decoded once before the loop and read only in the branches for the subtype named by
        // PdfNamedAction.b.
        string decoded = string.Empty;
        if (fontViewer.Subtype == PdfNamedAction.b("", 11) && fontViewer.Encoding != null)
        {
            decoded = fontViewer.Encoding.GetDecodeString(fontViewer, characterCode);
        }
        CharComparer code = null;
        for (int index = 0; index < unicode.Length; index++)
        {
            // A character seen earlier, in this call or a previous one, is skipped, so duplicates
            // are encoded once.
            if (charCodes.IndexOf(unicode[index]) >= 0)
            {
                continue;
            }
            charCodes.Add(unicode[index]);
            // Each later lookup runs only while IsUnresolvedCode still holds, so the first source
            // that resolves wins; characterCode and decoded are indexed by the same index as
            // unicode and must be at least as long.
            code = new FontKey(0);
            if (fontViewer is TTFFont)
            {
                int num = (fontViewer as TTFFont).aifd(characterCode[index]);
                code = new FontKey(num);
            }
            // For this subtype, the descendant CIDFontType2 is tried with the decoded character,
            // then the raw decoded character value itself.
            if (fontViewer.Subtype == PdfNamedAction.b("", 11) && IsUnresolvedCode(code))
            {
                CIDFontType2 descendantFont = (fontViewer as Type0Font).GetDescendantFont(0) as CIDFontType2;
                if (descendantFont != null)
                {
                    int num = descendantFont.aifd(decoded[index]);
                    code = new FontKey(num);
                }
                if (IsUnresolvedCode(code))
                {
                    code = new FontKey(decoded[index]);
                }
            }
            if (IsUnresolvedCode(code) && fontViewer is Type1CFont)
            {
                int num = (fontViewer as Type1CFont).aihe(characterCode[index]);
                code = new FontKey(num);
            }
            // For these font kinds, a name looked up by character code through SingletonHolder is
            // tried next.
            if (((object)SourceFont is Type1Font || (object)SourceFont is CustomEncoding) && IsUnresolvedCode(code))
            {
                code = new CharCode(SingletonHolder.GetInstance().GetName((int)characterCode[index]));
            }
            // The last three attempts query SourceFont's mapping by the Unicode character, then by
            // the character code through two different lookups.
            if (IsUnresolvedCode(code))
            {
                code = SourceFont.__n6f4b6612125fb3a0daecd279().__n5feceb66ffc86f38d952786c(unicode[index]);
            }
            if (IsUnresolvedCode(code))
            {
                code = SourceFont.__n6f4b6612125fb3a0daecd279().__n5feceb66ffc86f38d952786c(characterCode[index]);
            }
            if (IsUnresolvedCode(code))
            {
                code = SourceFont.__n6f4b6612125fb3a0daecd279().__n6b86b273ff34fce19d6b804e(characterCode[index]);
            }
            // An unresolved character is removed from charCodes so a later call can try it again.
            if (IsUnresolvedCode(code))
            {
                charCodes.Remove(unicode[index]);
                continue;
            }
            GlyphState glyph = SourceFont.__n6b51d431df5d7f141cbececc(code);
            if (glyph == null)
            {
                charCodes.Remove(unicode[index]);
                continue;
            }
            CharComparer existing = cache.__n6f4b6612125fb3a0daecd279().__n5feceb66ffc86f38d952786c(unicode[index]);
            // A glyph is added only when the cache has no mapping for this Unicode character yet;
            // lhx returns the glyph's index, which is then mapped to the character.
            if (IsUnresolvedCode(existing))
            {
                ushort glyphIndex = cache.lhx(glyph);
                cache.__n6f4b6612125fb3a0daecd279().__n5feceb66ffc86f38d952786c(glyphIndex, unicode[index]);
            }
        }
    }

    /// <summary>
    /// True for null or for either static value FontKey.swn or CharCode.lkr, each compared through
    /// CharComparer.jyl.
    /// </summary>
    private static bool IsUnresolvedCode(CharComparer code)
    {
        return CharComparer.jyl(code, null) || CharComparer.jyl(code, FontKey.swn) || CharComparer.jyl(code, CharCode.lkr);
    }

    internal void PrepareType3Glyphs(FormRenderContext context, TextState state, WpfPdfCanvas canvas)
    {
        (fontViewer as Type3Font).aiks = encodingTable;
        // GetGlyphs is called only for its effect on the font after the encoding table is set; its
        // result is discarded and out-of-range errors are ignored.
        try
        {
            fontViewer.GetGlyphs(UnescapeControlChars(state.acvl()));
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    /// <summary>
    /// Returns the glyph list only when drawing stops early at a glyph with no shape; returns null
    /// after drawing every glyph or when the glyph lookup fails.
    /// </summary>
    public IList<PDFGlyph> RenderGlyphs(FormRenderContext context, TextState state, WpfPdfCanvas canvas, Point drawingPoint)
    {
        // acvo() is treated as a percentage: 100 gives a factor of 1.0.
        float horizontalScale = Math.Abs(state.acvo() / 100f);
        if (fontViewer is Type3Font)
        {
            (fontViewer as Type3Font).aiks = encodingTable;
        }
        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = fontViewer.GetGlyphs(UnescapeControlChars(state.acvl()));
        }
        catch (ArgumentOutOfRangeException)
        {
            // This exit happens before any canvas state is captured, so there is nothing to
            // restore.
            state.acvs(DecodeFontName(baseName, fontPath));
            kza(false);
            return null;
        }
        WPFGraphicsState graphicsState;
        // Both later exits restore this state with ApplyState.
        if (!kzt())
        {
            graphicsState = canvas.CaptureState();
        }
        else
        {
            graphicsState = canvas.BeginState(canvas.Transform());
        }
        if (fontViewer is Type1Font)
        {
            Type1Font type1Font = fontViewer as Type1Font;
            // Negating OffsetY for a negative Y flips the product's sign. Example: Y -2 and
            // OffsetY 0.5 translate by 1.
            if (drawingPoint.Y < 0d)
            {
                canvas.TranslateBy(drawingPoint.X, drawingPoint.Y * -type1Font.aiec.OffsetY);
            }
            else
            {
                canvas.TranslateBy(drawingPoint.X, drawingPoint.Y * type1Font.aiec.OffsetY);
            }
        }
        else
        {
            Rect rect = fontViewer.Descriptor.FontBBox;
            if (rect.Location.Y != 0d && glyphs.Count > 0 && fontViewer is Type0Font && glyphs[0] != null && !fontViewer.Descriptor.IsFixedPitch)
            {
                double height = fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent;
                // In this case drawingPoint.Y is ignored and the offset comes from the bounding
                // box in font units divided by 1000. Example: height 2000, leading 0 and box Y
                // -500 give a centered offset of -1.0 against -0.5, and Math.Min takes -1.0.
                if (fontViewer.Descriptor.Flags == 32 && fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent > 1500 && height == fontViewer.Descriptor.FontBBox.Height)
                {
                    Rect box = fontViewer.Descriptor.FontBBox;
                    double centered = -(box.Height / 2d + fontViewer.Descriptor.Leading) / 1000d;
                    canvas.TranslateBy(drawingPoint.X, Math.Min(centered, (box.Location.Y - fontViewer.Descriptor.Leading) / 1000d));
                }
                else
                {
                    canvas.TranslateBy(drawingPoint.X, drawingPoint.Y);
                }
            }
            else
            {
                Rect box = fontViewer.Descriptor.FontBBox;
                // Tall TrueType boxes get the same centered offset, also ignoring drawingPoint.Y.
                if (box.Height > 1500d && glyphs.Count > 0 && fontViewer is TTFFont && !fontViewer.Descriptor.IsFixedPitch && fontViewer.Descriptor.Flags == 32)
                {
                    canvas.TranslateBy(drawingPoint.X, -(box.Height / 2d + fontViewer.Descriptor.Leading) / 1000d);
                }
                else
                {
                    canvas.TranslateBy(drawingPoint.X, drawingPoint.Y);
                }
            }
        }
        // Both axes are scaled by acvr(), and y is additionally scaled by horizontalScale.
        canvas.ScaleBy((double)state.acvr(), (double)(state.acvr() * horizontalScale));
        foreach (PDFGlyph current in glyphs)
        {
            float advance = (float)current.Advance.X;
            // A shapeless glyph ends drawing: the glyphs after it are not drawn and the list is
            // returned.
            if (current.Shape == null)
            {
                canvas.ApplyState(graphicsState);
                return glyphs;
            }
            canvas.DrawPath2(new Pen(new SolidColorBrush(state.acvq()), 0.005), current.Shape);
            if (fontViewer is Type1Font)
            {
                advance *= state.acvr();
            }
            else
            {
                // Non-Type1 fonts add context.nyl() to each scaled advance. Example: advance 0.5,
                // acvr() 10 and nyl() 1 give 6.
                advance = advance * state.acvr() + context.nyl();
            }
            if (current.Char == ' ')
            {
                advance += state.acvt();
            }
            advance *= horizontalScale;
            // Dividing by acvr() undoes the canvas scale set above, so the 6 from the example
            // moves the canvas 0.6 in scaled units while state.acvs receives the full 6.
            canvas.TranslateBy(advance / state.acvr(), (double)(float)current.Advance.Y);
            state.acvs(state.acvu() + advance);
        }
        canvas.ApplyState(graphicsState);
        return null;
    }

    /// <summary>
    /// Null or empty input gives false; otherwise true when any of the three case-sensitive
    /// substrings occurs.
    /// </summary>
    public bool HasSpecialName(string unicode)
    {
        if (!string.IsNullOrEmpty(unicode))
        {
            if (unicode.Contains("Arial,MS"))
            {
                return true;
            }
            if (unicode.Contains("Times,New"))
            {
                return true;
            }
            if (unicode.Contains("Roman,Italic"))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Reads and writes defaultWidth directly, with no conversion.
    /// </summary>
    internal float Scale
    {
        get
        {
            return defaultWidth;
        }
        set
        {
            defaultWidth = value;
        }
    }
}
