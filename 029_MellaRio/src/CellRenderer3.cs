/*
 * Draws the major and minor gridlines of a chart axis onto a canvas, within the given plot
 * rectangle. It first works out how many pixels one axis unit spans, along the rectangle's width
 * or height. There are three ways to do this: by whole categories, by calendar units on a date
 * axis, or by a continuous value range that is log10-converted when `IsUpdating` holds. Major
 * lines use the `SecondaryAxis` style and step by `TopMargin`. Minor lines use the `TertiaryAxis`
 * style and step by `RightMargin`, and on a log scale they are placed at k·10^decade.
 */
using System;

internal partial struct CellRenderer3 {
    internal static void DrawGridLines(Canvas canvas, ChartLayout layout, System.Drawing.Rectangle bounds, bool rotated, ChartSeriesGroup group) {
        if (DrawingUtils.IsDegenerate(bounds)) {
            return;
        }
        // Nothing is drawn unless at least one of the major or minor line styles is active.
        if (!layout.SecondaryAxis().HasMode() && !layout.TertiaryAxis().HasMode()) {
            return;
        }

        // Category-like axes run along the rectangle's width, and `rotated` swaps this. For
        // example, a rotated category axis measures its span on Height and gets horizontal
        // gridlines; horizontal lines occur exactly when the span is the height.
        ElementKind kind = layout.Connection();
        bool category = kind == ElementKind.Category || kind == ElementKind.Series;
        int span;
        if (rotated) {
            span = category ? bounds.Height : bounds.Width;
        } else {
            span = category ? bounds.Width : bounds.Height;
        }
        bool horizontal = rotated == category;

        double scale;
        bool isDateAxis = layout.PrimaryScale() == Orientation2.Date && category;
        // On a log scale the range end and the major step are both moved into log10 space, so the
        // stepping below works in exponents.
        double maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
        double majorUnit = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.TopMargin()) : layout.TopMargin();
        bool stepByCategory = !group.IsPercentType() && category;
        double upper, minimum;

        if (stepByCategory) {
            // Category bounds are truncated to whole category indices.
            upper = (int)layout.LeftMargin();
            minimum = (int)layout.BottomMargin();
            bool between = layout.Model().GetXAxis().IsBetweenCategories() || layout.Model().IsPrinting();
            int count;
            if (isDateAxis) {
                // Between-categories placement (or printing) adds one extra slot and pushes
                // `maximum` out by one unit. For example, categories 1..5 give a count of 5 and a
                // maximum of 6, against a count of 4 when lines sit on the categories.
                if (between) {
                    count = GetUnitDifference(layout.PrimaryUnit(), (int)upper, (int)minimum, layout.Model().IsDirty()) + 1;
                    maximum = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), 1, (int)maximum, layout.Model().IsDirty());
                } else {
                    count = GetUnitDifference(layout.PrimaryUnit(), (int)upper, (int)minimum, layout.Model().IsDirty());
                    if (count == 0) {
                        count = 1;
                    }
                }
            } else {
                if (between) {
                    count = (int)upper - (int)minimum + 1;
                    maximum++;
                } else {
                    count = (int)upper - (int)minimum;
                    // A single category would give a count of zero, so it is raised to 1 to keep
                    // the scale division finite.
                    if (count == 0) {
                        count = 1;
                    }
                }
            }
            scale = (double)span / (double)count;
        } else {
            upper = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
            minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.BottomMargin()) : layout.BottomMargin();
            // For value axes, scale is pixels per axis unit over the possibly log-converted range.
            scale = span / (upper - minimum);
        }

        if (layout.SecondaryAxis().HasMode() && majorUnit > 0d) {
            double value = minimum;
            // The range is inclusive of `maximum`, so a line can fall exactly on the upper edge.
            while (value <= maximum) {
                double offset;
                if (isDateAxis) {
                    int units = GetUnitDifference(layout.PrimaryUnit(), (int)value, (int)minimum, layout.Model().IsDirty());
                    offset = scale * units;
                } else {
                    offset = scale * (value - minimum);
                }
                // When the plot area's format is active, lines on the first and last value are
                // skipped.
                bool atEdge = layout.Model().GetPlotArea().GetFormatSettings().HasMode() && (value == minimum || value == maximum);
                if (!atEdge) {
                    if (horizontal) {
                        // `FitToPage` flips the direction: offsets are measured from the top
                        // instead of the bottom, or from the right instead of the left.
                        float lineY = (float)(layout.FitToPage() ? bounds.Y + offset : bounds.Bottom - offset);
                        LineStyleRenderer.DrawLineCoords(canvas, bounds.X, lineY, bounds.Right, lineY, layout.SecondaryAxis());
                    } else {
                        float lineX = (float)(layout.FitToPage() ? bounds.Right - offset : bounds.X + offset);
                        LineStyleRenderer.DrawLineCoords(canvas, lineX, bounds.Y, lineX, bounds.Bottom, layout.SecondaryAxis());
                    }
                }
                if (isDateAxis) {
                    value = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)majorUnit, (int)value, layout.Model().IsDirty());
                } else if (stepByCategory) {
                    // Category steps are scaled by `FirstPageNumber`.
                    value += majorUnit * layout.FirstPageNumber();
                } else {
                    value = DrawingUtils.AddWithPrecision(value, majorUnit);
                }
            }
        }

        // Log-scale minor lines. `IsUpdating` is already true here, so `logStep` is always the
        // log10 of the minor unit.
        if (layout.IsUpdating()) {
            double minorBase = layout.RightMargin();
            int exponent = DrawingUtils.GetMagnitude(minorBase);
            double logStep = layout.IsUpdating() ? DrawingUtils.Log10Value(minorBase) : minorBase;
            if (!layout.TertiaryAxis().HasMode() || !(minorBase > 0d) || !(logStep > 0d)) {
                return;
            }
            // The bound runs one step past `maximum` so the last partial decade still gets its
            // sub-lines; values beyond `maximum` are filtered out inside.
            for (double decade = minimum; decade <= maximum + logStep; decade = DrawingUtils.AddWithPrecision(decade, logStep)) {
                for (int k = 1; k <= 10; k++) {
                    // With exponent 1 and decade 2, k = 3 gives log10(300) ≈ 2.477.
                    double logValue = System.Math.Pow((double)k, (double)exponent) * System.Math.Pow(10d, decade);
                    logValue = DrawingUtils.Log10Value(logValue);
                    // For k = 1 the value equals the decade itself, so it is drawn only for the
                    // first decade.
                    if (k == 1 && decade != minimum) {
                        continue;
                    }
                    if (!(logValue <= maximum)) {
                        continue;
                    }
                    double logOffset = scale * (logValue - minimum);
                    if (horizontal) {
                        float lineY = (float)(layout.FitToPage() ? bounds.Y + logOffset : bounds.Bottom - logOffset);
                        LineStyleRenderer.DrawLineCoords(canvas, bounds.X, lineY, bounds.Right, lineY, layout.TertiaryAxis());
                    } else {
                        float lineX = (float)(layout.FitToPage() ? bounds.Right - logOffset : bounds.X + logOffset);
                        LineStyleRenderer.DrawLineCoords(canvas, lineX, bounds.Y, lineX, bounds.Bottom, layout.TertiaryAxis());
                    }
                }
            }
            return;
        }

        double minorUnit = layout.RightMargin();
        if (!layout.TertiaryAxis().HasMode() || !(minorUnit > 0d)) {
            return;
        }
        // On a date axis, `step` is how many primary units one major step covers from `minimum`. A
        // minor line whose unit count is a multiple of it coincides with a major line.
        int step = 0;
        if (isDateAxis) {
            int next = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)majorUnit, (int)minimum, layout.Model().IsDirty());
            step = GetUnitDifference(layout.PrimaryUnit(), next, (int)minimum, layout.Model().IsDirty());
        }
        double minorValue = minimum;
        while (minorValue <= maximum) {
            bool onMajorLine = false;
            double minorOffset;
            if (isDateAxis) {
                int units = GetUnitDifference(layout.PrimaryUnit(), (int)minorValue, (int)minimum, layout.Model().IsDirty());
                minorOffset = scale * units;
                if (units % step == 0 && layout.SecondaryAxis().HasMode()) {
                    onMajorLine = true;
                }
            } else {
                minorOffset = scale * (minorValue - minimum);
                // A minor value a whole number of major units from `minimum` sits under a major
                // line, so it is left to the major pass instead of being drawn twice.
                if (DrawingUtils.SubtractWithPrecision(minorValue, minimum) % majorUnit == 0d && layout.SecondaryAxis().HasMode()) {
                    onMajorLine = true;
                }
            }
            bool atEdge = layout.Model().GetPlotArea().GetFormatSettings().HasMode() && (minorValue == minimum || minorValue == maximum);
            if (!atEdge && !onMajorLine) {
                if (horizontal) {
                    float lineY = (float)(layout.FitToPage() ? bounds.Y + minorOffset : bounds.Bottom - minorOffset);
                    LineStyleRenderer.DrawLineCoords(canvas, bounds.X, lineY, bounds.Right, lineY, layout.TertiaryAxis());
                } else {
                    float lineX = (float)(layout.FitToPage() ? bounds.Right - minorOffset : bounds.X + minorOffset);
                    LineStyleRenderer.DrawLineCoords(canvas, lineX, bounds.Y, lineX, bounds.Bottom, layout.TertiaryAxis());
                }
            }
            // The advance mirrors the major loop, but uses the minor unit: calendar units for
            // dates, scaled steps for categories, and otherwise a precision-corrected add.
            if (isDateAxis) {
                minorValue = AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)minorUnit, (int)minorValue, layout.Model().IsDirty());
            } else if (stepByCategory) {
                minorValue += minorUnit * layout.FirstPageNumber();
            } else {
                minorValue = DrawingUtils.AddWithPrecision(minorValue, minorUnit);
            }
        }
    }
}
