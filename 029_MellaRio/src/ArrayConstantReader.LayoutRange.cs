/*
 * Works out an axis's minimum, maximum, major unit and bounds mode from the data's minimum and
 * maximum, returning them through ref parameters; dataMinimum and dataMaximum are also overwritten
 * from axis margins in some cases. When the axis prints gridlines, the major unit comes from the
 * data's own spread and ClipSegment may finish the layout. Otherwise the unit is the axis's
 * TopMargin value. Each path splits the data into all-positive or all-negative cases, plus a
 * mixed-sign case on the gridline path. It lifts the axis off zero only when the values sit at
 * least five spans away from it, then sets boundsMode from the CenterVertically and PrintComments
 * flags, reading or writing BottomMargin, Offset and LeftMargin on the axis.
 */
using System;

internal partial struct ArrayConstantReader {
    /// <summary>
    /// boundsMode is always set to 1, 2 or 3 before returning, on both paths.
    /// </summary>
    private static void LayoutRange(ref double maximum, ref double minimum, ref double dataMinimum, ref double dataMaximum, ref double majorUnit, ref int boundsMode, LogarithmicAxis axis, bool checkKind, double upperLimit, double lowerLimit, bool clipStart, bool clipEnd) {
        // Each data bound is rounded to its own significant-digit count; the sign cases below run
        // only when these rounded values differ, so values that round equal skip straight to the
        // bounds-mode step.
        double roundedMaximum = RenderHelpers.RoundToDigits(dataMaximum, RenderHelpers.CountSignificantDigits(dataMaximum));
        double roundedMinimum = RenderHelpers.RoundToDigits(dataMinimum, RenderHelpers.CountSignificantDigits(dataMinimum));

        if (axis.PrintGridlines()) {
            double minMantissa, minLimit, maxMantissa, maxLimit;
            SplitMantissaAndExponent(dataMinimum, out minMantissa, out minLimit);
            SplitMantissaAndExponent(dataMaximum, out maxMantissa, out maxLimit);
            // Starting bounds take the lesser of dataMinimum and the second
            // SplitMantissaAndExponent output, and the greater on the maximum side; the larger
            // absolute first output becomes the provisional major unit.
            minimum = dataMinimum < minLimit ? dataMinimum : minLimit;
            maximum = dataMaximum > maxLimit ? dataMaximum : maxLimit;
            if (Math.Abs(maxMantissa) > Math.Abs(minMantissa)) {
                majorUnit = Math.Abs(maxMantissa);
            } else {
                majorUnit = Math.Abs(minMantissa);
            }

            if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum > 0d) {
                double span = RenderHelpers.SubtractWithPrecision(dataMaximum, dataMinimum);
                double unit, step;
                SplitMantissaAndExponent(span, out unit, out step);
                // A ratio of at least 5 means the values sit far from zero relative to their
                // spread, so the floor is lifted off zero; for example, 100 to 110 gives 100 / 10
                // = 10. Below 5, minimum falls back to 0.
                if (dataMinimum / span >= 5d) {
                    minimum = RenderHelpers.SubtractWithPrecision(dataMinimum, step / 2d);
                    maximum = dataMinimum + step;
                    majorUnit = Math.Abs(unit);
                    double low = dataMinimum - majorUnit;
                    double high = dataMaximum + majorUnit;
                    // Counts major units across the data widened by one unit on each side; more
                    // than 10 sends the unit through NormalizeMagnitude.
                    int count = (int)(RenderHelpers.SubtractWithPrecision(high, low) / majorUnit);
                    if (count > 10) {
                        NormalizeMagnitude(ref majorUnit);
                    }

                    int digits = RenderHelpers.CountSignificantDigits(majorUnit);
                    double start = 0d;
                    PatternKind2 kind = axis.Owner2().ViewModeValue();
                    if (kind == PatternKind2.Scatter || kind == PatternKind2.Radar || kind == PatternKind2.RadarMarkers
                        || kind == PatternKind2.RadarFilled || kind == PatternKind2.ScatterLines || kind == PatternKind2.Cone) {
                        // For these kinds, start walks up from 0 in majorUnit steps to the first
                        // value at or above a floor 5% of the span below dataMinimum, then steps
                        // back one unit. With data 100 to 110 and unit 2, the limit is 99.5, the
                        // walk stops at 100, and start is 98.
                        double limit = dataMinimum - (dataMaximum - dataMinimum) * 0.05;
                        while (start < limit) {
                            start = RenderHelpers.RoundToDigits(start, digits);
                            start += majorUnit;
                        }
                        start -= majorUnit;
                    } else {
                        // (3·min − max) / 2 equals min − span/2, so start is the largest multiple
                        // of majorUnit at or below that point; data 100 to 110 with unit 2 gives
                        // 95, floored to 47·2 = 94.
                        start = RenderHelpers.RoundToDigits(Math.Floor((3d * dataMinimum - dataMaximum) / (2d * majorUnit)) * majorUnit, digits);
                    }

                    if (axis.PrintComments() && axis.CenterVertically()) {
                        ElementKind mode = axis.Mode2();
                        if (mode == ElementKind.Automatic || mode == ElementKind.Custom) {
                            // For Automatic or Custom mode, start climbs one unit at a time until
                            // it is within one majorUnit of lowerLimit; a start of zero is left as
                            // it is.
                            while (RenderHelpers.SubtractWithPrecision(lowerLimit, start) > majorUnit && start != 0d) {
                                start += majorUnit;
                            }
                        }
                        axis.BottomMargin(start);
                        minimum = start;
                    }
                } else {
                    if (axis.PrintComments() && axis.CenterVertically()) {
                        axis.BottomMargin(0d);
                    }
                    minimum = 0d;
                }
            } else if (roundedMaximum != roundedMinimum && dataMaximum < 0d && dataMinimum < 0d) {
                // span is negative here because dataMinimum is below dataMaximum, so dataMinimum /
                // span is positive; -110 to -100 gives a span of -10 and a ratio of 11.
                double span = dataMinimum - dataMaximum;
                double unit, step;
                SplitMantissaAndExponent(span, out unit, out step);
                if (dataMinimum / span >= 5d) {
                    maximum = dataMaximum - step / 2d;
                    minimum = dataMaximum + step;
                    majorUnit = Math.Abs(unit);
                    if ((dataMaximum - dataMinimum) / majorUnit >= 8d) {
                        NormalizeMagnitude(ref majorUnit);
                    }

                    int digits = RenderHelpers.CountSignificantDigits(majorUnit);
                    double end = 0d;
                    // end walks down from 0 until it is no more than three units above
                    // dataMaximum; with dataMaximum -100 and unit 2 it stops at -94.
                    while (end - 3d * majorUnit > dataMaximum) {
                        end = RenderHelpers.RoundToDigits(end, digits);
                        end -= majorUnit;
                    }

                    if (axis.CenterVertically() && axis.PrintComments()) {
                        ElementKind mode = axis.Mode2();
                        if (mode == ElementKind.Automatic || mode == ElementKind.Custom) {
                            // Mirrors the positive case: for Automatic or Custom mode, end drops
                            // until it lies within one majorUnit of upperLimit, and a zero end is
                            // kept.
                            while (RenderHelpers.SubtractWithPrecision(end, upperLimit) > majorUnit && end != 0d) {
                                end -= majorUnit;
                            }
                        }
                        axis.Offset(end);
                        maximum = end;
                    }
                } else {
                    if (axis.CenterVertically() && axis.PrintComments()) {
                        axis.Offset(0d);
                    }
                    maximum = 0d;
                }
            } else if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum < 0d) {
                // Mixed signs keep the starting bounds and only recompute the major unit from the
                // full span, normalizing it when the span covers more than 8.5 units.
                double span = dataMaximum - dataMinimum;
                double unit, step;
                SplitMantissaAndExponent(span, out unit, out step);
                majorUnit = Math.Abs(unit);
                if ((dataMaximum - dataMinimum) / majorUnit > 8.5) {
                    NormalizeMagnitude(ref majorUnit);
                }
            }

            // With both flags set, boundsMode is 3 unless an end touches zero. A zero minimum or a
            // single positive value pins the bottom to 0 (mode 2), and a zero maximum or a single
            // negative value pins the top to 0 (mode 1), which wins when both apply.
            if (axis.CenterVertically() && axis.PrintComments()) {
                boundsMode = 3;
                if (dataMinimum == 0d || (dataMaximum == dataMinimum && dataMaximum > 0d)) {
                    axis.BottomMargin(0d);
                    boundsMode = 2;
                    minimum = 0d;
                }
                if (dataMaximum == 0d || (dataMaximum == dataMinimum && dataMaximum < 0d)) {
                    axis.Offset(0d);
                    boundsMode = 1;
                    maximum = 0d;
                }
            } else if (!axis.CenterVertically() && axis.PrintComments()) {
                boundsMode = 1;
                maximum = axis.LeftMargin();
                dataMaximum = axis.LeftMargin();
            } else if (axis.CenterVertically() && !axis.PrintComments()) {
                boundsMode = 2;
                minimum = axis.BottomMargin();
                dataMinimum = axis.BottomMargin();
            } else {
                boundsMode = 2;
                minimum = axis.BottomMargin();
                maximum = axis.LeftMargin();
                dataMinimum = axis.BottomMargin();
                dataMaximum = axis.LeftMargin();
                double span = RenderHelpers.SubtractWithPrecision(dataMaximum, dataMinimum);
                double unit, step;
                SplitMantissaAndExponent(span, out unit, out step);
                majorUnit = unit;
            }

            // ClipSegment gets the final bounds unless checkKind is set and IsLineBreak rejects
            // the owner's view mode; the return keeps the non-gridline steps below from running.
            if (!checkKind || IsLineBreak(axis.Owner2().ViewModeValue())) {
                ClipSegment(axis, minimum, maximum, ref majorUnit, boundsMode, upperLimit, lowerLimit, clipStart, clipEnd);
            }
            return;
        }

        // Without gridlines, the bounds start as the data bounds; the steps below place start or
        // end with a separate stepUnit and use majorUnit only to snap the axis margin.
        majorUnit = axis.TopMargin();
        minimum = dataMinimum;
        maximum = dataMaximum;

        if (roundedMaximum != roundedMinimum && dataMaximum > 0d && dataMinimum > 0d) {
            double span = dataMaximum - dataMinimum;
            double unit, step;
            SplitMantissaAndExponent(span, out unit, out step);
            if (dataMinimum / span >= 5d) {
                minimum = dataMinimum - step / 2d;
                maximum = dataMinimum + step;
                double stepUnit = Math.Abs(unit);
                int digits = RenderHelpers.CountSignificantDigits(stepUnit);
                double start = 0d;
                PatternKind2 kind = axis.Owner2().ViewModeValue();
                if (kind == PatternKind2.Scatter || kind == PatternKind2.Radar || kind == PatternKind2.RadarMarkers
                    || kind == PatternKind2.RadarFilled || kind == PatternKind2.ScatterLines || kind == PatternKind2.Cone) {
                    // For these kinds, minimum is replaced by a floor 5% of the span below
                    // dataMinimum, and start ends on the stepUnit multiple just below it; other
                    // kinds stop on the first multiple at or above minimum.
                    minimum = dataMinimum - (dataMaximum - dataMinimum) * 0.05;
                    while (start < minimum) {
                        start = RenderHelpers.RoundToDigits(start, digits);
                        start += stepUnit;
                    }
                    start -= stepUnit;
                } else {
                    while (start < minimum) {
                        start = RenderHelpers.RoundToDigits(start, digits);
                        start += stepUnit;
                    }
                }

                if (axis.PrintComments() && axis.CenterVertically()) {
                    // start is snapped down to a multiple of majorUnit: lower walks up to the
                    // first multiple above start, and one unit less is stored. With start 98 and
                    // majorUnit 5, the walk stops at 100 and 95 is stored. dataMinimum and minimum
                    // are then read back from the axis.
                    digits = RenderHelpers.CountSignificantDigits(majorUnit);
                    double lower = 0d;
                    while (lower <= start) {
                        lower = RenderHelpers.RoundToDigits(lower, digits);
                        lower += majorUnit;
                    }
                    axis.BottomMargin(lower - majorUnit);
                    dataMinimum = axis.BottomMargin();
                    minimum = axis.BottomMargin();
                }
            } else {
                if (axis.PrintComments() && axis.CenterVertically()) {
                    axis.BottomMargin(0d);
                    dataMinimum = axis.BottomMargin();
                }
                minimum = 0d;
            }
        } else if (roundedMaximum != roundedMinimum && dataMaximum < 0d && dataMinimum < 0d) {
            double span = dataMinimum - dataMaximum;
            double unit, step;
            SplitMantissaAndExponent(span, out unit, out step);
            if (dataMinimum / span >= 5d) {
                maximum = dataMaximum - step / 2d;
                minimum = dataMaximum + step;
                double stepUnit = Math.Abs(unit);
                int digits = RenderHelpers.CountSignificantDigits(stepUnit);
                double end = 0d;
                // end becomes the first stepUnit multiple at or below maximum, counting down from
                // 0.
                while (end > maximum) {
                    end = RenderHelpers.RoundToDigits(end, digits);
                    end -= stepUnit;
                }

                if (axis.CenterVertically() && axis.PrintComments()) {
                    digits = RenderHelpers.CountSignificantDigits(majorUnit);
                    double upper = 0d;
                    // upper walks down to the first majorUnit multiple below end, and one unit
                    // more, the smallest multiple at or above end, is passed to Offset. With end
                    // -98 and majorUnit 5, the walk stops at -100 and Offset gets -95. The top is
                    // then read back from LeftMargin.
                    while (upper >= end) {
                        upper = RenderHelpers.RoundToDigits(upper, digits);
                        upper -= majorUnit;
                    }
                    axis.Offset(upper + majorUnit);
                    dataMaximum = axis.LeftMargin();
                    maximum = axis.LeftMargin();
                }
            } else {
                if (axis.CenterVertically() && axis.PrintComments()) {
                    axis.Offset(0d);
                    dataMaximum = axis.LeftMargin();
                }
                maximum = 0d;
            }
        }

        // Same bounds-mode rules as the gridline path, except that only an exact zero end pins an
        // end; ClipSegment is not called on this path.
        if (axis.CenterVertically() && axis.PrintComments()) {
            boundsMode = 3;
            if (dataMinimum == 0d) {
                axis.BottomMargin(0d);
                boundsMode = 2;
                minimum = 0d;
            }
            if (dataMaximum == 0d) {
                axis.Offset(0d);
                boundsMode = 1;
                maximum = 0d;
            }
        } else if (!axis.CenterVertically() && axis.PrintComments()) {
            boundsMode = 1;
            maximum = axis.LeftMargin();
            dataMaximum = axis.LeftMargin();
        } else if (axis.CenterVertically() && !axis.PrintComments()) {
            boundsMode = 2;
            minimum = axis.BottomMargin();
            dataMinimum = axis.BottomMargin();
        } else {
            boundsMode = 2;
            minimum = axis.BottomMargin();
            maximum = axis.LeftMargin();
            dataMinimum = axis.BottomMargin();
            dataMaximum = axis.LeftMargin();
        }
    }

    /// <summary>
    /// True when the preview can render its page; otherwise only the Bubble, Surface and Bubble3D
    /// view modes return true.
    /// </summary>
    private static bool IsOperandEnd(PagePreview preview) {
        if (preview.CanRenderPage()) {
            return true;
        }
        PatternKind2 kind = preview.ViewModeValue();
        return kind == PatternKind2.Bubble || kind == PatternKind2.Surface || kind == PatternKind2.Bubble3D;
    }
}
