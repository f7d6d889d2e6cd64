/*
 * Draws rows of labelled category spans with separator lines, plus shared helpers that draw text
 * straight or rotated. LayoutItemGroups walks each row of tree nodes. Every node's span is its
 * leaf count times unitWidth, and x moves left when FitToPage is set and right otherwise; for each
 * node it draws a centred label and a separator, and hands the node's children to LayoutItems. The
 * text helpers place strings in a rectangle or at a point, and every rotated path rotates through
 * the canvas transform and ends with ResetTransform. ResolveStyleSource maps a connection kind to
 * a model element, and ResetBorderStates clears x-axis and data-label direction and visibility
 * when the view's conditions are met.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Rows are stacked by y, which starts at top and grows when downward is true or shrinks
    /// otherwise, stepping by spacing plus the tallest label of the row just drawn.
    /// </summary>
    private static void LayoutItemGroups(Canvas canvas, ArrayList[] groups, float left, float top, float spacing, bool downward, ChartLayout layout, double unitWidth, TextStyle style, PatternKind lineAlignment, float lineTop, Rectangle bounds, bool vertical)
    {
        // The angle is fixed at 0, so MeasureLargestLabel measures horizontal text and
        // DrawAlignedText always takes its unrotated path.
        int angle = 0;
        float y = top;
        for (int c = 0; c < groups.Length; c++)
        {
            IList array = groups[c];
            SizeF size = new SizeF(0f, 0f);
            // This is the cell size offered to the label measurement and is split evenly among the
            // nodes. It uses integer division: a height of 100 shared by 3 nodes gives 33. An
            // empty group divides by zero and throws.
            if (vertical)
            {
                size.Height = (bounds.Height / array.Count);
                size.Width = bounds.Width * 0.5f;
            }
            else
            {
                size.Width = (bounds.Width / array.Count);
                size.Height = bounds.Height * 0.5f;
            }
            Size size1 = MeasureLargestLabel(canvas, array, angle, style, size);
            // Every row restarts at left, so all rows share the same starting edge.
            float x = left;
            for (int d = 0; d < array.Count; d++)
            {
                TreeNode3 node = (TreeNode3)array[d];
                string label = CellRenderer2.FormatValue(layout.Model().RendererHost(), node.Value, node.GetName(), node.HasValue());
                int leaves = CountLeaves(node);
                // This is the span width, for example 3 leaves × unitWidth 20 = 60.
                float num = (float)(leaves * unitWidth);
                float textLeft;
                // The label is centred on its span, and with FitToPage the span runs leftward from
                // x. With x=200, num=60 and a label 40 wide, textLeft is 200−30−20=150 with
                // FitToPage, or 200+30−20=210 without it.
                if (layout.FitToPage())
                {
                    textLeft = x - num / 2f - size1.Width / 2;
                }
                else
                {
                    textLeft = x + num / 2f - size1.Width / 2;
                }
                // Downward labels hang below y, and upward labels sit above it.
                float textTop = downward ? y : y - size1.Height;
                RectangleF textBounds = new RectangleF(textLeft, textTop, (float)size1.Width, (float)size1.Height);
                DrawAlignedText(canvas, Rectangle.Round(textBounds), label, angle, style.TextFont(), style.ForeColor(), PatternKind.Center, lineAlignment);
                // The separator marks the span's starting edge and runs from lineTop to the
                // current row.
                LineStyleRenderer.DrawLineCoords(canvas, x, lineTop, x, y, layout.PrimaryAxis());
                if (layout.Fill() != PaneKind.Collapsed)
                {
                    // The children's separators reach the next row's y, the same step that ends
                    // the outer loop.
                    float childBottom = downward ? y + (spacing + size1.Height) : y - (spacing + size1.Height);
                    LayoutItems(canvas, node.Info, x, lineTop, childBottom, downward, layout, unitWidth);
                }
                if (layout.FitToPage())
                {
                    x -= num;
                }
                else
                {
                    x += num;
                }
            }
            // After the loop, x is at the far edge of the last span, so this line closes the row.
            LineStyleRenderer.DrawLineCoords(canvas, x, lineTop, x, y, layout.PrimaryAxis());
            if (downward)
            {
                y += spacing + size1.Height;
            }
            else
            {
                y -= spacing + size1.Height;
            }
        }
    }

    /// <summary>
    /// A separator is drawn at the far edge of each child span. The starting edge is the parent's
    /// separator at left, so it is not drawn again.
    /// </summary>
    private static void LayoutItems(Canvas canvas, ItemList2 items, float left, float lineTop, float lineBottom, bool downward, ChartLayout layout, double unitWidth)
    {
        float x = left;
        for (int index = 0; index < items.Count; index++)
        {
            TreeNode3 node = (TreeNode3)items[index];
            int leaves = CountLeaves(node);
            float num = (float)(leaves * unitWidth);
            // x advances before drawing, which puts each line at the end of its child's span.
            if (layout.FitToPage())
            {
                x -= num;
            }
            else
            {
                x += num;
            }
            LineStyleRenderer.DrawLineCoords(canvas, x, lineTop, x, lineBottom, layout.PrimaryAxis());
        }
    }

    /// <summary>
    /// Any connection kind other than the four listed returns null.
    /// </summary>
    internal static ChartLayout ResolveStyleSource(ChartLayout layout)
    {
        ChartLayout result = null;
        switch (layout.Connection())
        {
            case ElementKind.Title:
                result = layout.Model().GetTitleBox();
                break;
            case ElementKind.Legend:
                result = layout.Model().GetLegend();
                break;
            case ElementKind.XAxis:
                result = layout.Model().GetXAxis();
                break;
            case ElementKind.YAxis:
                result = layout.Model().GetYAxis();
                break;
        }
        return result;
    }

    /// <summary>
    /// Angle 0 draws straight into bounds. ±90 rotates about the centre of bounds. Any other angle
    /// measures the text unwrapped and centres it on that point.
    /// </summary>
    public static void DrawAlignedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind alignment, PatternKind lineAlignment)
    {
        using (StringFormat format = new StringFormat())
        using (Brush brush = new SolidBrush(color))
        {
            format.Alignment = TextMeasure.ToStringAlignment(alignment);
            format.LineAlignment = TextMeasure.ToStringAlignment(lineAlignment);
            // The sign of the angle only matters to RotateTransform(-angle). GDI+ turns clockwise
            // for positive values, so a positive angle turns text counterclockwise.
            int num = Math.Abs(angle);
            if (num == 0)
            {
                canvas.DrawString(text, font, brush, bounds, format);
                return;
            }
            if (num == 90)
            {
                canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
                canvas.RotateTransform((-angle));
                // Width and height swap around the new origin so the rotated rectangle covers the
                // same screen area. For bounds 100×20 at (10,40), the origin moves to (60,50) and
                // the rectangle becomes (−10,−50,20,100).
                bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
                canvas.DrawString(text, font, brush, bounds, format);
                // This resets the transform to identity, so any transform the caller set before
                // this call is lost.
                canvas.ResetTransform();
                return;
            }
            // The measuring width is capped at the diagonal of bounds: 100×20 gives √10400 ≈
            // 101.98, truncated to 101.
            double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2) + Math.Pow((double)bounds.Height, 2));
            // This assignment replaces all format flags rather than adding NoWrap.
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF sizeF = canvas.MeasureString(text, font, (int)diagonal, format);
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            RectangleF layoutRectangle = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            canvas.DrawString(text, font, brush, layoutRectangle, format);
            canvas.ResetTransform();
        }
    }

    /// <summary>
    /// The text is placed relative to origin on a line rotated by angle. Its width is cut back,
    /// with an ellipsis, so that its horizontal footprint fits maxSize.Width.
    /// </summary>
    internal static void DrawRotatedText(Canvas canvas, string text, PointF origin, SizeF maxSize, int angle, Font font, Color color, AnchorKind2 anchor)
    {
        using (Brush brush = new SolidBrush(color))
        using (StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic))
        using (StringFormat measureFormat = new StringFormat(StringFormat.GenericTypographic))
        {
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            SizeF size = canvas.MeasureString(text, font, origin, measureFormat);
            double num = Math.Abs(angle) / 180.0 * Math.PI;
            // This is the horizontal extent of the rotated text box, w·cosθ + h·sinθ.
            float num2 = (float)(size.Width * Math.Cos(num) + size.Height * Math.Sin(num));
            float num3;
            if (num2 <= maxSize.Width)
            {
                num3 = size.Width;
            }
            else
            {
                // When the text is too wide, this solves for the width whose footprint equals
                // maxSize.Width. For 100×10 text at 30° the footprint is 86.6+5=91.6; with
                // maxSize.Width 60 the width becomes (60−5)/0.866 ≈ 63.5.
                num3 = (float)((maxSize.Width - size.Height * Math.Sin(num)) / Math.Cos(num));
            }
            // This offset is half the vertical extent's horizontal share. It is applied after
            // rotation, along the text's own axis.
            float x = (float)(size.Height * Math.Sin(num)) / 2f;
            canvas.TranslateTransform(origin.X, origin.Y);
            canvas.RotateTransform((-angle));
            bool alignFar;
            // Bottom anchors align far only for positive angles, Top anchors only for negative
            // ones, and Left anchors always. Far alignment makes the text end at origin instead of
            // starting there.
            switch (anchor)
            {
                case AnchorKind2.Bottom:
                    alignFar = angle > 0;
                    break;
                case AnchorKind2.Left:
                    alignFar = true;
                    break;
                case AnchorKind2.Top:
                    alignFar = angle < 0;
                    break;
                default:
                    alignFar = false;
                    break;
            }
            RectangleF layoutRectangle;
            if (alignFar)
            {
                layoutRectangle = new RectangleF(-num3, -size.Height / 2f, num3, size.Height);
                stringFormat.Alignment = StringAlignment.Far;
                canvas.TranslateTransform(-x, 0f);
            }
            else
            {
                layoutRectangle = new RectangleF(0f, -size.Height / 2f, num3, size.Height);
                stringFormat.Alignment = StringAlignment.Near;
                canvas.TranslateTransform(x, 0f);
            }
            // The rectangle gets 3 units of slack beyond the measured height before drawing.
            layoutRectangle.Height += 3f;
            canvas.DrawString(text, font, brush, layoutRectangle, stringFormat);
            canvas.ResetTransform();
        }
    }

    /// <summary>
    /// This follows the same three paths as DrawAlignedText but uses typographic formatting, and a
    /// label that overflows bounds is cut off with an ellipsis.
    /// </summary>
    public static void DrawTrimmedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind alignment, PatternKind lineAlignment)
    {
        using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
        using (Brush brush = new SolidBrush(color))
        {
            format.Alignment = TextMeasure.ToStringAlignment(alignment);
            format.LineAlignment = TextMeasure.ToStringAlignment(lineAlignment);
            format.FormatFlags |= StringFormatFlags.LineLimit;
            format.Trimming = StringTrimming.EllipsisCharacter;
            int num = Math.Abs(angle);
            if (num == 0)
            {
                canvas.DrawString(text, font, brush, bounds, format);
                return;
            }
            if (num == 90)
            {
                canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
                canvas.RotateTransform((-angle));
                bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
                canvas.DrawString(text, font, brush, bounds, format);
                canvas.ResetTransform();
                return;
            }
            double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2) + Math.Pow((double)bounds.Height, 2));
            // On angled text this replaces LineLimit with NoWrap, so only the ellipsis trimming
            // remains in effect.
            format.FormatFlags = StringFormatFlags.NoWrap;
            SizeF sizeF = canvas.MeasureString(text, font, (int)diagonal, format);
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            RectangleF layoutRectangle = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            canvas.DrawString(text, font, brush, layoutRectangle, format);
            canvas.ResetTransform();
        }
    }

    /// <summary>
    /// Nothing changes unless the plot area is enabled and the legend width is negative.
    /// </summary>
    internal static void ResetBorderStates(ChartView view)
    {
        if (!view.GetPlotArea().IsEnabled())
        {
            return;
        }
        // This is computed before the legend check but used only after it.
        bool sameSource = view.GetTitleBox().BottomMargin() == view.GetTitleBox().ZoomLevel();
        if (view.GetLegendWidth() >= 0)
        {
            return;
        }
        // When BottomMargin equals ZoomLevel, the x axis and data labels are cleared and hidden.
        // Otherwise only their direction is cleared, and only when the x-axis scaling is High.
        if (sameSource)
        {
            view.GetXAxis().Direction(Alignment6.None);
            view.GetDataLabels().Direction(Alignment6.None);
            view.GetXAxis().IsVisible(false);
            view.GetDataLabels().IsVisible(false);
        }
        else if (view.GetXAxis().Scaling() == Alignment6.High)
        {
            view.GetXAxis().Direction(Alignment6.None);
            view.GetDataLabels().Direction(Alignment6.None);
        }
    }
}
