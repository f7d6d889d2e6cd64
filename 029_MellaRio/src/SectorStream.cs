/// <summary>
/// Adds no members; only passes factory and parent to NumberFormatCollection.
/// </summary>
internal class SectorStream : NumberFormatCollection {
    public SectorStream(ExcelObjectFactory factory, object parent) : base(factory, parent) { }
}
