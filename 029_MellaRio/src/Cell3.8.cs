internal partial class Cell3 {
    /// <summary>
    /// Parsing is attempted twice. The decoder first parses the whole payload as one token stream.
    /// If that yields nothing, the payload is read again as a single area token of type 1 or 2, and
    /// anything left after that token makes the result null.
    /// </summary>
    private Expression ReadFormula(ParseContext context, bool isArray) {
        if (!HasFormula()) {
            return null;
        }
        ResourceEntry entry = (ResourceEntry)Value;
        FormulaDecoder2 decoder = new FormulaDecoder2(context);
        byte[] payload = entry.Payload;
        Expression expression = decoder.ParseTokens(payload, 0, -1, isArray);
        if (expression != null) {
            return expression;
        }
        RecordReader2 reader = decoder.Parser();
        reader.Reset(payload, 0, -1);
        if (!reader.HasRemaining()) {
            return null;
        }
        // The reader has already been reset to the payload, so the byte at its current position is
        // the type of the first token. Any type other than 1 or 2 falls through to return null.
        byte tokenType = payload[reader.GetPosition()];
        switch (tokenType) {
        case 1:
        case 2: {
            AreaRange area = reader.ReadArea(context);
            if (reader.HasRemaining()) {
                return null;
            }
            // Both token types are resolved through the cell at the area's coordinates. A missing
            // cell gives null rather than an exception.
            Cell3 source = Workbook.GetCellAt(area.abdc(), area.abdf());
            if (source == null) {
                return null;
            }
            // For type 1, the referenced cell's own Data bytes are parsed with the same decoder
            // and array flag, so the result is that cell's expression.
            if (tokenType == 1) {
                if (!source.HasFormula()) {
                    return null;
                }
                PictureData data = source.Data;
                if (data == null) {
                    return null;
                }
                return decoder.ParseTokens(data.GetBytes(), 0, -1, isArray);
            }
            CellFormatRecord2 format = source.Info;
            if (format == null) {
                return null;
            }
            // For type 2, a SUM array constant is built from the referenced cell's format. It
            // always has two slots, and a slot stays null when its flag is off. For example,
            // emphasized but not plain gives { Address, null }.
            ArrayConstant arrayConstant = new ArrayConstant(FunctionDefinition.CreateFromFormula("SUM"));
            Expression[] arguments = new Expression[2];
            if (format.IsEmphasized) {
                arguments[0] = new StringValue(format.Address);
            }
            if (format.IsPlain()) {
                arguments[1] = new StringValue(format.EndAddress);
            }
            arrayConstant.SetElements(arguments);
            return arrayConstant;
        }
        }
        return null;
    }
    internal string GetFormulaText2() {
        return RenderFormula(new ParseContext(Workbook.GetOptions()));
    }
    internal string RenderFormula(ParseContext context) {
        // The cell is attached to the context before parsing, so references in the expression can
        // be resolved against this cell.
        AttachTo(context);
        Expression expression = this.ReadFormula(context, false);
        if (expression != null) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append('=');
            // Only an array-kind result whose context name is the empty string is wrapped in
            // braces. For example, it renders as ={...}, while other expressions render as =....
            if (expression.GetValueKind() == SlotKind.Array && "".Equals(((ArrayConstant)expression).Context3().GetName())) {
                builder.Append('{');
                expression.AppendTo(builder, context);
                builder.Append('}');
            } else {
                expression.AppendTo(builder, context);
            }
            return builder.ToString();
        } else {
            return null;
        }
    }
    /// <summary>
    /// The rendered text is cached in entry.Name and reused until something clears it. SetData sets
    /// Name to null, so it forces a fresh render on the next call. Calculation is brought up to
    /// date before the cache is read.
    /// </summary>
    public string GetText() {
        if (HasFormula()) {
            Workbook.Workbook.GetCalculationState().EnsureCalculated();
            ResourceEntry entry = (ResourceEntry)Value;
            if (entry.Name == null || entry.Name == "") {
                entry.Name = Workbook.Workbook.GetFormulaRenderer().Render(this);
            }
            return entry.Name;
        }
        return null;
    }
    /// <summary>
    /// ResolveValue runs even when the text is null or empty. In that case nothing is written, but
    /// the cell is still marked dirty when tracking is on.
    /// </summary>
    public void SetText(string text) {
        ResolveValue();
        if (text != null && text != "") {
            Workbook.Workbook.GetFormulaCodec().WriteFormulaValue(this, text.Trim(), (byte)0, true);
        }
        if (Workbook.Workbook.GetCalculationState().IsTracking) {
            Workbook.Workbook.GetCalculationState().Tracker.MarkDirty(this);
        }
    }
    /// <summary>
    /// Unlike GetText, nothing is cached here and calculation is not forced. An entry with no
    /// payload, such as one stored by SetPrefixedValue with parsing disabled, yields its stored
    /// Name as is.
    /// </summary>
    internal string GetValue() {
        if (HasFormula()) {
            ResourceEntry entry = (ResourceEntry)Value;
            if (entry.Payload == null) {
                return entry.Name;
            }
            return Workbook.Workbook.GetFormulaRenderer().Render(this);
        }
        return null;
    }
    /// <summary>
    /// When formula parsing is disabled, the raw text is kept only as the entry's Name with no
    /// payload. Concatenating with "" turns a null argument into an empty string, so Name is never
    /// null on this path.
    /// </summary>
    internal void SetPrefixedValue(string text) {
        if (Workbook.Workbook.GetCalculationState().GetSettings().IsFormulaParsingEnabled()) {
            Workbook.Workbook.GetFormulaCodec().WriteFormulaValue(this, text.Trim(), (byte)0, false);
        } else {
            ResourceEntry entry = new ResourceEntry();
            entry.Name = "" + text;
            Value = entry;
        }
    }
    public string GetFormula() {
        if (HasFormula()) {
            Workbook.Workbook.GetCalculationState().EnsureCalculated();
            return CellReferenceHelper.FormatRangeAddress(this);
        }
        return null;
    }
    public void SetFormula(string formula) {
        // The formula's reference style is converted relative to this cell's row and column before
        // it goes through the same path as SetText.
        string converted = CellReferenceHelper.ConvertReferenceStyle(formula, Row, (int)Column);
        SetText(converted);
    }
    /// <summary>
    /// This does the same write as SetText but skips ResolveValue and dirty tracking. Null or empty
    /// text is a no-op.
    /// </summary>
    internal void WriteText(string text) {
        if ((text == null) || (text == ""))
            return;
        Workbook.Workbook.GetFormulaCodec().WriteFormulaValue(this, text.Trim(), (byte)0, true);
    }
    public bool HasValue() {
        // When the payload matches the codec's cell token 1, the flag is read from the Data bytes
        // of the cell at the decoded row and column instead of from this cell. If that cell does
        // not exist, the result is false.
        if (HasFormula()) {
            Workbook.Workbook.GetCalculationState().EnsureCalculated();
            byte[] data = GetData();
            if (Workbook.Workbook.GetFormulaCodec().MatchesCellToken((byte)1, data)) {
                int row;
                int column;
                Workbook.Workbook.GetFormulaCodec().ReadDimensions(data, out row, out column);
                Cell3 source = Workbook.GetCellAt(row, column);
                if (source != null) {
                    PictureData sourceData = source.Data;
                    byte[] bytes = sourceData.GetBytes();
                    return BinaryFieldCodec.ReadFlagValue(bytes, -1, -1, Workbook.Workbook);
                } else {
                    return false;
                }
            } else {
                return BinaryFieldCodec.ReadFlagValue(data, -1, -1, Workbook.Workbook);
            }
        }
        return false;
    }
    internal CellBuffer CreateBuffer() {
        if (HasFormula()) {
            Workbook.Workbook.GetCalculationState().EnsureCalculated();
            byte[] data = GetData();
            CellBuffer buffer = new CellBuffer();
            // The named entries are decoded from this cell's payload into a new buffer. The cell's
            // row and column and the workbook's list separator are passed with the payload.
            BinaryFieldCodec.ReadNamedEntries(data, -1, -1, Row, (int)Column, Workbook.Workbook, Workbook, buffer, false, null, Workbook.GetOptions().GetListSeparator());
            return buffer;
        } else {
            return null;
        }
    }
    public Cell3[] GetNeighbours(bool includeSelf) {
        return Workbook.GetNeighbourCells(includeSelf, Row, (int)Column);
    }
    /// <summary>
    /// Only cells whose Value is a ResourceEntry carry a payload. Every other cell reports null.
    /// </summary>
    internal byte[] GetData() {
        if (HasFormula()) {
            return ((ResourceEntry)Value).Payload;
        }
        return null;
    }
    /// <summary>
    /// A new entry is created only when the cell has no formula entry yet. Clearing Name
    /// invalidates the text cached by GetText.
    /// </summary>
    internal void SetData(byte[] data) {
        if (!HasFormula()) {
            Value = new ResourceEntry();
        }
        ResourceEntry entry = (ResourceEntry)Value;
        entry.Name = null;
        entry.Payload = data;
    }
    /// <summary>
    /// The data must be non-empty, because byte 0 is read before any length check. It must also
    /// hold at least 15 bytes when byte 0 is 5, because bytes 13 and 14 are copied.
    /// </summary>
    internal void SetBinaryData(byte[] data) {
        if (data == null) {
            return;
        }
        // The layout is repacked into 15 bytes. Bytes 5 to 8 stay in place, bytes 13 and 14 move
        // to 9 and 10, byte 4 is kept, and byte 0 becomes 7. For example, a value 0x2A at index 13
        // ends up at index 9.
        if (data[0] == 5 && (data[4] == 1 || data[4] == 2)) {
            byte[] converted = new byte[15];
            converted[0] = 7;
            converted[4] = data[4];
            System.Array.Copy(data, 5, converted, 5, 4);
            System.Array.Copy(data, 13, converted, 9, 2);
            data = converted;
        }
        SetData(data);
    }
    public int MeasureSize() {
        SheetShape shape = NewNode();
        return TextHelpers.MeasureCellText(GetDisplayText(), shape.ExistingChildShapes());
    }
    /// <summary>
    /// This works as the reverse of SetBinaryData's repacking. A payload matching cell token 1
    /// becomes 17 bytes with byte 0 set to 5, byte 4 set to 1 and byte 9 set to 4. Bytes 5 to 8
    /// stay in place and bytes 9 and 10 move to 13 and 14. Any other payload is returned unchanged.
    /// </summary>
    internal byte[] GetEncodedData() {
        byte[] data = GetData();
        if (data == null) {
            return null;
        }
        if (!Workbook.Workbook.GetFormulaCodec().MatchesCellToken((byte)1, data)) {
            return data;
        }
        byte[] encoded = new byte[17];
        encoded[0] = 5;
        encoded[4] = 1;
        System.Array.Copy(data, 5, encoded, 5, 4);
        encoded[9] = 4;
        System.Array.Copy(data, 9, encoded, 13, 2);
        return encoded;
    }
    internal bool HasSharedFormula() {
        if (HasFormula()) {
            return ((ResourceEntry)Value).HasData;
        }
        return false;
    }
    /// <summary>
    /// Only cells whose entry is locked, as set by SetTextRegion, have bounds. A member cell
    /// without its own Content borrows the range from the cell whose coordinates are encoded in its
    /// payload.
    /// </summary>
    internal CellRange7 GetBounds() {
        if (!IsFormula()) {
            return default(CellRange7);
        }
        ResourceEntry entry = (ResourceEntry)Value;
        if (entry.Content != null) {
            return entry.Content.GetRange();
        }
        byte[] data = entry.Payload;
        int row;
        int column;
        Workbook.Workbook.GetFormulaCodec().ReadDimensions(data, out row, out column);
        Cell3 source = Workbook.GetCellAtWithFlag(row, column, false);
        entry = (ResourceEntry)source.Value;
        return entry.Content.GetRange();
    }
    internal bool HasOwnValue() {
        if (HasFormula()) {
            return ((ResourceEntry)Value).HasPendingContent;
        }
        return false;
    }
    internal bool IsFormula() {
        if (HasFormula()) {
            return ((ResourceEntry)Value).IsLocked;
        }
        return false;
    }
    internal bool IsLinked() {
        if (HasFormula()) {
            return ((ResourceEntry)Value).ValidateData(Workbook);
        }
        return false;
    }
    public bool IsDirty() {
        if (!HasFormula()) {
            return false;
        }
        return ((ResourceEntry)Value).MatchesData(Workbook);
    }
    /// <summary>
    /// The cell is located from the coordinates encoded in this cell's payload, without the flag
    /// that GetCellAtWithFlag takes as true elsewhere.
    /// </summary>
    internal Cell3 ResolveCell() {
        int row;
        int column;
        Workbook.Workbook.GetFormulaCodec().ReadDimensions(GetData(), out row, out column);
        return Workbook.GetCellAtWithFlag(row, column, false);
    }
    /// <summary>
    /// This only acts when the payload points at another cell. That cell must hold a formula with
    /// non-empty Content, and then that cell, not this one, copies its block values.
    /// </summary>
    internal void Refresh() {
        if (!HasFormula()) {
            return;
        }
        ResourceEntry entry = (ResourceEntry)Value;
        byte[] data = entry.Payload;
        if (Workbook.Workbook.GetFormulaCodec().MatchesCellToken((byte)1, data)) {
            int row;
            int column;
            Workbook.Workbook.GetFormulaCodec().ReadDimensions(data, out row, out column);
            Cell3 source = Workbook.GetCellAt(row, column);
            if (source != null && source.HasFormula()) {
                entry = (ResourceEntry)source.Value;
                if (entry.Content != null && !entry.Content.IsEmpty()) {
                    source.CopyBlockValues();
                }
            }
        }
    }
    /// <summary>
    /// Both counts must be at least 1. The bottom-right cell at Row + rowCount - 1 and Column +
    /// columnCount - 1 is validated before anything is written, so an out-of-range region changes
    /// nothing.
    /// </summary>
    internal void SetTextRegion(string text, int rowCount, int columnCount) {
        if (rowCount <= 0 || columnCount <= 0) {
            throw new System.ArgumentOutOfRangeException();
        }
        SpreadsheetUtilities.ValidateCellCoordinates(Row + rowCount - 1, Column + columnCount - 1);
        ResolveValue();
        string formula = text.Trim();
        Workbook.Workbook.GetFormulaCodec().SetArrayFormula(this, formula, rowCount, columnCount);
        // The anchor's payload, produced by SetArrayFormula, is the template for every other cell
        // in the block. Locking the anchor makes IsFormula and GetBounds treat it as part of the
        // region.
        byte[] data = ((ResourceEntry)Value).Payload;
        ((ResourceEntry)Value).IsLocked = true;
        for (int row = Row; row < Row + rowCount; row++) {
            for (int column = Column; column < Column + columnCount; column++) {
                if (row == Row && column == Column) {
                    continue;
                }
                Cell3 cell = Workbook.GetCellAtWithFlag(row, column, false);
                cell.ResolveValue();
                // Each cell receives its own copy of the payload, so later changes to one cell's
                // bytes do not alter the others.
                byte[] copy = new byte[data.Length];
                System.Array.Copy(data, copy, data.Length);
                cell.Value = new ResourceEntry(formula, copy, null);
                ((ResourceEntry)cell.Value).IsLocked = true;
                if (cell.Workbook.Workbook.GetCalculationState().IsTracking) {
                    cell.Workbook.Workbook.GetCalculationState().Tracker.MarkDirty(cell);
                }
            }
        }
    }
    /// <summary>
    /// The anchor gets a type 2 reference to its own position, which ReadFormula later turns into a
    /// SUM array constant built from the format attached here.
    /// </summary>
    internal void ApplyStyle(int rowCount, int columnCount, bool hasAddresses, bool option, string address, string endAddress, bool isWrapped, bool isShaded) {
        ResolveValue();
        byte[] data = Workbook.Workbook.GetFormulaCodec().GetTokenBuilder().CreateReference((byte)2, Row, (int)Column);
        ResourceEntry entry = new ResourceEntry(null, data, null);
        Value = entry;
        CellFormatRecord2 format = new CellFormatRecord2();
        // The range fields are filled so that StartRow and StartColumn hold the first and last
        // row, and EndRow and EndColumn hold the first and last column. This is the same way
        // Propagate reads them. For example, at row 3, column 5 with a 2 by 4 block, the range
        // gets 3, 4, 5, 8.
        CellRange7 range = default(CellRange7);
        range.StartRow = Row;
        range.StartColumn = Row + rowCount - 1;
        range.EndRow = Column;
        range.EndColumn = Column + columnCount - 1;
        format.Owner = range;
        entry.Owner = format;
        format.IsWrapped = isWrapped;
        format.IsShaded = isShaded;
        if (hasAddresses) {
            format.IsBold = true;
            format.Address = address;
            format.EndAddress = endAddress;
        } else if (format.IsPlain()) {
            format.IsBold = false;
            format.IsItalic = false;
            format.EndAddress = address;
        } else {
            format.IsBold = false;
            format.IsItalic = true;
            format.EndAddress = address;
        }
        // The other cells get copies of the anchor's reference bytes but no format of their own.
        for (int row = Row; row < Row + rowCount; row++) {
            for (int column = Column; column < Column + columnCount; column++) {
                if (row == Row && column == Column) {
                    continue;
                }
                Cell3 cell = Workbook.GetCellAtWithFlag(row, column, false);
                cell.ResolveValue();
                byte[] copy = new byte[data.Length];
                System.Array.Copy(data, copy, data.Length);
                cell.Value = new ResourceEntry(null, copy, null);
                if (cell.Workbook.Workbook.GetCalculationState().IsTracking) {
                    cell.Workbook.Workbook.GetCalculationState().Tracker.MarkDirty(cell);
                }
            }
        }
    }
    /// <summary>
    /// The block's Content is found either on this cell or on the cell its payload points to. With
    /// no Content, nothing changes.
    /// </summary>
    public void Propagate(bool resetContent) {
        if (!IsFormula()) {
            return;
        }
        PictureData content = null;
        ResourceEntry entry = (ResourceEntry)Value;
        if (entry.Content != null) {
            content = entry.Content;
        } else {
            byte[] data = entry.Payload;
            int sourceRow;
            int sourceColumn;
            Workbook.Workbook.GetFormulaCodec().ReadDimensions(data, out sourceRow, out sourceColumn);
            Cell3 source = Workbook.GetCellAtWithFlag(sourceRow, sourceColumn, false);
            entry = (ResourceEntry)source.Value;
            content = entry.Content;
        }
        if (content == null) {
            return;
        }
        CellRange7 range = content.GetRange();
        // Rows run from StartRow to StartColumn and columns from EndRow to EndColumn, matching how
        // ApplyStyle fills the range.
        for (int row = range.StartRow; row <= range.StartColumn; row++) {
            Track track = Workbook.GetCellStore().GetRow(row, true, true);
            if (track == null) {
                continue;
            }
            for (int column = range.EndRow; column <= range.EndColumn; column++) {
                Cell3 cell = track.FindOrInsert(column, true, true);
                if (cell == null || !cell.HasFormula()) {
                    continue;
                }
                // A reset detaches each formula cell from the block. Clearing the Content and lock
                // makes IsFormula false, and the payload is replaced with the block content's
                // bytes.
                if (resetContent) {
                    entry = (ResourceEntry)cell.Value;
                    entry.Content = null;
                    entry.IsLocked = false;
                    entry.Payload = content.GetBytes();
                } else {
                    cell.SetObject(cell.Value2());
                }
            }
        }
    }
}
