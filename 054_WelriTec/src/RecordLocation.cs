/// <summary>
/// A mutable holder for a record's offset, length and index.
/// </summary>
internal class RecordLocation
{
    internal int Offset;

    internal int Length;

    internal int Index;
}
