/// <summary>
/// Stores an integer id, an array of index pairs and a length; no member reads them.
/// </summary>
internal class GroupRecord
{
    private int id;
    private IndexPair[] pairs;
    private int length;

    internal GroupRecord(int id, IndexPair[] pairs, int length)
    {
        this.id = id;
        this.pairs = pairs;
        this.length = length;
    }
}
