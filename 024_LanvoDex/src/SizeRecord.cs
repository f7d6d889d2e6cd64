/// <summary>
/// Single-field value type holding one IntSize value.
/// </summary>
internal struct SizeRecord {
    public IntSize Size;
}
