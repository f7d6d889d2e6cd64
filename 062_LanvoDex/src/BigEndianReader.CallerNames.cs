// 015's member names of the font-table reader (015 BigEndianReader.cs, a copy of 062 BigEndianReader over a StreamSource; that
// copy stays out). Only those the 015 sfnt tables (GlyfTable, CharacterMapTable, SingleByteCharMap, ...) call; each forwards
// to the 062 member that reads the same way.
internal partial class BigEndianReader
{
    public byte ReadRequiredByte() { return ReadByte(); }

    public sbyte ReadPackedSByte() { return ReadCffNumber(); }

    public System.DateTime ReadLongDateTime(bool ignoreOutOfRange) { return ReadDateTolerant(ignoreOutOfRange); }

    public void ReadInto(int count, byte[] buffer, int offset) { ReadBytesInto(count, buffer, offset); }
}
