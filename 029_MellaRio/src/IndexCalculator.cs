/// <summary>
/// Returns a row from the row given at construction and ignores the searched value. It returns one
/// less than that row only when isDomain and isStart are both true (row 5 gives 4), and the row
/// itself otherwise.
/// </summary>
internal class IndexCalculator : SearchBase
{
    private int startRow;
    private bool isStart;

    internal IndexCalculator(int row, bool isStart)
    {
        startRow = row;
        this.isStart = isStart;
    }

    public int Find(string value, bool isDomain)
    {
        if (isDomain)
        {
            if (isStart)
            {
                return startRow - 1;
            }
            else
            {
                return startRow;
            }
        }
        else
        {
            return startRow;
        }
    }
}
