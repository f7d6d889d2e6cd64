/// <summary>
/// Maps character codes to glyph ids through a 256-entry byte table, read after two skipped 16-bit
/// fields and before the base reader continues; codes above 255 give glyph 0.
/// </summary>
internal class ByteMapCMap : HorizontalMetric {
    private byte[] glyphIds;
    public ByteMapCMap(ushort platformId, ushort encodingId) : base(platformId, encodingId) {
    }
    internal override void Read(BigEndianReader reader) {
        reader.ReadUInt16();
        reader.ReadUInt16();
        glyphIds = new byte[256];
        for (int i = 0; i < glyphIds.Length; i++) {
            glyphIds[i] = reader.ReadUInt8();
        }
        base.Read(reader);
    }
    public override int GetGlyphId(char code) {
        if (code < '\0' || code > 255) {
            return 0;
        }
        return glyphIds[code];
    }
}
