/// <summary>
/// Holds a position integer and a data integer for derived index entries.
/// </summary>
internal abstract class IndexEntryBase
{
    internal int Position;
    internal int Data;
}
