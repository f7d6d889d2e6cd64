internal partial class FontHeaderTable2 : FontTable
{
    #region Fields

    /// <summary>
    /// Tag of the TrueType/OpenType font header table that this class parses and writes.
    /// </summary>
    public const string TableTag = "head";

    public const string TableTagAlias = "head";

    /// <summary>
    /// Read first, as a fixed-point value. ReadRawTable only rebuilds the table when this is
    /// exactly 1f, the constructor default.
    /// </summary>
    private float fontRevision;

    private FontFlagsEnum flags;

    private float extraRevision;

    private uint checkSumAdjustment;

    /// <summary>
    /// Defaults to the constant that the head table format requires in this slot, and ReadTable
    /// overwrites it with whatever the file holds.
    /// </summary>
    private uint magicNumber;

    /// <summary>
    /// Defaults to 2048 (0x800). It is kept as uint but read and written as 16 bits, so only the
    /// low 16 bits reach the output.
    /// </summary>
    private uint unitsPerEm;

    private System.DateTime created;

    private System.DateTime modified;

    private short xMin;

    private short yMin;

    private short xMax;

    private short yMax;

    private MacStyleEnum macStyle;

    private ushort lowestRecPpem;

    private short fontDirectionHint;

    /// <summary>
    /// In the head table format, 0 selects short and 1 selects long offsets in the glyph location
    /// table. The constructor defaults to 1.
    /// </summary>
    private short indexToLocFormat;

    private short glyphDataFormat;

    #endregion
    
    #region c-tor

    /// <summary>
    /// Builds a header from scratch with fixed defaults. Both timestamps take the current local
    /// time at construction.
    /// </summary>
    public FontHeaderTable2(ActionCollection2 collection) : base(collection)
    {
        fontRevision = 1f;
        flags = default(FontFlagsEnum);
        extraRevision = 0f;
        checkSumAdjustment = 0;
        magicNumber = 0x5f0f3cf5;
        unitsPerEm = 0x800;
        created = System.DateTime.Now;
        modified = System.DateTime.Now;
        xMin = 0;
        yMin = 0;
        xMax = 0;
        yMax = 0;
        macStyle = default(MacStyleEnum);
        lowestRecPpem = 0;
        fontDirectionHint = 0;
        indexToLocFormat = 1;
        glyphDataFormat = 0;
    }

    /// <summary>
    /// Ties the table to its directory entry. The fields stay at their type defaults, not the
    /// values set in the other constructor, until ReadTable fills them.
    /// </summary>
    public FontHeaderTable2(LinkedNode node, uint checkSum, uint offset, uint length) : base(node, checkSum, offset, length)
    {

    }

    #endregion

    #region Public Properties

    public float FontRevision()
    {
        return fontRevision;
    }

    public FontFlagsEnum Flags()
    {
        return flags;
    }

    public float ExtraRevision()
    {
        return extraRevision;
    }

    public uint CheckSumAdjustment()
    {
        return checkSumAdjustment;
    }

    public uint MagicNumber()
    {
        return magicNumber;
    }

    public uint UnitsPerEm()
    {
        return unitsPerEm;
    }

    /// <summary>
    /// ReadRawTable also derives xMax and yMax from this value when it synthesizes the table.
    /// </summary>
    public void SetUnitsPerEm(uint value)
    {
        unitsPerEm = value;
    }

    public System.DateTime Created()
    {
        return created;
    }

    public System.DateTime Modified()
    {
        return modified;
    }

    public short XMin()
    {
        return xMin;
    }

    public short YMin()
    {
        return yMin;
    }

    public short XMax()
    {
        return xMax;
    }

    public short YMax()
    {
        return yMax;
    }

    public MacStyleEnum MacStyle()
    {
        return macStyle;
    }

    public ushort LowestRecPpem()
    {
        return lowestRecPpem;
    }

    public short FontDirectionHint()
    {
        return fontDirectionHint;
    }

    public short IndexToLocFormat()
    {
        return indexToLocFormat;
    }

    public void SetIndexToLocFormat(short value)
    {
        indexToLocFormat = value;
    }

    public short GlyphDataFormat()
    {
        return glyphDataFormat;
    }

    #endregion

    #region Internal Methods and Functions

    override internal void ReadTable(BigEndianReader reader)
    {
        // Each read below advances the reader, so the order must match the table layout exactly.
        // Seeking first makes the result independent of where the reader was left.
        reader.Seek((Offset));
        fontRevision = (reader.ReadFixed());
        extraRevision = (reader.ReadFixed());
        checkSumAdjustment = reader.ReadUInt32();
        magicNumber = reader.ReadUInt32();
        flags = (FontFlagsEnum)(reader.ReadUInt16());
        unitsPerEm = reader.ReadUInt16();
        created = reader.ReadLongDateTime(true);
        modified = reader.ReadLongDateTime(true);
        xMin = reader.ReadShort();
        yMin = reader.ReadShort();
        xMax = reader.ReadShort();
        yMax = reader.ReadShort();
        macStyle = (MacStyleEnum)(reader.ReadUInt16());
        lowestRecPpem = reader.ReadUInt16();
        fontDirectionHint = reader.ReadInt16();
        indexToLocFormat = reader.ReadInt16();
        glyphDataFormat = reader.ReadInt16();

        base.ReadTable(reader);
    }

    override internal void ReadRawTable(out byte[] data, out uint checkSum, out uint length)
    {
        // Raw bytes come from the base unless the table is SourceOnly and still at revision 1f.
        // Only that case is rebuilt from the fields.
        if (!SourceOnly || fontRevision != 1f)
        {
            base.ReadRawTable(out data, out checkSum, out length);
            return;
        }

        System.IO.MemoryStream stream = new System.IO.MemoryStream();

        try
        {
            BigEndianWriter3 writer = new BigEndianWriter3(stream, true);

            // Overwrites this instance's bounds so the box spans 0..unitsPerEm on both axes, e.g.
            // unitsPerEm 2048 gives xMax = yMax = 2048, and sets lowestRecPpem to 6.
            xMin = 0;
            yMin = 0;
            xMax = (short)unitsPerEm;
            yMax = (short)unitsPerEm;
            lowestRecPpem = 6;

            // Fields are written in the same order that ReadTable reads them.
            writer.WriteSingle(fontRevision);
            writer.WriteSingle(extraRevision);
            writer.WriteUInt32(checkSumAdjustment);
            writer.WriteUInt32(magicNumber);
            writer.WriteUInt16((ushort)flags);
            writer.WriteUInt16((ushort)unitsPerEm);
            writer.WriteMacDate(created);
            writer.WriteMacDate(modified);
            writer.WriteShortValue(xMin);
            writer.WriteShortValue(yMin);
            writer.WriteShortValue(xMax);
            writer.WriteShortValue(yMax);
            writer.WriteUInt16((ushort)macStyle);
            writer.WriteUInt16(lowestRecPpem);
            writer.WriteInt16(fontDirectionHint);
            writer.WriteInt16(indexToLocFormat);
            writer.WriteInt16(glyphDataFormat);

            // WriteTable fills the three out values from the written stream.
            WriteTable(writer, stream, out data, out checkSum, out length);
        }
        finally
        {
            // Runs even if a write throws, so the memory stream is always released.
            if (stream != null)
                stream.Dispose();
        }
    }
    #endregion
}
