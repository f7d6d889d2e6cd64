/// <summary>
/// Holds a record's tag, length and offset; RecordLength 8 equals TagLength + OffsetLength +
/// ChecksumLength, that is 2 + 2 + 4.
/// </summary>
internal struct TableRecord
{
    public const int TagLength = 2;

    public const int OffsetLength = 2;

    public const int ChecksumLength = 4;

    public const int RecordLength = 8;

    public short Tag;

    public short Length;

    public uint Offset;
}
