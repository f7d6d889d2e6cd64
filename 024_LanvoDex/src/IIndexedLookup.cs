/// <summary>
/// Extends spr6344 with an indexer that returns a StyleCollection for a MatchContext and an
/// inherited flag.
/// </summary>
internal interface IIndexedLookup : spr6344
{
    StyleCollection this[MatchContext context, bool inherited] { get; }
}
