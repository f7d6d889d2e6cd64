/// <summary>
/// Pairs a font name with its operand details, which start as default.
/// </summary>
internal struct FontEntry {
    public string Name;
    public OperandValue Details;
    public FontEntry(string name) {
        Name = name;
        Details = default(OperandValue);
    }
}
