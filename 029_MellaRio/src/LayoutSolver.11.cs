/*
 * Computes value ranges for series lists and picks which of a renderer's two axis scales to use.
 * TryGetRange scans one list's visible numeric points, widens them by error-bar amounts, then lets
 * the scale's fixed limits override. TryMergeRanges joins the extents of two lists via GetExtent,
 * which takes the union of connected groups. PairsMatch tells whether two lists' leading series
 * can share a plot. The rest copy or save scale settings and check every series in a list.
 */
using System.Collections;

internal partial struct LayoutSolver {
    private static bool TryGetRange(IList seriesList, out double min, out double max, AxisScale3 scale) {
        // Min starts high and max starts low so the first used series replaces both; if no series
        // is used, these starting values remain unless the scale fixes them.
        min = 2.147483647e+09;
        max = -2.147483648e+09;
        bool allValid = AllItemsValid(seriesList);
        for (int index = 0; index < seriesList.Count; index++) {
            DataSeries2 series = (DataSeries2)seriesList[index];
            PointCollection points = series.Points();
            // When every item passes AllItemsValid, each series is used; otherwise a series is
            // skipped only if its own entry flags fail.
            if (!CheckEntryFlags(series) && !allValid) {
                continue;
            }
            double low = 2.147483647e+09;
            double high = -2.147483648e+09;
            bool first = true;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
                // Null, hidden, blank, error and text points carry no number to measure, so they
                // are passed over.
                if (points[pointIndex] == null || points[pointIndex].IsHidden()) {
                    continue;
                }
                if (points[pointIndex].Kind() == ElementKind.Blank
                    || points[pointIndex].Kind() == ElementKind.Error
                    || points[pointIndex].Kind() == ElementKind.Text) {
                    continue;
                }
                double value = points[pointIndex].Value();
                if (first) {
                    low = value;
                    high = value;
                    first = false;
                }
                if (value < low) {
                    low = value;
                }
                if (value > high) {
                    high = value;
                }
            }
            // A series with no usable points counts as the range 0 to 0, which pulls the overall
            // range to include zero.
            if (first) {
                low = 0d;
                high = 0d;
            }
            // Only the largest plus and minus amounts among visible error bars count. For example,
            // points 2 to 10 with bars of plus 3 and minus 1 give a range of 1 to 13.
            double plus = 0d;
            double minus = 0d;
            for (int barIndex = 0; barIndex < series.ErrorBars().Count; barIndex++) {
                ItemFrame errorBar = series.ErrorBars().ItemAt(barIndex);
                if (!errorBar.Format().IsVisible()) {
                    continue;
                }
                if (errorBar.PlusValue() > plus) {
                    plus = errorBar.PlusValue();
                }
                if (errorBar.MinusValue() > minus) {
                    minus = errorBar.MinusValue();
                }
            }
            low -= minus;
            high += plus;
            if (low < min) {
                min = low;
            }
            if (high > max) {
                max = high;
            }
        }
        // A fixed limit on the scale replaces the computed one; on a logarithmic scale it is first
        // converted with ToLogValue.
        if (!scale.IsMinAuto()) {
            min = scale.IsLogarithmic() ? scale.ToLogValue(scale.MinValue()) : scale.MinValue();
        }
        if (!scale.IsMaxAuto()) {
            max = scale.IsLogarithmic() ? scale.ToLogValue(scale.MaxValue()) : scale.MaxValue();
        }
        // The result reports whether every series is acceptable and does not depend on the range
        // found.
        return AllElementsAcceptable(seriesList);
    }

    /// <summary>
    /// Both lists need at least one series. Only the first series of each is compared, and both
    /// must be in the same family: line kinds, area kinds, or radar. Any other primary kind fails.
    /// </summary>
    private static bool PairsMatch(PageRenderer2 renderer, IList primarySeries, IList secondarySeries) {
        if (secondarySeries.Count <= 0) {
            return false;
        }
        if (primarySeries.Count <= 0) {
            return false;
        }
        AxisScale3 primaryScale = renderer.TopMargin();
        AxisScale3 secondaryScale = renderer.BottomMargin();
        DataSeries2 primary = (DataSeries2)primarySeries[0];
        DataSeries2 secondary = (DataSeries2)secondarySeries[0];
        TokenKind5 primaryKind = primary.ChartKind();
        if (primaryKind == TokenKind5.Line || primaryKind == TokenKind5.LineStacked
            || primaryKind == TokenKind5.LinePercentStacked || primaryKind == TokenKind5.LineMarkers) {
            TokenKind5 secondaryKind = secondary.ChartKind();
            if (secondaryKind != TokenKind5.Line && secondaryKind != TokenKind5.LineStacked
                && secondaryKind != TokenKind5.LinePercentStacked && secondaryKind != TokenKind5.LineMarkers) {
                return false;
            }
        }
        else if (primaryKind == TokenKind5.Area || primaryKind == TokenKind5.AreaStacked
            || primaryKind == TokenKind5.AreaPercentStacked) {
            TokenKind5 secondaryKind = secondary.ChartKind();
            if (secondaryKind != TokenKind5.Area && secondaryKind != TokenKind5.AreaStacked
                && secondaryKind != TokenKind5.AreaPercentStacked) {
                return false;
            }
        }
        else if (primaryKind == TokenKind5.Radar) {
            if (secondary.ChartKind() != TokenKind5.Radar) {
                return false;
            }
        }
        else {
            return false;
        }
        // Even matching kinds fail when both scales are active at once.
        if (primaryScale.IsActive() && secondaryScale.IsActive()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the bottom scale only when the top one is inactive and the bottom one is active; in
    /// every other case the top scale.
    /// </summary>
    private static AxisScale3 SelectPrimary(PageRenderer2 renderer) {
        AxisScale3 primary = renderer.TopMargin();
        AxisScale3 secondary = renderer.BottomMargin();
        if (primary.IsActive()) {
            return primary;
        }
        if (!secondary.IsActive()) {
            return primary;
        }
        return secondary;
    }

    /// <summary>
    /// Always returns the scale that SelectPrimary does not.
    /// </summary>
    private static AxisScale3 SelectAlternate(PageRenderer2 renderer) {
        AxisScale3 primary = renderer.TopMargin();
        AxisScale3 secondary = renderer.BottomMargin();
        if (primary.IsActive()) {
            return secondary;
        }
        if (!secondary.IsActive()) {
            return secondary;
        }
        return primary;
    }

    internal static bool TryMergeRanges(IList firstList, IList secondList, out double min, out double max, AxisScale3 scale) {
        double firstMin, firstMax, secondMin, secondMax;
        GetExtent(firstList, out firstMin, out firstMax);
        GetExtent(secondList, out secondMin, out secondMax);
        // The out values are always the union of both extents, even when the method then returns
        // false.
        if (firstMin < secondMin) {
            min = firstMin;
        }
        else {
            min = secondMin;
        }
        if (firstMax < secondMax) {
            max = secondMax;
        }
        else {
            max = firstMax;
        }
        if (!scale.IsMinAuto()) {
            min = scale.IsLogarithmic() ? scale.ToLogValue(scale.MinValue()) : scale.MinValue();
        }
        if (!scale.IsMaxAuto()) {
            max = scale.IsLogarithmic() ? scale.ToLogValue(scale.MaxValue()) : scale.MaxValue();
        }
        // Both lists are checked; the first failing list ends the check early.
        if (!AllChildrenValid(firstList)) {
            return false;
        }
        return AllChildrenValid(secondList);
    }

    /// <summary>
    /// Each connected group from GroupConnected is bounded separately and the union is taken. The
    /// first group seeds min and max, so no groups leaves both at 0.
    /// </summary>
    internal static void GetExtent(IList seriesList, out double min, out double max) {
        IList groups = GroupConnected(seriesList);
        min = 0d;
        max = 0d;
        for (int index = 0; index < groups.Count; index++) {
            double groupMin, groupMax;
            // Each group must be an ArrayList, or this cast throws.
            ComputeBounds((ArrayList)groups[index], out groupMin, out groupMax);
            if (index == 0) {
                min = groupMin;
                max = groupMax;
                continue;
            }
            if (groupMin < min) {
                min = groupMin;
            }
            if (groupMax > max) {
                max = groupMax;
            }
        }
    }

    private static void CopyState(AxisScale3 target, AxisScale3 source) {
        // Copies mode, limits, both units, cross value and log base from source to target.
        target.Mode = source.Mode;
        target.SetMaxValue(source.MaxValue());
        target.SetMinValue(source.MinValue());
        target.SetMajorUnit(source.MajorUnit());
        target.SetMinorUnit(source.MinorUnit());
        target.SetCrossValue(source.CrossValue());
        target.SetLogBase(source.LogBase());
    }

    /// <summary>
    /// Saves mode, limits, minor unit and log base; major unit and cross value are not saved.
    /// </summary>
    private static void SnapshotState(AxisScale3 scale) {
        scale.SavedMode = scale.Mode;
        scale.SavedMaxValue = scale.MaxValue();
        scale.SavedMinValue = scale.MinValue();
        scale.SavedMinorUnit = scale.MinorUnit();
        scale.SavedLogBase = scale.LogBase();
    }

    private static bool AllChildrenValid(IList seriesList) {
        bool result = true;
        // Every series is checked with no early exit; an element that is not a DataSeries2 makes
        // the foreach cast throw.
        foreach (DataSeries2 series in seriesList) {
            if (!series.IsValid()) {
                result = false;
            }
        }
        return result;
    }

    private static bool AllElementsAcceptable(IList seriesList) {
        bool result = true;
        foreach (DataSeries2 series in seriesList) {
            if (!series.IsAcceptable()) {
                result = false;
            }
        }
        return result;
    }
}
