/// <summary>
/// Holds an array of CacheItem entries that starts empty rather than null.
/// </summary>
class ItemCollection2
{
    public CacheItem[] Items;
    public ItemCollection2()
    {
        Items = new CacheItem[0];
    }
}
