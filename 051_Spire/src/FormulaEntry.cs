/// <summary>
/// Holds two integer values and one associated item as a plain mutable container. Each property
/// reads and writes its own backing field directly with no checks, so any value, including null for
/// Item, is accepted.
/// </summary>
internal class FormulaEntry
{
    public FormulaEntry()
    {
    }

    private int firstValue ;
    public int FirstValue
    {
        get
        {
            return firstValue;
        }
        set
        {
            firstValue = value;
        }
    }

    private int secondValue ;
    public int SecondValue
    {
        get
        {
            return secondValue;
        }
        set
        {
            secondValue = value;
        }
    }

    private sprcc item ;
    public sprcc Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
        }
    }
}
