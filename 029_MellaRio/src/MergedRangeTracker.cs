/*
 * Records a three-way state (true, false or unset) for combined ranges by keeping their rectangles
 * in one of two rectangle sets. SetCombinedState moves a range's rectangles into the set matching
 * the value and out of the other, or out of both for null. GetCombinedState reads the state back
 * by querying the sets in turn, and ResetState empties both.
 */
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.VML;

internal class MergedRangeTracker {
#region Fields

    private RectangleSet trueRanges = new RectangleSet();
    private RectangleSet falseRanges = new RectangleSet();

#endregion

#region Methods

    public bool? GetCombinedState(ICombinedRange range)
    {
        Rectangle[] rectangle = range.GetRectangles();

        bool? isHorizon = null;

        // The true set is asked first, so it decides the answer before the false set is tried.
        if (trueRanges.TryAddRange(rectangle))
        {
            isHorizon = true;
        }else if (falseRanges.TryAddRange(rectangle))
        {
            isHorizon = false;
        }

        return isHorizon;
    }

    public void SetCombinedState(ICombinedRange range, bool? isHorizon)
    {

        Rectangle[] rectangle = range.GetRectangles();

        if (isHorizon == null)
        {
            trueRanges.RemoveRange(rectangle);
            falseRanges.RemoveRange(rectangle);
            return;
        }

        if (isHorizon.GetValueOrDefault())
        {
            trueRanges.AddRange(rectangle);
            falseRanges.RemoveRange(rectangle);
        }
        else
        {
            trueRanges.RemoveRange(rectangle);
            falseRanges.AddRange(rectangle);
        }

    }
    
    public void ResetState()
    {
        trueRanges.Clear();
        falseRanges.Clear();
    }
#endregion
}
