#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Spire.License;
using LanvoDex.Actions;

#endregion


namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents a page canvas.
	/// </summary>
	public sealed partial class PdfCanvas
	{

        #region Helper methods
        /// <summary>
        /// Collects the matches of the token pattern in the text.
        /// Consecutive empty matches are kept only once.
        /// </summary>
        /// <param name="value">Text to scan.</param>
        /// <returns>Matched tokens.</returns>
        private string[] MatchTokens(string value)
        {
            string currValue;
            Regex r = new Regex("(\n)");
            MatchCollection matches = r.Matches(value);
            int count = matches.Count;
            List<string> lines = new List<string>();

            bool acceptEmpty = true;
            for (int i = 0; i < count; i++)
            {
                currValue = matches[i].Value;
                if (currValue != string.Empty || acceptEmpty)
                {
                    if (currValue != string.Empty)
                    {
                        acceptEmpty = false;
                    }

                    lines.Add(currValue);
                }
                else
                {
                    acceptEmpty = true;
                }
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Sets the text color space an graphics.
        /// </summary>
        /// <param name="font">Current font.</param>
        /// <param name="pen">Current pen.</param>
        /// <param name="brush">Current brush.</param>
        /// <param name="format">Text format.</param>
        private void ApplyTextState(PdfFontBase font, PdfPen pen, PdfBrush brush, PdfStringFormat format)
        {
            if (font == null)
            {
                throw(new ArgumentNullException(nameof(font)));
            }

            // Set text color space.
            if (brush is PdfTilingBrush)
            {
                colorSpaceApplied = false;
                (brush as PdfTilingBrush).Graphics.ColorSpace = ColorSpace;
            }
            else if (brush is PdfGradientBrush)
            {
                colorSpaceApplied = false;
                (brush as PdfGradientBrush).ColorSpace = ColorSpace;
            }

            ApplyAllState(pen, brush, font, format);
            contentStream.StrokePath();

            // Set text rendering mode.
            TextRenderingMode currentTextRenderingMode = GetTextRenderingMode(pen, brush, format);
            if (currentTextRenderingMode != textRenderingMode)
            {
                contentStream.SetTextRenderingMode(currentTextRenderingMode);
                textRenderingMode = currentTextRenderingMode;
            }

            //Set spacing properties
            float charSpacing = format == null ? 0 : format.CharacterSpacing;
            if (charSpacing != characterSpacing)
            {
                contentStream.WriteNumber(charSpacing);
                characterSpacing = charSpacing;
            }

            float wordSpacing = format == null ? 0 : format.WordSpacing;
            if (wordSpacing != this.charSpacing)
            {
                contentStream.SetWordSpacing(wordSpacing);
                this.charSpacing = wordSpacing;
            }
        }

        /// <summary>
        /// Calculates horizontal alignment spacing.
        /// </summary>
        /// <param name="lineWidth">String width.</param>
        /// <param name="boundsWidth">Layout area width.</param>
        /// <param name="format">Actual format.</param>
        /// <returns>Alignment spacing for each line.</returns>
        private float GetHorizontalOffset(float lineWidth, float boundsWidth, PdfStringFormat format)
        {
            float result = 0;

            if (boundsWidth >= 0)
            {
                if ((format != null) && 
                    (format.Alignment != PdfTextAlignment.Left))
                {
                    PdfTextAlignment alignment = format.Alignment;
                    switch(alignment)
                    {
                        case PdfTextAlignment.Right:
                            result = (boundsWidth - lineWidth);
                            break;
                        case PdfTextAlignment.Center:
                            result = ((boundsWidth - lineWidth) / 2);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates vertical alignment spacing.
        /// </summary>
        /// <param name="lineHeight">String height.</param>
        /// <param name="boundsHeight">Layout area height.</param>
        /// <param name="format">Actual format.</param>
        /// <returns>Alignment spacing for each line.</returns>
        internal float GetVerticalOffset(float lineHeight, float boundsHeight, PdfStringFormat format)
        {
            float result = 0;

            if (boundsHeight >= 0)
            {
                if ((format != null) &&
                    (format.LineAlignment != PdfVerticalAlignment.Top))
                {
                    PdfVerticalAlignment alignment = format.LineAlignment;
                    switch (alignment)
                    {
                        case PdfVerticalAlignment.Bottom:
                            result = (boundsHeight - lineHeight);
                            break;
                        case PdfVerticalAlignment.Middle:
                            result = ((boundsHeight - lineHeight) / 2);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates the word spacing of the current line and writes it to the content stream.
        /// This method is used when text alignment is Justify.
        /// </summary>
        /// <param name="line">Current line.</param>
        /// <param name="boundsWidth">Layout area's width.</param>
        /// <param name="format">Actual format.</param>
        /// <returns>Word spacing.</returns>
        private float GetJustifiedSpacing(LineInfo line, float boundsWidth, PdfStringFormat format)
        {
            string text = line.Text;
            float width = line.Width;
            bool justified = IsJustifiedLine(line, boundsWidth, format);
            bool hasWordSpacing = (format != null) && (format.WordSpacing != 0);
            int whiteSpaceCount = TextScanner.IndexOfAnyChar(text, TextScanner.WhitespaceChars);
            float result = 0;

            if (justified)
            {
                if (hasWordSpacing)
                {
                    width -= whiteSpaceCount * format.WordSpacing;
                }

                result = (boundsWidth - width) / whiteSpaceCount;
                contentStream.SetWordSpacing(result);
            }
            else if ((format != null) &&
                (format.Alignment == PdfTextAlignment.Justify))
            {
                contentStream.SetWordSpacing(0);
            }

            return result;
        }

        /// <summary>
        /// Specifies whether the line should be spread over the layout width.
        /// </summary>
        /// <param name="line">Line.</param>
        /// <param name="boundsWidth">Layout area's width.</param>
        /// <param name="format">Actual format.</param>
        /// <returns>true - the line is justified, otherwise - false</returns>
        private bool IsJustifiedLine(LineInfo line, float boundsWidth, PdfStringFormat format)
        {
            string text = line.Text;
            float lineWidth = line.Width;
            bool isJustified = ((format != null) &&
                (format.Alignment == PdfTextAlignment.Justify));
            bool isNarrower = (boundsWidth >= 0) && (lineWidth < boundsWidth);
            int whiteSpaceCount = TextScanner.IndexOfAnyChar(text, TextScanner.WhitespaceChars);
            bool startsWithWord = (whiteSpaceCount > 0) && (text[0] != ' ');
            bool isLayoutBreak = (line.LineType & LineType.LayoutBreak) > 0;

            return isJustified && isNarrower && startsWithWord && isLayoutBreak;
        }

        /// <summary>
        /// Checks the bounds.
        /// </summary>
        /// <param name="bounds">Bounds to check.</param>
        /// <returns>Always true.</returns>
        private bool ValidateBounds(ref RectangleF bounds)
        {
            return true;
        }

        /// <summary>
        /// Draws vertically and horizontally aligned specified string in the specified layout rectangle.
        /// </summary>
        /// <param name="size">size of text.</param>
        /// <param name="x">position of the string(x).</param>
        /// <param name="y">position of the string(y).</param>
        /// <param name="format">String format.</param>
        /// <returns>Drawing rectangle.</returns>
        internal RectangleF GetLayoutRectangle(SizeF size, float x, float y, PdfStringFormat format)
        {
            RectangleF layoutRectangle = new RectangleF(x, y, size.Width, size.Height);            
            if (format != null)
            {
                switch (format.LineAlignment)
                {
                    case PdfVerticalAlignment.Bottom:
                        layoutRectangle.Y -= layoutRectangle.Height;
                        break;
                    case PdfVerticalAlignment.Middle:
                        layoutRectangle.Y -= (layoutRectangle.Height / 2);
                        break;
                }
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Right:
                        layoutRectangle.X -= layoutRectangle.Width;
                        break;
                    case PdfTextAlignment.Center:
                        layoutRectangle.X -= (layoutRectangle.Width / 2);
                        break;
                }
            }

            return layoutRectangle;
        }

        /// <summary>
        /// Draws the underline and strikeout lines of a string layout result.
        /// </summary>
        /// <param name="pen">Pen that determines the color of the drawn line.</param>
        /// <param name="brush">Text color.</param>
        /// <param name="result">The string layout result.</param>
        /// <param name="font">The font the string is drawn with.</param>
        /// <param name="boundRectangle">Layout rectangle in which the string is drawn.</param>
        /// <param name="format">Optional. A <see cref="PdfStringFormat"/> object that represents formatting information,
        /// such as line spacing, for the string. Null to use default.</param>
        private void DrawDecorations(PdfPen pen, PdfBrush brush, PdfStringLayoutResult result, PdfFontBase font,
            RectangleF boundRectangle, PdfStringFormat format)
        {
            // Parameter validation.
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            if (!font.Underline && !font.Strikeout)
            {
                return;
            }

            // Create Pen obj from brush.
            pen = CreateDecorationPen(pen, brush, font, format);
            if (pen == null)
            {
                return;
            }

            // For Horizontal alignment
            const float c_heightOffset = 1.5f;

            var size = result.ActualSize;

            float verticalOffset = GetVerticalOffset(size.Height, boundRectangle.Height, format);
            if (format != null && format.SubSuperScript == PdfSubSuperScript.SubScript)
            {
                verticalOffset += font.Height - font.Metrics.GetHeight(format);
            }

            float lineY = boundRectangle.Y + verticalOffset
                + font.Metrics.GetAscent(format) + font.Metrics.GetLineGap(format) + c_heightOffset * pen.Width;
            float lineY2 = (boundRectangle.Y +
                 verticalOffset +
                 font.Metrics.GetHeight(format) / 2 +
                 c_heightOffset * pen.Width); // For the width of strikeout line.
            
            LineInfo[] lines = result.Lines;            
          
            // Draw each line..
            for (int i = 0, len = result.LineCount; i < len; i++)
            {
                LineInfo line = lines[i];
                float lineWidth = line.Width;
                float xOffset = GetHorizontalOffset(lineWidth,
                    boundRectangle.Width, format);

                float lineIndent = GetLineIndent(line, format, boundRectangle, i == 0);
                xOffset += IsRightToLeft(format) ? 0 : lineIndent;

                float x1 = boundRectangle.X + xOffset;
                float x2;
                if (IsJustifiedLine(line, boundRectangle.Width, format))
                    x2 = x1 + boundRectangle.Width - lineIndent;
                else
                    x2 = x1 + lineWidth - lineIndent;

                if (font.Underline)
                {
                    float uy = lineY;
                    DrawLine(pen, x1, uy, x2, uy);
                    lineY += result.LineHeight;
                }

                if (font.Strikeout)
                {
                    float uy = lineY2;
                    DrawLine(pen, x1, uy, x2, uy);
                    lineY2 += result.LineHeight;
                }
            }
        }        

        /// <summary>
        /// Creates a pen for underline and strikeout.
        /// </summary>
        /// <param name="pen">The pen.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="font">Font to use for pen width calculation.</param>
        /// <param name="format">Used to calculate the pen width using the font metrics.</param>
        /// <returns>Return pen for drawing.</returns>
        private PdfPen CreateDecorationPen(PdfPen pen, PdfBrush brush, PdfFontBase font, PdfStringFormat format)
        {
            float defaultPenWidth;
            PdfPen tempPen;

            if (font == null)
            {
                throw(new ArgumentNullException("font"));
            }

            defaultPenWidth = font.Metrics.GetDescent(format) / 20;

            if (pen != null)
            {
                tempPen = new PdfPen(pen.Color, defaultPenWidth);
            }
            else if (brush != null)
            {
                PdfBrush tempBrush = brush;
                tempPen = new PdfPen(tempBrush, defaultPenWidth);
            }
            else
            {
                tempPen = null;
            }

            return tempPen;
        }

        /// <summary>
        /// Draws the lines of a string layout result.
        /// </summary>
        /// <param name="result">Lines of strings.</param>
        /// <param name="font">Font description.</param>
        /// <param name="format">String format.</param>
        /// <param name="layoutRectangle">Layout rectangle.</param>
        private void DrawStringLines(PdfStringLayoutResult result, 
            PdfFontBase font, PdfStringFormat format, RectangleF layoutRectangle) 
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            string text;
            float width;
            float indent;
            float lineIndent;
            LineInfo[] lines = result.Lines;
            PdfTrueTypeFont ttfont = font as PdfTrueTypeFont;
            bool isUnicode = (ttfont != null && ttfont.Unicode);

			int i = 0, len = lines.Length;
            while (i < len)
            {
                LineInfo line = lines[i];
                text = line.Text;
                width = line.Width;

                if (text == null || text.Length == 0)
                {
                    contentStream.NextLine();
                    i++;
                    continue;
                }

                indent = GetHorizontalOffset(width, layoutRectangle.Width, format);
                lineIndent = GetLineIndent(line, format, layoutRectangle, i == 0);
                indent += IsRightToLeft(format) ? 0 : lineIndent;

                if (indent != 0f)
                {
                    contentStream.MoveToCoordinates(indent, 0f);
                }

                if (font is PdfCjkStandardFont)
                {
                    ShowEncodedLine(line, layoutRectangle, font, format);
                }
                else if (isUnicode)
                {
                    DrawJustifiedText(line, layoutRectangle, font, format);
                }
                else
                {
                    ShowTextLine(line, layoutRectangle, font, format);
                }

                if (indent != 0f)
                {
                    contentStream.MoveToCoordinates(-indent, 0f);
                }                
                i++;
            }

            resourceProvider().RequireProcSet(PdfNamedAction.DecryptString("", 1));
		}

        #endregion
    }
}
