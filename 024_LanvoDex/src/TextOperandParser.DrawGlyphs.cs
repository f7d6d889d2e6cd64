/*
 * Draws one run of text onto a System.Drawing Graphics surface, turning the text in textState into
 * glyph outlines through FontViewer and painting them one after another. Glyph lookup first tries
 * the text with special sequences replaced, then the raw text, and if both fail it stores
 * default-font text in textState and draws nothing. Otherwise the surface is saved once,
 * translated vertically by a factor chosen from the font's kind, descriptor values and embedded
 * metrics, then scaled by values from textState. Each glyph is filled and/or stroked, or drawn as
 * a system-font character when it has no outline, and then the transform and textState's running
 * value both move forward by its advance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;

internal partial class TextOperandParser
{
    /// <summary>
    /// FontViewer is dereferenced without a null check before glyph lookup, so it must be set
    /// before this is called.
    /// </summary>
    public void DrawGlyphs(GraphicsRenderer renderer, StyledText textState, Graphics graphics, PointF origin)
    {
        int stringKey = 3;
        // Only the magnitude is used, so a value of 150 gives 1.5 and a value of -80 gives 0.8.
        float widthScale = Math.Abs(textState.ᜎ() / 100f);
        // The renderer point is moved up by textState.ᜁ(); this position is used only by the
        // DrawString paths, which draw in the restored, unscaled space.
        PointF position = new PointF(renderer.__n7e6de8310002e8a3b1672ab1().X, renderer.__n7e6de8310002e8a3b1672ab1().Y - textState.ᜁ());

        // A Type3 font has to receive GlyphSource before GetGlyphs runs, so this assignment must
        // come before the lookup.
        if (FontViewer is Type3Font)
        {
            (FontViewer as Type3Font).foh = GlyphSource;
        }

        IList<PDFGlyph> glyphs = null;
        // The character map stays null for every font except Type0, which turns off the DrawString
        // substitution inside the loop.
        IDictionary<string, string> charMap = null;
        if (FontViewer is Type0Font)
        {
            charMap = (FontViewer as Type0Font).ToUnicode;
        }

        try
        {
            // An ArgumentOutOfRangeException from the replaced text causes a retry with the
            // unmodified text. Any other exception is not caught here.
            glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(textState.ᜊ()));
        }
        catch (ArgumentOutOfRangeException)
        {
            try
            {
                glyphs = FontViewer.GetGlyphs(textState.ᜊ());
            }
            catch (ArgumentOutOfRangeException)
            {
                // Both lookups failed, so textState gets text decoded with the default font name
                // and style, and the loaded flag is cleared. The method returns before the
                // graphics state is saved, so nothing needs restoring.
                textState.ᜄ(DecodeText(DefaultFontName, DefaultFontStyle));
                SetIsLoaded(false);
                return;
            }
        }

        // This state is captured before any translation or scale, so each Restore below brings the
        // surface back to how it was on entry.
        System.Drawing.Drawing2D.GraphicsState savedState = graphics.Save();

        if (FontViewer is Type1Font)
        {
            Type1Font type1Font = FontViewer as Type1Font;
            // The sign of the multiplier follows the sign of origin.Y, so with OffsetY 0.5 both
            // origin.Y 2 and origin.Y -2 give a translation of 1.
            if (origin.Y < 0f)
            {
                graphics.TranslateTransform(origin.X, origin.Y * 1f * -type1Font.ᜆ.OffsetY);
            }
            else
            {
                graphics.TranslateTransform(origin.X, origin.Y * 1f * type1Font.ᜆ.OffsetY);
            }
        }
        else
        {
            // This is set when a Type0 descendant's CFF or TrueType metrics have already produced
            // the vertical translation. While it is false, the descriptor-based rules below decide
            // it.
            bool hasOffset = false;
            if (FontViewer is Type0Font)
            {
                PDFFontViewer[] descendants = (FontViewer as Type0Font).descendantFonts;
                if (descendants != null && descendants.Length > 0)
                {
                    TTFFont descendant = descendants[0] as TTFFont;
                    float offset = 1f;
                    if (descendant != null && descendant.CffFont != null)
                    {
                        // For example, Weight 1000, Descent -100, CapHeight 700 and Count 1000
                        // give (1000 - 100 - 700) / 1000 = 0.2.
                        offset = (float)(descendant.CffFont.Metrics().Weight + descendant.CffFont.Metrics().Descent - FontViewer.Descriptor.CapHeight) / descendant.CffFont.Metrics().Count;
                        hasOffset = true;
                    }
                    // TrueType metrics are tried only when the CFF branch did not already set an
                    // offset.
                    if (!hasOffset && descendant != null && descendant.trueTypeFont != null)
                    {
                        offset = descendant.trueTypeFont.Ascender + descendant.trueTypeFont.LineGap;
                        hasOffset = true;
                    }
                    if (hasOffset)
                    {
                        graphics.TranslateTransform(origin.X, origin.Y * offset);
                    }
                }
            }

            if (!hasOffset)
            {
                // Only Type0 fonts whose descendant gave no offset can take this branch, and only
                // with a nonzero box Y, a non-null first glyph and a non-fixed-pitch descriptor.
                // Every other font goes to the else branch.
                if (FontViewer.Descriptor.FontBBox.Location.Y != 0f && glyphs.Count > 0 && FontViewer is Type0Font && glyphs[0] != null && !FontViewer.Descriptor.IsFixedPitch)
                {
                    // In this tall-box case the translation does not depend on origin.Y. For
                    // example, height 1600 and Leading 0 give -0.8, and box Y -400 gives -0.4, so
                    // Math.Min picks -0.8.
                    if (FontViewer.Descriptor.Flags == 32 && FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent > 1500
                        && FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent == FontViewer.Descriptor.FontBBox.Height)
                    {
                        RectangleF fontBox = FontViewer.Descriptor.FontBBox;
                        float centered = -(fontBox.Height / 2f + FontViewer.Descriptor.Leading) / 1000f;
                        graphics.TranslateTransform(origin.X, Math.Min(centered, (fontBox.Location.Y - FontViewer.Descriptor.Leading) / 1000f));
                    }
                    else
                    {
                        RectangleF fontBox = FontViewer.Descriptor.FontBBox;
                        // The box bottom counts as matching the descent when the two differ by
                        // less than 5 units.
                        bool boxMatchesDescent = Math.Abs(fontBox.Y - FontViewer.Descriptor.Descent) < 5f;
                        if ((fontBox.Height > 1000f && boxMatchesDescent)
                            || ((FontViewer.Descriptor.Flags & 4) > 0 && fontBox.Height > FontViewer.Descriptor.Ascent && boxMatchesDescent))
                        {
                            // For example, box height 900, Descent -200 and StemV 80 give 780 /
                            // 1000 = 0.78. The cap on the next line keeps the result at no more
                            // than 1.
                            float scale = (float)(fontBox.Height + FontViewer.Descriptor.Descent + FontViewer.Descriptor.StemV) / 1000f;
                            scale = Math.Min(scale, 1f);
                            // When the family equals the string that PdfNamedAction.b returns for
                            // stringKey, the computed scale is ignored and set to 1.
                            if (FontViewer.Descriptor.FontFamily == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
                            {
                                scale = 1f;
                            }
                            graphics.TranslateTransform(origin.X, origin.Y * 1f * scale);
                        }
                        else if (FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent > fontBox.Height && fontBox.Height < 1000f && (FontViewer.Descriptor.Flags & 4) > 0)
                        {
                            float heightScale = (float)fontBox.Height / 1000f;
                            heightScale = Math.Min(heightScale, 1f);
                            graphics.TranslateTransform(origin.X, origin.Y * 1f * heightScale);
                        }
                        else if (FontViewer is Type0Font)
                        {
                            // The factor stays 1 when there is no TrueType descendant, which
                            // leaves a plain origin.Y translation.
                            float ascent = 1f;
                            PDFFontViewer[] descendants = (FontViewer as Type0Font).descendantFonts;
                            if (descendants != null && descendants.Length > 0)
                            {
                                TTFFont descendant = descendants[0] as TTFFont;
                                if (descendant != null && descendant.trueTypeFont != null)
                                {
                                    ascent = descendant.trueTypeFont.Ascender + descendant.trueTypeFont.LineGap;
                                }
                            }
                            graphics.TranslateTransform(origin.X, origin.Y * 1f * ascent);
                        }
                        else
                        {
                            graphics.TranslateTransform(origin.X, origin.Y * 1f);
                        }
                    }
                }
                else
                {
                    // This branch also handles every font that is not Type0, since the outer
                    // condition requires Type0.
                    TTFFont trueTypeFont = FontViewer as TTFFont;
                    RectangleF fontBox = FontViewer.Descriptor.FontBBox;
                    // A TrueType font qualifies here only when its box is shorter than Ascent
                    // minus Descent, its Flags are exactly 4 and its line gap is positive. The
                    // translation is then scaled by 1 plus the line gap.
                    if (trueTypeFont != null && fontBox.Height < FontViewer.Descriptor.Ascent - FontViewer.Descriptor.Descent && FontViewer.Descriptor.Flags == 4
                        && trueTypeFont.trueTypeFont != null && trueTypeFont.trueTypeFont.LineGap > 0f)
                    {
                        graphics.TranslateTransform(origin.X, origin.Y * (1f + trueTypeFont.trueTypeFont.LineGap));
                    }
                    else if (FontViewer is Type1CFont && (FontViewer.Descriptor.Flags == 4 || FontViewer.Descriptor.Descent == 0)
                        && fontBox.Height < 1000f && fontBox.Height + FontViewer.Descriptor.StemV < 1000f)
                    {
                        // For example, box height 700 and StemV 80 give 780 / 1000 = 0.78 times
                        // origin.Y.
                        graphics.TranslateTransform(origin.X, (fontBox.Height + FontViewer.Descriptor.StemV) / 1000f * origin.Y);
                    }
                    else if (trueTypeFont != null)
                    {
                        if (trueTypeFont.trueTypeFont != null)
                        {
                            graphics.TranslateTransform(origin.X, origin.Y * (trueTypeFont.trueTypeFont.Ascender + trueTypeFont.trueTypeFont.LineGap) * 1f);
                        }
                        else
                        {
                            graphics.TranslateTransform(origin.X, origin.Y * 1f);
                        }
                    }
                    else if (FontViewer is Type1CFont)
                    {
                        Type1CFont compactFont = FontViewer as Type1CFont;
                        if (compactFont.ᜌ != null)
                        {
                            // When compactFont.ᜌ is present, its OffsetY sets the translation;
                            // otherwise origin.Y is used as is.
                            graphics.TranslateTransform(origin.X, origin.Y * compactFont.ᜌ.OffsetY);
                        }
                        else
                        {
                            graphics.TranslateTransform(origin.X, origin.Y);
                        }
                    }
                    else
                    {
                        graphics.TranslateTransform(origin.X, origin.Y * 1f);
                    }
                }
            }
        }

        // From here on, glyph coordinates are in this scaled space. That is why the spacing values
        // below are divided by textState.ᜁ() before translating.
        graphics.ScaleTransform(textState.ᜁ() * widthScale, textState.ᜁ());

        foreach (PDFGlyph glyph in glyphs)
        {
            float advance = (float)glyph.Advance.X;

            if (glyph.Shape != null)
            {
                // A carriage-return glyph counts as a line break when its outline is empty, or has
                // 21 points and the width table has no entry for 13. With Scale at 0 it only moves
                // by its advance and skips all spacing and the textState update.
                bool isLineBreak = glyph.Char == '\r'
                    && (glyph.Shape.PointCount == 0 || (glyph.Shape.PointCount == 21 && !WidthTable().ContainsKey(13d)));
                if (isLineBreak && Scale == 0f)
                {
                    graphics.TranslateTransform(glyph.Advance.X, 0f);
                    continue;
                }

                if (textState.ᜄ())
                {
                    Font renderFont = null;
                    Brush textBrush = new Pen(textState.ᜃ()).Brush;
                    // The font stays null unless the renderer value is positive, and a null font
                    // turns off the substitution below.
                    if (renderer.__n6235e2d6b703075f237d6e78() > 0f)
                    {
                        if (textState.ᜈ().leq())
                        {
                            renderFont = textState.ᜈ().FindFont(renderer.__n6235e2d6b703075f237d6e78());
                        }
                        else
                        {
                            renderFont = textState.ᜈ().LoadFont(renderer.__n6235e2d6b703075f237d6e78(), GetIsLoaded());
                        }
                    }

                    float glyphWidth = 0f;
                    // The character code becomes four upper-case hex digits, for example 'A'
                    // (0x41) becomes "0041", to match the character map's keys.
                    string charCode = Convert.ToString(glyph.Char, 16).PadLeft(4, '0').ToUpper();
                    if (charMap != null && renderFont != null && charMap.ContainsKey(charCode))
                    {
                        // Only the first character of the mapped string is measured.
                        glyphWidth = MeasureGlyph(renderer, textState, renderFont, charMap[charCode][0]);
                    }

                    // An empty outline whose measured width exceeds textState.ᜁ() is drawn as its
                    // mapped string instead. For example, 10 against a width of 20 scales by 0.5
                    // and translates by (-10, 10), and the surface is restored both before and
                    // after drawing.
                    if (textState.ᜁ() > 0f && glyphWidth > textState.ᜁ() && glyph.Shape.PointCount == 0
                        && charMap != null && charMap.ContainsKey(charCode))
                    {
                        graphics.Restore(savedState);
                        graphics.ScaleTransform(textState.ᜁ() / glyphWidth, textState.ᜁ() / glyphWidth);
                        graphics.TranslateTransform(textState.ᜁ() - glyphWidth, glyphWidth - textState.ᜁ());
                        graphics.DrawString(charMap[charCode], renderFont, textBrush, position.X, position.Y);
                        position.X += textState.ᜁ();
                        graphics.Restore(savedState);
                    }
                    else
                    {
                        using (Brush fillBrush = new SolidBrush(textState.ᜃ()))
                        {
                            graphics.FillPath(fillBrush, glyph.Shape);
                        }
                    }
                }

                if (textState.ᜌ())
                {
                    RectangleF bounds = glyph.Shape.GetBounds();
                    // The pen width is 1% of the outline's bounding-box diagonal, so bounds of 3
                    // by 4 give a diagonal of 5 and a width of 0.05.
                    double penWidth = 0.01 * Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
                    Pen outlinePen = new Pen(textState.ᜉ(), (float)penWidth);
                    // A miter limit of 2 keeps sharp outline corners from producing long spikes.
                    outlinePen.MiterLimit = 2f;
                    graphics.DrawPath(outlinePen, glyph.Shape);
                    outlinePen.Dispose();
                }
            }
            else if (!HasTrueTypeFont())
            {
                // This draws a glyph that has no outline with a system font in the unscaled entry
                // space, so the surface is restored first and again after drawing.
                graphics.Restore(savedState);
                Brush fallbackBrush = new Pen(textState.ᜃ()).Brush;
                Font fallbackFont;
                if (textState.ᜈ().leq())
                {
                    fallbackFont = textState.ᜈ().FindFont(renderer.__n6235e2d6b703075f237d6e78());
                }
                else
                {
                    fallbackFont = textState.ᜈ().LoadFont(renderer.__n6235e2d6b703075f237d6e78(), GetIsLoaded());
                }

                string text = glyph.Char.ToString();
                float charWidth = MeasureGlyph(renderer, textState, fallbackFont, glyph.Char);
                // When BaseFont ends with the PdfNamedAction.b string, characters are placed down
                // the page: Y grows by the accumulated offset plus textState.ᜁ(), and each width
                // adds to that offset. Otherwise the offset is reset to this character's width and
                // position.X moves right by it.
                if (FontViewer != null && FontViewer.BaseFont != null && FontViewer.BaseFont.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
                {
                    graphics.DrawString(text, fallbackFont, fallbackBrush, position.X, position.Y + GetYOffset() + textState.ᜁ());
                    SetYOffset(GetYOffset() + charWidth);
                }
                else
                {
                    graphics.DrawString(text, fallbackFont, fallbackBrush, position.X, position.Y);
                    SetYOffset(charWidth);
                    position.X += GetYOffset();
                }
                fallbackBrush.Dispose();
                graphics.Restore(savedState);
            }

            // Extra spacing is converted into scaled units. For example, a renderer value of 2.4
            // with textState.ᜁ() at 12 adds 0.2, and spaces also get textState.ᜇ() divided the
            // same way.
            advance += renderer.ncd() / textState.ᜁ();
            if (glyph.Char == ' ')
            {
                advance += textState.ᜇ() / textState.ᜁ();
            }
            graphics.TranslateTransform(advance, (float)glyph.Advance.Y);

            if (glyph.Shape != null)
            {
                // The advance is multiplied back into unscaled units, so an advance of 0.5 with
                // textState.ᜁ() at 12 and widthScale 1 adds 6. Glyphs without an outline also add
                // the current offset.
                textState.ᜀ(textState.ᜅ() + advance * textState.ᜁ() * widthScale);
            }
            else
            {
                textState.ᜀ(textState.ᜅ() + (GetYOffset() + advance * textState.ᜁ() * widthScale));
            }
        }

        // This final restore undoes the origin translation, the scale and the per-glyph advances,
        // leaving the surface as it was on entry.
        graphics.Restore(savedState);
    }
}
