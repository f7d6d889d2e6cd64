/*
 * Applies colors and sizes that depend on the preview's active page to every series in the page
 * list, and then to each point of that series. Palettes and fixed colors are fetched once per
 * call; each series reads its colors from the first palette by its own index. Series for which
 * IsPrefixOperator is true get marker color, marker size, shape and stroke settings chosen in
 * bands of ActivePage. Other series only get a marker color on certain pages. Points repeat the
 * same banding, using either their own palette entry or the series colors.
 */
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArrayConstantReader
{
    internal static void PaintRows(PagePreview preview)
    {
        int keyIndex = 18;
        SegmentCollection seriesList = preview.PageListHost();
        int seriesCount = seriesList.Count;
        // The palette is indexed by each series' SeriesIndex rather than its position in the list,
        // so that index must fall inside the array returned here.
        Color[] seriesColors = preview.StyleSetHost().qcd().akiv(preview.ActivePage(), seriesList.ExtentLength);
        // This call and the next use the same key, so both colors come from one lookup; darkColor
        // is only used on page 33.
        Color accentColor = preview.StyleSetHost().qcd().akix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        Color darkColor = preview.StyleSetHost().qcd().akix(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));

        for (int seriesPosition = 0; seriesPosition < seriesCount; seriesPosition++)
        {
            ChartSeries2 series = seriesList.SegmentAt(seriesPosition);
            int seriesIndex = series.SeriesIndex();
            // The result of this call is discarded; the same method is read again when
            // variesByPoint is computed.
            series.NextToken();
            Color baseColor = seriesColors[seriesIndex];
            Color markerColor = seriesColors[seriesIndex];
            Color lineColor = markerColor;
            // The error-bar fill always takes the series base color, whatever branch follows.
            series.ErrorBars().SetSolidColor(baseColor);

            if (series.IsPrefixOperator())
            {
                series.MarkerFormat().SetColor(markerColor);
                // The bands are checked in ascending order, so each page matches only its first
                // band. For example, page 20 fails the check for 8 or less and gets 5. Pages above
                // 48 leave the marker value unset.
                if (preview.ActivePage() <= 8)
                {
                    WriteNumberCell(series.MarkerFormat(), 3);
                }
                else if (preview.ActivePage() <= 24)
                {
                    WriteNumberCell(series.MarkerFormat(), 5);
                }
                else if (preview.ActivePage() <= 32)
                {
                    WriteNumberCell(series.MarkerFormat(), 7);
                }
                else if (preview.ActivePage() <= 48)
                {
                    WriteNumberCell(series.MarkerFormat(), 5);
                }
            }
            else
            {
                // Only pages 9 to 16, 33, 34 and 35 to 40 set a marker color here. Pages 1 to 8,
                // 17 to 32 and 41 upward leave the marker unchanged.
                if (preview.ActivePage() >= 9 && preview.ActivePage() <= 16)
                {
                    // Color.FromArgb(255, c) keeps the RGB channels of c and forces full opacity.
                    // The same wrapping is used on every color set on this path.
                    series.MarkerFormat().SetColor(Color.FromArgb(255, BalanceColorChannels(accentColor)));
                    WriteNumberCell(series.MarkerFormat(), 1);
                }
                else if (preview.ActivePage() == 33)
                {
                    Color shaded = preview.StyleSetHost().qcd().akiv(darkColor, 0.925);
                    shaded = Color.FromArgb(255, shaded);
                    series.MarkerFormat().SetColor(shaded);
                    WriteNumberCell(series.MarkerFormat(), 1);
                }
                else if (preview.ActivePage() == 34)
                {
                    Color tinted = preview.StyleSetHost().qcd().akiw(markerColor, 0.5);
                    tinted = Color.FromArgb(255, tinted);
                    series.MarkerFormat().SetColor(tinted);
                    WriteNumberCell(series.MarkerFormat(), 1);
                }

                if (preview.ActivePage() >= 35 && preview.ActivePage() <= 40)
                {
                    // Pages 35 to 40 map to steps 1 to 6. For example, page 37 gives step 3, and
                    // the number 3 is appended to the lookup key before the color is resolved.
                    int step = preview.ActivePage() - 34;
                    Color stepColor = preview.StyleSetHost().qcd().akix(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), step));
                    stepColor = preview.StyleSetHost().qcd().akiw(stepColor, 0.5);
                    stepColor = Color.FromArgb(255, stepColor);
                    series.MarkerFormat().SetColor(stepColor);
                    WriteNumberCell(series.MarkerFormat(), 1);
                }
            }

            if (series.IsPrefixOperator())
            {
                series.ShapeProperties().GetCanvas().SetSolidColor(lineColor);
                // These size bands match the marker bands above, but with larger values: 7, 9, 13
                // and 9 instead of 3, 5, 7 and 5.
                if (preview.ActivePage() <= 8)
                {
                    series.ShapeProperties().SetSize(7);
                }
                else if (preview.ActivePage() <= 24)
                {
                    series.ShapeProperties().SetSize(9);
                }
                else if (preview.ActivePage() <= 32)
                {
                    series.ShapeProperties().SetSize(13);
                }
                else if (preview.ActivePage() <= 48)
                {
                    series.ShapeProperties().SetSize(9);
                }

                // The shape is resolved from the series and its index. When the resolved value is
                // 5, 6 or 8, the stroke is set to Color.Empty; any other value gets the line
                // color.
                series.ShapeProperties().SetShape(SheetLayout.ResolveKind(series, seriesIndex));
                int lineKind = (int)series.ShapeProperties().GetShape();
                if (lineKind == 5 || lineKind == 6 || lineKind == 8)
                {
                    series.ShapeProperties().GetStroke().SetColor(Color.Empty);
                }
                else
                {
                    series.ShapeProperties().GetStroke().SetColor(lineColor);
                }
            }

            SampleCollection2 points = series.Points();
            int pointTotal = points.Count;
            // A second palette, sized by the point count, supplies one color per point position.
            // It is used only when the point branch below chooses per-point colors.
            Color[] pointColors = preview.StyleSetHost().qcd().akiv(preview.ActivePage(), pointTotal);
            // NextToken is evaluated once for each comparison until one matches. The flag is true
            // when that value is one of the eight listed pattern kinds.
            bool variesByPoint = series.NextToken() == (PatternKind2)44
                || series.NextToken() == (PatternKind2)45
                || series.NextToken() == (PatternKind2)48
                || series.NextToken() == (PatternKind2)49
                || series.NextToken() == (PatternKind2)47
                || series.NextToken() == (PatternKind2)46
                || series.NextToken() == (PatternKind2)35
                || series.NextToken() == (PatternKind2)36;

            int pointCount = points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                LayoutNode point = points.GetSample(pointIndex);
                // A null sample is skipped entirely, so it receives no fill, marker or shape
                // settings.
                if (point == null)
                {
                    continue;
                }

                Color fillColor;
                Color edgeColor;
                int styleIndex;
                // Per-point colors are used only when the series is inverted and either varies by
                // point or is the only series. For example, a lone inverted series of 4 points
                // takes pointColors[0] to pointColors[3]. Then styleIndex follows the point, so
                // each point can resolve a different shape.
                if (series.IsInvertedFlag() && (variesByPoint || seriesCount == 1))
                {
                    Color pointBaseColor = pointColors[pointIndex];
                    fillColor = pointColors[pointIndex];
                    edgeColor = fillColor;
                    styleIndex = pointIndex;
                    point.GetChildLayoutField().SetSolidColor(pointBaseColor);
                }
                else
                {
                    // Otherwise every point repeats the series colors, and its shape is resolved
                    // from the series index.
                    fillColor = markerColor;
                    edgeColor = lineColor;
                    styleIndex = seriesIndex;
                    point.GetChildLayoutField().SetSolidColor(baseColor);
                }

                // This repeats the series-level marker rules on the point's own controller, using
                // the fill color chosen above instead of the series marker color.
                if (series.IsPrefixOperator())
                {
                    point.GetMainController().SetColor(fillColor);
                    if (preview.ActivePage() <= 8)
                    {
                        WriteNumberCell(point.GetMainController(), 3);
                    }
                    else if (preview.ActivePage() <= 24)
                    {
                        WriteNumberCell(point.GetMainController(), 5);
                    }
                    else if (preview.ActivePage() <= 32)
                    {
                        WriteNumberCell(point.GetMainController(), 7);
                    }
                    else if (preview.ActivePage() <= 48)
                    {
                        WriteNumberCell(point.GetMainController(), 5);
                    }
                }
                else
                {
                    if (preview.ActivePage() >= 9 && preview.ActivePage() <= 16)
                    {
                        point.GetMainController().SetColor(Color.FromArgb(255, BalanceColorChannels(accentColor)));
                        WriteNumberCell(point.GetMainController(), 1);
                    }
                    else if (preview.ActivePage() == 33)
                    {
                        Color shaded = preview.StyleSetHost().qcd().akiv(darkColor, 0.925);
                        shaded = Color.FromArgb(255, shaded);
                        point.GetMainController().SetColor(shaded);
                        WriteNumberCell(point.GetMainController(), 1);
                    }
                    else if (preview.ActivePage() == 34)
                    {
                        // The tint starts from markerColor, which is always the series palette
                        // entry, not the per-point fill color.
                        Color tinted = preview.StyleSetHost().qcd().akiw(markerColor, 0.5);
                        tinted = Color.FromArgb(255, tinted);
                        point.GetMainController().SetColor(tinted);
                        WriteNumberCell(point.GetMainController(), 1);
                    }

                    if (preview.ActivePage() >= 35 && preview.ActivePage() <= 40)
                    {
                        int step = preview.ActivePage() - 34;
                        // As at series level, step runs from 1 to 6 and is appended to the same
                        // lookup key.
                        Color stepColor = preview.StyleSetHost().qcd().akix(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), step));
                        stepColor = preview.StyleSetHost().qcd().akiw(stepColor, 0.5);
                        stepColor = Color.FromArgb(255, stepColor);
                        point.GetMainController().SetColor(stepColor);
                        WriteNumberCell(point.GetMainController(), 1);
                    }
                }

                // Points of series for which IsPrefixOperator is false stop here, so they get no
                // size, shape or stroke settings.
                if (!series.IsPrefixOperator())
                {
                    continue;
                }

                // The edge color is either the point's palette entry or the series line color, as
                // chosen by the branch above.
                point.GetSecondaryHandler().GetCanvas().SetSolidColor(edgeColor);
                if (preview.ActivePage() <= 8)
                {
                    point.GetSecondaryHandler().SetSize(7);
                }
                else if (preview.ActivePage() <= 24)
                {
                    point.GetSecondaryHandler().SetSize(9);
                }
                else if (preview.ActivePage() <= 32)
                {
                    point.GetSecondaryHandler().SetSize(13);
                }
                else if (preview.ActivePage() <= 48)
                {
                    point.GetSecondaryHandler().SetSize(9);
                }

                // styleIndex is the point index for per-point coloring and the series index
                // otherwise. That decides whether points in one series can differ in shape.
                point.GetSecondaryHandler().SetShape(SheetLayout.ResolveKind(series, styleIndex));
                int pointLineKind = (int)point.GetSecondaryHandler().GetShape();
                // This is the same rule as at series level: shape values 5, 6 and 8 get an empty
                // stroke color, and every other value gets the edge color.
                if (pointLineKind == 5 || pointLineKind == 6 || pointLineKind == 8)
                {
                    point.GetSecondaryHandler().GetStroke().SetColor(Color.Empty);
                }
                else
                {
                    point.GetSecondaryHandler().GetStroke().SetColor(edgeColor);
                }
            }
        }
    }
}
