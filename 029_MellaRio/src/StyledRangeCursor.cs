/// <summary>
/// Extends the range cursor with a style range that is supplied at construction.
/// </summary>
internal class StyledRangeCursor : RangeCursor
{
    internal ArrayRange Style;

    internal StyledRangeCursor(CellRange7 range, ArrayRange style)
      : base(range)
    {
        this.Style = style;
    }
}
