/// <summary>
/// Adds no members; only passes factory and parent to RangeShifter.
/// </summary>
internal class SectorReader : RangeShifter {
    public SectorReader(ExcelObjectFactory factory, object parent) : base(factory, parent) { }
}
