/// <summary>
/// Container whose body is a GuideFormulaRecord and whose flags value is 8.
/// </summary>
internal class CellFactory : ContainerRecord {
    protected override SerializableBase CreateBody() {
        return new GuideFormulaRecord();
    }
    protected override ushort GetFlags() {
        return 8;
    }
}
