/// <summary>
/// Character-to-glyph map read from a big-endian stream. It skips two 32-bit values and copies 8192
/// bytes into is32. It then reads a 32-bit group count and that many start code, end code and first
/// glyph triples before the base class reads its part. GetGlyphIndex walks the groups in order and
/// offsets from the first glyph of the group that holds the character, so with group 0x41–0x5A
/// starting at glyph 3, 'C' (0x43) maps to 5. It returns 0 once it meets a group starting above the
/// character or finds no match, so groups must ascend.
/// </summary>
internal class CharacterMapTable : CmapSubtable
{
    private class CmapRange
    {
        public uint startCode;
        public uint endCode;
        public uint startGlyphId;
    };

    private byte[] is32;
    private CmapRange[] groups;

    public CharacterMapTable() : base(3, 1)
    {
    }

    public CharacterMapTable(ushort platformId, ushort encodingId) : base(platformId, encodingId)
    {
    }

    override internal void Read(BigEndianReader reader)
    {
        reader.ReadUInt32();
        reader.ReadUInt32();
        is32 = new byte[0x2000];

        for (var index = 0; index < is32.Length; index++)
            is32[index] = reader.ReadRequiredByte();

        uint count = reader.ReadUInt32();
        var ranges = new System.Collections.Generic.List<CmapRange>();

        for (uint index = 0; index < count; index++)
        {
            var range = new CmapRange();
            range.startCode = reader.ReadUInt32();
            range.endCode = reader.ReadUInt32();
            range.startGlyphId = reader.ReadUInt32();
            ranges.Add(range);
        }
        groups = ranges.ToArray();
        base.Read(reader);
    }

    public override int GetGlyphIndex(char character)
    {
        for (int index = 0; index < groups.Length; index++)
        {
            if ((character >= groups[index].startCode) && (character <= groups[index].endCode))
                return (int)(groups[index].startGlyphId + character - groups[index].startCode);

            if ((character < groups[index].endCode) && (character < groups[index].startCode))
                return 0;
        }

        return 0;
    }
}
