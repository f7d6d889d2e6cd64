internal class SectorStream : NumberFormatCollection {
    public SectorStream(SpreadsheetFactory factory, object parent) : base(factory, parent) { }
}
