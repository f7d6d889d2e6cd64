/*
 * Decodes PDF text-showing operands and draws glyph runs with GDI+. ParseTextOperator takes a
 * literal string in parentheses, a hex string in angle brackets, or an array that mixes strings
 * with numeric adjustments, and returns the decoded text. Along the way it applies each adjustment
 * to the text location or to a Type 3 font matrix, and can flush text to a callback piece by
 * piece. DrawGlyphs draws a run and advances the shared xOffset by its measured width, so calls
 * made in sequence lay text out left to right. GetCharWidth prefers the font's width table over
 * measuring the character.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using Font = System.Drawing.Font;

internal partial class FontCatalog
{
    /// <summary>
    /// Width table entries are in thousandths and are scaled by renderer.Offset. For example, an
    /// entry of 500 with Offset 12 gives 500 * 12 / 1000 = 6. When the table has no entry, the
    /// width is measured with the GDI font.
    /// </summary>
    private float GetCharWidth(ContentStreamRenderer renderer, TextRun4 run, Font font, char ch)
    {
        string text = ch.ToString();
        float width = 0;
        if (run.FontContext().CharWidths == null)
            width = run.MeasureWidth(font, text);
        else if (ch == ' ' && run.FontContext().CharWidths.ContainsKey('\u0001'))
            width = run.FontContext().CharWidths['\u0001'] * renderer.Offset / 1000f;
        else if (run.FontContext().CharWidths.ContainsKey(ch))
            width = run.FontContext().CharWidths[ch] * renderer.Offset / 1000f;
        else
            width = run.MeasureWidth(font, text);

        return width;
    }

    /// <summary>
    /// Draws only for fonts with instructions, or for Type0 fonts whose first descendant is a
    /// CIDFontType2 with a CFF program. Otherwise it draws nothing and returns false.
    /// </summary>
    private bool DrawGlyphs(IList<PDFGlyph> glyphs, GraphicsState state, TextRun4 run, ContentStreamRenderer renderer, PointF location, Graphics graphics)
    {
        bool drawn = false;
        string text = "";
        if (this.CurrentFont.Has_Instructions)
        {
            drawn = true;
        }
        else if (this.CurrentFont is Type0Font)
        {
            PDFFontViewer descendant = ((Type0Font) this.CurrentFont).GetDescendantFont(0);
            if (descendant is CIDFontType2)
            {
                CIDFontType2 cidFont = (CIDFontType2) descendant;
                if (cidFont.FontProgram != null && cidFont.FontProgram.isCFF)
                    drawn = true;
            }
        }
        if (!drawn)
            return drawn;

        // All glyph characters are joined so the run is drawn and measured as one string.
        foreach (PDFGlyph glyph in glyphs)
        {
            text = text + glyph.Char;
        }

        // The passed state is restored first, so drawing starts from it rather than from any later
        // transform. A fresh save is then taken so the ScaleTransform below is undone at the end.
        graphics.Restore(state);
        GraphicsState savedState = graphics.Save();
        Font font = null;
        Brush brush = new Pen(run.FillColor()).Brush;
        // Both fonts are sized by renderer.Offset. The system font choice also depends on
        // IsSymbolic.
        if (run.FontContext().HasEmbeddedFont())
            font = run.FontContext().CreateEmbeddedFont(renderer.Offset);
        else
            font = run.FontContext().CreateSystemFont(renderer.Offset, this.IsSymbolic);
        // This unscaled measured width is what advances xOffset afterwards, whatever scale is
        // applied while drawing.
        float width = run.MeasureWidth(font, text);

        if (this.CurrentFont != null && this.CurrentFont.BaseFont != null && this.CurrentFont.BaseFont.EndsWith(PdfNamedAction.b("", 15)))
        {
            graphics.DrawString(text, font, brush, location.X, location.Y + this.GetXOffset() + run.Size());
        }
        else
        {
            // For fonts with instructions, the GDI width is scaled to the font's own measurement,
            // but only when that measurement is between half and all of it. For example, GDI 100
            // and measured 80 gives 0.8, while measured 40 keeps 1. Other fonts shrink by 2.5%.
            float scale = 1f;
            if (this.CurrentFont.Has_Instructions)
            {
                double measured = this.MeasureStringWidth(run.Text(), run.Size(), 1f);
                if (measured < width && measured > width / 2f)
                    scale = (float) (measured / width);
            }
            else
            {
                scale *= 0.975f;
            }
            // ScaleTransform also scales the drawing coordinates, so the location and offset are
            // scaled by the same factor.
            graphics.ScaleTransform(scale, scale);
            graphics.DrawString(text, font, brush, location.X + this.GetXOffset(), location.Y);
        }
        brush.Dispose();
        brush = null;
        this.SetXOffset(this.GetXOffset() + width);
        graphics.Restore(savedState);
        return drawn;
    }

    internal float GetXOffset()
    {
        return this.xOffset;
    }

    internal void SetXOffset(float value)
    {
        this.xOffset = value;
    }

    /// <summary>
    /// Null or empty names are rejected. Otherwise the result is true only when the name contains
    /// one of the checked substrings.
    /// </summary>
    public bool IsValidFontName(string name)
    {
        bool valid = true;
        if (string.IsNullOrEmpty(name))
            return false;
        if (name.Contains(PdfNamedAction.b("", 10)))
            return valid;
        if (name.Contains(PdfNamedAction.b("", 10)))
            return valid;
        if (name.Contains(PdfNamedAction.b("", 10)))
            return valid;
        return false;
    }

    /// <summary>
    /// Creates or overwrites the file. Any exception is written to the console and reported as
    /// false.
    /// </summary>
    public bool WriteBytesToFile(string path, byte[] data)
    {
        try
        {
            FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            stream.Write(data, 0, data.Length);
            stream.Close();
            bool result = true;
            return result;
        }
        catch (Exception ex)
        {
            Console.WriteLine(PdfNamedAction.b("", 10), ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Counts the consecutive backslashes just before index. An odd count means the character is
    /// escaped: one backslash escapes it, while two escape each other.
    /// </summary>
    private bool IsCharEscaped(string text, int index)
    {
        int count;
        bool escaped = false;
        for (count = 0; text[index - count - 1] == '\\'; count++) { }
        if (count % 2 == 1)
            escaped = true;
        return escaped;
    }

    public string ParseTextOperator(IPageStyle style, string operatorName, string operand)
    {
        string text = string.Empty;
        string body = operand;
        string encodedText = string.Empty;
        char first = body[0];

        // The operand's first character picks its form. The first and last characters are stripped
        // as delimiters.
        if (first == '(')
        {
            body = body.Substring(1, body.Length - 2);
            text = this.TranslateNameEscapes(body, style.Visible);
            // When a document context entry under this key is a name with the matching value, the
            // decoded literal is escaped again and its characters are taken as bytes.
            if (this.documentContext.ContainsKey2(PdfNamedAction.b("", 16))
                && this.documentContext.GetItem(PdfNamedAction.b("", 16)) is PdfName
                && ((PdfName) this.documentContext.GetItem(PdfNamedAction.b("", 16))).GetValue() == PdfNamedAction.b("", 16))
            {
                string escaped = this.EscapeText(text);
                List<byte> bytes = new List<byte>();
                foreach (char ch in escaped)
                {
                    // Each character is truncated to its low byte.
                    bytes.Add((byte) ch);
                }
                encodedText = Encoding.ASCII.GetString(bytes.ToArray());
                // Symbolic fonts and fonts with a char code map keep the decoded text, switching
                // to the escaped form only for one operator. Other fonts read the bytes as
                // big-endian UTF-16, so bytes 0x00 0x41 become "A".
                if (this.IsSymbolic || this.CharCodeMap.Count != 0)
                {
                    if (text != escaped && operatorName == PdfNamedAction.b("", 16))
                        text = escaped;
                }
                else
                {
                    text = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            }
        }
        else if (first == '<')
        {
            string hex = body.Substring(1, body.Length - 2);
            text = this.DecodeHexEscapes(hex);
        }
        else if (first == '[')
        {
            body = body.Substring(1, body.Length - 2);
            // Each pass finds the next string element, handles the number before it, appends the
            // decoded string and drops everything up to its closing delimiter.
            while (body.Length > 0)
            {
                bool isHex = false;
                int start = body.IndexOf('(');
                int end = body.IndexOf(')');
                int hexStart = body.IndexOf('<');
                // The hex form is used when there is no '(' or a '<' comes first. The loop ends
                // once neither delimiter remains, so trailing numbers are ignored.
                if (start < 0 || (hexStart >= 0 && hexStart < start))
                {
                    start = body.IndexOf('<');
                    end = body.IndexOf('>');
                    if (start < 0)
                        break;
                    isHex = true;
                }
                else if (end > 0)
                {
                    // An escaped ')' does not close the string, so the search moves to the next
                    // ')'. It stops early when the text after it up to the marker parses as a
                    // number, or when no ')' follows.
                    while (this.IsCharEscaped(body, end))
                    {
                        int next = body.IndexOf(PdfNamedAction.b("", 16), end);
                        float number;
                        if (next >= 0 && float.TryParse(body.Substring(end + 1, next - end - 1), out number))
                            break;
                        if (body.IndexOf(')', end + 1) < 0)
                            break;
                        end = body.IndexOf(')', end + 1);
                    }
                }

                string part = body.Substring(start + 1, end - start - 1);
                int nested = part.IndexOf('(');
                // An unescaped '(' inside the part means a nested pair, so the end moves to the
                // following ')', or to the end of the body. For "(a(b)c)", the first ')' gives
                // "a(b"; the end then moves on, giving "a(b)c".
                if (nested == 0 || (nested > 0 && part[nested - 1] != '\\'))
                {
                    end = body.IndexOf(')', end + 1);
                    if (end < 0)
                        end = body.Length - 1;
                    part = body.Substring(start + 1, end - start - 1);
                }

                if (start > 0)
                {
                    // When a callback is set, text gathered so far is sent with this number as its
                    // adjustment. The adjustment is then reset and the text cleared, so each
                    // segment is reported separately.
                    if (this.textCallback != null && text.Length > 0)
                    {
                        string pending = body.Substring(0, start);
                        pending = TransformHelper.NormalizeNumber(pending);
                        float adjustment;
                        if (float.TryParse(pending, NumberStyles.Float, CultureInfo.InvariantCulture, out adjustment))
                            this.SetTextAdjustment(adjustment);
                        if (this.IsSymbolic)
                        {
                            this.fallbackName = text;
                            this.fallbackEncoding = encodedText;
                            this.textCallback.Invoke(operatorName, this, text, true);
                        }
                        else
                        {
                            this.textCallback.Invoke(operatorName, this, this.CollapseDuplicates(text), true);
                        }
                        this.SetTextAdjustment(0f);
                        text = string.Empty;
                    }

                    string kerning = body.Substring(0, start);
                    kerning = TransformHelper.NormalizeNumber(kerning);
                    float shift;
                    // Adjustments are thousandths of text space, scaled by the horizontal scale
                    // percentage. For example, -250 with Scale 100 and Offset 12 moves the
                    // location right by 250 / 1000 * 12 = 3.
                    if (float.TryParse(kerning, NumberStyles.Float, CultureInfo.InvariantCulture, out shift))
                    {
                        float scale = Math.Abs(style.Scale) / 100f;
                        shift *= scale;
                        if (this.CurrentFont is Type3Font)
                        {
                            Type3Font type3Font = (Type3Font) this.CurrentFont;
                            // For Type 3 fonts, the raw number divided by 1000 is subtracted from
                            // the matrix x translation instead of moving the location.
                            if (type3Font.FontMatrix != null)
                            {
                                float[] elements = type3Font.FontMatrix.Elements;
                                float offsetX = elements[4] - float.Parse(kerning, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                                type3Font.FontMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], offsetX, elements[5]);
                            }
                        }
                        else
                        {
                            float[] matrix = style.TextMatrix.Elements;
                            // In this rotated matrix case, with descriptor flags of 32 and a
                            // non-renderer style, the raw number divided by 1000 is subtracted as
                            // well as the scaled shift.
                            if (matrix[1] > 0f && matrix[2] < 0f && this.CurrentFont != null && this.CurrentFont.Descriptor != null
                                && this.CurrentFont.Descriptor.Flags == 32 && !(style is ContentStreamRenderer))
                                style.Location = new PointF(style.Location.X - float.Parse(kerning, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f - shift / 1000f * Math.Abs(style.Offset), style.Location.Y);
                            else
                                style.Location = new PointF(style.Location.X - shift / 1000f * Math.Abs(style.Offset), style.Location.Y);
                        }
                    }
                }

                // Literal parts go through escape translation. Hex parts are hex-decoded for
                // symbolic fonts and decoded as glyph names otherwise.
                if (!isHex)
                    text += this.TranslateNameEscapes(part, style.Visible);
                else if (this.IsSymbolic)
                    text += this.DecodeHexEscapes(part);
                else
                    text += this.DecodeGlyphName(part);

                body = body.Substring(end + 1, body.Length - end - 1);
            }
            // For arrays, the whole decoded text also serves as the encoded text.
            encodedText = text;
        }

        // Symbolic fonts keep the last text and its encoded form as fallback state.
        if (this.IsSymbolic)
        {
            this.fallbackName = text;
            this.fallbackEncoding = encodedText;
        }
        return text;
    }
}
