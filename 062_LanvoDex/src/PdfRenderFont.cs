/*
 * Turns PDF text runs into GDI+ drawing: it infers bold and italic styles from the font resource's
 * name, preloads glyphs for Type3 fonts, and draws glyph outlines with a per-font vertical
 * correction. DrawText fetches glyphs from fontViewer, saves the Graphics state, and translates
 * and scales into glyph space. It then either hands the whole run to DrawTextRun or fills each
 * glyph path itself, advancing the transform after each glyph. Glyphs without outlines fall back
 * to a system font, positioned by the shared HorizontalOffset field. When no glyphs can be
 * produced, the text is replaced and the font is marked unresolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;

internal partial class PdfRenderFont
{
    /// <summary>
    /// Builds a style from the font name under one resources key, starting from Regular and OR-ing
    /// in Italic and Bold, so both flags can be set together.
    /// </summary>
    private FontStyle ResolveFontStyle()
    {
        FontStyle style = FontStyle.Regular;
        // With no such key there is no name to inspect, so the result stays Regular.
        if (!resources.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
        {
            return style;
        }
        // The name is decoded before any matching, so every marker test below sees the decoded
        // form.
        var node = NameUtil.ToTextNode(resources.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)));
        string fontName = node.GetText();
        fontName = NameUtil.DecodeName(fontName);
        // When any of three separator markers is present, only the part after the separator is
        // tested for style words; otherwise the whole name is tested further down.
        if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
            || fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
            || fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
        {
            string suffix = string.Empty;
            if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
            {
                // Takes the second piece of a split on '-'; any pieces after it are ignored.
                suffix = fontName.Split(new char[] { '-' })[1];
            }
            else if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
            {
                suffix = fontName.Split(new char[] { ',' })[1];
            }
            else if (fontName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
            {
                // The suffix starts three characters past the start of the match; a match at index
                // 10 gives a suffix from index 13.
                int index = fontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
                suffix = fontName.Substring(index + 3);
            }
            if (suffix == null)
            {
                return style;
            }
            if (suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
                || suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
            {
                style |= FontStyle.Italic;
            }
            if (suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
                || suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
                || suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
                || suffix.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
            {
                style |= FontStyle.Bold;
            }
            return style;
        }
        // Fallback path for names without a separator: one replacement is applied, then the result
        // is searched for italic and bold markers.
        string plainName = fontName;
        plainName = plainName.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        if (plainName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
            || plainName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
        {
            style |= FontStyle.Italic;
        }
        if (plainName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5))
            || plainName.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5)))
        {
            style |= FontStyle.Bold;
        }
        return style;
    }

    /// <summary>
    /// Affects only Type3 fonts: their context and character spacing are set, and glyphs are built
    /// for the text with the result discarded, so later glyph requests find the font prepared.
    /// </summary>
    internal void ApplyTextState(PageContentRenderer renderer, StyledText text, Graphics graphics)
    {
        if (fontViewer is Type3Font)
        {
            Type3Font type3Font = fontViewer as Type3Font;
            type3Font.Context = Context;
            // CharacterSpacing takes the renderer's TextRise() value, the same value DrawText adds
            // to each glyph advance.
            type3Font.CharacterSpacing = renderer.TextRise();
            try
            {
                // An ArgumentOutOfRangeException from glyph lookup is swallowed, so preparation
                // never stops rendering.
                fontViewer.GetGlyphs(NormalizeWhitespace(text.Text));
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
    }

    /// <summary>
    /// Expects fontViewer to be a Type3Font, because its Context is set through an unchecked cast
    /// before glyphs are requested.
    /// </summary>
    internal void LoadGlyphs(string text)
    {
        (fontViewer as Type3Font).Context = Context;
        try
        {
            fontViewer.GetGlyphs(NormalizeWhitespace(text));
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    /// <summary>
    /// The per-glyph loop counts on the Graphics transform built here: translation by offset, then
    /// scaling by FontSize, so glyph advances are added in font units.
    /// </summary>
    public void DrawText(PageContentRenderer renderer, StyledText text, Graphics graphics, PointF offset)
    {
        // The sign of the scale percent is dropped; a value of -150 gives a scale of 1.5.
        float scale = Math.Abs(text.ScalePercent / 100f);
        // The origin sits one font size above the current point; it is used only for the
        // system-font fallback and DrawTextRun.
        PointF origin = new PointF(renderer.CurrentPoint().X, renderer.CurrentPoint().Y - text.FontSize);
        if (fontViewer is Type3Font)
        {
            (fontViewer as Type3Font).Context = Context;
        }
        IList<PDFGlyph> glyphs = null;
        try
        {
            // Glyph lookup is tried with normalized whitespace first, then with the raw text; if
            // both throw, the text is replaced by fallback text, the font is marked unresolved,
            // and nothing is drawn.
            glyphs = fontViewer.GetGlyphs(NormalizeWhitespace(text.Text));
        }
        catch (ArgumentOutOfRangeException)
        {
            try
            {
                glyphs = fontViewer.GetGlyphs(text.Text);
            }
            catch (ArgumentOutOfRangeException)
            {
                text.Text = BuildFallbackText(fallbackFamily, fallbackStyle);
                SetResolved(false);
                return;
            }
        }
        // This saved state is restored at the end and whenever a glyph falls back to a system
        // font.
        GraphicsState state = graphics.Save();
        TTFFont ttfFont = fontViewer as TTFFont;
        // The vertical translation depends on font type and descriptor values. Branches are tested
        // in order, so the first match wins and later cases are never reached for that font.
        if (fontViewer is Type1Font)
        {
            Type1Font type1Font = fontViewer as Type1Font;
            if (offset.Y < 0f)
            {
                // Both sign branches yield |offset.Y| times FontMatrix.OffsetY.
                graphics.TranslateTransform(offset.X, offset.Y * 1f * -type1Font.FontMatrix.OffsetY);
            }
            else
            {
                graphics.TranslateTransform(offset.X, offset.Y * 1f * type1Font.FontMatrix.OffsetY);
            }
        }
        else if (fontViewer.Descriptor.FontBBox.Location.Y != 0f
            && glyphs.Count > 0
            && fontViewer is Type0Font
            && glyphs[0] != null
            && !fontViewer.Descriptor.IsFixedPitch)
        {
            float fontHeight = fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent;
            if (fontViewer.Descriptor.Flags == 32
                && fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent > 1500
                && fontHeight == fontViewer.Descriptor.FontBBox.Height)
            {
                // Centers on half the bounding-box height plus leading, in thousandths. Height
                // 2000 with leading 0 gives -1.0; Math.Min keeps the lower of that and the scaled
                // box bottom. offset.Y is not used here.
                float centered = -(fontViewer.Descriptor.FontBBox.Height / 2f + fontViewer.Descriptor.Leading) / 1000f;
                PointF boxLocation = fontViewer.Descriptor.FontBBox.Location;
                graphics.TranslateTransform(offset.X, Math.Min(centered, (boxLocation.Y - fontViewer.Descriptor.Leading) / 1000f));
            }
            else if (fontViewer.Descriptor.Flags == 4
                && fontViewer.Descriptor.StemV > 0
                && fontViewer.Descriptor.Descent < 0
                && fontHeight != fontViewer.Descriptor.FontBBox.Height)
            {
                // Ascent 900, descent -200 and StemV 100 give (1100 - 200) / 1000 = 0.9 as the
                // multiplier for offset.Y.
                float factor = (fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent - 2 * fontViewer.Descriptor.StemV) / 1000f;
                graphics.TranslateTransform(offset.X, offset.Y * factor);
            }
            else
            {
                graphics.TranslateTransform(offset.X, offset.Y * 1f);
            }
        }
        else if (fontViewer.Descriptor.FontBBox.Height > 1500f
            && glyphs.Count > 0
            && fontViewer is TTFFont
            && !fontViewer.Descriptor.IsFixedPitch
            && fontViewer.Descriptor.Flags == 32)
        {
            graphics.TranslateTransform(offset.X, -(fontViewer.Descriptor.FontBBox.Height / 2f + fontViewer.Descriptor.Leading) / 1000f);
        }
        else if (fontViewer is TTFFont
            && fontViewer.Descriptor.FontBBox.Height < fontViewer.Descriptor.Ascent - fontViewer.Descriptor.Descent
            && fontViewer.Descriptor.Flags == 4
            && ttfFont.trueTypeFont != null
            && ttfFont.trueTypeFont.LineGap > 0f)
        {
            graphics.TranslateTransform(offset.X, offset.Y * (1f + ttfFont.trueTypeFont.LineGap));
        }
        else if (fontViewer is Type1CFont
            && fontViewer.Descriptor.Flags == 4
            && fontViewer.Descriptor.FontBBox.Height < 1000f
            && fontViewer.Descriptor.FontBBox.Height + fontViewer.Descriptor.StemV < 1000f)
        {
            // A box height of 800 with StemV 100 scales offset.Y by 0.9.
            graphics.TranslateTransform(offset.X, (fontViewer.Descriptor.FontBBox.Height + fontViewer.Descriptor.StemV) / 1000f * offset.Y);
        }
        else if (ttfFont != null && ttfFont.trueTypeFont != null && ttfFont.trueTypeFont.Ascender > 2f)
        {
            graphics.TranslateTransform(offset.X, offset.Y * ttfFont.trueTypeFont.Ascender * 1f);
        }
        else
        {
            graphics.TranslateTransform(offset.X, offset.Y * 1f);
        }

        // From here, one unit on either axis equals one font size; the vertical axis is also
        // multiplied by the absolute scale.
        graphics.ScaleTransform(text.FontSize, text.FontSize * scale);
        // When DrawTextRun reports the run as handled, the loop exits on its first pass and the
        // only remaining step is the final Restore.
        bool handled = DrawTextRun(glyphs, state, text, renderer, origin, graphics);
        foreach (PDFGlyph glyph in glyphs)
        {
            if (handled)
            {
                break;
            }
            float advance = glyph.Advance.X;
            if (glyph.Shape == null)
            {
                // A glyph without an outline drops the glyph-space transform and is drawn as a
                // string in device space at the origin.
                graphics.Restore(state);
                System.Drawing.Font systemFont = null;
                Brush brush = new Pen(text.Color).Brush;
                if (text.Font.IsReady())
                {
                    systemFont = text.Font.ResolveFont(renderer.FontSize());
                }
                else
                {
                    systemFont = text.Font.GetFontWithRefresh(renderer.FontSize(), IsResolved());
                }
                string character = glyph.Char.ToString();
                float width = text.MeasureWidth(systemFont, character);
                // For base fonts with a certain ending, the accumulated offset moves the character
                // down instead of right, with one font size added.
                if (fontViewer != null
                    && fontViewer.BaseFont != null
                    && fontViewer.BaseFont.EndsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)))
                {
                    graphics.DrawString(character, systemFont, brush, origin.X, origin.Y + HorizontalOffset + text.FontSize);
                }
                else
                {
                    graphics.DrawString(character, systemFont, brush, origin.X + HorizontalOffset, origin.Y);
                }
                // HorizontalOffset keeps growing across glyphs and calls, so consecutive fallback
                // characters line up one after another.
                HorizontalOffset = HorizontalOffset + width;
                graphics.Restore(state);
            }
            else
            {
                // A carriage return with an empty or 21-point outline is skipped when
                // DefaultSize() is zero; continue also skips its advance.
                if (glyph.Char == '\r'
                    && (glyph.Shape.PointCount == 0 || glyph.Shape.PointCount == 21)
                    && DefaultSize() == 0f)
                {
                    continue;
                }
                graphics.FillPath(new Pen(text.Color).Brush, glyph.Shape);
                if (text.IsHidden && text.HorizontalScale > 0.5 && text.HorizontalScale < 1f)
                {
                    // Hidden text with a horizontal scale between 0.5 and 1 also gets an outline
                    // stroke. Its pen width is divided by the X scale when that scale is above 1
                    // and multiplied by it otherwise.
                    float strokeWidth = text.HorizontalScale;
                    if (graphics.Transform.Elements[0] > 1f)
                    {
                        graphics.DrawPath(new Pen(text.Color, strokeWidth / graphics.Transform.Elements[0]), glyph.Shape);
                    }
                    else
                    {
                        graphics.DrawPath(new Pen(text.Color, strokeWidth * graphics.Transform.Elements[0]), glyph.Shape);
                    }
                }
            }
            // Advance.X 0.5 at size 12 with zero TextRise and scale 1 gives 6, and the transform
            // moves 0.5 glyph units. Word spacing is added only after space characters.
            advance = advance * text.FontSize + renderer.TextRise();
            if (glyph.Char == ' ')
            {
                advance += text.WordSpacing;
            }
            advance *= scale;
            graphics.TranslateTransform(advance / text.FontSize, glyph.Advance.Y);
            text.XPosition = text.XPosition + advance;
        }
        graphics.Restore(state);
    }
}
