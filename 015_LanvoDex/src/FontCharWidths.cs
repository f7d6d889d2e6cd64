/// <summary>
/// Holds per-character widths for codes 0 to 255. ReadWidths skips two 16-bit values, fills a
/// 256-byte table, then lets the base class read its own data; GetCharWidth returns the table byte,
/// or 0 for higher codes.
/// </summary>
internal class FontCharWidths : TableBase
{
    private byte[] mapping;

    public FontCharWidths(ushort firstChar, ushort lastChar)
        : base(firstChar, lastChar)
    {
    }

    internal override void ReadWidths(ByteReader source)
    {
        source.ReadUShort();
        source.ReadUShort();
        this.mapping = new byte[256];
        for (int i = 0; i < 0x100; i++)
        {
            this.mapping[i] = source.ReadByte();
        }
        base.ReadWidths(source);
    }

    public override int GetCharWidth(char ch)
    {
        if ((ch >= '\0') && (ch <= '\x00ff'))
        {
            return this.mapping[ch];
        }
        return 0;
    }
}
