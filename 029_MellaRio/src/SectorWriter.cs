internal class SectorWriter : SectorWriterBase {
    internal SectorWriter(SpreadsheetFactory factory, object parent) : base(factory, parent) { }
}
