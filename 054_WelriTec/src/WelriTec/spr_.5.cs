/*
 * Draws a run of text through the drawing target returned by ᜍ(), handling vertical layouts,
 * per-character spacing and small-capital substitution. The main ᜀ overload gets an offset and
 * angle from GetVertDirPosition, measures the run, and then either draws the whole string at once
 * or walks it character by character, building a TransformMatrix for each draw when the angle is
 * 90 or 270 degrees. Gaps created by letter spacing and small-capital cells are filled by two
 * pattern-drawing overloads, one for ᜍ() and one for the GDI+ Graphics from ᜐ(). Helpers clean the
 * text, decode big-endian UTF-16 bytes and derive fonts at 80% size without underline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using WelriTec.Documents;
using WelriTec;
    internal partial class spr᪺ : RendererBase, IDisposable
	{
        private float ᜀ(string text, TextFrameDrawingInfo layout, __ndf9c5f253ebabc29df565b46 font, Color color, RectangleF bounds, StringFormat format, bool adjustSingleChar)
        {
            float offset = 0f;
            float angle = 0f;
            float result;
            // The offset and angle are filled in by reference; angle alone decides later whether a
            // rotation matrix is built.
            GetVertDirPosition(layout, ref offset, ref angle);
            SolidBrush solidBrush = new SolidBrush(color);
            try
            {
                // The size is measured on the text before ᜁ removes or replaces characters, so the
                // returned width reflects the incoming string.
                SizeF size = ᜀ(text, font, format, layout.Scale);
                text = ᜁ(text);
                // Halving the width of a lone bracket-like character makes it take half a cell.
                // For example, a 20-wide opening mark becomes 10 wide and its box moves 10 left,
                // so the glyph's blank half falls before its start.
                if (text.Length == 1 && adjustSingleChar)
                {
                    if (PunctuationRules.IsOpeningPunctuation(text[0]))
                    {
                        size.Width = size.Width / 2f;
                        bounds.X -= size.Width;
                    }
                    else if (PunctuationRules.IsClosingPunctuation(text[0]))
                    {
                        size.Width = size.Width / 2f;
                    }
                }
                float x = bounds.X;
                float y = bounds.Y;
                // The per-character path is taken when there is a text direction, a letter-spacing
                // offset or the IsEnabled flag. Otherwise the run is drawn in one call in the else
                // branch.
                if (size.Width > 0f && (layout.TextDirection != 0 || layout.Offset != 0f || layout.IsEnabled))
                {
                    char[] chars = text.ToCharArray();
                    for (int i = 0; i < chars.Length; i++)
                    {
                        char ch = chars[i];
                        __ndf9c5f253ebabc29df565b46 charFont = font;
                        string charText = ch.ToString();
                        SizeF charSize = ᜀ(charText, charFont, format, layout.Scale);
                        PointF point = MovePoint(new PointF(x, y), 0f, 0);
                        // Lowercase letters, spaces and no-break spaces are drawn uppercase in the
                        // smaller font from ᜄ. The cell is first filled with the pattern at the
                        // full font, and the glyph is pushed down by the gap between the two
                        // fonts' ᜇ() metric values.
                        if (layout.IsEnabled && (char.IsLower(ch) || ch == '\u00A0' || ch == ' '))
                        {
                            charSize = ᜀ(charText, charFont, format, layout.IsEnabled);
                            charText = charText.ToUpper();
                            charFont = ᜄ(font);
                            ᜀ(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
                            float pointX = x;
                            float pointY = y;
                            FontMetrics fontMetrics = ᜇ(font);
                            double fontHeight = fontMetrics.ᜇ();
                            FontMetrics smallMetrics = ᜇ(charFont);
                            point = MovePoint(new PointF(pointX, pointY + (float)(fontHeight - smallMetrics.ᜇ())), 0f, 0);
                        }
                        // When ᜅ accepts the character, the matrix gets the extra 90-degree
                        // counter-rotation around (x, y), shifted by the character height.
                        if (ᜅ(charText))
                        {
                            if (bya())
                            {
                                TransformMatrix matrix = ᜀ(layout, x, y, ref point, angle, true, charSize.Height);
                                ᜍ().ᜀ(charText, charFont, color, point, charSize, matrix, format);
                            }
                        }
                        else if (bya())
                        {
                            TransformMatrix matrix = ᜀ(layout, x, y, ref point, angle);
                            ᜍ().ᜀ(charText, charFont, color, point, charSize, matrix, format);
                        }
                        // The pen advances by the character width, plus the spacing offset when
                        // one is set. For example, a width of 8 with an offset of 2 moves the next
                        // character 10 to the right. The spacing gap is also filled with the
                        // pattern.
                        x += charSize.Width;
                        if (layout.Offset != 0f)
                        {
                            float spacing = layout.Offset;
                            ᜀ(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
                            x += spacing;
                        }
                    }
                }
                else
                {
                    // A negative measured width with drawing enabled moves the start right by its
                    // magnitude before the single draw.
                    if (size.Width < 0f && IsDrawingEnabled())
                    {
                        x -= size.Width;
                    }
                    PointF point = MovePoint(new PointF(x, y), 0f, 0);
                    if (bya())
                    {
                        TransformMatrix matrix = ᜀ(layout, x, y, ref point, angle);
                        ᜍ().ᜀ(text, font, color, point, size, matrix, format);
                    }
                }
                // Only the run's measured (possibly halved) width is returned, not the sum of
                // per-character advances and spacing.
                result = size.Width;
            }
            finally
            {
                if (solidBrush != null)
                {
                    ((IDisposable)solidBrush).Dispose();
                }
            }
            return result;
        }

        private string ᜁ(string text)
        {
            char[] array = new char[1] { '\u001f' };
            for (int i = 0; i < array.Length; i++)
            {
                char c = array[i];
                // Every occurrence of U+001F is removed, not just the first, before en spaces are
                // replaced.
                while (text.IndexOf(c) >= 0)
                {
                    text = text.Remove(text.IndexOf(c), 1);
                }
            }
            string source = text;
            string oldValue = '\u2002'.ToString();
            text = source.Replace(oldValue, BookmarkStart.b("-", 4));
            return text;
        }

        private TransformMatrix ᜀ(TextFrameDrawingInfo layout, float x, float y, ref PointF point, float angle)
        {
            return ᜀ(layout, x, y, ref point, angle, false, 0f);
        }

        private TransformMatrix ᜀ(TextFrameDrawingInfo layout, float x, float y, ref PointF point, float angle, bool rotateBack, float offset)
        {
            TransformMatrix matrix = null;
            // No rotation means a null matrix, which callers pass straight to the draw call. An
            // angle other than 0, 90 or 270 yields a new matrix that this method does not
            // translate or rotate.
            if (angle == 0f)
            {
                return matrix;
            }
            matrix = new TransformMatrix();
            if (angle == 90f)
            {
                // With frame bounds, the matrix moves to the frame origin, rotates, and shifts
                // back by the frame width. The draw point is recomputed by GetPDFInitialPoint.
                // Without bounds, it shifts by ᜩ's width instead.
                if (!layout.Bounds.IsEmpty)
                {
                    float boundsX = layout.Bounds.X;
                    float boundsY = layout.Bounds.Y;
                    matrix.Translate(boundsX, boundsY);
                    matrix.Rotate(angle);
                    matrix.Translate(0f, -layout.Bounds.Width);
                    point = GetPDFInitialPoint(layout, x, y);
                }
                else
                {
                    matrix.Translate(0f, 0f);
                    matrix.Rotate(angle);
                    matrix.Translate(0f, -ᜩ.Width);
                }
            }
            else if (angle == 270f)
            {
                if (!layout.Bounds.IsEmpty)
                {
                    float boundsX = layout.Bounds.X;
                    float boundsY = layout.Bounds.Y;
                    matrix.Translate(boundsX, boundsY);
                    matrix.Rotate(angle);
                    matrix.Translate(-layout.Bounds.Height, 0f);
                    point = GetPDFInitialPoint(layout, x, y);
                }
                else
                {
                    matrix.Translate(0f, 0f);
                    matrix.Rotate(angle);
                    matrix.Translate(0f, ᜩ.Height);
                }
            }
            // This applies only to 90 degrees: rotating back around (x, y) and shifting by -offset
            // undoes the frame rotation for that single glyph.
            if (rotateBack && angle == 90f)
            {
                matrix.Translate(x, y);
                matrix.Rotate(-angle);
                matrix.Translate(-offset, 0f);
            }
            return matrix;
        }

        private void ᜀ(__ndf9c5f253ebabc29df565b46 font, Color color, RectangleF bounds, StringFormat format)
        {
            if (!bya())
            {
                return;
            }
            // An underlined font uses bzj and any other font uses bzi, so the filler carries the
            // same underline as the text.
            string pattern;
            if ((font.ᜂ() & FontStyle.Underline) != 0)
            {
                pattern = bzj;
            }
            else
            {
                pattern = bzi;
            }
            SizeF sizeF = ᜀ(pattern, font, format);
            float width = sizeF.Width;
            // The repeat count rounds up. For example, a 25-wide box with a 10-wide pattern gives
            // 2 full copies plus 1 for the remainder 5, so 3 draws.
            float remainder = bounds.Width % width;
            int count = (int)(bounds.Width / width);
            if (remainder > 0f)
            {
                count = count + 1;
            }
            ᜍ().ᜀ();
            // The target receives the bounds before the loop, and the calls after the loop follow
            // the loop's draws.
            ᜍ().ᜀ(bounds);
            float x = bounds.X;
            for (int i = 0; i < count; i++)
            {
                ᜍ().ᜀ(pattern, font, color, x, bounds.Y, format);
                x += width;
            }
            ᜍ().ᜄ();
            ᜍ().ᜃ();
        }

        private void ᜀ(Font font, Color color, RectangleF bounds, StringFormat format)
        {
            string pattern;
            if (!font.Underline)
            {
                pattern = bzi;
            }
            else
            {
                pattern = bzj;
            }
            SizeF sizeF = ᜁ(pattern, font, format);
            float width = sizeF.Width;
            float remainder = bounds.Width % width;
            int count = (int)(bounds.Width / width);
            if (remainder > 0f)
            {
                count = count + 1;
            }
            // Saving state and clipping to the box keeps the last, rounded-up repeat from drawing
            // past the box. The saved state is restored after the brush is released.
            GraphicsState gstate = ᜐ().Save();
            ᜐ().SetClip(bounds);
            SolidBrush solidBrush = new SolidBrush(color);
            try
            {
                float x = bounds.X;
                for (int i = 0; i < count; i++)
                {
                    ᜐ().DrawString(pattern, font, solidBrush, x, bounds.Y, format);
                    x += width;
                }
            }
            finally
            {
                if (solidBrush != null)
                {
                    ((IDisposable)solidBrush).Dispose();
                }
            }
            ᜐ().Restore(gstate);
        }

        private string ᜀ(byte[] data)
        {
            string result = "";
            // The bytes are read as UTF-16 with the high byte first, so an odd trailing byte does
            // not form a full character.
            result = Encoding.BigEndianUnicode.GetString(data);
            return result;
        }

        private Font ᜆ(Font font)
        {
            string name = font.Name;
            // The size is scaled to 80% and rounded to two decimals. For example, 12 becomes 9.6
            // and 10.5 becomes 8.4. The underline is stripped so the reduced glyph is not
            // underlined twice.
            float emSize = (float)Math.Round(font.Size * 0.8f, 2);
            FontStyle style = font.Style & ~FontStyle.Underline;
            return ᜁ(name, name, emSize, style);
        }

        private __ndf9c5f253ebabc29df565b46 ᜄ(__ndf9c5f253ebabc29df565b46 font)
        {
            string name = font.ᜀ();
            float size = (float)Math.Round(font.ᜑ() * 0.8f, 2);
            FontStyle style = font.ᜂ() & ~FontStyle.Underline;
            return ᜀ(name, name, size, style);
        }

        internal void ᜅ(Paragraph paragraph, spr᪁ context)
        {
            // A null paragraph or context skips drawing silently; otherwise the paragraph's own
            // Format is forwarded.
            if (paragraph != null && context != null)
            {
                ᜀ(paragraph, paragraph.Format, context);
            }
        }
    }
