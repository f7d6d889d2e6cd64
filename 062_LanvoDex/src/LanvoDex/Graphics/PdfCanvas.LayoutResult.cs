using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    // Written from its callers (DrawString, the text widget and list/table layouters): drawing a laid-out
    // string and the bounds of one of its lines, over the text helpers of PdfCanvas (ApplyTextState,
    // GetVerticalOffset, DrawStringLines, DrawDecorations, GetHorizontalOffset, GetLineIndent).
    public sealed partial class PdfCanvas
    {
        /// <summary>
        /// Draws the lines of a string layout result into the layout rectangle: text state, a text object
        /// starting one line above the first baseline (each line moves to the next line and shows), then
        /// the underline/strikeout decorations. The text is clipped to the rectangle unless NoClip is set.
        /// </summary>
        internal void DrawStringLayoutResult(PdfStringLayoutResult result, PdfFontBase font, PdfPen pen, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            if (result.Empty)
            {
                return;
            }
            BeginMark();
            bool clip = (format == null || !format.NoClip) && layoutRectangle.Width > 0f && layoutRectangle.Height > 0f;
            PdfGraphicsState state = null;
            if (clip)
            {
                state = Save();
                contentStream.AppendRectangle(layoutRectangle);
                contentStream.ClipPath();
                contentStream.SetLineDashPattern(false);
            }
            ApplyTextState(font, pen, brush, format);
            float scaling = format != null ? format.HorizontalScalingFactor : 100f;
            if (scaling != textScalePercent)
            {
                contentStream.SetHorizontalScaling(scaling);
                textScalePercent = scaling;
            }
            float verticalOffset = GetVerticalOffset(result.ActualSize.Height, layoutRectangle.Height, format);
            if (format != null && format.SubSuperScript == PdfSubSuperScript.SubScript)
            {
                verticalOffset += font.Height - font.Metrics.GetHeight(format);
            }
            contentStream.SetLeading(result.LineHeight);
            float startY = layoutRectangle.Y + verticalOffset + font.Metrics.GetAscent(format) - result.LineHeight;
            contentStream.MoveToCoordinates(layoutRectangle.X, startY);
            DrawStringLines(result, font, format, layoutRectangle);
            contentStream.EndText();
            if (state != null)
            {
                Restore(state);
            }
            DrawDecorations(pen, brush, result, font, layoutRectangle, format);
            EndMark();
        }

        // DrawString's name for the same work.
        private void DrawLayoutResult(PdfStringLayoutResult result, PdfFontBase font, PdfPen pen, PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
        {
            DrawStringLayoutResult(result, font, pen, brush, layoutRectangle, format);
        }

        /// <summary>
        /// The bounds of one drawn line of a layout result (aligned and indented as DrawStringLines places it);
        /// empty when the index is outside the result.
        /// </summary>
        internal RectangleF GetLineBounds(int lineIndex, PdfStringLayoutResult result, PdfFontBase font, RectangleF layoutRectangle, PdfStringFormat format)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            RectangleF bounds = RectangleF.Empty;
            if (!result.Empty && lineIndex >= 0 && lineIndex < result.LineCount)
            {
                LineInfo line = result.Lines[lineIndex];
                float verticalOffset = GetVerticalOffset(result.ActualSize.Height, layoutRectangle.Height, format);
                float y = layoutRectangle.Y + verticalOffset + lineIndex * result.LineHeight;
                float lineIndent = GetLineIndent(line, format, layoutRectangle, lineIndex == 0);
                float x = layoutRectangle.X + GetHorizontalOffset(line.Width, layoutRectangle.Width, format)
                    + (IsRightToLeft(format) ? 0f : lineIndent);
                float width = IsJustifiedLine(line, layoutRectangle.Width, format)
                    ? layoutRectangle.Width - lineIndent
                    : line.Width - lineIndent;
                bounds = new RectangleF(x, y, width, result.LineHeight);
            }
            return bounds;
        }
    }
}
