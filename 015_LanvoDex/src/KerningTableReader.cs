using System;

internal class KerningTableReader : FontTable
{
    /// <summary>
    /// Name of "Kerning" table.
    /// </summary>
    public const String KernTag = "kern";

    /// <summary>
    /// Tag of "Kerning" table.
    /// </summary>
    public const String KernTableTag = "kern";

    private FontMetricsProvider kerning;

    /// <summary>
    /// Creates the table reader.
    /// </summary>
    /// <param name="nativeFont">Native Font</param>
    /// <param name="offset">Table Offset</param>
    /// <param name="length">Table Length</param>
    /// <param name="checkSum">Table Checksum</param>
    public KerningTableReader(LinkedNode nativeFont, uint offset, uint length, uint checkSum)
        : base(nativeFont, offset, length, checkSum)
    {
    }

    public FontMetricsProvider KerningTable
    {
        get
        {
            this.EnsureLoaded();
            return this.kerning;
        }
    }

    internal override void ReadTable(BigEndianReader input)
    {
        base.ReadTable(input);
    }

    protected override void ReadContent(BigEndianReader chunk)
    {
        base.ReadContent(chunk);
        this.kerning = new FontMetricsProvider(this.Font.Owner);

        chunk.Seek(this.Offset);
        chunk.ReadUInt16();    // Skip Version
        uint nTables = chunk.ReadUInt16();

        for (uint i = 0; i < nTables; ++i)
        {
            chunk.ReadUInt16();    // Skip Version
            chunk.ReadUInt16();    // Skip Length
            ushort coverage = chunk.ReadUInt16();
            int format = (coverage & 0xFF00) >> 8;
            if (format != 0)
            {
                continue;
            }

            ushort nPairs = chunk.ReadUInt16();

            chunk.ReadUInt16();    // Skip SearchRange
            chunk.ReadUInt16();    // Skip EntrySelector
            chunk.ReadUInt16();    // Skip RangeShift

            for (int j = 0; j < nPairs; ++j)
            {
                ushort g1 = chunk.ReadUInt16();
                ushort g2 = chunk.ReadUInt16();
                short offsetX = chunk.ReadShort();
                this.kerning.SetDistance(
                    new ZeroValue(g1),
                    new ZeroValue(g2),
                    offsetX);
            }
        }
    }
}
