/// <summary>
/// Memoizes an integer per int key for a FontInfo source. GetCachedValue returns the cached value
/// when ydv accepts the key; otherwise it maps the entry fetched by nfc().ndl(key) through the
/// subclass's getID, stores the result with yds and returns it. Refresh runs this path for the key
/// that nfc().ndm().uzh() yields.
/// </summary>
internal abstract class CachedLookup
{
    private readonly FontInfo sourceInfo;
    public abstract bool isEncrypted { get; }
    public abstract void save(System.IO.Stream stream);
    public abstract System.Collections.Hashtable getHash();
    protected abstract int getID(int i);
    public FontInfo Source
    {
        get { return sourceInfo; }
    }
    private readonly DescriptorBase cacheTable = new DescriptorBase();
    public DescriptorBase Cache
    {
        get { return cacheTable; }
    }
    protected CachedLookup(FontInfo source)
    {
        sourceInfo = source;
    }
    protected void Refresh()
    {
        GetCachedValue(
            Source.nfc().ndm().uzh());
    }
    public int GetCachedValue(int key)
    {
        if (cacheTable.ydv(key))
        {
            return (int)cacheTable.ydr(key);
        }
        spr2759 entry = Source.nfc().ndl(key);
        int value = getID(entry.uzi());
        cacheTable.yds(key, value);
        return value;
    }
}
