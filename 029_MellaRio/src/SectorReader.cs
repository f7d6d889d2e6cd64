internal class SectorReader : RangeShifter {
    public SectorReader(SpreadsheetFactory factory, object parent) : base(factory, parent) { }
}
