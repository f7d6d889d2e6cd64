using System.Collections;
using System.IO;

internal sealed class CachedResolver : ResolverBase
{
    private readonly IntKeyedSortedList _indices = new IntKeyedSortedList();

    /// <summary>
    /// Initializes a new instance of the <see cref="CachedResolver"/> class.
    /// </summary>
    /// <param name="font">The font.</param>
    public CachedResolver(FontDescriptor font) : base(font)
    {
        Initialize();
    }

    /// <summary>
    /// Determines whether this instance is dirty.
    /// </summary>
    /// <returns></returns>
    public override bool IsDirty()
    {
        return false;
    }

    /// <summary>
    /// Writes the font subset to the given stream.
    /// </summary>
    public override void Load(Stream stream)
    {
        TrueTypeFontReader reader = new TrueTypeFontReader();
        reader.SaveSubset(GetContext(), GetCache(), _indices, stream);
    }

    /// <summary>
    /// Reads the subset glyph table.
    /// </summary>
    /// <returns>The subset glyph table.</returns>
    public override Hashtable ReadTable()
    {
        TrueTypeFontReader reader = new TrueTypeFontReader();
        return reader.SubsetGlyphs(GetContext(), _indices, GetContext().Size);
    }

    /// <summary>
    /// Computes the new index for <paramref name="index"/>.
    /// </summary>
    /// <param name="index">The original index.</param>
    /// <returns></returns>
    protected override int ComputeIndex(int index)
    {
        if (_indices.HasKey(index))
        {
            return (int)_indices.GetValue(index);
        }

        int result = _indices.Count;
        _indices.Add(index, result);
        return result;
    }
}
