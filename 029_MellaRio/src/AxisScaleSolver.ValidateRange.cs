/*
 * Checks a ChartLayout for inconsistent margin and ValueRange settings and throws
 * ArgumentException at the first rule broken. It may also call FitToPageEnabled(false) or
 * ShowGridlinesEnabled(false) when a margin is positive and its paired range is not below
 * PrimaryUnit.
 */
using System;

internal partial class AxisScaleSolver
{
    #region Methods
    /// <summary>
    /// The flag changes run before the later checks can throw, so a rejected layout may still have
    /// had those flags cleared.
    /// </summary>
    private static void ValidateRange(ChartLayout layout)
    {
        if (!layout.PrintComments())
        {
            if (layout.BottomMargin() < 0d)
            { throw new ArgumentException(); }

            if (!layout.CenterVertically() && layout.BottomMargin() > layout.LeftMargin())
            { throw new ArgumentException(); }
        }

        if (!layout.CenterVertically() && layout.LeftMargin() < 0d)
        { throw new ArgumentException(); }

        // The >= compares ValueRange values by their underlying enum order.
        if (layout.TopMargin() > 0d && layout.PaperSize() >= layout.PrimaryUnit())
        {
            layout.FitToPageEnabled(false);
        }

        if (layout.RightMargin() > 0d && layout.PaperSource() >= layout.PrimaryUnit())
        {
            layout.ShowGridlinesEnabled(false);
        }

        // When PrintGridlines is false, TopMargin must be positive and PaperSize may not be Day
        // under Month, nor Day or Month under Year. The DraftQuality block below applies the same
        // rules to RightMargin and PaperSource.
        if (!layout.PrintGridlines())
        {
            if (layout.TopMargin() <= 0d)
            { throw new ArgumentException(); }

            if (layout.PrimaryUnit() == ValueRange.Month && layout.PaperSize() == ValueRange.Day)
            { throw new ArgumentException(); }

            if (layout.PrimaryUnit() == ValueRange.Year
                && (layout.PaperSize() == ValueRange.Day || layout.PaperSize() == ValueRange.Month))
            { throw new ArgumentException(); }
        }

        if (!layout.DraftQuality())
        {
            if (layout.RightMargin() <= 0d)
            { throw new ArgumentException(); }

            if (layout.PrimaryUnit() == ValueRange.Month && layout.PaperSource() == ValueRange.Day)
            { throw new ArgumentException(); }

            if (layout.PrimaryUnit() == ValueRange.Year
                && (layout.PaperSource() == ValueRange.Day || layout.PaperSource() == ValueRange.Month))
            { throw new ArgumentException(); }
        }

        if (!layout.PrintGridlines() && !layout.DraftQuality())
        {
            // The int casts truncate the margins toward zero, so a margin of 2.9 is passed as 2.
            int majorDays = CellRenderer3.AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), 1, layout.Model().IsDirty());
            int minorDays = CellRenderer3.AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), 1, layout.Model().IsDirty());
            if (majorDays < minorDays)
            { throw new ArgumentException(); }
        }
    }
    #endregion
}
