/// <summary>
/// Holds the size and kind shared by derived record headers.
/// </summary>
internal abstract class RecordBase2 {
    internal int Size;
    internal int Kind;
    protected RecordBase2() {
    }
}
