internal partial struct ChartLayout3 {
    /// <summary>
    /// Lays out the given series among the stacked-line series on its axis group and returns one
    /// object[4] entry per non-blank point of that series: {series Index(), point index, PointF
    /// location, category axis}. Other stacked series are walked only to find where they sit,
    /// because high-low lines and up/down bars need every series' position at each category.
    /// </summary>
    private static System.Collections.ArrayList LayoutLabels(Canvas context, DataSeries2 series, System.Drawing.Rectangle bounds, float baseline) {
        PageRenderer2 renderer = series.Renderer();
        // These two kinds filter both FindSeries and CountPreceding, so the stacked list and the
        // preceding counts describe the same set of series.
        TokenKind5[] kinds = new TokenKind5[2];
        kinds[0] = TokenKind5.StackedLine;
        kinds[1] = TokenKind5.StackedLineMarkers;
        AxisKind axisKind = series.GetAxisKind();
        SegmentCollection allSeries = renderer.Sheets();
        // Gap width is held as a percentage; 150 becomes 1.5 and later narrows up/down bars to
        // categoryWidth / 2.5.
        float gapRatio = series.GapWidth() / 100f;

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        System.Collections.ArrayList categories;
        // The axis group decides which pair of axes and which category list are used for every
        // position computed below.
        if (axisKind == AxisKind.Primary) {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
            categories = LayoutSolver.CollectNodes(renderer.Sheets().PrimaryCategories(), renderer.IsPrintable());
        } else {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
            categories = LayoutSolver.CollectNodes(renderer.Sheets().SecondaryCategories(), renderer.IsPrintable());
        }

        float zeroY;
        // zeroY is the screen Y of the value 0, placed Maximum/(Maximum-Minimum) of the height
        // from the top, or from the bottom when reversed. For Minimum -20, Maximum 80 and height
        // 200, zero lies 160 pixels below bounds.Y.
        if (valueAxis.IsReversed()) {
            zeroY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        } else {
            zeroY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        bool hasDropLines = series.HasDropLines();
        CanvasSurface dropLines = series.DropLines();
        CanvasSurface highLowLines = series.HighLowLines();
        CellEditor upBars = series.UpBars();
        CellEditor downBars = series.DownBars();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();

        int slotCount;
        // When points sit between categories, one extra slot is added so each point can be centred
        // in its slot (see the half-slot shift below). Otherwise a zero count is raised to 1 so
        // slotWidth never divides by zero.
        if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty()) {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable()) + 1;
        } else {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, renderer.IsPrintable());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float categoryWidth = 0f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        System.Collections.ArrayList pointLists = new System.Collections.ArrayList();
        System.Collections.ArrayList plotted = new System.Collections.ArrayList();
        // The stacking loops below treat the first precedingCount entries of this list as the
        // series stacked beneath the current one, so its order must agree with CountPreceding.
        System.Collections.IList stacked = allSeries.FindSeries(axisKind, kinds);

        for (int seriesIndex = 0; seriesIndex < stacked.Count; seriesIndex++) {
            DataSeries2 current = (DataSeries2)stacked[seriesIndex];
            // Once IsDrawn is set, only the given series is laid out. Otherwise other series are
            // still walked when high-low lines or up/down bars need their positions.
            if (renderer.IsDrawn() && !current.Equals((object)series)) {
                continue;
            }
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals((object)series)) {
                continue;
            }

            int precedingCount = allSeries.CountPreceding(current, axisKind, kinds);
            int currentIndex = current.Index();
            System.Collections.ArrayList points = new System.Collections.ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++) {
                DataPoint point = current.Points().GetPoint(pointIndex);
                // A blank or missing point still adds a null placeholder, so list index keeps
                // matching category index for the per-category pass and for plotted.
                if (point == null || point.IsBlank()) {
                    points.Add((object)null);
                    if (current.Equals((object)series)) {
                        plotted.Add((object)null);
                    }
                    continue;
                }

                // Categories are stored as integer dates. The value is truncated to the base unit,
                // then counted in base units from the axis minimum to give its slot offset.
                int category = int.Parse(categories[pointIndex].ToString());
                category = AxisGridPainter.TruncateDate(baseUnit, category, renderer.IsPrintable());
                int offset = AxisGridPainter.CountMonthsBetween(baseUnit, category, axisMin, renderer.IsPrintable());
                float position = (float)(slotWidth * offset);
                // categoryWidth is the pixel span of one major unit starting at this category.
                // Only the value from the last laid-out point survives to size the up/down bars.
                categoryWidth = (float)(slotWidth * AxisGridPainter.CountMonthsBetween(baseUnit, AxisGridPainter.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitScale(), (int)categoryAxis.MajorUnit(), category, renderer.IsPrintable()), category, renderer.IsPrintable()));
                // Shifting by half a slot centres the point, matching the extra slot added to
                // slotCount.
                if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty()) {
                    position += (float)(slotWidth / 2d);
                }

                float pointX;
                if (categoryAxis.IsReversed()) {
                    pointX = bounds.X + bounds.Width - position;
                } else {
                    pointX = bounds.X + position;
                }

                double value = point.Value();
                // Stacking adds only same-signed values from the series below. With lower values 3
                // and -2, a current 5 gives total 8 and a current -4 gives -6. A zero current
                // value takes the positive branch.
                double total = value;
                if (value >= 0d) {
                    for (int below = 0; below < precedingCount; below++) {
                        DataPoint lower = ((DataSeries2)stacked[below]).Points().GetPoint(pointIndex);
                        if (lower == null) {
                            continue;
                        }
                        double lowerValue = lower.Value();
                        if (lowerValue > 0d) {
                            total += lowerValue;
                        }
                    }
                } else {
                    for (int below = 0; below < precedingCount; below++) {
                        DataPoint lower = ((DataSeries2)stacked[below]).Points().GetPoint(pointIndex);
                        if (lower == null) {
                            continue;
                        }
                        double lowerValue = lower.Value();
                        if (lowerValue <= 0d) {
                            total += lowerValue;
                        }
                    }
                }

                // offsetY is the stacked distance from the zero line in pixels. The sign is
                // dropped here and restored when pointY is chosen.
                float offsetY = (float)System.Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;

                DrawingSurface errorBars = series.ErrorBars();
                // Error bars are built only for the given series and are anchored at its stacked
                // point, not at zero.
                if (errorBars != null && errorBars.Mode() != LabelPosition3.None && current.Equals((object)series)) {
                    System.Drawing.PointF origin = new System.Drawing.PointF(pointX, zeroY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Tool()) {
                    case LabelPosition.Custom:
                        // Custom mode reads per-point plus and minus values, using 0 where a list
                        // is shorter than the point index.
                        plus = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
                        minus = errorBars.MinusItems().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plus = errorBars.Scale();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        // The percentage applies to the point's own value, not the stacked total;
                        // Scale 10 with value -40 gives 4 each way.
                        plus = errorBars.Scale() * System.Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                    }

                    float plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    float minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    // The origin is moved the same way as pointY below, so the bar starts on the
                    // plotted point.
                    if (valueAxis.IsReversed()) {
                        if (value < 0d) {
                            origin.Y -= offsetY;
                        } else {
                            origin.Y += offsetY;
                        }
                    } else {
                        if (value < 0d) {
                            origin.Y += offsetY;
                        } else {
                            origin.Y -= offsetY;
                        }
                    }
                    errorBars.AddShape(origin, plusLength, minusLength);
                }

                float pointY;
                // Screen Y grows downward, so on a normal axis positive values move up from zeroY;
                // a reversed axis flips this.
                if (valueAxis.IsReversed()) {
                    pointY = value < 0d ? zeroY - offsetY : zeroY + offsetY;
                } else {
                    pointY = value < 0d ? zeroY + offsetY : zeroY - offsetY;
                }

                System.Drawing.PointF location = new System.Drawing.PointF(pointX, pointY);
                // The first entry is added directly, and later locations go through InsertPoint
                // together with the axis direction.
                if (points.Count != 0) {
                    InsertPoint(location, points, categoryAxis.IsReversed());
                } else {
                    points.Add((object)location);
                }

                // Only the given series draws drop lines down to baseline, feeds plotted and adds
                // result entries. The other series contribute only their points.
                if (current.Equals((object)series)) {
                    if (hasDropLines) {
                        dropLines.DrawLine(pointX, pointY, pointX, baseline);
                    }
                    plotted.Add((object)location);
                    object[] entry = new object[4];
                    entry[0] = (object)currentIndex;
                    entry[1] = (object)pointIndex;
                    entry[2] = (object)location;
                    entry[3] = categoryAxis;
                    result.Add((object)entry);
                }
            }

            if (current.Equals((object)series)) {
                // Paths are rendered only for the given series, but every walked series keeps its
                // point list for the per-category pass.
                RenderPaths(context, current, points, bounds);
            }
            pointLists.Add((object)points);
        }

        // This pass runs only when IsDrawn is false, the same case in which other series were
        // walked above.
        if (!renderer.IsDrawn()) {
            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                bool hasBottom = false;
                bool hasTop = false;
                float bottomY = 0f;
                float topY = 0f;
                float lineX = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                // For each category, bottomY ends as the largest screen Y and topY as the smallest
                // across all series. firstY comes from the first list and lastY from the last
                // list. lineX is taken from the last non-null point.
                for (int listIndex = 0; listIndex < pointLists.Count; listIndex++) {
                    System.Collections.ArrayList list = (System.Collections.ArrayList)pointLists[listIndex];
                    if (list.Count <= categoryIndex || list[categoryIndex] == null) {
                        continue;
                    }
                    System.Drawing.PointF current = (System.Drawing.PointF)list[categoryIndex];
                    lineX = current.X;

                    if (!hasBottom) {
                        bottomY = current.Y;
                        hasBottom = true;
                    } else if (!hasTop) {
                        // The first two points are ordered so that bottomY holds the lower point
                        // on screen; later points only widen the range.
                        if (bottomY < current.Y) {
                            topY = bottomY;
                            bottomY = current.Y;
                        } else {
                            topY = current.Y;
                        }
                        hasTop = true;
                    } else {
                        if (bottomY < current.Y) {
                            bottomY = current.Y;
                        }
                        if (topY > current.Y) {
                            topY = current.Y;
                        }
                    }

                    if (listIndex == 0) {
                        firstY = current.Y;
                        hasFirst = true;
                    } else if (listIndex == pointLists.Count - 1) {
                        lastY = current.Y;
                        hasLast = true;
                    }
                }

                // A high-low line needs points from at least two series at this category.
                if (series.HasHighLowLines() && hasBottom && hasTop) {
                    highLowLines.DrawLine(lineX, bottomY, lineX, topY);
                }

                if (series.HasUpDownBars() && hasFirst && hasLast) {
                    // For categoryWidth 60 and gap width 150, the bar is 60 / 2.5 = 24 pixels
                    // wide, centred on lineX.
                    int barWidth = (int)(categoryWidth / (1f + gapRatio));
                    System.Drawing.RectangleF bar = default(System.Drawing.RectangleF);
                    // When the first series sits higher on screen than the last (smaller Y), the
                    // bar uses the down-bar style; otherwise it uses the up-bar style. Either way
                    // the bar spans vertically between the two points.
                    if (firstY <= lastY) {
                        bar.Width = (float)barWidth;
                        bar.Height = lastY - firstY;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = firstY;
                        DrawBar(context, downBars, bar);
                    } else {
                        bar.Width = (float)barWidth;
                        bar.Height = firstY - lastY;
                        bar.X = lineX - bar.Width / 2f;
                        bar.Y = lastY;
                        DrawBar(context, upBars, bar);
                    }
                }
            }
            // plotted holds the given series' locations, with nulls for blanks, in category order.
            PlotLayout2.ClipPoints(context, series, (System.Collections.IList)plotted, bounds);
        }
        return result;
    }
}
