// Written from its callers: the names the pivot field (PivotField2.optionSet, CellRangeScanner.ApplyKind), its .xls
// reader (WorkbookRecordParser) and the SXVDEX writer (RecordWriter.cs) use for the SXVDEX record (MS-XLS 2.4.280), over the
// fields of UnitInfo in FormatInfo3.cs.
internal partial class UnitInfo
{
    // Bytes 0-1: fShowAllItems .. fHideNewItems (512 fAutoSort, 1024 fAscendSort, 2048 fAutoShow, 4096 fTopAutoShow ...).
    internal ushort Flags
    {
        get { return options; }
        set { options = value; }
    }

    // Byte 2: 32 fOutline, 64 fInsertBlankRow, 128 fSubtotalAtTop.
    internal byte Kind
    {
        get { return alignment; }
        set { alignment = value; }
    }

    // Byte 3: citmAutoShow, the number of items an auto show keeps.
    internal byte Tier
    {
        get { return fontIndex; }
        set { fontIndex = value; }
    }

    // isxdiAutoSort: the data field the items are sorted by, -1 for none.
    internal short RawOrder
    {
        get { return leftIndent; }
        set { leftIndent = value; }
    }

    // isxdiAutoShow: the data field the auto show ranks by, -1 for none.
    internal short RawPriority
    {
        get { return rightIndent; }
        set { rightIndent = value; }
    }

    // ifmt: the number format index of the field.
    internal short Weight
    {
        get { return numberFormat; }
        set { numberFormat = value; }
    }

    // The number format string of ifmt.
    internal string Label
    {
        get { return formatCode; }
        set { formatCode = value; }
    }

    // stSubName: the subtotal caption.
    internal string Notes
    {
        get { return name; }
        set { name = value; }
    }

    internal short Order()
    {
        return LeftIndent;
    }

    internal short Priority()
    {
        return RightIndent;
    }

    internal string Title()
    {
        return FormatCode;
    }

    internal void Title(string value)
    {
        FormatCode = value;
    }

    internal bool HasFlag(int flag)
    {
        return HasOption(flag);
    }

    internal void SetFlag(bool value, int flag)
    {
        SetOption(value, flag);
    }
}
