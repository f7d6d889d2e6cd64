/*
 * Fits a 3D pie chart and its data labels into a plot rectangle. PlaceSeriesLabels is the entry
 * point: it colours each point, builds label text from percentage shares, then asks
 * ComputePlotBounds for the final plot area. ComputePlotBounds lays out labels on a provisional
 * area, measures how far outside-placed labels spill over, shrinks the area by that amount and
 * reshapes it for the tilted pie. The label rectangles are shared through each renderer's
 * ViewBounds, which LayoutLabels writes and GetLabelOverflow later reads, so layout must come
 * before the overflow measurement.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct LabelPlacement
{
    internal static void InsetRectangleForText(PlotContext plot, ref Rectangle bounds)
    {
        // Only 3D pie kinds are inset. The inset grows with the smaller of the two plot sizes: 6
        // plus MathUtil.rcy of (size - 70) * 14 / 230. For size 300 the inner term is 14.
        int size = 0;
        int inset = 0;
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        if (plot.__n4a44dc15364204a80fe80e90() != TokenKind.Pie3D
            && plot.__n4a44dc15364204a80fe80e90() != TokenKind.Pie3DExploded)
        {
            return;
        }
        // Takes the smaller of the two plot dimensions.
        size = plot.__n5feceb66ffc86f38d952786c();
        if (plot.__n031b4af5197ec30a926f48cf() < size)
        {
            size = plot.__n031b4af5197ec30a926f48cf();
        }
        inset = 6;
        inset += MathUtil.rcy((size - 70) * 14f / 230f);
        // When this flag is set the inset is applied here and may be applied again inside
        // ApplyRotatedBounds, so the rectangle can shrink twice.
        if (plot.rfn().__n4fc82b26aecb47d2868c4efb())
        {
            bounds.X += inset;
            bounds.Y += inset;
            bounds.Width -= 2 * inset;
            bounds.Height -= 2 * inset;
        }
        ApplyRotatedBounds(ref bounds, plot, inset);
    }

    /// <summary>
    /// Reshapes bounds to the on-screen height of a tilted pie of the given width, then stores the
    /// depth-to-height ratio on the plot. The tilt angle is read in degrees. The depth percentage
    /// is scaled by a factor of one seventh divided by cos 10°.
    /// </summary>
    internal static void ApplyRotatedBounds(ref Rectangle bounds, PlotContext plot, int inset)
    {
        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double angle = plot.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d;
        // projectedHeight is the vertical extent of a pie of this width. projectedWidth is the
        // width whose pie would exactly fill this height. At a 90° tilt the cosine term vanishes,
        // so the ratio is 1: bounds of 200x300 fit and end up 200 high, less the inset.
        double projectedHeight = bounds.Width * (Math.Sin(angle) + depthFactor * plot.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
        double projectedWidth = bounds.Height / (Math.Sin(angle) + depthFactor * plot.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
        // If the pie fits vertically, the inset is applied, the height is recomputed from the
        // narrower width and the pie is centred vertically. Otherwise the width is narrowed and
        // centred horizontally, without the inset.
        if (projectedHeight <= bounds.Height)
        {
            bounds.X += inset;
            bounds.Y += inset;
            bounds.Width -= 2 * inset;
            bounds.Height -= 2 * inset;
            projectedHeight = bounds.Width * (Math.Sin(angle) + depthFactor * plot.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
            bounds.Y = MathUtil.rda(bounds.Y + bounds.Height / 2f - projectedHeight / 2d);
            bounds.Height = MathUtil.rda(projectedHeight);
        }
        else
        {
            bounds.X = MathUtil.rda(bounds.X + bounds.Width / 2f - projectedWidth / 2d);
            bounds.Width = MathUtil.rda(projectedWidth);
        }
        // The ratio is taken against the final height, after whichever branch ran.
        double depth = bounds.Width * depthFactor * plot.__n670671cd97404156226e5079() / 100d * Math.Cos(angle);
        double depthRatio = depth / bounds.Height;
        plot.rfg((float) depthRatio);
    }

    /// <summary>
    /// Uses only the first chart in the plot's collection. The final plot rectangle is written back
    /// to plot.rfn().uhu before the LabelBox that draws labels is built on it.
    /// </summary>
    internal static void PlaceSeriesLabels(Canvas context, PlotContext plot)
    {
        Cell3 chart = (Cell3) plot.rfm().adgm()[0];
        ChannelSet points = chart.aqbf();
        Color[] colors = new Color[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.iss(index);
            // Each point gets either its own colour from the plot palette, indexed by point
            // position, or the single chart colour. The resulting colours are captured for the
            // LabelBox.
            if (chart.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.lry().xvs(plot.__ne7f6c011776e8db7cd330b54(chart.__n7a61b53701befdae0eeeffae()).awtk(index));
            }
            else
            {
                point.lry().xvs(chart.aqbc().__n4e07408562bedb8b60ce05c1());
            }
            colors[index] = point.lry().__n4e07408562bedb8b60ce05c1();
        }

        double[] values = new double[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.iss(index);
            values[index] = point.__n8527a891e224136950ff32ca();
        }

        string[] labels = new string[points.Count];
        double total = 0d;
        // The total sums absolute values, so a negative point still adds to the whole. Its share
        // below keeps its sign, however, because the signed value is divided by this total.
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.iss(index);
            double value = point.__n8527a891e224136950ff32ca();
            double share = value / total;
            labels[index] = BuildLabelText(chart, index, share);
        }

        Rectangle plotArea = plot.rfn().uhu;
        // Exploded pies lose 5 pixels at top and bottom before the labels are fitted.
        if (plot.__n4a44dc15364204a80fe80e90() == TokenKind.Pie3DExploded)
        {
            plotArea.Y += 5;
            plotArea.Height -= 10;
        }
        plotArea = ComputePlotBounds(context, chart, plotArea, values, colors, labels);
        plot.rfn().uhu = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
        RectangleHelper.rdg(context, plot.rfn());
        // The LabelBox is built from the adjusted area, so labels are drawn against the shrunken
        // pie rather than the provisional one.
        LabelBox labelBox = new LabelBox(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height, values, colors,
            plot.__n3fdba35f04dc8c462986c992(), labels, points);
        labelBox.adey(chart);
        labelBox.__n6b86b273ff34fce19d6b804e(context);
        labelBox.adey(context);
    }

    /// <summary>
    /// Builds one label from up to four parts in a fixed order: series name, category, value, then
    /// percentage. Each part appears only when its renderer switch is on.
    /// </summary>
    private static string BuildLabelText(Cell3 chart, int index, double percentage)
    {
        PlotContext plot = chart.aqax();
        DataPoint3 point = chart.aqbf().iss(index);
        ArrayList swatches = plot.rfm().adgd();
        AxisScale axis = plot.rfh();
        ContentRenderer renderer = point.lsa();
        bool isBusy = renderer.IsBusy();
        bool isEnabled = renderer.IsEnabled();

        string numberFormat;
        // IsDirty both blanks the number format here and, further down, turns on the percentage
        // part.
        if (renderer.IsDirty())
        {
            numberFormat = "";
        }
        else
        {
            numberFormat = renderer.__n6b51d431df5d7f141cbececc();
        }

        string percentFormat;
        // An empty renderer format falls back to the format returned by CellsColor.b for the
        // percentage text.
        if (renderer.__n6b51d431df5d7f141cbececc() == "")
        {
            percentFormat = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1);
        }
        else
        {
            percentFormat = renderer.__n6b51d431df5d7f141cbececc();
        }

        string seriesName = chart.__n19581e27de7ced00ff1ce50b();

        string categoryText;
        // Points beyond the axis category list get an empty category.
        if (index < axis.agea.Count)
        {
            categoryText = TextFormatter.alhl(plot.__n0b918943df0962bc7a1824c0(), axis.agea[index], numberFormat, isBusy);
        }
        else
        {
            categoryText = "";
        }

        // When enabled, category and value text are reformatted with the swatch's or the point's
        // own format, replacing the renderer-based formatting above.
        if (isEnabled)
        {
            string swatchText;
            if (index >= 0 && index < swatches.Count)
            {
                swatchText = ((ColorSwatch) swatches[index]).__nd4735e3a265e16eee03f5971();
            }
            else
            {
                swatchText = "";
            }

            bool swatchFlag;
            if (index >= 0 && index < swatches.Count)
            {
                swatchFlag = ((ColorSwatch) swatches[index]).__n6b86b273ff34fce19d6b804e();
            }
            else
            {
                swatchFlag = false;
            }

            if (index >= 0 && index < axis.agea.Count)
            {
                categoryText = TextFormatter.alhl(plot.__n0b918943df0962bc7a1824c0(), axis.agea[index], swatchText, swatchFlag);
            }
            else
            {
                categoryText = "";
            }
        }

        string valueText = TextFormatter.alhl(plot.__n0b918943df0962bc7a1824c0(), (object) point.__n8527a891e224136950ff32ca(), numberFormat, isBusy);
        if (isEnabled)
        {
            valueText = TextFormatter.alhl(plot.__n0b918943df0962bc7a1824c0(), (object) point.__n8527a891e224136950ff32ca(),
                point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
        }

        string percentText = TextFormatter.alhl(plot.__n0b918943df0962bc7a1824c0(), (object) percentage, percentFormat, isBusy);
        string separator = TextFormatter.alhl(renderer.IsHighlighted());
        renderer.Context().__n5f9c4ab08cac7457e9111a30();
        renderer.Level();
        renderer.Precision();
        renderer.Fidelity();

        // The separator goes only between parts, never before the first non-empty one. For a name
        // "A", value "10" and percentage "25%" the result is "A", separator, "10", separator,
        // "25%". An empty series name means the category starts the text with no leading
        // separator.
        string text = "";
        if (renderer.__nef2d127de37b942baad06145())
        {
            text += seriesName;
        }
        if (renderer.Host())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (renderer.IsVisible())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (renderer.IsDirty())
        {
            if (text != "")
            {
                text += separator;
            }
            text += percentText;
        }
        return text;
    }

    /// <summary>
    /// Lays out labels on a provisional LabelBox, then, if the plot flag is set, shrinks the area
    /// so that outside labels fit. The shrink is capped at 30% of each dimension per side. For a
    /// 400-wide area with a label 150 pixels past the left edge, the overflow is capped at 120,
    /// giving X + 120 and width 160.
    /// </summary>
    internal static Rectangle ComputePlotBounds(Canvas context, Cell3 chart, Rectangle area, double[] values, Color[] colors,
        string[] labels)
    {
        PlotContext plot = chart.aqax();
        ChannelSet points = chart.aqbf();
        LabelBox labelBox = new LabelBox(area.X, area.Y, area.Width, area.Height, values, colors, plot.__n3fdba35f04dc8c462986c992(),
            labels, points);
        labelBox.adey(chart);
        Rectangle result = area;
        // The returned list is not used; what matters is that each renderer's ViewBounds is set
        // for GetLabelOverflow.
        LayoutLabels(context, labelBox);
        if (!chart.aqax().rfn().__n19581e27de7ced00ff1ce50b())
        {
            return result;
        }

        SizeF overflow = GetLabelOverflow(area, chart);
        if (overflow.Width > area.Width * 0.3f)
        {
            overflow.Width = area.Width * 0.3f;
        }
        if (overflow.Height > area.Height * 0.3f)
        {
            overflow.Height = area.Height * 0.3f;
        }
        result.X = area.X + (int) overflow.Width;
        result.Width = area.Width - 2 * (int) overflow.Width;
        result.Y = area.Y + (int) overflow.Height;
        result.Height = area.Height - 2 * (int) overflow.Height;
        // Inset 0 here because the overflow margin has already been removed.
        ApplyRotatedBounds(ref result, plot, 0);
        return result;
    }

    /// <summary>
    /// Places each label's text rectangle according to its fill mode and stores it in the
    /// renderer's ViewBounds as well as in the returned list. Labels that are null or have no
    /// agbp() entries are skipped, so their ViewBounds keep older values.
    /// </summary>
    private static ArrayList LayoutLabels(Canvas context, LabelBox labelBox)
    {
        PlotContext plot = labelBox.adez().__n5feceb66ffc86f38d952786c();
        // The total here is a signed sum, unlike the absolute sum in PlaceSeriesLabels. A zero
        // total gives every point a share of 0.01 so measuring still has a size to work with.
        double total = 0d;
        double[] values = labelBox.adex();
        for (int index = 0; index < values.Length; index++)
        {
            double value = values[index];
            total += value;
        }

        ArrayList bounds = new ArrayList();
        SeriesLabel[] seriesLabels = labelBox.adfl();
        for (int index = 0; index < seriesLabels.Length; index++)
        {
            SeriesLabel label = seriesLabels[index];
            if (label == null || label.agbp().Length < 1)
            {
                continue;
            }

            DataPoint3 point = label.agbw();
            Cell3 chart = point.lrw().iss();
            ContentRenderer renderer = point.lsa();

            double share;
            if (total != 0d)
            {
                share = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
            }
            else
            {
                share = 0.01;
            }

            float fontScale;
            // The font scale is 0.175 or 0.2 times the plot size, depending on
            // renderer.Context().uij().uhj().
            if (plot.rfn().__n19581e27de7ced00ff1ce50b())
            {
                if (renderer.Context().uij().uhj())
                {
                    fontScale = plot.__n5feceb66ffc86f38d952786c() * 0.175f;
                }
                else
                {
                    fontScale = plot.__n5feceb66ffc86f38d952786c() * 0.2f;
                }
            }
            else
            {
                if (renderer.Context().uij().uhj())
                {
                    fontScale = plot.__n5feceb66ffc86f38d952786c() * 0.175f;
                }
                else
                {
                    fontScale = plot.__n5feceb66ffc86f38d952786c() * 0.2f;
                }
            }

            float size = plot.__n031b4af5197ec30a926f48cf();
            SizeF textSize = LabelLayoutEngine.agag(context, plot.rfm(), chart.aqbt(), point.lsd(), share, fontScale, size, 0d);
            float angle;
            PointF location;
            switch (renderer.Fill())
            {
                // Centre places the text centred on a point a quarter of the way along the slice.
                case FillMode3.Center:
                    location = label.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    location.X -= textSize.Width / 2f;
                    location.Y -= textSize.Height / 2f;
                    break;
                // InsideBase shifts the text back by its width projected on the angle when on the
                // right half (angle under 90 or over 270). It shifts the text by its height times
                // the sine when the angle is between 0 and 180.
                case FillMode3.InsideBase:
                    location = label.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    double radians = angle * Math.PI / 180d;
                    if (angle > 270f || angle < 90f)
                    {
                        location.X = location.X - (float) (textSize.Width * Math.Cos(radians));
                    }
                    if (angle > 0f && angle < 180f)
                    {
                        location.Y = location.Y - (float) (textSize.Height * Math.Sin(radians));
                    }
                    break;
                default:
                    location = label.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    // Horizontally, the left shift ramps from 0 at 67.5° to the full text width at
                    // 112.5°, stays full until 247.5° and ramps back to 0 at 292.5°. At 90° the
                    // text is shifted by half its width, so it is centred.
                    if (angle > 67.5 && angle < 112.5)
                    {
                        location.X = (float) (location.X - (angle - 67.5) * textSize.Width / 45d);
                    }
                    else if (angle >= 112.5 && angle <= 247.5)
                    {
                        location.X = location.X - textSize.Width;
                    }
                    else if (angle > 247.5 && angle < 292.5)
                    {
                        location.X = (float) (location.X - textSize.Width + (angle - 247.5) * textSize.Width / 45d);
                    }

                    // Vertically, angles from 0 to 180 move down by label.agbt(). From 180 to 225
                    // the upward shift grows from half to full height. It stays at full height to
                    // 315°, then eases back to half height at 360°.
                    if (angle >= 0f && angle <= 180f)
                    {
                        location.Y += label.agbt();
                    }
                    else if (angle < 225f && angle > 180f)
                    {
                        location.Y = (float) (location.Y - (angle - 135f) * textSize.Height / 90f);
                    }
                    else if (angle >= 225f && angle <= 315f)
                    {
                        location.Y = location.Y - textSize.Height;
                    }
                    else if (angle > 315f && angle <= 360f)
                    {
                        location.Y = (float) (location.Y - textSize.Height + (angle - 315f) * textSize.Height / 90f);
                    }
                    break;
            }

            RectangleF labelBounds = new RectangleF(location, textSize);
            renderer.ViewBounds = new RectangleF(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
            bounds.Add(labelBounds);
        }
        return bounds;
    }

    /// <summary>
    /// Only labels placed outside the pie (Automatic, OutsideEnd, BestFit) count toward overflow.
    /// Their ViewBounds must already have been set by LayoutLabels.
    /// </summary>
    private static SizeF GetLabelOverflow(RectangleF area, Cell3 chart)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int index = 0; index < chart.aqbf().Count; index++)
        {
            DataPoint3 point = chart.aqbf().iss(index);
            ContentRenderer renderer = point.lsa();
            if (renderer.Fill() == FillMode3.Automatic
                || renderer.Fill() == FillMode3.OutsideEnd
                || renderer.Fill() == FillMode3.BestFit)
            {
                AccumulateOverflow(area, renderer.ViewBounds, ref overflow);
            }
        }
        return overflow;
    }

    private static SizeF GetLabelOverflow(Rectangle area, Cell3 chart)
    {
        RectangleF areaF = new RectangleF(area.X, area.Y, area.Width, area.Height);
        return GetLabelOverflow(areaF, chart);
    }

    /// <summary>
    /// Keeps the largest spill past either side as a single width, and past top or bottom as a
    /// single height. Callers apply each value to both sides. A label 10 past the left and another
    /// 25 past the right give a width overflow of 25.
    /// </summary>
    private static void AccumulateOverflow(RectangleF area, RectangleF labelBounds, ref SizeF overflow)
    {
        if (labelBounds.IsEmpty)
        {
            return;
        }
        if (labelBounds.Left < area.Left)
        {
            float left = area.Left - labelBounds.Left;
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if (labelBounds.Right > area.Right)
        {
            float right = labelBounds.Right - area.Right;
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if (labelBounds.Top < area.Top)
        {
            float top = area.Top - labelBounds.Top;
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if (labelBounds.Bottom > area.Bottom)
        {
            float bottom = labelBounds.Bottom - area.Bottom;
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
