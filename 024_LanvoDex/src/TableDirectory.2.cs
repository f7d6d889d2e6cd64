/// <summary>
/// Font metrics held as unsigned 16-bit fields, plus five ushort arrays for offsets, lengths, tags,
/// entries and indices; the arrays are null until assigned.
/// </summary>
internal struct TableDirectory
{
    public ushort Ascender;

    public ushort Descender;

    public ushort LineGap;

    public ushort WeightClass;

    public ushort WidthClass;

    public ushort FsType;

    public ushort Panose;

    public ushort[] Offsets;

    public ushort Checksum;

    public ushort[] Lengths;

    public ushort[] Tags;

    public ushort[] Entries;

    public ushort[] Indices;
}
