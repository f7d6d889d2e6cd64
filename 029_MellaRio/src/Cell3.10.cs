/*
 * Cell3 keeps a cell's content in Value as a ResourceEntry (result in Origin, bytes in Payload,
 * optional Content block), an Anchor (label text split into Segment runs with fonts) or an
 * AnchorTag (a label only). ApplyValue writes a computed result into the entry and Value2 reads it
 * back, converting numbers through DateConverter when the root shape has a numeric format.
 * GetRange, Resolve2, GetTokenRanges, BuildNameList and BuildFormulaParts turn an AnchorTag into
 * an Anchor, hand an Anchor back to the owner, and expose runs as text pieces with fonts.
 * SetTextRange, ExportRangeBytes, CopyBlockValues and SetRawBytes give block cells their own byte
 * copies.
 */
using System;
using System.Collections;
using System.Text;

internal partial class Cell3
{
    /// <summary>
    /// Sets the weight first, then stores into the ResourceEntry that Value must hold. Null becomes
    /// the zero double and an ErrorValue is converted by ErrorConverter. Any other non-array value
    /// is stored as it is. For an array, a formula cell fills its array range, while a plain cell
    /// keeps only the top-left element under the same null and error rules.
    /// </summary>
    internal void ApplyValue(object value, byte weight)
    {
        Weight(weight);
        ResourceEntry entry = (ResourceEntry)Value;
        if (value == null)
        {
            entry.Origin = SpreadsheetConstants.ZeroDouble;
            return;
        }
        if (value is ErrorValue)
        {
            entry.Origin = ErrorConverter.vyi((ErrorValue)value);
            return;
        }
        if (!(value is Array))
        {
            // The calculation options are read only for scalars. ResolveNumber runs only when xgd
            // is true and the value is a double, so an int is stored unchanged.
            ArrayOperation operation = Workbook.Workbook.rdq().acyd();
            if (operation.xgd() && value is double)
            {
                value = ResolveNumber((double)value);
            }
            entry.Origin = value;
            return;
        }
        if (IsFormula())
        {
            FormulaCodec.FillArrayRange(value, this);
            return;
        }
        // Arrays are cast to jagged object[][]. Only element [0][0] survives, so a 2 by 2 result
        // keeps just its first cell.
        object[][] array = (object[][])value;
        if (array[0][0] == null)
        {
            entry.Origin = SpreadsheetConstants.ZeroDouble;
            return;
        }
        if (array[0][0] is ErrorValue)
        {
            entry.Origin = ErrorConverter.vyi((ErrorValue)array[0][0]);
            return;
        }
        entry.Origin = array[0][0];
    }

    /// <summary>
    /// Returns null when Value is empty, the label for an AnchorTag, and the Origin of a
    /// ResourceEntry, or otherwise Value itself. When the root reports a numeric format, an Int32
    /// or a non-negative Double goes through DateConverter.asia with the xga setting. For example,
    /// -1.0 with that format comes back as the double -1.0, because negative numbers skip the
    /// conversion. Decimal, DateTime and all other types return unchanged.
    /// </summary>
    public object Value2()
    {
        if (Value == null)
        {
            return null;
        }
        if (Value is AnchorTag)
        {
            return ((AnchorTag)Value).Label;
        }
        object obj = Value;
        if (obj is ResourceEntry)
        {
            obj = ((ResourceEntry)Value).Origin;
            if (obj == null)
            {
                return null;
            }
        }
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        if (typeCode == TypeCode.Int32)
        {
            if (!GetRoot().HasNumericFormat())
            {
                return obj;
            }
            // The int is widened to double before conversion, so 5 is handled the same way as 5.0.
            return DateConverter.asia((double)((int)obj), Workbook.Workbook.rdq().acyd().xga());
        }
        switch (typeCode)
        {
            case TypeCode.Double:
            {
                if (GetRoot().HasNumericFormat())
                {
                    double num = (double)obj;
                    if (num >= 0.0)
                    {
                        return DateConverter.asia(num, Workbook.Workbook.rdq().acyd().xga());
                    }
                    return obj;
                }
                return obj;
            }
            case TypeCode.Decimal:
                return obj;
            case TypeCode.DateTime:
                return obj;
        }
        return obj;
    }

    public void Value2(object value)
    {
    }

    public bool IsReference()
    {
        return IsValid;
    }

    /// <summary>
    /// Chooses storage by run count. With no runs the text stays plain. With exactly one run the
    /// text stays plain, the run's font is copied onto the node font, and ResolveIndex is called.
    /// With two or more runs an Anchor is built from them, registered with the owner through aqbb,
    /// and stored as Value.
    /// </summary>
    internal void SetFormulaTokens(string text, ArrayList segments)
    {
        if (segments.Count == 1)
        {
            SetStringValue(text);
            Segment segment = (Segment)segments[0];
            SheetShape cell = BuildNode();
            cell.ChildShapes().CopyFrom(segment.ajsd());
            ResolveIndex(cell);
        }
        else if (segments.Count == 0)
        {
            SetStringValue(text);
        }
        else
        {
            Anchor anchor = new Anchor(text, null);
            anchor.alsg(segments);
            Workbook.GetOwner().aqbb(anchor);
            Value = anchor;
        }
    }

    /// <summary>
    /// Finds or creates the run covering length characters from start, and throws a RecordException
    /// unless ValueKind is asqj. An Anchor with alsk true and Position above 1 is replaced in this
    /// cell by a copy with Position 1, and the original's Position is decremented. An AnchorTag is
    /// passed to aqbb with this cell and then replaced by a registered Anchor with an empty run
    /// list.
    /// </summary>
    internal Segment GetRange(int start, int length)
    {
        if (ValueKind() != CellKind6.asqj)
        {
            throw new RecordException(ErrorCode.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        Anchor anchor = null;
        if (Value is Anchor)
        {
            anchor = (Anchor)Value;
            if (anchor.alsk())
            {
                if (anchor.Position > 1)
                {
                    Anchor copy = new Anchor(anchor.Label, null, 1);
                    copy.alsg(anchor, this);
                    anchor.Position--;
                    Value = copy;
                    anchor = copy;
                    Workbook.GetOwner().aqbb(anchor);
                }
                else
                {
                    anchor.alsg(this);
                }
            }
        }
        else if (Value is AnchorTag)
        {
            Workbook.GetOwner().aqbb(Value, this);
            anchor = new Anchor(((AnchorTag)Value).Label, null, 1);
            anchor.alsg(new ArrayList());
            Value = anchor;
            Workbook.GetOwner().aqbb(anchor);
        }
        // A run is reused only when both start and length match. A run at 2 of length 3 is not
        // reused for a request at 2 of length 4, which gets a new run.
        ArrayList arrayList = anchor.alsj();
        for (int i = 0; i < arrayList.Count; i++)
        {
            Segment segment = (Segment)arrayList[i];
            if (segment.ajsc() == start && segment.ajsb() == length)
            {
                return segment;
            }
        }
        // A new run copies the root font, has its flags reset, and is appended to the anchor's
        // list, so later calls with the same start and length find it.
        Segment newSegment = new Segment(start, length, Workbook.Workbook, false);
        newSegment.ajsd().CopyFrom(GetRoot().ChildShapes());
        newSegment.ajsd().ResetFlags();
        arrayList.Add(newSegment);
        return newSegment;
    }

    /// <summary>
    /// Acts only on an Anchor whose alsk is false. It passes the anchor to the owner's aqbb with
    /// the root font index, then replaces Value with the owner's aqaw entry at the returned index.
    /// Null and all other value kinds are left alone.
    /// </summary>
    internal void Resolve2()
    {
        if (Value == null)
        {
            return;
        }
        if (!(Value is Anchor))
        {
            return;
        }
        Anchor anchor = (Anchor)Value;
        if (!anchor.alsk())
        {
            ChunkSource source = Workbook.GetOwner();
            int index = source.aqbb(anchor, GetRoot().ChildShapes().FontIndex(), Workbook.Workbook);
            Value = source.aqaw[index];
        }
    }

    public bool IsFormula2()
    {
        return this.Value != null && this.Value is Anchor;
    }

    /// <summary>
    /// Returns null unless Value is an Anchor. Otherwise it copies the list from alsg into a new
    /// array, so changing the array leaves the list intact.
    /// </summary>
    public Segment[] GetTokenRanges()
    {
        if (!IsFormula2())
        {
            return null;
        }
        Anchor anchor = (Anchor)Value;
        ArrayList arrayList = anchor.alsg(Workbook.Workbook, this);
        Segment[] array = new Segment[arrayList.Count];
        for (int j = 0; j < array.Length; j++)
        {
            array[j] = (Segment)arrayList[j];
        }
        return array;
    }

    /// <summary>
    /// Produces text pieces with fonts, assigning the font objects directly rather than copies. A
    /// non-Anchor value yields one piece holding the display text and the node's existing font. For
    /// an Anchor, each run becomes a slice of the label, so start 2 and length 3 on "Sheets" gives
    /// "eet". A run with ajse set uses its ajsd font, and any other run uses the node font.
    /// </summary>
    internal ArrayList BuildNameList()
    {
        ArrayList arrayList = new ArrayList();
        SheetShape shape = BuildNode();
        if (!IsFormula2())
        {
            SplitSegment splitSegment = new SplitSegment();
            splitSegment.Text = GetDisplayText();
            splitSegment.Owner = shape.ExistingChildShapes();
            arrayList.Add(splitSegment);
            return arrayList;
        }
        Anchor anchor = (Anchor)Value;
        ArrayList segments = anchor.alsg(Workbook.Workbook, this);
        for (int j = 0; j < segments.Count; j++)
        {
            Segment segment = (Segment)segments[j];
            SplitSegment part = new SplitSegment();
            part.Text = anchor.Label.Substring(segment.ajsc(), segment.ajsb());
            FontFormat font;
            if (segment.ajse() != null)
            {
                font = segment.ajsd();
            }
            else
            {
                font = shape.ChildShapes();
            }
            part.Owner = font;
            arrayList.Add(part);
        }
        return arrayList;
    }

    /// <summary>
    /// Unlike BuildNameList, each piece receives a new FontFormat filled by CopyFrom, taken from
    /// the run's ajse font or else the root's existing font. This means a piece never holds the
    /// cell's own font object. When both fonts are null, the piece has no Owner.
    /// </summary>
    internal ArrayList BuildFormulaParts()
    {
        ArrayList arrayList = new ArrayList();
        SheetShape root = GetRoot();
        if (IsFormula2())
        {
            Anchor anchor = (Anchor)Value;
            ArrayList segments = anchor.alsg(Workbook.Workbook, this);
            FontFormat defaultFont = root.ExistingChildShapes();
            for (int j = 0; j < segments.Count; j++)
            {
                Segment segment = (Segment)segments[j];
                SplitSegment splitSegment = new SplitSegment();
                splitSegment.Text = anchor.Label.Substring(segment.ajsc(), segment.ajsb());
                FontFormat font = segment.ajse();
                if (font == null)
                {
                    font = defaultFont;
                }
                if (font != null)
                {
                    splitSegment.Owner = new FontFormat(Workbook.Workbook, null, false);
                    splitSegment.Owner.CopyFrom(font);
                }
                arrayList.Add(splitSegment);
            }
        }
        else
        {
            // A non-Anchor value yields one piece with the formula text, where BuildNameList uses
            // the display text.
            SplitSegment splitSegment = new SplitSegment();
            splitSegment.Text = GetFormulaText();
            FontFormat font = root.ExistingChildShapes();
            if (font != null)
            {
                splitSegment.Owner = new FontFormat(Workbook.Workbook, null, false);
                splitSegment.Owner.CopyFrom(font);
            }
            arrayList.Add(splitSegment);
        }
        return arrayList;
    }

    /// <summary>
    /// Value must be a ResourceEntry. The table is written into Payload and, only when Content
    /// exists, into its aboj bytes as well, with -1, -1 passed for the position arguments.
    /// </summary>
    internal void ApplyFormatting(Hashtable table)
    {
        ResourceEntry entry = (ResourceEntry)Value;
        BinaryFieldCodec.WriteHashtable(entry.Payload, -1, -1, table, Workbook.Workbook);
        if (entry.Content == null)
        {
            return;
        }
        BinaryFieldCodec.WriteHashtable(entry.Content.aboj(), -1, -1, table, Workbook.Workbook);
    }

    internal bool IsMerged()
    {
        return Workbook.Grid.kbh(Row, (int)Column);
    }

    internal CellRange2 GetMergeArea()
    {
        return Workbook.Grid.kbf(Workbook, Row, (int)Column);
    }

    internal string Text()
    {
        return string.Empty;
    }

    internal void Text(string value)
    {
    }

    /// <summary>
    /// Returns at once when HasOwnValue is false. The Content bytes and range are read before
    /// Content is cleared. Then each cell in the loop bounds that has a formula, matches token 1,
    /// and reads back this cell's row and column as its dimensions receives its own rewritten copy
    /// of the bytes.
    /// </summary>
    internal void CopyBlockValues()
    {
        if (!HasOwnValue())
        {
            return;
        }
        ResourceEntry entry = (ResourceEntry)Value;
        byte[] array = new byte[entry.Content.aboj().Length];
        Array.Copy(entry.Content.aboj(), array, array.Length);
        CellRange7 range = entry.Content.aboh();
        int startRow = range.StartRow;
        int startColumn = range.StartColumn;
        int endRow = range.EndRow;
        int endColumn = range.EndColumn;
        entry.Content = (PictureData)null;
        for (int i = startRow; i <= startColumn; i++)
        {
            for (int j = endRow; j <= endColumn; j++)
            {
                Cell3 cell = Workbook.GetCellAt(i, j);
                if (cell == null || !cell.HasFormula())
                {
                    continue;
                }
                entry = (ResourceEntry)cell.Value;
                if (!Workbook.Workbook.rew().MatchesCellToken(1, entry.Payload))
                {
                    continue;
                }
                int sourceRow = 0;
                int sourceColumn = 0;
                Workbook.Workbook.rew().ReadDimensions(entry.Payload, out sourceRow, out sourceColumn);
                if (sourceRow != Row || sourceColumn != Column)
                {
                    continue;
                }
                // Each target gets a fresh copy, so WriteRange for one cell's row and column does
                // not alter another cell's bytes.
                byte[] copy = new byte[array.Length];
                Array.Copy(array, copy, array.Length);
                BinaryFieldCodec.WriteRange(copy, -1, -1, cell.Row, (int)cell.Column, Workbook.Workbook);
                entry.Payload = copy;
            }
        }
    }

    /// <summary>
    /// Builds a shared formula over rowCount by columnCount cells with this cell at the top-left,
    /// and throws ArgumentOutOfRangeException for a size of zero or less. For example, rowCount 2
    /// and columnCount 3 at row 4, column 1 covers rows 4 and 5 and columns 1 to 3, which writes
    /// five copies. When acxk is set, every touched cell is passed to acxl.yno.
    /// </summary>
    internal void SetTextRange(string formula, int rowCount, int columnCount)
    {
        if (rowCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ResolveValue();
        string text = formula.Trim();
        Workbook.Workbook.rew().SetSharedFormula(this, text, rowCount, columnCount);
        if (Workbook.Workbook.rdq().acxk)
        {
            Workbook.Workbook.rdq().acxl.yno(this);
        }
        // The data is read once, after SetSharedFormula, so every copy matches this cell's bytes
        // at that point.
        byte[] data = GetData();
        for (int row = Row; row < Row + rowCount; row++)
        {
            for (int column = Column; column < Column + columnCount; column++)
            {
                if (row == Row && column == Column)
                {
                    continue;
                }
                Cell3 cell = Workbook.GetCellAtWithFlag(row, column, false);
                cell.ResolveValue();
                byte[] array = new byte[data.Length];
                Array.Copy(data, array, data.Length);
                cell.Value = new ResourceEntry(null, array, null);
                if (cell.Workbook.Workbook.rdq().acxk)
                {
                    cell.Workbook.Workbook.rdq().acxl.yno(cell);
                }
            }
        }
    }

    /// <summary>
    /// Derives the sizes from the range fields exactly as written, so StartRow 3 and StartColumn 5
    /// give a rowCount of 3. It stores the range in Content through abog and returns the Payload
    /// array itself, not a copy.
    /// </summary>
    internal byte[] ExportRangeBytes(string formula, CellRange7 range)
    {
        int rowCount = range.StartColumn - range.StartRow + 1;
        int columnCount = range.EndColumn - range.EndRow + 1;
        if (rowCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (columnCount <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        ResolveValue();
        Workbook.Workbook.rew().SetSharedFormula(this, formula.Trim(), rowCount, columnCount);
        ResourceEntry entry = (ResourceEntry)Value;
        entry.Content.abog(range);
        return entry.Payload;
    }

    /// <summary>
    /// Stores a copy, so later changes to the caller's array do not reach the cell.
    /// </summary>
    internal void SetRawBytes(byte[] data)
    {
        byte[] array = new byte[data.Length];
        Array.Copy(data, array, data.Length);
        Value = new ResourceEntry(null, array, null);
    }

    /// <summary>
    /// Only a ResourceEntry is affected, and only its Name is cleared.
    /// </summary>
    internal void ClearAttributes()
    {
        if (Value == null)
        {
            return;
        }
        if (Value is ResourceEntry)
        {
            ResourceEntry entry = (ResourceEntry)Value;
            entry.Name = null;
        }
    }

    /// <summary>
    /// Joins the address, the type name, the display text (unless the type is asxx) and the formula
    /// text (when one exists). Each part is preceded by 11 spaces, and 11 more spaces follow at the
    /// end.
    /// </summary>
    public override string ToString3()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(' ', 11);
        stringBuilder.Append(Address());
        stringBuilder.Append(' ', 11);
        stringBuilder.Append(CellFormatter.gco(ValueType()));
        if (ValueType() != CellType2.asxx)
        {
            stringBuilder.Append(' ', 11);
            stringBuilder.Append(GetDisplayText());
        }
        if (HasFormula())
        {
            stringBuilder.Append(' ', 11);
            stringBuilder.Append(GetText());
        }
        stringBuilder.Append(' ', 11);
        return stringBuilder.ToString();
    }
}

/// <summary>
/// Captures the cell's computed index and its Value reference at construction. The reference points
/// to the same object as the cell's Value, not to a copy.
/// </summary>
internal class CellSnapshot
{
    internal int Index;
    internal object Value;
    internal CellSnapshot(Cell3 cell)
    {
        Index = cell.ComputeIndex();
        Value = cell.Value;
    }
}
