/// <summary>
/// Value type of ten one-byte font classification fields, copied by value since it is a struct.
/// </summary>
internal struct PanoseRecord {
    public byte FamilyType;

    public byte SerifStyle;

    public byte Weight;

    public byte Proportion;

    public byte Contrast;

    public byte StrokeVariation;

    public byte ArmStyle;

    public byte Letterform;

    public byte Midline;

    public byte XHeight;
}
