// Written from its callers: the names the other rendering of the row (Track.2.cs, out) gives to Track's members; each forwards to the member with the same body.
using System.Collections;

internal partial class Track
{
    // The cell at the column, or null (Track.2: FindAt = FindOrInsert(column, true, false)).
    public Cell FindAt(int column)
    {
        return FindEventAtOrAfter(column);
    }

    // The cell at the column, made when missing (Track.2: GetOrAdd = FindOrInsert(column, false, true)).
    internal Cell GetOrAdd(int column)
    {
        return FindEvent(column);
    }

    internal Cell ahnj(int column)
    {
        return FindEvent(column);
    }

    internal ArrayList Items()
    {
        return Events();
    }

    // The row's style index, 15 when it has none.
    internal int ItemIndex()
    {
        return Velocity();
    }

    internal bool HasIndex()
    {
        return HasPitch();
    }

    // Flags, style index and height from another row.
    internal void CopyFormatFrom(Track source)
    {
        CopyFrom(source);
    }

    internal void ahnc(Track source)
    {
        CopyFrom(source);
    }
}
