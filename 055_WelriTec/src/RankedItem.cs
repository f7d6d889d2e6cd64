/// <summary>
/// Pairs an integer rank with an array of Shape2 items and orders instances by rank alone;
/// comparing with anything that is not a RankedItem, null included, throws ArgumentException
/// instead of returning a result.
/// </summary>
internal class RankedItem : System.IComparable
{
    private int rank;
    private Shape2[] items;

    public int CompareTo(object obj)
    {
        if (obj is RankedItem)
        {
            return this.rank.CompareTo(((RankedItem)obj).Rank);
        }
        throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", 13));
    }

    internal int Rank
    {
        get
        {
            return this.rank;
        }
        set
        {
            this.rank = value;
        }
    }

    internal Shape2[] Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
