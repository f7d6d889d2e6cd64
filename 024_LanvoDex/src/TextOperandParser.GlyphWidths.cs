using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class TextOperandParser
{
#if LANVODEX_024_UNNAMED_DECLS // LayoutText: called by no compiled file; its TextLayoutContext (a renderer with GetGraphicsState) is held nowhere in this sense (the built name is the text-token context of 015 PlainTextToken)
    public void LayoutText(TextLayoutContext context, string text, double fontSize, out double width, out double height, out Vector4[] metrics, out bool fontFlag)
    {
        Font font = null;
        var index = 0;
        var ch = '\0';
        var charWidth = 0f;
        var isTwoByte = false;
        var source = text;
        var totalWidth = 0f;
        var scaling = (float)Math.Abs(context.GetGraphicsState().GetTextState().GetHorizontalScaling() / 100.0);
        var encoding = "";
        if (fontSource.ContainsKey(PdfNamedAction.DecodeString("", 16)))
        {
            encoding = (fontSource.GetItem(PdfNamedAction.DecodeString("", 16)) as PdfName).GetValue();
        }

        if (FontViewer == null && encoding == PdfNamedAction.DecodeString("", 16) && text.Length % 2 == 0)
        {
            metrics = new Vector4[text.Length / 2];
            isTwoByte = true;
        }
        else
        {
            metrics = new Vector4[text.Length];
        }

        height = fontSize;
        width = fontSize;
        fontFlag = !GetFontFlag();

        if (FontViewer != null)
        {
            IList<PDFGlyph> glyphs = null;
            try
            {
                var glyphIndex = 0;
                glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(source));
                var enumerator = glyphs.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var glyph = enumerator.Current;
                        var advance = glyph.Advance.X;
                        if (advance > 1f && context.LimitGlyphAdvance)
                        {
                            advance = 0.6f;
                        }
                        advance *= (float)fontSize;
                        metrics[glyphIndex++] = new Vector4(advance, fontSize, glyph.Advance.X, glyph.Advance.Y);
                        totalWidth += advance;
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            width = totalWidth;
            return;
        }

        font = null;
        index = 0;
        while (index < source.Length)
        {
            ch = source[index];
            if (index < source.Length - 1 && isTwoByte)
            {
                ch <<= 8;
                ch = (char)(ch | (source[++index] & 255));
            }

            charWidth = GetCharWidth(ch);
            if (charWidth < 0f)
            {
                return;
            }

            if (charWidth != 0f)
            {
                if (isTwoByte)
                {
                    metrics[index / 2] = new Vector4(charWidth * fontSize * scaling, fontSize);
                }
                else
                {
                    metrics[index] = new Vector4(charWidth * fontSize * scaling, fontSize);
                }
            }
            else
            {
                if (font == null)
                {
                    font = FindFont(Math.Abs((float)fontSize));
                }
                charWidth = MeasureTextWidth(font, ch.ToString());
                if (charWidth == 0f)
                {
                    charWidth = (float)fontSize;
                }
                if (isTwoByte)
                {
                    metrics[index / 2] = new Vector4((double)(charWidth * scaling), fontSize);
                }
                else
                {
                    metrics[index] = new Vector4((double)(charWidth * scaling), fontSize);
                }
            }

            totalWidth += charWidth;
            index++;
        }

        totalWidth *= (float)fontSize;
        totalWidth *= scaling;
        width = totalWidth;
    }
#endif

    public double MeasureGlyphsWidth(GraphicsRenderer renderer, StyledText textState, string text, int offset)
    {
            var width = 0f;
            var scaling = Math.Abs(textState.GetHorizontalScaling() / 100f);
            if (FontViewer != null)
            {
                IList<PDFGlyph> glyphs = null;
                try
                {
                    glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
                }
                catch (ArgumentOutOfRangeException)
                {
                    return width;
                }
                var enumerator = glyphs.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var glyph = enumerator.Current;
                        var advance = glyph.Advance.X;
                        advance *= textState.GetFontSize();
                        advance *= scaling;
                        width += advance;
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
                return width;
            }
            var index = 0;
            while (true)
            {
                if (index >= text.Length)
                {
                    width *= textState.GetFontSize();
                    width *= scaling;
                    return width;
                }
                var charWidth = GetCharWidth(text[index]);
                if (charWidth < 0f)
                {
                    return charWidth;
                }

                width += charWidth;
                index++;
            }
    }

    public double MeasureStringWidth(string text, float fontSize, float scale)
    {
            float width = 0f;
            var absScale = (float)Math.Abs(scale);
            IList<PDFGlyph> glyphs = null;
            if (GlyphWidths != null)
            {
                var index = 0;
                while (index < text.Length)
                {
                    var charWidth = GetCharWidth(text[index]);
                    if (charWidth <= 0f)
                    {
                        break;
                    }
                    width += charWidth;
                    index++;
                }
                width *= fontSize;
                width *= absScale;
                if (width > 0f)
                {
                    return width;
                }
                width = 0f;
            }

            if (!GetIsLoaded())
            {
                var font = GetOrCreateFont(fontSize);
                var image = new Bitmap(1, 1);
                try
                {
                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        var size = graphics.MeasureString(text, font, PointF.Empty, new StringFormat());
                        width = size.Width;
                    }
                }
                finally
                {
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
                return width;
            }
            try
            {
                glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return 0.0;
            }
            var enumerator = glyphs.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var glyph = enumerator.Current;
                    var advance = glyph.Advance.X;
                    advance *= fontSize;
                    advance *= absScale;
                    width += advance;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return width;
    }

    public List<float> GetGlyphWidths(GraphicsRenderer renderer, StyledText textState, string text, int offset)
    {
            var scaling = Math.Abs(textState.GetHorizontalScaling() / 100f);
            var widths = new List<float>();
            IList<PDFGlyph> glyphs = null;
            try
            {
                glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return widths;
            }
            var enumerator = glyphs.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var glyph = enumerator.Current;
                    var advance = glyph.Advance.X;
                    advance *= textState.GetFontSize();
                    advance *= scaling;
                    widths.Add(advance);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return widths;
    }

    public List<float> GetScaledGlyphWidths(float horizontalScaling, int fontSize, string text)
    {
            var scaling = Math.Abs(horizontalScaling / 100f);
            var widths = new List<float>();
            IList<PDFGlyph> glyphs = null;
            try
            {
                glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return widths;
            }

            var enumerator = glyphs.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var glyph = enumerator.Current;
                    var advance = glyph.Advance.X;
                    advance *= fontSize;
                    advance *= scaling;
                    widths.Add(advance);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return widths;
    }
}
