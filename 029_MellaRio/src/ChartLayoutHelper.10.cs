/*
 * Lays out and draws a 3D pie chart. The plot rectangle is inset, then fitted to the tilted
 * ellipse that the chart's margin angle and gutter percentage produce, and that fit also sets the
 * chart's scale factor. BuildChartSeries drives the whole flow: it gathers colours, values and
 * label texts for the first series, then calls LayoutPlotArea, which measures labels, shrinks the
 * area by however far outside labels stick out, and refits it. It then draws the outline and
 * renders the labels in the final rectangle. MeasureLabels writes each label's LabelBounds, and
 * GetLabelOverflow later reads those bounds, so measuring must happen first.
 */
using System;

internal partial struct ChartLayoutHelper {
    /// <summary>
    /// Only acts on non-empty rectangles for Pie3D or Pie3DExploded charts. The inset is 6 plus a
    /// term scaled from the chart's smaller side. For a 300 side, (300 - 70) * 14 / 230 = 14,
    /// giving an inset of 20. It is applied here only when the outline has a border, and it is
    /// always passed on to FitRotatedRectangle.
    /// </summary>
    internal static void InsetRectangle(ChartData A_0, ref System.Drawing.Rectangle A_1) {
        if (A_1.Width <= 0 || A_1.Height <= 0)
            return;
        if (A_0.GetElementKind() != TokenKind5.Pie3D && A_0.GetElementKind() != TokenKind5.Pie3DExploded)
            return;
        int num1 = A_0.GetWidth();
        if (A_0.GetHeight() < num1)
            num1 = A_0.GetHeight();
        int num2 = 6;
        num2 += ChartRenderHelper.CeilingToInt((float) (num1 - 70) * 14f / 230f);
        if (A_0.GetOutline().HasBorder())
        {
            A_1.X += num2;
            A_1.Y += num2;
            A_1.Width -= 2 * num2;
            A_1.Height -= 2 * num2;
        }
        ChartLayoutHelper.FitRotatedRectangle(ref A_1, A_0, num2);
    }

    /// <summary>
    /// Fits the rectangle to a pie tilted by the margin in degrees, with thickness set by gutter
    /// percent times (1/7)/cos 10°. The factor f = sin(a) + k * gutter / 100 * cos(a) turns a width
    /// into the height it needs. If width * f fits the height, the rectangle is inset by A_2 and
    /// its height is cut to width * f, centred vertically. Otherwise the width becomes height / f,
    /// centred horizontally, with no inset. Example: margin 90 makes f about 1; a 200 by 300 area
    /// with inset 10 becomes 180 by 180, moved down 60.
    /// </summary>
    internal static void FitRotatedRectangle(
      ref System.Drawing.Rectangle A_0,
      ChartData A_1,
      int A_2)
    {
        double num1 = 1.0 / 7.0 / Math.Cos(Math.PI * 10.0 / 180.0);
        double num2 = (double) A_1.GetMargin() * Math.PI / 180.0;
        double num3 = (double) A_0.Width * (Math.Sin(num2) + num1 * (double) A_1.GetGutter() / 100.0 * Math.Cos(num2));
        double num4 = (double) A_0.Height / (Math.Sin(num2) + num1 * (double) A_1.GetGutter() / 100.0 * Math.Cos(num2));
        if (num3 <= (double) A_0.Height)
        {
            A_0.X += A_2;
            A_0.Y += A_2;
            A_0.Width -= 2 * A_2;
            A_0.Height -= 2 * A_2;
            double num5 = (double) A_0.Width * (Math.Sin(num2) + num1 * (double) A_1.GetGutter() / 100.0 * Math.Cos(num2));
            A_0.Y = ChartRenderHelper.RoundToNearestInt(A_0.Y + A_0.Height / 2f - num5 / 2.0);
            A_0.Height = ChartRenderHelper.RoundToNearestInt(num5);
        }
        else
        {
            A_0.X = ChartRenderHelper.RoundToNearestInt(A_0.X + A_0.Width / 2f - num4 / 2.0);
            A_0.Width = ChartRenderHelper.RoundToNearestInt(num4);
        }
        // The scale factor is the thickness share of the fitted height. At a margin of 90 its
        // cosine term is near zero.
        double num6 = (double) A_0.Width * num1 * (double) A_1.GetGutter() / 100.0 * Math.Cos(num2) / (double) A_0.Height;
        A_1.SetScaleFactor((float) num6);
    }

    /// <summary>
    /// Uses the first series only, so the chart must have at least one series and it must be a
    /// DataSeries3. Point colours are written back into each point's format before they are copied
    /// into the array.
    /// </summary>
    internal static void BuildChartSeries(Canvas A_0, ChartData A_1)
    {
        DataSeries3 series = (DataSeries3) A_1.GetPictures().GetSeries()[0];
        SeriesCollection2 points = series.GetPoints();
        System.Drawing.Color[] colorArray = new System.Drawing.Color[points.Count];
        for (int index1 = 0; index1 < points.Count; index1++)
        {
            DataPoint3 point = points.GetItem(index1);
            // With vary-colours on, point i takes colour i of the series' palette. Otherwise every
            // point takes the series fore colour.
            if (series.IsVaryColors())
                point.GetFormat().SetForeColor(A_1.GetPalette(series.GetStyleIndex()).GetColor(index1));
            else
                point.GetFormat().SetForeColor(series.GetSeriesFormat().GetForeColor());
            colorArray[index1] = point.GetFormat().GetForeColor();
        }
        double[] numArray = new double[points.Count];
        for (int index2 = 0; index2 < points.Count; index2++)
        {
            DataPoint3 point = points.GetItem(index2);
            numArray[index2] = (double) point.GetValue();
        }
        string[] texts = new string[points.Count];
        double num1 = 0.0;
        // The total is the sum of absolute values, but each share below divides the signed value
        // by it. For values 3 and -1, the shares are 0.75 and -0.25.
        for (int index3 = 0; index3 < points.Count; index3++)
            num1 += Math.Abs(points[index3].GetValue());
        for (int index4 = 0; index4 < points.Count; index4++)
        {
            DataPoint3 point = points.GetItem(index4);
            double num2 = point.GetValue();
            double num3 = num2 / num1;
            texts[index4] = ChartLayoutHelper.BuildLabelText(series, index4, num3);
        }
        System.Drawing.Rectangle rectangle = A_1.GetOutline().Bounds;
        // The exploded variant keeps 5 pixels above and below, for slices pulled out of the pie.
        if (A_1.GetElementKind() == TokenKind5.Pie3DExploded)
        {
            rectangle.Y += 5;
            rectangle.Height -= 10;
        }
        // LayoutPlotArea may refit the rectangle and reset the scale factor, so the scale factor
        // is read only after it returns.
        rectangle = ChartLayoutHelper.LayoutPlotArea(A_0, series, rectangle, numArray, colorArray, texts);
        A_1.GetOutline().Bounds = new System.Drawing.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        ChartPainter.DrawOutline(A_0, A_1.GetOutline());
        LabelLayout labelLayout = new LabelLayout((float) rectangle.X, (float) rectangle.Y, (float) rectangle.Width, (float) rectangle.Height, numArray, colorArray, A_1.GetScaleFactor(), texts, points);
        labelLayout.SetSeries(series);
        labelLayout.Prepare(A_0);
        labelLayout.Render(A_0);
    }

    /// <summary>
    /// Joins the series name, category, value and percentage, in that fixed order, with the label's
    /// separator between them. A separator is added whenever text has already been written, even if
    /// the next piece is empty.
    /// </summary>
    private static string BuildLabelText(DataSeries3 A_0, int A_1, double A_2)
    {
        ChartData chart = A_0.GetChartData();
        DataPoint3 point = A_0.GetPoints().GetItem(A_1);
        System.Collections.ArrayList categories = chart.GetPictures().GetCategories();
        AxisScale2 scale = chart.GetTopSection();
        CellData label = point.GetLabelData();
        bool formatLinked = label.IsFormatLinked();
        bool useSource = label.UseSourceFormat();
        // When percentages are shown, the category and value are formatted with an empty format.
        // The label's own format then applies only to the percentage.
        string numberFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();
        // If the label has no number format, the percentage uses the format string from
        // RecordTableEnumerator.b.
        string percentFormat = label.GetNumberFormat() == ""
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("U' 7SRQ", 18)
            : label.GetNumberFormat();
        string seriesName = A_0.GetName();
        string categoryText = A_1 < scale.Values.Count
            ? CellTextLayout.FormatValue(chart.GetPageSetup(), scale.Values[A_1], numberFormat, formatLinked)
            : "";
        // Source-linked labels format the category with the format and linked flag of the matching
        // category node. An index outside the node list yields an empty format and no link.
        if (useSource)
        {
            string categoryFormat = A_1 >= 0 && A_1 < categories.Count ? ((TreeNode3) categories[A_1]).get_Label() : "";
            bool categoryLinked = A_1 >= 0 && A_1 < categories.Count && ((TreeNode3) categories[A_1]).get_Visible();
            categoryText = A_1 >= 0 && A_1 < scale.Values.Count
                ? CellTextLayout.FormatValue(chart.GetPageSetup(), scale.Values[A_1], categoryFormat, categoryLinked)
                : "";
        }
        string valueText = CellTextLayout.FormatValue(chart.GetPageSetup(), (object) point.GetValue(), numberFormat, formatLinked);
        if (useSource)
            valueText = CellTextLayout.FormatValue(chart.GetPageSetup(), (object) point.GetValue(), point.GetSourceFormat(), point.IsSourceFormatLinked());
        string percentText = CellTextLayout.FormatValue(chart.GetPageSetup(), (object) A_2, percentFormat, formatLinked);
        string separator = CellTextLayout.FormatSpacingText(label.GetSeparator());
        string str3 = "";
        if (label.ShowSeriesName())
            str3 += seriesName;
        if (label.ShowCategoryName())
        {
            if (str3 != "")
                str3 += separator;
            str3 += categoryText;
        }
        if (label.ShowValue())
        {
            if (str3 != "")
                str3 += separator;
            str3 += valueText;
        }
        if (label.ShowPercentage())
        {
            if (str3 != "")
                str3 += separator;
            str3 += percentText;
        }
        return str3;
    }

    /// <summary>
    /// A temporary LabelLayout over the candidate rectangle is used only to measure labels, which
    /// stores each label's LabelBounds. The rectangle comes back unchanged when the outline shows
    /// no data labels.
    /// </summary>
    internal static System.Drawing.Rectangle LayoutPlotArea(
      Canvas A_0,
      DataSeries3 A_1,
      System.Drawing.Rectangle A_2,
      double[] A_3,
      System.Drawing.Color[] A_4,
      string[] A_5)
    {
        ChartData chart = A_1.GetChartData();
        LabelLayout labelLayout = new LabelLayout((float) A_2.X, (float) A_2.Y, (float) A_2.Width, (float) A_2.Height, A_3, A_4, chart.GetScaleFactor(), A_5, A_1.GetPoints());
        labelLayout.SetSeries(A_1);
        System.Drawing.Rectangle rectangle = A_2;
        ChartLayoutHelper.MeasureLabels(A_0, labelLayout);
        if (!A_1.GetChartData().GetOutline().HasDataLabels())
            return rectangle;
        System.Drawing.SizeF size = ChartLayoutHelper.GetLabelOverflow(A_2, A_1);
        // Each overflow is capped at 30% of its side and then removed from both sides. For a width
        // of 400 and an overflow of 150, the cap is 120 and the width becomes 160. The int casts
        // drop fractions.
        if (size.Width > (float) A_2.Width * 0.3f)
            size.Width = (float) A_2.Width * 0.3f;
        if (size.Height > (float) A_2.Height * 0.3f)
            size.Height = (float) A_2.Height * 0.3f;
        rectangle.X = A_2.X + (int) size.Width;
        rectangle.Width = A_2.Width - 2 * (int) size.Width;
        rectangle.Y = A_2.Y + (int) size.Height;
        rectangle.Height = A_2.Height - 2 * (int) size.Height;
        // A zero inset is passed, so the refit does not shrink the rectangle again.
        ChartLayoutHelper.FitRotatedRectangle(ref rectangle, chart, 0);
        return rectangle;
    }

    /// <summary>
    /// Unlike BuildChartSeries, this total is a signed sum. A zero total gives every label a ratio
    /// of 0.01. Items that are null or have empty text are skipped.
    /// </summary>
    private static System.Collections.ArrayList MeasureLabels(
      Canvas A_0,
      LabelLayout A_1)
    {
        ChartData chart = A_1.GetOwner().GetChart();
        double total = 0.0;
        double[] numArray = A_1.GetValues();
        for (int index = 0; index < numArray.Length; index++)
            total += numArray[index];
        System.Collections.ArrayList bounds = new System.Collections.ArrayList();
        ItemRef[] items = A_1.GetItems();
        for (int index = 0; index < items.Length; index++)
        {
            ItemRef item = items[index];
            if (item == null || item.GetText().Length < 1)
                continue;
            DataPoint3 point = item.GetPoint();
            DataSeries3 series = point.GetCollection().Parent();
            CellData label = point.GetLabelData();
            double ratio = total != 0.0 ? Math.Abs(point.GetValue()) / total : 0.01;
            // The radius passed for measuring is 17.5% of the chart width for bold fonts and 20%
            // otherwise.
            float radius = label.GetFormat().GetFont().IsBold() ? chart.GetWidth() * 0.175f : chart.GetWidth() * 0.2f;
            float height = chart.GetHeight();
            System.Drawing.SizeF size = PieChartRenderer.MeasureCellContent(A_0, chart.GetPictures(), series.GetIndex(), point.GetIndex(), ratio, radius, height, 0.0);
            System.Drawing.PointF pointF;
            float angle;
            switch (label.GetPosition())
            {
                case LabelPosition4.Center:
                    // Centre labels are anchored at a quarter of the way along the item and
                    // centred on that point.
                    pointF = item.GetPointAt(0.25f, out angle);
                    pointF.X -= size.Width / 2f;
                    pointF.Y -= size.Height / 2f;
                    break;
                case LabelPosition4.InsideBase:
                    pointF = item.GetPointAt(0.5f, out angle);
                    double radians = angle * Math.PI / 180.0;
                    // Inside-base labels at the point halfway along the item are shifted by the
                    // label's size times the cosine for angles in 270 to 90. They are shifted by
                    // the size times the sine for angles between 0 and 180.
                    if (angle > 270f || angle < 90f)
                        pointF.X = pointF.X - (float) (size.Width * Math.Cos(radians));
                    if (angle > 0f && angle < 180f)
                        pointF.Y = pointF.Y - (float) (size.Height * Math.Sin(radians));
                    break;
                default:
                    pointF = item.GetPointAt(0.5f, out angle);
                    // Horizontal shift ramps from 0 to a full label width across 67.5 to 112.5
                    // degrees and stays full up to 247.5. It then ramps back to 0 by 292.5. At 90
                    // degrees the shift is half the width, which centres the label.
                    if (angle > 67.5 && angle < 112.5)
                        pointF.X = (float) (pointF.X - (angle - 67.5) * size.Width / 45.0);
                    else if (angle >= 112.5 && angle <= 247.5)
                        pointF.X = pointF.X - size.Width;
                    else if (angle > 247.5 && angle < 292.5)
                        pointF.X = (float) (pointF.X - size.Width + (angle - 247.5) * size.Width / 45.0);
                    // Vertically, angles 0 to 180 add the item's offset. From 180 to 225 the label
                    // rises from half to full height, it stays a full height up to 315, and then
                    // eases back to half height at 360.
                    if (angle >= 0f && angle <= 180f)
                        pointF.Y += item.GetOffset();
                    else if (angle > 180f && angle < 225f)
                        pointF.Y = (float) (pointF.Y - (angle - 135f) * size.Height / 90f);
                    else if (angle >= 225f && angle <= 315f)
                        pointF.Y = pointF.Y - size.Height;
                    else if (angle > 315f && angle <= 360f)
                        pointF.Y = (float) (pointF.Y - size.Height + (angle - 315f) * size.Height / 90f);
                    break;
            }
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(pointF, size);
            // The bounds are stored on the label's data so that GetLabelOverflow can read them
            // after measuring.
            label.LabelBounds = new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            bounds.Add((object) rect);
        }
        return bounds;
    }

    /// <summary>
    /// Only labels placed outside the pie (Automatic, BestFit, OutsideEnd) count toward overflow.
    /// </summary>
    private static System.Drawing.SizeF GetLabelOverflow(System.Drawing.RectangleF A_0, DataSeries3 A_1)
    {
        System.Drawing.SizeF size = new System.Drawing.SizeF(0.0f, 0.0f);
        for (int index = 0; index < A_1.GetPoints().Count; index++)
        {
            DataPoint3 point = A_1.GetPoints().GetItem(index);
            CellData label = point.GetLabelData();
            LabelPosition4 position = label.GetPosition();
            if (position == LabelPosition4.Automatic || position == LabelPosition4.BestFit || position == LabelPosition4.OutsideEnd)
                ChartLayoutHelper.UpdateOverflow(A_0, label.LabelBounds, ref size);
        }
        return size;
    }

    private static System.Drawing.SizeF GetLabelOverflow(System.Drawing.Rectangle A_0, DataSeries3 A_1)
    {
        System.Drawing.RectangleF A_0_1 = new System.Drawing.RectangleF((float) A_0.X, (float) A_0.Y, (float) A_0.Width, (float) A_0.Height);
        return ChartLayoutHelper.GetLabelOverflow(A_0_1, A_1);
    }

    /// <summary>
    /// Keeps the largest overflow past either side in Width and past top or bottom in Height, so
    /// one value serves both sides. For example, a label whose left edge is at 10 in an area
    /// starting at 30 gives a width of 20. Empty bounds, such as a label never measured, are
    /// ignored.
    /// </summary>
    private static void UpdateOverflow(
      System.Drawing.RectangleF A_0,
      System.Drawing.RectangleF A_1,
      ref System.Drawing.SizeF A_2)
    {
        if (A_1.IsEmpty)
            return;
        if (A_1.Left < A_0.Left)
        {
            float width = A_0.Left - A_1.Left;
            if (width > A_2.Width)
                A_2.Width = width;
        }
        if (A_1.Right > A_0.Right)
        {
            float x2 = A_1.Right - A_0.Right;
            if (x2 > A_2.Width)
                A_2.Width = x2;
        }
        if (A_1.Top < A_0.Top)
        {
            float height = A_0.Top - A_1.Top;
            if (height > A_2.Height)
                A_2.Height = height;
        }
        if (A_1.Bottom > A_0.Bottom)
        {
            float bottom = A_1.Bottom - A_0.Bottom;
            if (bottom > A_2.Height)
                A_2.Height = bottom;
        }
    }
}
