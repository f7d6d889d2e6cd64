/*
 * Holds the list and combo box data sub-record of a drawing object, converting between its bytes
 * and editable fields. ParseData reads, in order, an optional linked-cell formula block, item
 * count, page size, options, style, the combo box extra sub-records and per-item selection bytes.
 * GetRecordSize and WriteData walk the same layout to size and write it. The options word is
 * shared by several properties: bit 0 locks, bit 3 marks a drop-down, bits 4–5 give the selection
 * type and bits 8–15 the combo type. A selection array exists only for non-Single selection types,
 * and ItemCount resizes it.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// ListBox data.
/// </summary>
[CLSCompliant(false)]
internal partial class ComboBoxObjRecord : ObjSubRecordBase, ICloneable
{
    /// <summary>
    /// Default data.
    /// </summary>
    static byte[] iDefaultData = new byte[] { 0, 0, 8, 0, 4, 0, 1, 3, 0, 0, 2, 0, 20, 0, 162, 0 };
    /// <summary>
    /// Raw data.
    /// </summary>
    byte[] iRawData;
    /// <summary>
    /// Item count.
    /// </summary>
    int iItemCount;
    /// <summary>
    /// Linked cell.
    /// </summary>
    Ptg[] iLinkedCell;
    /// <summary>
    /// Page size.
    /// </summary>
    int iPageSize;
    /// <summary>
    /// Options.
    /// </summary>
    int iOptions;
    /// <summary>
    /// Style.
    /// </summary>
    int iStyle;
    /// <summary>
    /// Extra data.
    /// </summary>
    ObjSubRecordList iExtraData = new ObjSubRecordList();
    /// <summary>
    /// Selection.
    /// </summary>
    bool[] iSelection;
    /// <summary>
    /// Indicates that the data ends after the page size.
    /// </summary>
    bool iIsShort;
    /// <summary>
    /// Object type.
    /// </summary>
    TObjType iObjType = TObjType.otComboBox;

    /// <summary>
    /// Exposes the copy of the sub-record bytes taken by ParseData; the setter stores the given
    /// array as is.
    /// </summary>
    public byte[] RecordData
    {
        get { return iRawData; }
        set { iRawData = value; }
    }

    public bool HasFlagBit10
    {
        // Works on iRawData rather than on the parsed fields, so WriteData, which writes the
        // fields, does not carry changes made here.
        get { return BiffRecordRaw.GetBit(iRawData, 10, 3); }
        set { BiffRecordRaw.SetBit(iRawData, 10, value, 3); }
    }

    public int ItemCount
    {
        get { return iItemCount; }
        set
        {
            // Setting the current count returns early, so an existing selection array is left
            // untouched.
            if (iItemCount == value)
                return;
            iItemCount = value;
            // With no selection array, as for Single selection, only the count changes.
            if (iSelection == null)
                return;
            bool[] oldSelection = iSelection;
            iSelection = new bool[value];
            // Existing flags are kept up to the shorter length; going from 5 to 3 items keeps
            // flags 0–2, and going from 3 to 5 adds two unselected items.
            Buffer.BlockCopy(oldSelection, 0, iSelection, 0, Math.Min(oldSelection.Length, value));
        }
    }

    public Ptg[] FormulaTokens
    {
        get { return iLinkedCell; }
        set { iLinkedCell = value; }
    }

    public int PageSize
    {
        get { return iPageSize; }
        set { iPageSize = value; }
    }

    public int Options
    {
        get { return iOptions; }
        set { iOptions = value; }
    }

    public int Style
    {
        get { return iStyle; }
        set { iStyle = value; }
    }

    public ObjSubRecordList ExtraData
    {
        get { return iExtraData; }
    }

    public bool IsLocked
    {
        // Bit 0 of the options word is the lock flag.
        get { return (iOptions & 1) != 0; }
        set { iOptions = value ? (iOptions | 1) : (iOptions & ~1); }
    }

    public ExcelComboType ComboType
    {
        get
        {
            if (!IsLocked)
                return ExcelComboType.Regular;
            // The type is read only while locked; for options 0x0301, the result is (0x0300 >> 8)
            // = 3.
            return (ExcelComboType)((iOptions & 0xFF00) >> 8);
        }
        set
        {
            int typeBits = (int)value << 8;
            iOptions &= ~0xFF00;//Clear
            iOptions |= typeBits;
            // Regular clears the lock bit and any other type sets it, which lets the getter return
            // the stored type.
            IsLocked = value != ExcelComboType.Regular;
        }
    }

    public bool HasDropDown
    {
        // Bit 3 (value 8) of the options word.
        get { return (iOptions & 8) != 0; }
        set
        {
            if (value)
                iOptions |= 8;
            else
                iOptions &= ~8;
        }
    }

    /// <summary>
    /// Gets or sets selection type.
    /// </summary>
    public ExcelListSelectionType SelectionType
    {
        get
        {
            // Bits 4–5 hold the type; options 0x0021 give (0x0020 >> 4) = 2.
            return (ExcelListSelectionType)((iOptions & 0x0030) >> 4);
        }
        set
        {
            // Returning on an unchanged type keeps the current selection, because any real change
            // below discards it.
            if (value == SelectionType)
                return;
            int selectionBits = (int)value << 4;
            iOptions &= ~0x0030;//Clear
            iOptions |= selectionBits;
            // Any non-Single type gets a fresh array of ItemCount unselected flags, and Single
            // drops the array.
            if (value != ExcelListSelectionType.Single)
                iSelection = new bool[ItemCount];
            else
                iSelection = null;
        }
    }

    public bool AllowsMultipleSelection
    {
        get { return SelectionType != ExcelListSelectionType.Single; }
    }

    /// <summary>
    /// Initializes a new instance of the <c>ComboBoxObjRecord</c> class.
    /// </summary>
    public ComboBoxObjRecord()
        : base(TObjSubRecordType.ftLbsData)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <c>ComboBoxObjRecord</c> class.
    /// </summary>
    public ComboBoxObjRecord(TObjSubRecordType id, ushort cb, byte[] data)
        : base(id, cb, data)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <c>ComboBoxObjRecord</c> class.
    /// </summary>
    public ComboBoxObjRecord(TObjSubRecordType id, ushort cb, byte[] data, TObjType type)
        : base(id)
    {
        eqi(cb);
        // The object type is stored before the data is passed on, because ParseData reads iObjType
        // to decide whether combo extra data follows.
        iObjType = type;
        __n5feceb66ffc86f38d952786c(data);
    }

    /// <summary>
    /// Parses the specified sub-record data.
    /// </summary>
    /// <param name="iArray">Sub-record data.</param>
    protected override void ParseData(byte[] iArray)
    {
        // Keeps a private copy so that later changes to the caller's array do not alter
        // RecordData.
        iRawData = (byte[])iArray.Clone();
        int pos = 0;
        // Byte size of the linked-cell block after this field; zero means there is no formula.
        int formulaSize = BitConverter.ToInt16(iArray, pos);
        pos += 2;

        //LinkedCell
        if (formulaSize > 0)
        {
            // Inner length of the formula tokens, followed by a 4-byte value that is read and
            // discarded.
            int len = BitConverter.ToUInt16(iArray, pos);
            pos += 2;
            BitConverter.ToInt32(iArray, pos);
            pos += 4;
            // Rejects a token length that would run past the end of the data before any bytes are
            // copied.
            if (len > iArray.Length - pos)
                throw new ArgumentOutOfRangeException("iArray", "Linked cell formula size exceeds sub-record data.");

            byte[] rgbArray = new byte[len];
            Buffer.BlockCopy(iRawData, pos, rgbArray, 0, len);
            iLinkedCell = FormulaUtil.ckc(new BiffDataReader(rgbArray), len, ExcelVersion.Version97to2003);
            // Jumps by the outer size instead of by the tokens read, which also skips a padding
            // byte; 7 token bytes give an outer size of 14, so parsing resumes at 16.
            pos = formulaSize + 2;
        }

        iItemCount = BitConverter.ToUInt16(iArray, pos);
        pos += 2;
        iPageSize = BitConverter.ToInt16(iArray, pos);
        pos += 2;

        // Data that ends after the page size is marked short, so writing also stops there.
        if (pos >= iArray.Length)
        {
            iIsShort = true;
            return;
        }

        iOptions = BitConverter.ToInt16(iArray, pos);
        pos += 2;
        iStyle = BitConverter.ToInt16(iArray, pos);
        pos += 2;

        // Only combo boxes carry the extra sub-record list; msj returns the position after it.
        if (iObjType == TObjType.otComboBox)
            pos = iExtraData.msj(new BiffDataReader(iArray), pos);

        // Selection bytes follow only when more than one item can be selected.
        if (AllowsMultipleSelection)
            pos = ParseSelectedItems(iArray, pos);
    }

    private int ParseSelectedItems(byte[] iBytes, int pos)
    {
        iSelection = new bool[iItemCount];
        // Stops at the end of the data as well, leaving any remaining items unselected.
        for (int i = 0; i < iItemCount && pos < iBytes.Length; i++, pos++)
        {
            iSelection[i] = (iBytes[pos] != 0);
        }
        return pos;
    }

    /// <summary>
    /// Clones the object.
    /// </summary>
    /// <returns>Cloned object.</returns>
    public override object Clone()
    {
        //Clone common data
        ComboBoxObjRecord obj = (ComboBoxObjRecord)base.Clone();
        // Arrays and the extra data list are copied so that the clone does not share them with
        // this record.
        obj.iRawData = ArrayCopier.was(iRawData);
        obj.iLinkedCell = ArrayCopier.was(iLinkedCell);
        obj.iExtraData = iExtraData.msh();
        obj.iSelection = ArrayCopier.was(iSelection);
        return obj;
    }

    /// <summary>
    /// Gets the size of the record data.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns>Size of the record data.</returns>
    public override int GetRecordSize(ExcelVersion version)
    {
        // Example: 7 token bytes are padded to 8, then 8 more are added for the two length fields
        // and the 4-byte value.
        int result = DataValidationRecord.GetPtgsSize(iLinkedCell, ExcelVersion.Version97to2003, false);
        if (result % 2 != 0)
            result++;
        if (result > 0)
            result += 8;
        if (!iIsShort)
            result += 6;
        result += 8;
        // Mirrors ParseData: extra data is counted only for combo boxes, and selection adds one
        // byte per item.
        if (iObjType == TObjType.otComboBox)
            result += iExtraData.msl();
        if (iSelection != null)
            result += iSelection.Length;
        return result;
    }

    /// <summary>
    /// Writes an Excel 97-2003 binary stream to the current location in writer.
    /// </summary>
    /// <param name="data">Data stream.</param>
    /// <param name="pos">the current location in writer</param>
    protected override void WriteData(DataProvider data, int pos)
    {
        byte[] tmpArray;
        // Without a linked cell, only a zero size field is written for the formula block.
        if (iLinkedCell != null)
            tmpArray = FormulaUtil.ckc(iLinkedCell, ExcelVersion.Version97to2003);
        else
            tmpArray = new byte[0];

        int ptgLen = tmpArray.Length;
        // Size counts the inner length field, the 4-byte value and the tokens, rounded up to even;
        // 7 tokens give 13, padded to 14.
        int len = ptgLen > 0 ? ptgLen + 2 + 4 : 0;
        bool bIsOdd = (len % 2 != 0);
        if (bIsOdd)
            len++;

        //LinkedCell
        data.WriteInt16(pos, (short)len);
        pos += 2;
        if (ptgLen > 0)
        {
            data.WriteInt16(pos, (short)ptgLen);
            pos += 2;
            data.WriteInt32(pos, 0);
            pos += 4;
            data.WriteBytes(pos, tmpArray);
            pos += ptgLen;
            if (bIsOdd)
            {
                // A 0xF0 byte fills the odd slot; ParseData skips it by jumping on the outer size.
                data.WriteByte(pos, 0xF0);
                pos++;
            }
        }

        data.WriteInt16(pos, (short)iItemCount);
        pos += 2;
        data.WriteInt16(pos, (short)iPageSize);
        pos += 2;

        // Short records stop here, as they did when parsed.
        if (iIsShort)
            return;

        data.WriteInt16(pos, (short)iOptions);
        pos += 2;
        data.WriteInt16(pos, (short)iStyle);
        pos += 2;

        if (iObjType == TObjType.otComboBox)
        {
            // The extra data is given the item count before it is written, and AutoFilter combos
            // get an additional msh call with 2.
            iExtraData.msi((short)iItemCount);
            if (ComboType == ExcelComboType.AutoFilter)
                iExtraData.msh((short)2);
            iExtraData.msh(data, pos);
        }

        //Selection
        if (iSelection != null)
            pos = WriteSelectedItems(data, pos);
    }

    private int WriteSelectedItems(DataProvider data, int pos)
    {
        int len = iSelection.Length;
        for (int i = 0; i < len; i++, pos++)
        {
            bool selected = iSelection[i];
            // Writes 1 or 0 per item; ParseSelectedItems treats any nonzero byte as selected.
            data.WriteByte(pos, (selected) ? (byte)1 : (byte)0);
        }
        return pos;
    }
}
