/*
 * Gives each distinct value a code in first-seen order, stored in a private ChartModelHost that
 * Serialize and CreateTable pass to FontBuilder; the constructor's Preload codes the first table
 * entry.
 */
using System.Collections;

internal sealed class CachedValueProvider : ValueProvider
{
    private readonly ChartModelHost localCache = new ChartModelHost();

    public CachedValueProvider(Document4 document) : base(document)
    {
        Preload();
    }

    public override bool IsReadOnly { get { return false; } }

    public override void Serialize(System.IO.Stream outStream)
    {
        FontBuilder builder = new FontBuilder();

        builder.Build(Source, Cache, localCache, outStream);
    }

    public override Hashtable CreateTable()
    {
        FontBuilder builder = new FontBuilder();

        return builder.Build(Source, localCache, Source.GetSettings());
    }

    /// <summary>
    /// Unseen values take the count from before their insertion: values 7, 3, 7 get 0, 1, 0 when
    /// counting starts at zero.
    /// </summary>
    protected override int ComputeValue(int value)
    {
        if (localCache.Contains(value))
        {
            return (int)localCache[value];
        }

        int code = localCache.GetCount();

        localCache.Add(value, code);

        return code;
    }
}
