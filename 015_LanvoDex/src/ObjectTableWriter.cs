/*
 * Builds a font subset from the values in the base class's cache. Load copies each value as an int
 * into a sorted list, then has a TrueType reader write the subset to the given stream, with names
 * if requested. Table reading throws, and indexes map to themselves.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>Writes a subset of the font that holds the used glyphs.</summary>
internal sealed class ObjectTableWriter : ResolverBase
{
    private readonly bool withNames;

    public ObjectTableWriter(FontDescriptor font, bool withNames)
        : base(font)
    {
        // Initialize runs before withNames is stored, so it cannot depend on that flag.
        Initialize();
        this.withNames = withNames;
    }

    public override bool IsDirty()
    {
        return false;
    }

    public override void Load(Stream stream)
    {
        IntKeyedSortedList glyphs = new IntKeyedSortedList();
        for (int i = 0; i < GetCache().Count; i++)
        {
            int glyph = (int)GetCache().GetValueAt(i);
            glyphs.Add(glyph, glyph);
        }

        TrueTypeFontReader reader = new TrueTypeFontReader();
        reader.SaveSubsetWithNames(GetContext(), glyphs, stream, withNames);
    }

    public override Hashtable ReadTable()
    {
        throw new InvalidOperationException("");
    }

    protected override int ComputeIndex(int index)
    {
        return index;
    }
}
