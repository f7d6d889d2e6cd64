/// <summary>
/// Pairs an integer count with an spr893 item.
/// </summary>
internal struct IndexedItem
{
    public int count;
    public spr893 item;
}
