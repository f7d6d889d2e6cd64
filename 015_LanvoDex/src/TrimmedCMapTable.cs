/// <summary>
/// Maps characters to glyph ids through one contiguous array. Read skips two 32-bit fields, takes
/// firstCode and entryCount, and keeps only ids whose codes fall below 0x10000, but still reads all
/// entryCount ids before calling base.Read. For firstCode 0xFFF0 and 32 entries, 16 ids are kept.
/// GetGlyphIndex returns the id at character minus firstCode, or 0 outside the kept range.
/// </summary>
internal class TrimmedCMapTable : CmapSubtable
{
    //Methods
    public TrimmedCMapTable(ushort platformId, ushort encodingId)
        : base(platformId, encodingId)
    {
    }
    internal override void Read(BigEndianReader reader)
    {
        reader.ReadUInt32();
        reader.ReadUInt32();
        this.firstCode = reader.ReadUInt32();
        this.entryCount = reader.ReadUInt32();
        uint available = (this.firstCode > 0xFFFF) ? 0u : (0x10000u - this.firstCode);
        uint stored = (this.entryCount < available) ? this.entryCount : available;
        this.glyphIds = new ushort[(int) stored];
        for (uint i = 0; i < this.entryCount; i++)
        {
            ushort glyphId = reader.ReadUInt16();
            if (i < stored)
            {
                this.glyphIds[i] = glyphId;
            }
        }
        base.Read(reader);
    }
    public override int GetGlyphIndex(char character)
    {
        if (character < this.firstCode)
        {
            return 0;
        }
        if ((character - this.firstCode) >= this.glyphIds.Length)
        {
            return 0;
        }
        return this.glyphIds[character - this.firstCode];
    }
    //Fields
    private ushort[] glyphIds;
    private uint firstCode;
    private uint entryCount;
}
