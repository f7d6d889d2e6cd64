using System.Collections;
using System.IO;

/// <summary>
/// Resolves glyph indices of a font and caches the results.
/// </summary>
internal abstract class ResolverBase
{
    private readonly FontDescriptor _font;

    /// <summary>
    /// Determines whether this instance is dirty.
    /// </summary>
    /// <returns></returns>
    public abstract bool IsDirty();

    /// <summary>
    /// Writes the resolved data to the given stream.
    /// </summary>
    public abstract void Load(Stream stream);

    /// <summary>
    /// Reads the resolved table.
    /// </summary>
    /// <returns>The resolved table.</returns>
    public abstract Hashtable ReadTable();

    /// <summary>
    /// Computes the new index for <paramref name="index"/>.
    /// </summary>
    /// <param name="index">The original index.</param>
    /// <returns></returns>
    protected abstract int ComputeIndex(int index);

    private readonly IntKeyedSortedList _cache = new IntKeyedSortedList();

    /// <summary>
    /// Initializes a new instance of the <see cref="ResolverBase"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    protected ResolverBase(FontDescriptor font)
    {
        _font = font;
    }

    /// <summary>
    /// Gets the font.
    /// </summary>
    /// <returns>The font.</returns>
    public FontDescriptor GetContext()
    {
        return _font;
    }

    /// <summary>
    /// Gets the cache of resolved indices.
    /// </summary>
    /// <returns>The cache.</returns>
    public IntKeyedSortedList GetCache()
    {
        return _cache;
    }

    /// <summary>
    /// Resolves the default entry of the font.
    /// </summary>
    protected void Initialize()
    {
        ResolveCached(GetContext().FontTable.GetDefaultEntry().Left);
    }

    /// <summary>
    /// Resolves the index, using the cache when possible.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public int ResolveCached(int index)
    {
        if (_cache.HasKey(index))
        {
            return (int)_cache.GetValue(index);
        }

        Spacing2 entry = GetContext().FontTable.GetEntry(index);
        int result = ComputeIndex(entry.Top);
        _cache.SetValue(index, result);
        return result;
    }
}
