/*
 * Grows an axis's stop list so plus and minus bars fit inside it, sets each margin axis's anchor
 * from how its crossing axis is placed, and adds one column entry per series to a scroller's
 * slots. BuildSchedule works through every series and point. For each, it works out how far the
 * bars reach above and below the plotted value, then adds stops past the axis maximum or minimum
 * where the reach goes beyond them. ProcessTree hands each margin axis to SetNodeState together
 * with the near or far flag. The parts share no state beyond the objects passed in.
 */
using System;
using System.Collections;

internal partial struct LayoutSolver {
    private static void BuildSchedule(AxisScale3 axis, SegmentCollection segments) {
        // stops is the axis's own list, not a copy, since ArrayList is a reference type, so every
        // Insert and Add below changes the axis directly.
        ArrayList stops = axis.aowv;
        // In the two value modes the bars and point values come from the value side and stacking
        // is applied; in any other mode the stacking step is skipped.
        bool useValues = axis.aoxr() == ScaleMode.Value || axis.aoxr() == ScaleMode.SecondaryValue;
        IList seriesList = segments.mzt();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
            DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
            TokenKind5 kind = series.aeht();
            DrawingSurface bars = useValues ? series.aehb() : series.aehc();
            // A series with no bars, or whose bar direction is None, cannot widen the axis.
            if (bars == null || bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.None) {
                continue;
            }
            for (int pointIndex = 0; pointIndex < series.aehh().Count; pointIndex++) {
                DataPoint point = series.aehh().fxb(pointIndex);
                double value = useValues ? point.__n8527a891e224136950ff32ca() : point.__n19581e27de7ced00ff1ce50b();
                double minus = 0d;
                double plus = 0d;
                switch (bars.Tool()) {
                    case LabelPosition.Custom:
                        // Custom amounts are read per point from two lists; a list shorter than
                        // the point index gives 0, so that side then never extends the axis.
                        minus = bars.Items().Count > pointIndex ? bars.ConvertToDouble(bars.Items()[pointIndex]) : 0d;
                        plus = bars.__nef2d127de37b942baad06145().Count > pointIndex ? bars.ConvertToDouble(bars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        minus = bars.Scale();
                        plus = minus;
                        break;
                    case LabelPosition.Percentage:
                        // Percentage amounts scale with the value's size, so a Scale of 10 at
                        // value -50 gives 5 on each side.
                        minus = bars.Scale() * Math.Abs(value) / 100d;
                        plus = bars.Scale() * Math.Abs(value) / 100d;
                        break;
                }

                if (useValues) {
                    // For stacked kinds the bar sits on top of the stack. Earlier series add in
                    // only when their sign matches, so 30 and -10 below a value of 20 give 50. A
                    // value of zero counts on the negative side.
                    if (kind == TokenKind5.StackedColumn || kind == TokenKind5.StackedBar) {
                        double total = value;
                        for (int other = 0; other < seriesIndex; other++) {
                            DataPoint below = ((DataSeries2)seriesList[other]).aehh().fxb(pointIndex);
                            if (below == null) {
                                continue;
                            }
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d && value > 0d) {
                                total += belowValue;
                            }
                            if (belowValue <= 0d && value <= 0d) {
                                total += belowValue;
                            }
                        }
                        value = total;
                    } else if (kind == TokenKind5.PercentStackedColumn || kind == TokenKind5.PercentStackedBar) {
                        double total = value;
                        double sum = 0d;
                        for (int other = 0; other < seriesIndex; other++) {
                            DataPoint below = ((DataSeries2)seriesList[other]).aehh().fxb(pointIndex);
                            if (below == null) {
                                continue;
                            }
                            double belowValue = below.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d && value > 0d) {
                                total += belowValue;
                            }
                            if (belowValue <= 0d && value <= 0d) {
                                total += belowValue;
                            }
                        }
                        // The divisor is the sum of the absolute values of every series at this
                        // point, so values 30, 20 and 50 give the third series a total of 100 over
                        // a sum of 100, which is 100 percent. Plus and minus are rescaled by the
                        // same sum.
                        for (int other = 0; other < seriesList.Count; other++) {
                            DataPoint entry = ((DataSeries2)seriesList[other]).aehh().fxb(pointIndex);
                            if (entry == null) {
                                continue;
                            }
                            double entryValue = entry.__n8527a891e224136950ff32ca();
                            sum += Math.Abs(entryValue);
                        }
                        value = total * 100d / sum;
                        plus = plus * 100d / sum;
                        minus = minus * 100d / sum;
                    }
                }

                // Example: Maximum 100, MajorUnit 20, value 90, plus 25 reach 115. The first stop
                // is 120, which is at most 135, so it is inserted; 140 is not. New stops go to the
                // front, so stops[0] holds the largest one added.
                if (plus > 0d && plus + value >= axis.Maximum()
                    && (bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Plus)) {
                    double stop = axis.Maximum() + axis.MajorUnit();
                    while (stop <= plus + value + axis.MajorUnit()) {
                        stops.Insert(0, (object)stop);
                        stop += axis.MajorUnit();
                    }
                    axis.__n6b86b273ff34fce19d6b804e((double)stops[0]);
                }

                // A negative minus amount points upward, so its reach above the value is -minus +
                // value, and it is checked against the maximum.
                if (minus < 0d && -minus + value >= axis.Maximum()
                    && (bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Minus)) {
                    double stop = axis.Maximum() + axis.MajorUnit();
                    while (stop <= -minus + value + axis.MajorUnit()) {
                        stops.Insert(0, (object)stop);
                        stop += axis.MajorUnit();
                    }
                    axis.__n6b86b273ff34fce19d6b804e((double)stops[0]);
                }

                // Mirror of the maximum case. With Minimum 0, MajorUnit 20, value 10 and minus 25
                // the reach is -15. Stop -20 is at least -35, so it is appended; -40 is not.
                // Appending keeps the smallest new stop last.
                if (minus > 0d && value - minus <= axis.Minimum()
                    && (bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Minus)) {
                    double stop = axis.Minimum() - axis.MajorUnit();
                    while (stop >= value - minus - axis.MajorUnit()) {
                        stops.Add((object)stop);
                        stop -= axis.MajorUnit();
                    }
                    axis.__nef2d127de37b942baad06145((double)stops[stops.Count - 1]);
                }

                // A negative plus amount points downward and is checked against the minimum in the
                // same way.
                if (plus < 0d && value + plus <= axis.Minimum()
                    && (bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || bars.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Plus)) {
                    double stop = axis.Minimum() - axis.MajorUnit();
                    while (stop >= value + plus - axis.MajorUnit()) {
                        stops.Add((object)stop);
                        stop -= axis.MajorUnit();
                    }
                    axis.__nef2d127de37b942baad06145((double)stops[stops.Count - 1]);
                }
            }
        }
    }

    private static void ProcessTree(PageRenderer2 page, bool nearSide, bool farSide) {
        // Left and top axes take the near flag; right and bottom take the far flag.
        SetNodeState(page.LeftMargin(), nearSide);
        SetNodeState(page.RightMargin(), farSide);
        SetNodeState(page.TopMargin(), nearSide);
        SetNodeState(page.BottomMargin(), farSide);
    }

    private static void SetNodeState(AxisScale3 axis, bool mirrored) {
        // Without a crossing axis the current anchor is left unchanged.
        AxisScale3 crossAxis = AxisGridPainter.ResolveCellStyle(axis);
        if (crossAxis == null) {
            return;
        }
        bool atMaximum = crossAxis.__nef2d127de37b942baad06145() == EdgeKind.Maximum;
        // The crossing edge and reversal cancel each other. Crossing at Maximum on a reversed axis
        // is not flipped; crossing at Maximum on a normal axis is flipped.
        bool flipped = atMaximum != crossAxis.IsReversed();
        if (flipped) {
            // When the mirrored flag matches the axis's own flag the anchor is Outside or Inside;
            // otherwise it is End or Start.
            axis.aoxk(mirrored == axis.aoxm() ? AnchorMode.Outside : AnchorMode.End);
        } else {
            axis.aoxk(mirrored == axis.aoxm() ? AnchorMode.Inside : AnchorMode.Start);
        }

        // Any non-zero value for this setting keeps the placement computed above; zero inverts it
        // once more by swapping Start with End and Inside with Outside.
        if ((int)axis.__n6f4b6612125fb3a0daecd279() != 0) {
            return;
        }
        switch (axis.aoxj()) {
            case AnchorMode.Start:
                axis.aoxk(AnchorMode.End);
                break;
            case AnchorMode.Inside:
                axis.aoxk(AnchorMode.Outside);
                break;
            case AnchorMode.Outside:
                axis.aoxk(AnchorMode.Inside);
                break;
            case AnchorMode.End:
                axis.aoxk(AnchorMode.Start);
                break;
        }
    }

    internal static void AddRecords(PageRenderer2 page) {
        System.Collections.ArrayList sheets = page.Sheets().mzt();
        SlotCollection slots = page.Scroller().avjv();
        for (int index = 0; index < sheets.Count; index++) {
            DataSeries2 series = (DataSeries2)sheets[index];
            // The loop index goes to the entry, so entry n pairs with series n; entries are added
            // to the slots in series order.
            ColumnEntry entry = new ColumnEntry(page, page.ScrollerView(), index);
            entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
            // The overloaded setter is called three times: once with a value from the series, once
            // with a solid border and once with the series itself.
            entry.__n5feceb66ffc86f38d952786c(BorderKind.Solid);
            entry.__n5feceb66ffc86f38d952786c(series);
            slots.Add(entry);
        }
    }
}
