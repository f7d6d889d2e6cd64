// The TrueType 'post' table header as 062 TrueTypeFont2 reads it. Its name in the reader clashed with
// other classes.
internal struct TtfPostTable
{
    public float FormatType;
    public float ItalicAngle;
    public short UnderlinePosition;
    public short UnderlineThickness;
    public uint IsFixedPitch;
    public uint MinMemType42;
    public uint MaxMemType42;
    public uint MinMemType1;
    public uint MaxMemType1;
}
