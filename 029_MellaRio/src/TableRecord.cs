/// <summary>
/// Holds a 16-byte table record: the row and column range it covers, an options word whose two low
/// bits are also kept as separate flags, and four 16-bit coordinates named for the row and column
/// inputs. Parsing and writing follow the offsets in the FieldLayout attributes, and Mode packs a
/// small number into the options word above its two flag bits.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Table)]
[System.CLSCompliant(false)]
internal class TableRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw
{
    /// <summary>
    /// The same values, 12 and 2, appear as literals in Mode and SetMode; the shift of 2 keeps the
    /// mode clear of flag bits 0 and 1.
    /// </summary>
    public const ushort FlagsBitCount = 12;
    public const int TypeFlagShift = 2;
    [FieldLayout(0, 2)]
    private ushort firstRow;
    [FieldLayout(2, 2)]
    private ushort lastRow;
    [FieldLayout(4, 1)]
    private byte firstColumn;
    [FieldLayout(5, 1)]
    private byte lastColumn;
    /// <summary>
    /// options holds the whole 16-bit word at offset 6, and isRowInput and isTwoInputTable mirror
    /// its bits 0 and 1.
    /// </summary>
    [FieldLayout(6, 2)]
    private ushort options;
    [FieldLayout(6, 0,
            MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool isRowInput;
    [FieldLayout(6, 1,
            MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool isTwoInputTable;
    /// <summary>
    /// Offsets 8 to 15 hold four 16-bit values, a row and then a column for each input.
    /// </summary>
    [FieldLayout(8, 2)]
    private ushort rowInputRow;
    [FieldLayout(10, 2)]
    private ushort rowInputColumn;
    [FieldLayout(12, 2)]
    private ushort columnInputRow;
    [FieldLayout(14, 2)]
    private ushort columnInputColumn;
    [System.Runtime.CompilerServices.SpecialName]
    public ushort FirstRow()
    {
        return firstRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstRow(ushort value)
    {
        firstRow = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort LastRow()
    {
        return lastRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLastRow(ushort value)
    {
        lastRow = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte FirstColumn()
    {
        return firstColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstColumn(byte value)
    {
        firstColumn = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte LastColumn()
    {
        return lastColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLastColumn(byte value)
    {
        lastColumn = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsRowInput()
    {
        return isRowInput;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsRowInput(bool value)
    {
        // Only the bool changes here; it is merged into the written options word when
        // InfillInternalData runs.
        isRowInput = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsTwoInputTable()
    {
        return isTwoInputTable;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsTwoInputTable(bool value)
    {
        isTwoInputTable = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort Mode()
    {
        // The value from GetBits with width 12 is shifted right by 2, dropping the two flag bits,
        // so a value of 0x0D (binary 1101) yields mode 3.
        return (ushort)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(options,
                            12) >>
                  2);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(ushort value)
    {
        // Modes 0 to 4 are accepted; anything larger throws ArgumentOutOfRangeException before
        // options changes.
        if (value > 4)
        {
            throw new System.ArgumentOutOfRangeException();
        }
        // The mode is shifted left by 2 before SetBits with width 12, so mode 3 is passed as 12
        // (binary 1100), clear of bits 0 and 1.
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref options,
                  12,
                  (ushort)(value << 2));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort RowInputRow()
    {
        return rowInputRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowInputRow(ushort value)
    {
        rowInputRow = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort RowInputColumn()
    {
        return rowInputColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRowInputColumn(ushort value)
    {
        rowInputColumn = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort ColumnInputRow()
    {
        return columnInputRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumnInputRow(ushort value)
    {
        columnInputRow = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort ColumnInputColumn()
    {
        return columnInputColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumnInputColumn(ushort value)
    {
        columnInputColumn = value;
    }
    /// <summary>
    /// The record has one fixed size: minimum, maximum and the parameterless GetStoreSize are all
    /// 16.
    /// </summary>
    public override int MinimumRecordSize => 16;
    public override int MaximumRecordSize => GetStoreSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int GetStoreSize()
    {
        return 16;
    }
    public TableRecord()
    {
    }
    public TableRecord(System.IO.Stream stream,
           out int itemSize): base(stream, out itemSize)
    {
    }
    public TableRecord(int reserve): base(reserve)
    {
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                   int offset,
                   int length,
                   MellaRio.ExcelVersion version)
    {
        firstRow = provider.ReadUInt16(offset);
        lastRow = provider.ReadUInt16(offset +
                             2);
        firstColumn = provider.ReadByte(offset +
                           4);
        lastColumn = provider.ReadByte(offset +
                           5);
        // The full word and its two flag bits come from the same offset, so options and the two
        // bools agree right after parsing.
        options = provider.ReadUInt16(offset +
                             6);
        isRowInput = provider.ReadBit(offset +
                          6,
                          0);
        isTwoInputTable = provider.ReadBit(offset +
                          6,
                          1);
        rowInputRow = provider.ReadUInt16(offset +
                             8);
        rowInputColumn = provider.ReadUInt16(offset +
                             10);
        columnInputRow = provider.ReadUInt16(offset +
                             12);
        columnInputColumn = provider.ReadUInt16(offset +
                             14);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                       int offset,
                       MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset,
                       firstRow);
        provider.WriteUInt16(offset +
                        2,
                       lastRow);
        provider.WriteByte(offset +
                      4,
                     firstColumn);
        provider.WriteByte(offset +
                      5,
                     lastColumn);
        // options is written first and the bits after, so bits 0 and 1 in the output come from
        // isRowInput and isTwoInputTable even if options was changed on its own; reversing the
        // order would let options overwrite them.
        provider.WriteUInt16(offset +
                        6,
                       options);
        provider.WriteBit(offset +
                     6,
                    isRowInput,
                    0);
        provider.WriteBit(offset +
                     6,
                    isTwoInputTable,
                    1);
        provider.WriteUInt16(offset +
                        8,
                       rowInputRow);
        provider.WriteUInt16(offset +
                        10,
                       rowInputColumn);
        provider.WriteUInt16(offset +
                        12,
                       columnInputRow);
        provider.WriteUInt16(offset +
                        14,
                       columnInputColumn);
        // MinimumRecordSize is 16, the full extent of the fields written above.
        m_iLength = MinimumRecordSize;
    }
}
