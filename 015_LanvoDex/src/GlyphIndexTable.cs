/// <summary>
/// Reads a table that maps a contiguous run of character codes, starting at firstCode, to glyph
/// ids. Read skips two 32-bit fields and keeps only entries for codes up to 0xFFFF, but it consumes
/// all entryCount ids before base.Read. For example, firstCode 0xFFF0 with 32 entries keeps 16.
/// Lookup returns 0 outside the kept range.
/// </summary>
internal class GlyphIndexTable : TableBase
{
    private ushort[] glyphIds;
    private uint firstCode;
    private uint entryCount;

    public GlyphIndexTable(ushort platformId, ushort encodingId) : base(platformId, encodingId)
    {
    }

    internal override void Read(ByteReader reader)
    {
        reader.ReadUInt32();
        reader.ReadUInt32();
        firstCode = reader.ReadUInt32();
        entryCount = reader.ReadUInt32();
        var reachable = firstCode < 0x10000u ? 0x10000u - firstCode : 0u;
        var stored = entryCount < reachable ? entryCount : reachable;
        glyphIds = new ushort[stored];
        for (uint i = 0; i < entryCount; i++)
        {
            var glyphId = reader.ReadUInt16();
            if (i < stored)
            {
                glyphIds[i] = glyphId;
            }
        }
        base.Read(reader);
    }

    public override int Lookup(char c)
    {
        if (c >= firstCode && c - firstCode < glyphIds.Length)
        {
            return glyphIds[c - firstCode];
        }
        return 0;
    }
}
