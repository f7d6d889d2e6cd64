// Written from its callers: FlagSet is the option set of the row and column fit (Worksheet2 builds it and passes
// it to SheetPainter.RenderSheet and TextLayout4.RenderSheet/RenderSheetOnImage; null there means no options). What each
// option does is read off those two fitters:
//  Underline() - hidden rows and columns are left as they are (skipped by both fitters);
//  Italic()    - only rows whose height was not set by hand are fitted (Worksheet2.SetOption sets it);
//  Bold()      - merged cells that span one row are measured from their first cell instead of being skipped;
//  aoos        - each fitted row keeps following its content (its set-by-hand mark is cleared) unless Bold() is on;
//                without it the fitted height is kept as set by hand (Worksheet2 sets it when whole rows are fitted).
// Every option is off in a new set.
internal partial class FlagSet
{
    private bool skipHidden;
    private bool onlyAutoRows;
    private bool fitMergedCells;

    internal bool aoos;

    internal bool Underline()
    {
        return skipHidden;
    }

    internal bool Italic()
    {
        return onlyAutoRows;
    }

    internal void Italic(bool value)
    {
        onlyAutoRows = value;
    }

    internal bool Bold()
    {
        return fitMergedCells;
    }
}
