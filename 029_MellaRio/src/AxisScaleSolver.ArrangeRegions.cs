internal partial class AxisScaleSolver {
    /// <summary>
    /// Shrinks bounds in place to the area the plot should use. For pie-of-pie and bar-of-pie
    /// charts it also stores the main radius in ExportWidth, the secondary size in ExportHeight and
    /// the gap in ExportScale on chart. If either group is blank type, the pie path runs and
    /// returns. Otherwise, space for axis labels is reserved only when a group is logical type.
    /// </summary>
    private static void ArrangeRegions(Canvas canvas, ChartView chart, ChartSeriesGroup firstGroup, ChartSeriesGroup secondGroup, ref System.Drawing.Rectangle bounds) {
        int secondSize, gap, pieRadius, secondRadius, barPieRadius, barHeight;
        System.Drawing.SizeF labelLimit;
        bool showXLabels, showYLabels;
        int labelWidth = 0, labelHeight = 0, xMargin = 0, yMargin = 0, xIndex;
        System.Drawing.Size xLabelSize;
        int yIndex;
        System.Drawing.Size yLabelSize;
        int minSize;

        PatternKind2 firstKind = firstGroup.NextToken(), secondKind = secondGroup.NextToken();
        int pieExtraWidth, pieExtraHeight, secondExtraWidth, secondExtraHeight, barExtraWidth, barExtraHeight, fitExtraWidth, fitExtraHeight;
        System.Drawing.Size xSample;
        string xText;
        System.Drawing.Font xFont;
        int xRotation;
        System.Drawing.Size ySample;
        string yText;
        System.Drawing.Font yFont;
        int yRotation;
        int stringIndex = 3;
        if (firstGroup.IsBlankType() || secondGroup.IsBlankType()) {
            // These are defaults. A pie-of-pie or bar-of-pie group replaces both. When both groups
            // are of that kind, the second group's values win because it is read last.
            secondSize = 75;
            gap = 100;
            PieChartRenderer2.AdjustBounds(chart, ref bounds, firstGroup);
            PieChartRenderer2.AdjustBounds(chart, ref bounds, secondGroup);
            if (firstKind == PatternKind2.PieOfPie || secondKind == PatternKind2.PieOfPie) {
                if (firstKind == PatternKind2.PieOfPie) {
                    secondSize = firstGroup.SecondPlotSize();
                    gap = firstGroup.GapWidth();
                }
                if (secondKind == PatternKind2.PieOfPie) {
                    secondSize = secondGroup.SecondPlotSize();
                    gap = secondGroup.GapWidth();
                }
                // The width holds two main radii, two secondary radii (each secondSize percent of
                // the main one) and a gap of gap percent. Example: W=600, secondSize=75, gap=100
                // gives 60000/450 = 133.
                pieRadius = 100 * bounds.Width / (200 + 2 * secondSize + gap);
                // When the secondary plot is the larger one, its radius is capped at half the
                // height and the main radius is derived back from it. Example: secondSize=150,
                // W=600, H=200 gives pieRadius 100 and secondRadius 150, capped to 100. Then
                // ExportWidth is 100*100/150 = 66 and ExportScale is 66.
                if (secondSize > 100) {
                    secondRadius = secondSize * pieRadius / 100;
                    if (secondRadius > bounds.Height / 2) {
                        chart.ExportHeight = bounds.Height / 2;
                    } else {
                        chart.ExportHeight = secondRadius;
                    }
                    chart.ExportWidth = chart.ExportHeight * 100 / secondSize;
                    chart.ExportScale = (int)(chart.ExportWidth * gap / 100f);
                    // The leftover width and height are split between opposite sides, since a
                    // negative Inflate shrinks each side by half the extra. Odd leftovers lose a
                    // pixel to integer division, and a negative leftover grows bounds.
                    secondExtraWidth = bounds.Width - (2 * chart.ExportWidth + chart.ExportScale + 2 * chart.ExportHeight);
                    secondExtraHeight = bounds.Height - 2 * chart.ExportHeight;
                    bounds.Inflate(-secondExtraWidth / 2, -secondExtraHeight / 2);
                    return;
                }
                // Here the main radius is capped instead. With 133 and H=200 it becomes 100, so
                // ExportHeight is 75 and ExportScale is 100. The leftover width is 600-450 = 150,
                // so bounds shrinks by 75 per side to 450x200.
                if (pieRadius > bounds.Height / 2) {
                    chart.ExportWidth = bounds.Height / 2;
                } else {
                    chart.ExportWidth = pieRadius;
                }
                chart.ExportHeight = (int)(chart.ExportWidth * secondSize / 100f);
                chart.ExportScale = (int)(chart.ExportWidth * gap / 100f);
                pieExtraWidth = bounds.Width - (2 * chart.ExportWidth + chart.ExportScale + 2 * chart.ExportHeight);
                pieExtraHeight = bounds.Height - 2 * chart.ExportWidth;
                bounds.Inflate(-pieExtraWidth / 2, -pieExtraHeight / 2);
                return;
            }
            // A plain pie with no secondary plot just gets a centred square.
            if (firstKind != PatternKind2.BarOfPie && secondKind != PatternKind2.BarOfPie) {
                DrawingUtils.CenterSquare(ref bounds);
                return;
            }
            if (firstKind == PatternKind2.BarOfPie) {
                secondSize = firstGroup.SecondPlotSize();
                // For bar-of-pie the gap is halved, and the width formula below counts the
                // secondary size once rather than twice.
                gap = firstGroup.GapWidth() / 2;
            }
            if (secondKind == PatternKind2.BarOfPie) {
                secondSize = secondGroup.SecondPlotSize();
                gap = secondGroup.GapWidth() / 2;
            }
            // Example: W=600, secondSize=75, gap 100 halved to 50 gives 60000/325 = 184.
            barPieRadius = 100 * bounds.Width / (200 + secondSize + gap);
            if (secondSize > 100) {
                barHeight = secondSize * barPieRadius / 100;
                if (barHeight > bounds.Height / 2) {
                    chart.ExportHeight = bounds.Height / 2;
                } else {
                    chart.ExportHeight = barHeight;
                }
                chart.ExportWidth = chart.ExportHeight * 100 / secondSize;
                chart.ExportScale = (int)(chart.ExportWidth * gap / 100f);
                fitExtraWidth = bounds.Width - (2 * chart.ExportWidth + chart.ExportScale + 2 * chart.ExportHeight);
                fitExtraHeight = bounds.Height - 2 * chart.ExportHeight;
                bounds.Inflate(-fitExtraWidth / 2, -fitExtraHeight / 2);
                return;
            }
            if (barPieRadius > bounds.Height / 2) {
                chart.ExportWidth = bounds.Height / 2;
            } else {
                chart.ExportWidth = barPieRadius;
            }
            chart.ExportHeight = (int)(chart.ExportWidth * secondSize / 100f);
            chart.ExportScale = (int)(chart.ExportWidth * gap / 100f);
            // This branch subtracts one ExportHeight for the bar. The secondSize>100 branch above
            // subtracts two.
            barExtraWidth = bounds.Width - (2 * chart.ExportWidth + chart.ExportScale + chart.ExportHeight);
            barExtraHeight = bounds.Height - 2 * chart.ExportWidth;
            bounds.Inflate(-barExtraWidth / 2, -barExtraHeight / 2);
            return;
        }
        // Outside the pie path, only logical-type groups get label space. If neither is logical
        // type, bounds is returned untouched and no square is applied.
        if (!firstGroup.IsLogicalType() && !secondGroup.IsLogicalType()) {
            return;
        }
        // Each measured label is limited to 30% of the chart width and the full chart height. The
        // same limit is stored on each axis as its tick box.
        labelLimit = new System.Drawing.SizeF(chart.Width * 0.3f, (chart.get_Height()));
        showXLabels = chart.GetXAxis().Scaling() != Alignment6.None;
        showYLabels = chart.GetYAxis().Scaling() != Alignment6.None;
        if (chart.GetPlotArea().IsVisible()) {
            // A visible plot area first loses 13 pixels on every side.
            bounds.Inflate(-13, -13);
            labelWidth = 0;
            labelHeight = 0;
            xMargin = 0;
            yMargin = 0;
            if (firstGroup.IsLogicalType() && showXLabels) {
                // Half the width of the measured sample string becomes the renderer's index. It is
                // read back as this axis's margin.
                xSample = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringIndex), chart.GetXAxis().Renderer().TextFont());
                chart.GetXAxis().Renderer().SetIndex(xSample.Width / 2);
                xMargin = chart.GetXAxis().Renderer().Index();
                // This loop keeps the largest rotated label size across all ticks. labelWidth and
                // labelHeight are shared with the Y loop, so they end as the maximum over both
                // axes.
                for (xIndex = 0; xIndex < chart.GetXAxis().tickValues.Count; xIndex++) {
                    xText = (chart.GetXAxis().tickValues[xIndex].ToString());
                    xFont = chart.GetXAxis().Renderer().TextFont();
                    xRotation = chart.GetXAxis().Renderer().GetDepth();
                    xLabelSize = TextMeasure.MeasureRotatedSize(chart.GetCanvas(), xText, xRotation, xFont, labelLimit, PatternKind.Center, PatternKind.Center);
                    if (xLabelSize.Width > labelWidth) {
                        labelWidth = xLabelSize.Width;
                    }
                    if (xLabelSize.Height > labelHeight) {
                        labelHeight = xLabelSize.Height;
                    }
                }
                chart.GetXAxis().tickWidth = labelLimit.Width;
                chart.GetXAxis().tickHeight = labelLimit.Height;
            }
            if (secondGroup.IsLogicalType() && showYLabels) {
                ySample = TextMeasure.MeasureTextSize(canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringIndex), chart.GetYAxis().Renderer().TextFont());
                chart.GetYAxis().Renderer().SetIndex(ySample.Width / 2);
                yMargin = chart.GetYAxis().Renderer().Index();
                for (yIndex = 0; yIndex < chart.GetYAxis().tickValues.Count; yIndex++) {
                    yText = (chart.GetYAxis().tickValues[yIndex].ToString());
                    yFont = chart.GetYAxis().Renderer().TextFont();
                    yRotation = chart.GetYAxis().Renderer().GetDepth();
                    yLabelSize = TextMeasure.MeasureRotatedSize(chart.GetCanvas(), yText, yRotation, yFont, labelLimit, PatternKind.Center, PatternKind.Center);
                    if (yLabelSize.Width > labelWidth) {
                        labelWidth = yLabelSize.Width;
                    }
                    if (yLabelSize.Height > labelHeight) {
                        labelHeight = yLabelSize.Height;
                    }
                }
                chart.GetYAxis().tickWidth = labelLimit.Width;
                chart.GetYAxis().tickHeight = labelLimit.Height;
            }
            // The margin is added only when some label had a non-zero height, and the larger of
            // the two axis margins is used. Example: labels up to 40x12 with margins 8 and 10 give
            // labelHeight 22, so bounds loses 40 per side horizontally and 22 vertically.
            if (labelHeight > 0) {
                if (xMargin < yMargin) {
                    xMargin = yMargin;
                }
                labelHeight += xMargin;
            }
            bounds.Inflate(-labelWidth, -labelHeight);
        } else {
            if (firstGroup.IsLogicalType() && showXLabels) {
                chart.GetXAxis().tickWidth = labelLimit.Width;
                chart.GetXAxis().tickHeight = labelLimit.Height;
            }
            if (secondGroup.IsLogicalType() && showYLabels) {
                chart.GetYAxis().tickWidth = labelLimit.Width;
                chart.GetYAxis().tickHeight = labelLimit.Height;
            }
        }
        // The floor of 15 is applied after centring, so it holds even when labels used up the
        // bounds. The X and Y that centring set stay put, so any growth extends right and down.
        DrawingUtils.CenterSquare(ref bounds);
        minSize = 15;
        if (bounds.Width < minSize) {
            bounds.Width = minSize;
        }
        if (bounds.Height < minSize) {
            bounds.Height = minSize;
        }
    }
}
