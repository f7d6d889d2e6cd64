/*
 * Lays out and paints a single-series pie chart. PaintChartSeries takes the first series of the
 * sorted page list and collects slice colors, values and label strings (from BuildLabelText). It
 * fits the plot rectangle to the tilted pie and hands everything to a PieChart that renders and
 * paints. LayoutSeriesArea builds a PieChart for given bounds and places each data label, storing
 * its bounds on the label. It then shrinks the area by how far outside-placed labels spill past
 * it. FitPieRectangle writes a depth-to-height ratio through ScaleFactor, which a PieChart
 * constructed afterwards receives, so it must run before that construction to take effect.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    internal static void ApplyBorderInset(PagePreview style, ref Rectangle rect, ChartSeries2 shapeFormat)
    {
        // Degenerate rectangles are returned untouched, so the insets below never act on an area
        // that is already empty.
        if (rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }

        // Only the two 3D pie view modes are inset; every other view mode returns unchanged.
        if (style.ViewModeValue() != PatternKind2.Pie3D && style.ViewModeValue() != PatternKind2.Pie3DExploded)
        {
            return;
        }

        if (!style.OverlayHost().IsVisible())
        {
            return;
        }

        // A fixed 4-pixel margin comes off every side; a 200x100 rectangle at (0,0) becomes 192x92
        // at (4,4).
        int margin = 4;
        rect.X += margin;
        rect.Y += margin;
        rect.Width -= 2 * margin;
        rect.Height -= 2 * margin;

        if (!shapeFormat.HasUnsetPoints())
        {
            return;
        }

        LabelPosition position = shapeFormat.DataLabels().GetAnchor();
        // Outside-end and automatic labels sit beyond the pie, so a further 6% of the style's
        // width and height, rounded up, is taken from each side; a style width of 250 gives insetX
        // 15, so the width drops by 30.
        if (position == LabelPosition.OutsideEnd || position == LabelPosition.Automatic)
        {
            int insetX = RenderHelpers.CeilingToInt(style.Width() / 100f * 6f);
            int insetY = RenderHelpers.CeilingToInt(style.Height() / 100f * 6f);
            rect.X += insetX;
            rect.Y += insetY;
            rect.Width -= 2 * insetX;
            rect.Height -= 2 * insetY;
        }
    }

    /// <summary>
    /// Trims a 0.75% margin per side, then fits the rectangle to a tilted pie whose on-screen
    /// height is width*(sin(tilt)+k*depth/100*cos(tilt)), with tilt in degrees from BorderSize and
    /// depth percent from PageSpacing. The dimension that would overflow is shrunk and centered,
    /// and depth/height is finally stored through ScaleFactor.
    /// </summary>
    private static void FitPieRectangle(ref Rectangle rectangle, PagePreview style)
    {
        // Margins are width/400*3 and height/400*3 rounded up; a 400-wide rectangle loses 3 on
        // each side.
        int marginX = RenderHelpers.CeilingToInt(rectangle.Width / 400f * 3f);
        int marginY = RenderHelpers.CeilingToInt(rectangle.Height / 400f * 3f);
        rectangle.X += marginX;
        rectangle.Y += marginY;
        rectangle.Width -= 2 * marginX;
        rectangle.Height -= 2 * marginY;
        // k is 1/7 divided by the cosine of 10 degrees (0.17453... radians).
        double depthFactor = 1d / 7d / System.Math.Cos(0.17453292519943295d);
        double angle = style.BorderSize() * System.Math.PI / 180d;
        double fittedHeight = rectangle.Width * (System.Math.Sin(angle) + depthFactor * style.PageSpacing() / 100.0 * System.Math.Cos(angle));
        double fittedWidth = rectangle.Height / (System.Math.Sin(angle) + depthFactor * style.PageSpacing() / 100.0 * System.Math.Cos(angle));
        // If the tilted pie at full width would be taller than the rectangle, the width is cut to
        // fittedWidth and centered horizontally; otherwise the height is cut and centered
        // vertically. With tilt 30 and spacing 0, fittedHeight = width*0.5, so 200x150 becomes
        // 200x100 with Y moved down 25.
        if (fittedHeight > rectangle.Height)
        {
            rectangle.X = RenderHelpers.RoundToInt(rectangle.X + rectangle.Width / 2f - fittedWidth / 2);
            rectangle.Width = RenderHelpers.RoundToInt(fittedWidth);
        }
        else
        {
            rectangle.Y = RenderHelpers.RoundToInt(rectangle.Y + rectangle.Height / 2f - fittedHeight / 2);
            rectangle.Height = RenderHelpers.RoundToInt(fittedHeight);
        }

        // Depth is recomputed from the final width, so the stored ratio matches the fitted shape;
        // with PageSpacing 0 the ratio is 0.
        double depth = rectangle.Width * depthFactor * style.PageSpacing() / 100.0 * System.Math.Cos(angle);
        double ratio = depth / rectangle.Height;
        style.ScaleFactor((float)ratio);
    }

    internal static void PaintChartSeries(Canvas canvas, PagePreview style)
    {
        ChartSeries2 series = (ChartSeries2)style.PageListHost().GetSortedCopy()[0];
        SampleCollection2 list = series.Points();
        Color[] array = new Color[list.Count];
        Color[] palette = style.StyleSetHost().GetPalette().GetColors(style.ActivePage(), list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            LayoutNode point = list.GetSample(i);
            // When the flag is set each point takes the palette color at its own index; otherwise
            // all points take the ErrorBars fore color. The color is read back from the point to
            // fill the array.
            if (series.IsInvertedFlag())
            {
                point.GetChildLayoutField().SetSolidColor(palette[i]);
            }
            else
            {
                point.GetChildLayoutField().SetSolidColor(series.ErrorBars().ForeColor);
            }

            array[i] = point.GetChildLayoutField().ForeColor;
        }

        double[] values = new double[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            values[i] = list.GetSample(i).GetWidthValue();
        }

        string[] labels = new string[list.Count];
        // The total sums absolute values, so negative points still count toward percentages.
        double total = 0.0;
        for (int i = 0; i < list.Count; i++)
        {
            total += System.Math.Abs(list.GetSample(i).GetWidthValue());
        }

        // A zero total ends painting before any label fraction is divided by it.
        if (total == 0.0)
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            double value = list.GetSample(i).GetWidthValue();
            // The fraction keeps the sign of the value; values 30, -10 and 60 give total 100 and
            // fractions 0.3, -0.1 and 0.6.
            labels[i] = BuildLabelText(series, i, value / total);
        }

        Rectangle rectangle = style.OverlayHost().Bounds;
        // Fitting happens before the PieChart is built, so the ScaleFactor passed to it is the
        // ratio just computed.
        FitPieRectangle(ref rectangle, style);
        PieChart desComposite = new PieChart(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, values, array, style.ScaleFactor(), labels, list);
        // Render, Paint and OnPaint run in this order, and the chart is disposed afterwards.
        using (desComposite)
        {
            desComposite.Render(series);
            desComposite.Paint(canvas);
            desComposite.OnPaint(canvas);
        }
    }

    /// <summary>
    /// Formats the category, value and percentage for one point, then joins the enabled parts in
    /// the fixed order series name, category, value, percentage, using a separator derived from the
    /// label mode.
    /// </summary>
    private static string BuildLabelText(ChartSeries2 shapeFormat, int index, double percentage)
    {
        PagePreview style = shapeFormat.Workbook();
        LayoutNode point = shapeFormat.Points().GetSample(index);
        ArrayList objectList = style.PageListHost().PrimaryList;
        LogarithmicAxis dataTable = style.HorizontalBar();
        DataLabelRenderer dataLabel = point.GetFooterElement();
        bool isLinked = dataLabel.GetIsExpanded();
        bool useCategoryFormat = dataLabel.GetIsActive();
        string valueFormat = dataLabel.GetIsDirty() ? "" : dataLabel.GetText();
        string percentFormat = dataLabel.GetText() == "" ? "" : dataLabel.GetText();
        string seriesName = shapeFormat.Name();

        string categoryText;
        // The category comes from the HorizontalBar values at the same index; an index past the
        // end gives empty text.
        if (index < dataTable.values.Count)
        {
            categoryText = CellTextRenderer.FormatValue(style.RendererHost(), dataTable.values[index], valueFormat, isLinked);
        }
        else
        {
            categoryText = "";
        }

        // With GetIsActive set, the category is formatted with the name and HasValue flag of the
        // matching PrimaryList entry, and the value with the point's own subtitle text and enabled
        // flag.
        if (useCategoryFormat)
        {
            string categoryFormat = "";
            bool categoryLinked = false;
            if (index >= 0 && index < objectList.Count)
            {
                categoryFormat = ((ModelNode)objectList[index]).GetName();
                categoryLinked = ((ModelNode)objectList[index]).HasValue();
            }

            if (index >= 0 && index < dataTable.values.Count)
            {
                categoryText = CellTextRenderer.FormatValue(style.RendererHost(), dataTable.values[index], categoryFormat, categoryLinked);
            }
            else
            {
                categoryText = "";
            }
        }

        string valueText = CellTextRenderer.FormatValue(style.RendererHost(), point.GetWidthValue(), valueFormat, isLinked);
        if (useCategoryFormat)
        {
            valueText = CellTextRenderer.FormatValue(style.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
        }

        string percentText = CellTextRenderer.FormatValue(style.RendererHost(), percentage, percentFormat, isLinked);
        string separator = CellTextRenderer.AlignmentToText(dataLabel.GetMode());
        dataLabel.Source().Font();
        dataLabel.GetIndex();
        dataLabel.GetHorizontalAlign();
        dataLabel.GetVerticalAlign();

        // A separator is added only when text is already present, so there is never a leading
        // separator; with only category "Q1" and value "40" enabled the result is "Q1", the
        // separator, then "40".
        string text = "";
        if (dataLabel.GetIsBusy())
        {
            text += seriesName;
        }

        if (dataLabel.GetIsModified())
        {
            if (text != "")
            {
                text += separator;
            }

            text += categoryText;
        }

        if (dataLabel.GetIsLocked())
        {
            if (text != "")
            {
                text += separator;
            }

            text += valueText;
        }

        if (dataLabel.GetIsDirty())
        {
            if (text != "")
            {
                text += separator;
            }

            text += percentText;
        }

        return text;
    }

    internal static Rectangle LayoutSeriesArea(Canvas canvas, ChartSeries2 series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        PagePreview style = series.Workbook();
        SampleCollection2 dataPoints = series.Points();
        PieChart desComposite = new PieChart(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, style.ScaleFactor(), labels, dataPoints);
        using (desComposite)
        {
            desComposite.Render(series);
            Rectangle rect = bounds;
            // LayoutLabels stores each label's bounds on its DataLabelRenderer, and
            // MeasureLabelOverflow reads them back, so it must run first; its returned list is not
            // used here.
            LayoutLabels(canvas, desComposite);
            // When the overlay host is not enabled, the bounds are returned unchanged.
            if (series.Workbook().OverlayHost().IsEnabled())
            {
                SizeF largestSize = MeasureLabelOverflow(bounds, series);
                // Overflow is capped at 30% of each axis. Bounds 300 wide with 120 overflow are
                // capped at 90, giving a width of 120 at X+90.
                if (largestSize.Width > bounds.Width * 0.3f)
                {
                    largestSize.Width = bounds.Width * 0.3f;
                }

                if (largestSize.Height > bounds.Height * 0.3f)
                {
                    largestSize.Height = bounds.Height * 0.3f;
                }

                // The same amount comes off both sides, so the area stays centered before the pie
                // fit.
                rect.X = bounds.X + (int)largestSize.Width;
                rect.Width = bounds.Width - 2 * (int)largestSize.Width;
                rect.Y = bounds.Y + (int)largestSize.Height;
                rect.Height = bounds.Height - 2 * (int)largestSize.Height;
                FitPieRectangle(ref rect, style);
            }

            return rect;
        }
    }

    private static ArrayList LayoutLabels(Canvas canvas, PieChart desComposite)
    {
        PagePreview style = desComposite.GetData().Sheet;
        // This total is a signed sum, while each fraction uses the absolute value; a zero total
        // falls back to a fixed fraction of 0.01.
        double total = 0;
        double[] arr = desComposite.GetValues();
        for (int i = 0; i < arr.Length; i++)
        {
            total += arr[i];
        }

        ArrayList labelList = new ArrayList();
        PieSlice[] chartpartArray = desComposite.GetSlices();
        for (int i = 0; i < chartpartArray.Length; i++)
        {
            PieSlice part = chartpartArray[i];
            // Slices with no label lines are skipped, and their stored LabelBounds stay as they
            // were.
            if (part == null || part.LabelLines().Length < 1)
            {
                continue;
            }

            LayoutNode dataPointFormat = part.DataPoint();
            ChartSeries2 series = dataPointFormat.GetParentHost().Axis;
            DataLabelRenderer dataLabel = dataPointFormat.GetFooterElement();
            double fraction;
            if (total != 0d)
            {
                fraction = System.Math.Abs(dataPointFormat.GetWidthValue()) / total;
            }
            else
            {
                fraction = 0.01;
            }

            float fontSize;
            // The font size passed for measuring is 17.5% or 20% of the style width, depending on
            // HasKind.
            if (dataLabel.Source().Line.HasKind())
            {
                fontSize = style.Width() * 0.175f;
            }
            else
            {
                fontSize = style.Width() * 0.2f;
            }

            float height = style.Height();
            SizeF size = PieChartRenderer.MeasureText(canvas, style.PageListHost(), series.SeriesIndex(), dataPointFormat.IndexInParent(), fraction, fontSize, height, 0d);
            float angle;
            PointF location;
            LabelPosition position = dataLabel.GetAnchor();
            // A centered label is placed on the point a quarter of the way along the slice and
            // centered on it.
            if (position == LabelPosition.Center)
            {
                location = part.GetPointAt(0.25f, out angle);
                location.X -= size.Width / 2f;
                location.Y -= size.Height / 2f;
            }
            else if (position == LabelPosition.InsideEnd)
            {
                // Inside-end labels start at the slice midpoint, with the angle in degrees. On the
                // right half X moves back by width*cos, and for 0-180 Y moves back by height*sin;
                // at angle 0 the label shifts left by its full width with no vertical move.
                location = part.GetPointAt(0.5f, out angle);
                double radians = angle * System.Math.PI / 180d;
                if (angle > 270f || angle < 90f)
                {
                    location.X = location.X - (float)(size.Width * System.Math.Cos(radians));
                }

                if (angle > 0f && angle < 180f)
                {
                    location.Y = location.Y - (float)(size.Height * System.Math.Sin(radians));
                }
            }
            else
            {
                // Other positions shift left gradually from 0 to the full width across 67.5-112.5,
                // by the full width across 112.5-247.5, and back to 0 across 247.5-292.5; angle 90
                // shifts by half the width.
                location = part.GetPointAt(0.5f, out angle);
                if (angle > 67.5 && angle < 112.5)
                {
                    location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
                }
                else if (angle >= 112.5 && angle <= 247.5)
                {
                    location.X = location.X - size.Width;
                }
                else if (angle > 247.5 && angle < 292.5)
                {
                    location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
                }

                // Angles 0-180 push the label down by the slice depth. Angles 180-225 lift it by
                // (angle-135)/90 of its height, 225-315 by the full height, and 315-360 by an
                // amount easing from full height to 0.
                if (angle >= 0f && angle <= 180f)
                {
                    location.Y += part.Depth();
                }
                else if (angle < 225f && angle > 180f)
                {
                    location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
                }
                else if (angle >= 225f && angle <= 315f)
                {
                    location.Y = location.Y - size.Height;
                }
                else if (angle > 315f && angle <= 360f)
                {
                    location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
                }
            }

            RectangleF rectLocation = new RectangleF(location, size);
            // Stored on the label so MeasureLabelOverflow can read it later without the PieChart.
            dataLabel.LabelBounds = new RectangleF(rectLocation.X, rectLocation.Y, rectLocation.Width, rectLocation.Height);
            labelList.Add(rectLocation);
        }

        return labelList;
    }

    private static SizeF MeasureLabelOverflow(Rectangle rect, ChartSeries2 shapeFormat)
    {
        return MeasureLabelOverflow(RenderHelpers.ToRectangleF(rect), shapeFormat);
    }

    /// <summary>
    /// Only Automatic, OutsideEnd and BestFit labels count; the result holds the largest spill per
    /// axis over all points.
    /// </summary>
    private static SizeF MeasureLabelOverflow(RectangleF rect, ChartSeries2 shapeFormat)
    {
        SizeF overflow = new SizeF(0, 0);
        for (int a = 0; a < shapeFormat.Points().Count; a++)
        {
            LayoutNode dataPoint = shapeFormat.Points().GetSample(a);
            DataLabelRenderer datalabel = dataPoint.GetFooterElement();
            LabelPosition position = datalabel.GetAnchor();
            if (position != LabelPosition.Automatic && position != LabelPosition.OutsideEnd && position != LabelPosition.BestFit)
            {
                continue;
            }

            ExpandOverflow(rect, datalabel.LabelBounds, ref overflow);
        }

        return overflow;
    }

    /// <summary>
    /// Keeps the largest spill seen. Left and right share Width, and top and bottom share Height,
    /// so a label 10 past the left and 25 past the right yields width 25. Empty label bounds, such
    /// as never-laid-out defaults, are ignored.
    /// </summary>
    private static void ExpandOverflow(RectangleF bounds, RectangleF labelBounds, ref SizeF size)
    {
        if (labelBounds.IsEmpty)
        {
            return;
        }

        if (labelBounds.Left < bounds.Left)
        {
            float left = bounds.Left - labelBounds.Left;
            if (left > size.Width)
            {
                size.Width = left;
            }
        }

        if (labelBounds.Right > bounds.Right)
        {
            float right = labelBounds.Right - bounds.Right;
            if (right > size.Width)
            {
                size.Width = right;
            }
        }

        if (labelBounds.Top < bounds.Top)
        {
            float top = bounds.Top - labelBounds.Top;
            if (top > size.Height)
            {
                size.Height = top;
            }
        }

        if (labelBounds.Bottom > bounds.Bottom)
        {
            float bottom = labelBounds.Bottom - bounds.Bottom;
            if (bottom > size.Height)
            {
                size.Height = bottom;
            }
        }
    }
}
