/*
 * Models a combo-box drawing object whose list comes either from an items array or from a cell
 * range held as encoded formula bytes. ResolveSource turns text into those bytes, FormulaText
 * turns them back, and Range and Count read the range from them. The selection is a selectedIndex
 * paired with a hasSelection flag. Index4 validates and stores it and updates a linked cell, while
 * Text and Cell read the chosen entry back.
 */
using System;

internal class SharedString : DrawingObject
{
    private object source = null;
    private byte[] formulaData = null;
    internal string[] items;
    private ushort selectedIndex = 0;
    /// <summary>
    /// When false, selectedIndex is ignored, and readers report -1 or no cell.
    /// </summary>
    private bool hasSelection = false;
    private bool hidden = false;
    private ushort defaultWidth = 8;
    internal SharedString(ShapeCollection shapes) : base(shapes, ShapeKind.ComboBox, shapes)
    {
        this.defaultWidth = 8;
        this.hasSelection = false;
    }
    internal SharedString(ShapeCollection shapes, object value) : base(shapes, ShapeKind.ComboBox, shapes)
    {
        this.source = value;
        get_Context().aubk().Flagged(true);
    }
    internal object Source()
    {
        return this.source;
    }
    public string FormulaText()
    {
        string text = null;
        if (this.formulaData == null)
        {
            return null;
        }
        text = GetColumnInfo().rfp().EncodeSegment(0, this.formulaData.Length, this.formulaData, 0, 0, false);
        // Only a leading '=' is removed; null or empty text comes back unchanged.
        if (text == null || text == "" || text[0] != '=')
        {
            return text;
        }
        return text.Substring(1);
    }
    public void ResolveSource(string text)
    {
        int nameIndex = default;
        bool parsed = default;
        byte[] data = null;
        int[] lookup = null;
        // Empty text clears the source but, unlike the other paths, leaves items untouched.
        if (text == null || text == "")
        {
            this.formulaData = null;
            return;
        }
        try
        {
            data = CodecSelector.ReadSecurePayload(GetColumnInfo(), GetSheetLayout().jxq(), text, false, true, false, out parsed);
            if (parsed)
            {
                this.formulaData = data;
            }
            else
            {
                // Text that does not parse as a formula is looked up as a name; element 1 of the
                // result is the name index, or -1 when no name is found.
                lookup = GetColumnInfo().rft().ouo(GetSheetLayout().jxq(), text, false, false);
                nameIndex = lookup[1];
                if (nameIndex == -1)
                {
                    this.formulaData = null;
                }
                else
                {
                    // A 5-byte token: the first byte is 35, the next two hold the name index plus
                    // one, and the last two stay zero.
                    data = new byte[5];
                    data[0] = 35;
                    Array.Copy(BitConverter.GetBytes((short)(nameIndex + 1)), 0, data, 1, 2);
                    this.formulaData = data;
                }
            }
        }
        catch (Exception)
        {
            // If parsing throws, the text is stored as an apostrophe-prefixed formula instead.
            this.formulaData = GetColumnInfo().rhn().EncodeFormulaText("\'" + text, 0, 0, default(GridlineMode), default(OperandKind), false, false);
        }
        this.items = null;
        return;
    }
    internal byte[] BinaryData()
    {
        return this.formulaData;
    }
    internal void BinaryData(byte[] data)
    {
        this.formulaData = data;
    }
    internal RangeBounds Range()
    {
        bool failed = default;
        return FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), this.formulaData, 0, 0, 0, out failed);
    }
    internal int Count()
    {
        if (this.items != null)
        {
            return this.items.Length;
        }
        if (this.formulaData != null)
        {
            RangeBounds range = this.Range();
            // Width along X, inclusive: FirstX 2 and LastX 6 give 5.
            return range.LastX - range.FirstX + 1;
        }
        return 0;
    }
    public int Index3()
    {
        if (this.hasSelection == false)
        {
            return -1;
        }
        return this.selectedIndex;
    }
    public void Index4(int value)
    {
        // This runs before the checks below. A negative value clears the first cell of the linked
        // range, and any other value is stored there plus one, so index 0 writes 1.
        if (this.GetImageData2() != null)
        {
            byte[] data = this.GetImageData2();
            bool linked = false;
            RangeBounds range = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), data, 0, 0, 0, out linked);
            if (linked)
            {
                if (value < 0)
                {
                    GetSheetLayout().jvi().GetCellFlagged(range.FirstX, range.FirstY, false).ParseAndSetText(null);
                }
                else
                {
                    GetSheetLayout().jvi().GetCellFlagged(range.FirstX, range.FirstY, false).SetInteger(value + 1);
                }
            }
        }
        // -1 clears the selection. Other negatives, values above ushort.MaxValue and values not
        // below Count() throw.
        if (value == -1)
        {
            this.hasSelection = false;
            return;
        }
        if (value < 0)
        {
            throw new ArgumentException("");
        }
        if (value > ushort.MaxValue)
        {
            throw new ArgumentException("");
        }
        if (value < this.Count())
        {
            this.selectedIndex = (ushort)value;
            this.hasSelection = true;
        }
        else
        {
            throw new ArgumentException("");
        }
        return;
    }
    internal void SetIndex(int value)
    {
        // Unlike Index4, this skips all range checks and the linked cell, and the cast keeps only
        // the low 16 bits.
        this.selectedIndex = (ushort)value;
        this.hasSelection = true;
        return;
    }
    public string Text()
    {
        Cell cell = null;
        // Items win when the selection falls inside them; otherwise the text comes from the
        // selected cell, or is empty when there is none.
        if (this.items != null && this.hasSelection && this.selectedIndex < this.items.Length)
        {
            return this.items[this.selectedIndex];
        }
        cell = this.Cell();
        if (cell != null)
        {
            return cell.DisplayText();
        }
        return "";
    }
    internal Cell Cell()
    {
        Allocator sheetCells = null;
        int sheetIndex = -1;
        bool failed = default;
        if (this.formulaData == null || this.hasSelection == false)
        {
            return null;
        }
        sheetCells = GetSheetLayout().jvi();
        RangeBounds range = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), this.formulaData, 0, 0, 0, out failed);
        // A reference other than -1 sends the lookup to another sheet's cells, and a sheet index
        // outside the collection gives null.
        int reference = SerializerDispatch.ReadTypeCode(GetColumnInfo(), this.formulaData, 0);
        if (reference != -1)
        {
            sheetIndex = GetColumnInfo().rgr().kma(reference);
            if (sheetIndex < 0 || sheetIndex >= GetColumnInfo().Count)
            {
                return null;
            }
            sheetCells = GetColumnInfo().rgm(sheetIndex).jvi();
        }
        // The selected entry is found by stepping selectedIndex along X from the range's first
        // cell.
        return sheetCells.GetCellFlagged(range.FirstX + this.selectedIndex, range.FirstY, false);
    }
    public bool IsHidden3()
    {
        return this.hidden;
    }
    public void IsHidden2(bool value)
    {
        this.hidden = value;
        return;
    }
    public int DefaultWidth()
    {
        return this.defaultWidth;
    }
    public void DefaultWidth(int value)
    {
        this.defaultWidth = (ushort)value;
        return;
    }
    internal void CopyFrom(SharedString source, PropertyBag options)
    {
        base.CopyFrom(source, options);
        this.defaultWidth = source.defaultWidth;
        this.hidden = source.hidden;
        // The formula bytes pass through a conversion between the source's context and this
        // object's context rather than being copied directly.
        this.formulaData = CellFormulaCodec.ConvertBytesBetweenVersions(source.GetColumnInfo(), this.GetColumnInfo(), source.formulaData, 0, 0, 0);
        this.selectedIndex = source.selectedIndex;
        this.hasSelection = source.hasSelection;
        if (source.items != null)
        {
            this.items = source.items;
        }
        return;
    }
}
