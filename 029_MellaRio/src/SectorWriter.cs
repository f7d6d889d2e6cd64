/// <summary>
/// Adds no members; only passes factory and parent to SectorWriterBase.
/// </summary>
internal class SectorWriter : SectorWriterBase {
    internal SectorWriter(ExcelObjectFactory factory, object parent) : base(factory, parent) { }
}
