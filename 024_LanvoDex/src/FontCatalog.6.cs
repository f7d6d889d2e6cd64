/*
 * Draws one text run with the current PDF font onto a GDI+ Graphics surface. It first turns the
 * run's text into glyphs, falling back to raw text and then to decoded fallback text when glyph
 * lookup fails. Then it picks a font-type-specific vertical translation, scales by font size and
 * horizontal scale, and walks the glyphs. Each glyph with a shape is filled and optionally stroked
 * as a path. A glyph without one is drawn as a string with a system or standard font. Between
 * glyphs it shifts the transform by the advance and updates the run's CurrentX and the shared x
 * offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex.General.Render.Font;
using LanvoDex.Widget;
using LanvoDex.Annotations;
using LanvoDex;

internal partial class FontCatalog {
    // methods
    public void DrawText(ContentStreamRenderer renderer, TextRun4 run, System.Drawing.Graphics graphics, System.Drawing.PointF origin) {
        // A Type3 font gets its glyph source assigned before GetGlyphs runs, so the glyphs it
        // builds come from this catalog's GlyphSource.
        if (this.CurrentFont is LanvoDex.General.Render.Font.Type3Font)
        {
            (this.CurrentFont as LanvoDex.General.Render.Font.Type3Font).GraphicsFactory = this.GlyphSource;
        }
        System.Collections.Generic.IList<LanvoDex.General.Render.Font.PDFGlyph> glyphs = null;
        System.Collections.Generic.IDictionary<string, string> unicodeMap = null;
        // The ToUnicode map is only taken from Type0 fonts; for other fonts it stays null, which
        // later disables the substitute-string path.
        if (this.CurrentFont is LanvoDex.General.Render.Font.Type0Font) {
            unicodeMap = (this.CurrentFont as LanvoDex.General.Render.Font.Type0Font).ToUnicodeMap;
        }
        // Horizontal scale is a percentage, so 150 becomes 1.5; it widens the x scale and the
        // CurrentX advance.
        float num = System.Math.Abs(run.HorizontalScale() / 100f);
        System.Drawing.PointF location = renderer.Location;
        // Text origin for string-drawn glyphs sits one font size above the renderer location; only
        // its X moves as glyphs are drawn.
        System.Drawing.PointF textOrigin = new System.Drawing.PointF(location.X, renderer.Location.Y - run.Size());
        try {
            // Tries the text with duplicates collapsed first, and on a range error retries with
            // the unchanged text.
            glyphs = this.CurrentFont.GetGlyphs(this.CollapseDuplicates(run.Text()));
        }
        catch (System.ArgumentOutOfRangeException) {
            try {
                glyphs = this.CurrentFont.GetGlyphs(run.Text());
            }
            catch (System.ArgumentOutOfRangeException) {
                // When both lookups fail, the run text is replaced with decoded fallback text,
                // IsSymbolic is cleared and nothing is drawn; no graphics state has been saved
                // yet, so returning here needs no restore.
                run.SetText(this.DecodeText(this.fallbackName, this.fallbackEncoding));
                this.IsSymbolic = false;
                return;
            }
        }
        // Every transform below is undone by restoring this state at the end.
        System.Drawing.Drawing2D.GraphicsState graphicsState = graphics.Save();
        // For Type1 fonts both branches give abs(origin.Y) times FontMatrix.OffsetY: origin.Y -10
        // with OffsetY 0.5 gives 5.
        if (this.CurrentFont is LanvoDex.General.Render.Font.Type1Font) {
            LanvoDex.General.Render.Font.Type1Font type1Font = this.CurrentFont as LanvoDex.General.Render.Font.Type1Font;
            if (origin.Y < 0f) {
                graphics.TranslateTransform(origin.X, origin.Y * 1f * -type1Font.FontMatrix.OffsetY);
            }
            else {
                graphics.TranslateTransform(origin.X, origin.Y * 1f * type1Font.FontMatrix.OffsetY);
            }
        }
        else {
            // Tracks whether a Type0 font's first descendant supplied a vertical factor; if not,
            // the descriptor-based chain below decides the translation.
            bool hasLineHeight = false;
            float num2 = 1f;
            if (this.CurrentFont is LanvoDex.General.Render.Font.Type0Font) {
                LanvoDex.General.Render.Font.PDFFontViewer[] array = (this.CurrentFont as LanvoDex.General.Render.Font.Type0Font).DescendantFonts;
                if (array != null && array.Length > 0) {
                    LanvoDex.General.Render.Font.TTFFont tTFFont = array[0] as LanvoDex.General.Render.Font.TTFFont;
                    if (tTFFont != null && tTFFont.CffFont != null) {
                        // Factor from the CFF top dict: (Content + Shift - CapHeight) / Tint, with
                        // only the first descendant font consulted.
                        num2 = (float)(tTFFont.CffFont.GetTopDict().Content + tTFFont.CffFont.GetTopDict().Shift - this.CurrentFont.Descriptor.CapHeight) / (float)tTFFont.CffFont.GetTopDict().Tint;
                        hasLineHeight = true;
                    }
                    if (!hasLineHeight && tTFFont != null && tTFFont.HorizontalHeader != null) {
                        // Without CFF data, the TrueType horizontal header's Ascender plus LineGap
                        // is the factor.
                        num2 = tTFFont.HorizontalHeader.Ascender + tTFFont.HorizontalHeader.LineGap;
                        hasLineHeight = true;
                    }
                    if (hasLineHeight) {
                        graphics.TranslateTransform(origin.X, origin.Y * num2);
                    }
                }
            }
            if (!hasLineHeight) {
                // Descriptor heuristics only run for a Type0 font with a non-zero bounding box Y,
                // at least one glyph, a non-null first glyph and a font that is not fixed pitch.
                if (this.CurrentFont.Descriptor.FontBBox.Location.Y != 0f && glyphs.Count > 0 && this.CurrentFont is LanvoDex.General.Render.Font.Type0Font && glyphs[0] != null && !this.CurrentFont.Descriptor.IsFixedPitch) {
                    // Full vertical extent: Ascent 900 and Descent -200 give 1100.
                    float num3 = this.CurrentFont.Descriptor.Ascent - this.CurrentFont.Descriptor.Descent;
                    if (this.CurrentFont.Descriptor.Flags == 32 && num3 > 1500f && num3 == this.CurrentFont.Descriptor.FontBBox.Height) {
                        float num4 = -(this.CurrentFont.Descriptor.FontBBox.Height / 2f + this.CurrentFont.Descriptor.Leading) / 1000f;
                        // Unlike the other branches this offset ignores origin.Y: height 1800 and
                        // Leading 0 give -0.9, bbox Y -300 gives -0.3, and the smaller, -0.9, is
                        // used.
                        graphics.TranslateTransform(origin.X, System.Math.Min(num4, (this.CurrentFont.Descriptor.FontBBox.Location.Y - this.CurrentFont.Descriptor.Leading) / 1000f));
                    }
                    else if ((this.CurrentFont.Descriptor.FontBBox.Height > 1000f && System.Math.Abs(this.CurrentFont.Descriptor.FontBBox.Y - this.CurrentFont.Descriptor.Descent) < 5f)
                        || ((this.CurrentFont.Descriptor.Flags & 4) > 0 && this.CurrentFont.Descriptor.FontBBox.Height > this.CurrentFont.Descriptor.Ascent && System.Math.Abs(this.CurrentFont.Descriptor.FontBBox.Y - this.CurrentFont.Descriptor.Descent) < 5f)) {
                        // Factor is (bbox height + Descent + StemV) / 1000, capped at 1: 1100,
                        // -250 and 80 give 0.93.
                        float num5 = (float)(this.CurrentFont.Descriptor.FontBBox.Height + this.CurrentFont.Descriptor.Descent + this.CurrentFont.Descriptor.StemV) / 1000f;
                        num5 = System.Math.Min(num5, 1f);
                        if (this.CurrentFont.Descriptor.FontFamily == "") {
                            num5 = 1f;
                        }
                        graphics.TranslateTransform(origin.X, origin.Y * 1f * num5);
                    }
                    else if (num3 > this.CurrentFont.Descriptor.FontBBox.Height && this.CurrentFont.Descriptor.FontBBox.Height < 1000f && (this.CurrentFont.Descriptor.Flags & 4) > 0) {
                        // Factor is bbox height / 1000 capped at 1, e.g. 850 gives 0.85.
                        float num6 = (float)this.CurrentFont.Descriptor.FontBBox.Height / 1000f;
                        num6 = System.Math.Min(num6, 1f);
                        graphics.TranslateTransform(origin.X, origin.Y * 1f * num6);
                    }
                    else {
                        graphics.TranslateTransform(origin.X, origin.Y * 1f);
                    }
                }
                else if (this.CurrentFont is LanvoDex.General.Render.Font.TTFFont
                    && this.CurrentFont.Descriptor.FontBBox.Height < this.CurrentFont.Descriptor.Ascent - this.CurrentFont.Descriptor.Descent
                    && this.CurrentFont.Descriptor.Flags == 4
                    && (this.CurrentFont as LanvoDex.General.Render.Font.TTFFont).HorizontalHeader != null
                    && (this.CurrentFont as LanvoDex.General.Render.Font.TTFFont).HorizontalHeader.LineGap > 0f) {
                    // This narrower TrueType case must stay ahead of the general TrueType branch
                    // below, or its (1 + LineGap) factor would never apply.
                    graphics.TranslateTransform(origin.X, origin.Y * (1f + (this.CurrentFont as LanvoDex.General.Render.Font.TTFFont).HorizontalHeader.LineGap));
                }
                else if (this.CurrentFont is LanvoDex.General.Render.Font.Type1CFont
                    && (this.CurrentFont.Descriptor.Flags == 4 || this.CurrentFont.Descriptor.Descent == 0)
                    && this.CurrentFont.Descriptor.FontBBox.Height < 1000f
                    && this.CurrentFont.Descriptor.FontBBox.Height + this.CurrentFont.Descriptor.StemV < 1000f) {
                    // The guard keeps bbox height plus StemV under 1000, so this factor is always
                    // below 1; it precedes the general Type1C branch for the same reason.
                    graphics.TranslateTransform(origin.X, (this.CurrentFont.Descriptor.FontBBox.Height + this.CurrentFont.Descriptor.StemV) / 1000f * origin.Y);
                }
                else if (this.CurrentFont is LanvoDex.General.Render.Font.TTFFont) {
                    LanvoDex.General.Render.Font.TTFFont tTFFont2 = this.CurrentFont as LanvoDex.General.Render.Font.TTFFont;
                    if (tTFFont2.HorizontalHeader != null) {
                        // General TrueType case scales origin.Y by Ascender plus LineGap when a
                        // horizontal header exists.
                        graphics.TranslateTransform(origin.X, origin.Y * (tTFFont2.HorizontalHeader.Ascender + tTFFont2.HorizontalHeader.LineGap) * 1f);
                    }
                    else {
                        graphics.TranslateTransform(origin.X, origin.Y * 1f);
                    }
                }
                else if (this.CurrentFont is LanvoDex.General.Render.Font.Type1CFont) {
                    LanvoDex.General.Render.Font.Type1CFont type1CFont = this.CurrentFont as LanvoDex.General.Render.Font.Type1CFont;
                    if (type1CFont.FontMatrix != null) {
                        // General Type1C case uses the font matrix's vertical offset when a matrix
                        // exists.
                        graphics.TranslateTransform(origin.X, origin.Y * type1CFont.FontMatrix.OffsetY);
                    }
                    else {
                        graphics.TranslateTransform(origin.X, origin.Y);
                    }
                }
                else {
                    graphics.TranslateTransform(origin.X, origin.Y * 1f);
                }
            }
        }
        // After this, one unit equals the font size: size 12 at scale 1.5 maps x by 18 and y by
        // 12, so advances below are in unscaled glyph units.
        graphics.ScaleTransform(run.Size() * num, run.Size());
        string text = string.Empty;
        // The enumerator is disposed in the finally block even if drawing throws.
        System.Collections.Generic.IEnumerator<LanvoDex.General.Render.Font.PDFGlyph> enumerator = glyphs.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                LanvoDex.General.Render.Font.PDFGlyph current = enumerator.Current;
                float num8 = (float)current.Advance.X;
                if (current.Shape != null) {
                    // An empty carriage-return glyph (or the given point count when code 13 is
                    // unmapped) with zero character spacing only moves by its advance, skipping
                    // spacing and the CurrentX update.
                    if (current.Char == '\r'
                        && (current.Shape.PointCount == 0 || (current.Shape.PointCount == 21 && !this.CharCodeMap.ContainsKey(13d)))
                        && this.GetCharSpacing() == 0f) {
                        graphics.TranslateTransform(current.Advance.X, 0f);
                        continue;
                    }
                    if (run.IsEnabled()) {
                        System.Drawing.Font font = null;
                        System.Drawing.Brush brush = new System.Drawing.Pen(run.FillColor()).Brush;
                        // A substitute font is only created when the renderer offset is positive;
                        // with no font the width stays 0 and the glyph path is filled.
                        if (renderer.Offset > 0f) {
                            if (run.FontContext().UsesStandardFont()) {
                                font = run.FontContext().CreateStandardFont(renderer.Offset);
                            }
                            else {
                                font = run.FontContext().CreateSystemFont(renderer.Offset, this.IsSymbolic);
                            }
                        }
                        float num9 = 0f;
                        // Character code as four uppercase hex digits, e.g. 'A' (65) gives "0041",
                        // the key format of the ToUnicode map.
                        text = System.Convert.ToString((int)current.Char, 16).PadLeft(4, '0').ToUpper();
                        if (unicodeMap != null && font != null && unicodeMap.ContainsKey(text)) {
                            // Width of only the first character of the mapped string is measured.
                            num9 = this.GetCharWidth(renderer, run, font, unicodeMap[text][0]);
                        }
                        // The mapped string replaces an empty glyph shape only when its measured
                        // width exceeds the font size.
                        if (run.Size() > 0f && num9 > run.Size() && current.Shape.PointCount == 0 && unicodeMap != null && unicodeMap.ContainsKey(text)) {
                            graphics.Restore(graphicsState);
                            // Size 10 with width 20 scales by 0.5 and translates by (-10, 10)
                            // before drawing the mapped string at the text origin.
                            graphics.ScaleTransform(run.Size() / num9, run.Size() / num9);
                            graphics.TranslateTransform(run.Size() - num9, num9 - run.Size());
                            graphics.DrawString(unicodeMap[text], font, brush, textOrigin.X, textOrigin.Y);
                            textOrigin.X += run.Size();
                            text = string.Empty;
                            graphics.Restore(graphicsState);
                        }
                        else {
                            // Filling uses its own SolidBrush, disposed in finally even if
                            // FillPath throws.
                            System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(run.FillColor());
                            try {
                                graphics.FillPath(brush2, current.Shape);
                            }
                            finally {
                                if (brush2 != null) {
                                    brush2.Dispose();
                                }
                            }
                        }
                    }
                    if (run.Outlined()) {
                        // Stroke width is 1% of the glyph bounds' diagonal: 300 by 400 gives 500,
                        // so 5 units.
                        System.Drawing.RectangleF bounds = current.Shape.GetBounds();
                        double num10 = 0.01 * System.Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
                        System.Drawing.Pen pen = new System.Drawing.Pen(run.Outline(), (float)num10);
                        // A miter limit of 2 keeps sharp corners from producing long spikes.
                        pen.MiterLimit = 2f;
                        graphics.DrawPath(pen, current.Shape);
                        pen.Dispose();
                        pen = null;
                    }
                }
                else if (!this.HasTrueTypeOutlines()) {
                    // Shapeless glyphs of fonts without TrueType outlines are drawn as strings in
                    // the restored state, without the font's scale.
                    graphics.Restore(graphicsState);
                    System.Drawing.Font font2 = null;
                    System.Drawing.Brush brush3 = new System.Drawing.Pen(run.FillColor()).Brush;
                    if (run.FontContext().UsesStandardFont()) {
                        font2 = run.FontContext().CreateStandardFont(renderer.Offset);
                    }
                    else {
                        font2 = run.FontContext().CreateSystemFont(renderer.Offset, this.IsSymbolic);
                    }
                    string s = current.Char.ToString();
                    float num11 = this.GetCharWidth(renderer, run, font2, current.Char);
                    if (this.CurrentFont != null && this.CurrentFont.BaseFont != null && this.CurrentFont.BaseFont.EndsWith("")) {
                        graphics.DrawString(s, font2, brush3, textOrigin.X, textOrigin.Y + this.GetXOffset() + run.Size());
                        this.SetXOffset(this.GetXOffset() + num11);
                    }
                    else {
                        // Draws at the text origin, stores the measured width as the x offset and
                        // moves the origin right by it.
                        graphics.DrawString(s, font2, brush3, textOrigin.X, textOrigin.Y);
                        this.SetXOffset(num11);
                        textOrigin.X += this.GetXOffset();
                    }
                    brush3.Dispose();
                    brush3 = null;
                    graphics.Restore(graphicsState);
                }
                // Spacing values are divided by size because the transform is already scaled by
                // it: leading 2 at size 10 adds 0.2.
                num8 += renderer.TextLeading2() / run.Size();
                if (current.Char == ' ') {
                    // Word spacing is added only after a space character.
                    num8 += run.WordSpace() / run.Size();
                }
                graphics.TranslateTransform(num8, (float)current.Advance.Y);
                if (current.Shape != null) {
                    // CurrentX grows in unscaled units: advance 0.6 at size 10 and scale 1.5 adds
                    // 9.
                    run.SetCurrentX(run.CurrentX() + num8 * run.Size() * num);
                }
                else {
                    // String-drawn glyphs also add the stored x offset to CurrentX.
                    run.SetCurrentX(run.CurrentX() + (this.GetXOffset() + num8 * run.Size() * num));
                }
            }
        }
        finally {
            if (enumerator != null) {
                enumerator.Dispose();
            }
        }
        // Restoring here keeps later drawing on this Graphics free of this run's translations and
        // scaling.
        graphics.Restore(graphicsState);
    }
}
