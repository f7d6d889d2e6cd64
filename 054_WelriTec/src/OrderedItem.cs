/// <summary>
/// Carries a rank, an enabled flag and an index, each read and set through a pair of same-named
/// methods; rank starts at 0 and the flag at true. CompareTo orders items by ascending rank, so
/// sorting a collection of them puts lower ranks first, and any argument that is not an
/// OrderedItem, null included, raises ArgumentException.
/// </summary>
internal class OrderedItem : System.IComparable
{
    public OrderedItem()
    {
    }
    private int rank = 0;
    private bool enabled = true;
    private int index;

    public int Rank()
    {
        return this.rank;
    }

    public void Rank(int value)
    {
        this.rank = value;
    }

    public bool IsEnabled()
    {
        return this.enabled;
    }

    public void IsEnabled(bool value)
    {
        this.enabled = value;
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
    }

    public int CompareTo(object obj)
    {
        OrderedItem other = null;
        if (obj is OrderedItem)
        {
            other = obj as OrderedItem;
            if (this.Rank() != other.Rank())
            {
                return this.Rank().CompareTo(other.Rank());
            }
            else
            {
                return -1;
            }
        }
        throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 8));
    }
}
