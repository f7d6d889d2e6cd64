/// <summary>
/// Row and column pair for a page position; IsEqualTo compares both fields and IsNotEqualTo negates
/// it, so coordinates match only when both values match.
/// </summary>
internal struct PageCoordinate : IPositionValue
{
    public int Row;
    public int Column;

    public PageCoordinate(int row, int column)
    {
        Row = row;
        Column = column;
    }

    public static bool IsEqualTo(PageCoordinate first, PageCoordinate second)
    {
        return (first.Row == second.Row) && (first.Column == second.Column);
    }

    public static bool IsNotEqualTo(PageCoordinate first, PageCoordinate second)
    {
        return !IsEqualTo(first, second);
    }
}
