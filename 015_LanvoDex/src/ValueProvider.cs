/// <summary>
/// Base for providers that memoize a computed offset per key: Lookup reads the item for a key from
/// Source's table, passes its Top to the subclass's ComputeValue and caches the result in Cache.
/// </summary>
internal abstract class ValueProvider
{
    private readonly Document4 source;
    private readonly ChartModelHost cache = new ChartModelHost();

    protected ValueProvider(Document4 document)
    {
        source = document;
    }

    public abstract bool IsReadOnly { get; }

    public abstract void Serialize(System.IO.Stream outStream);

    public abstract System.Collections.Hashtable CreateTable();

    protected abstract int ComputeValue(int value);

    public Document4 Source
    {
        get
        {
            return source;
        }
    }

    public ChartModelHost Cache
    {
        get
        {
            return cache;
        }
    }

    protected void Preload()
    {
        // Warms Cache with the first table entry's Left key; CachedValueProvider calls this from
        // its constructor.
        Lookup(Source.GetTable().GetFirst().Left);
    }

    public int Lookup(int key)
    {
        if (cache.Contains(key))
        {
            return (int)cache[key];
        }

        Margins2 zMark = Source.GetTable().GetItem(key);

        int offset = ComputeValue(zMark.Top);

        cache[key] = offset;

        return offset;
    }
}
