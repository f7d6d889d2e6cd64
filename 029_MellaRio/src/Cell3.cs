internal partial class Cell3 {
    private int Row;
    private short Column;
    private SheetDataWriter Workbook;
    internal object Value;
    /// <summary>
    /// Cells registered through AddChild, created on first add; it stays null until then.
    /// </summary>
    internal System.Collections.ArrayList children;

    public System.Collections.IEnumerator GetChildEnumerator() {
        // Callers must handle a null enumerator when no child was ever added, because no empty
        // list is created here.
        if (children == null) {
            return null;
        }
        return children.GetEnumerator();
    }

    internal void AddChild(Cell3 child) {
        if (child == null) {
            return;
        }
        // Adding is skipped whenever this workbook-level check returns false, so the list may stay
        // empty even after calls to AddChild.
        if (!Workbook.Workbook.rdq().acyd().xgi()) {
            return;
        }
        if (child == this) {
            return;
        }
        if (children == null) {
            children = new System.Collections.ArrayList();
        }
        // Duplicates are dropped, so each child appears at most once; together with the self
        // check, a cell never lists itself.
        if (!children.Contains(child)) {
            children.Add(child);
        }
    }

    internal void RemoveChild(Cell3 child) {
        if (children != null) {
            children.Remove(child);
        }
    }

    internal void ClearChildren() {
        if (children != null) {
            children.Clear();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList Dependents {
        get {
            // The list is looked up from the workbook on every read using this cell's sheet, row
            // and column; it does not come from the children list.
            return Workbook.Workbook.rdq().acxm.veb(Workbook.GetOptions(), Row, Column);
        }
    }

    internal void Recalculate(bool ignoreErrors, CalcState state, bool recalcAll) {
        ParseContext context = new ParseContext(Workbook.GetOptions());
        context.flz = recalcAll;
        context.fmb(state);
        context.fly = ignoreErrors;
        // The weight is reset to 0 before writing, so failure marks (2) or in-progress marks (1)
        // left by an earlier pass do not block this one.
        Weight(0);
        WriteCell(context);
    }

    internal void WriteCell(ParseContext context) {
        int textId = 16;
        // Cells with IsFormula set are handled as a whole range through ReadRange with expand on;
        // its returned cursor is not used here.
        if (IsFormula) {
            ReadRange(context, true);
            return;
        }
        AttachTo(context);
        FormulaDecoder2 decoder = new FormulaDecoder2(context);
        byte[] payload = ((ResourceEntry)Value).Payload;
        // If the payload parses directly, the cell has its own expression; otherwise the payload
        // is read as token 1 followed by the position of an owner cell whose formula it shares.
        Expression expression = decoder.ParseTokens(payload, 0, -1, true);
        if (expression != null) {
            WriteRecord(expression, context, false);
            return;
        }
        RecordReader2 reader = decoder.Parser();
        reader.__n5feceb66ffc86f38d952786c(payload, 0, -1);
        // Every failure path below sets weight 2 and returns without writing a record, tracing
        // first only when tracing is enabled.
        if (!reader.HasRemaining()) {
            Weight(2);
            return;
        }
        byte token = payload[reader.GetPosition()];
        if (token != 1) {
            if (DiagnosticHelper.IsTraceEnabled()) {
                DiagnosticHelper.Trace(AppendPath(null, this).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)).Append(token).Append(']').ToString());
            }
            Weight(2);
            return;
        }
        AreaRange area = reader.__n5feceb66ffc86f38d952786c(context);
        // The owner reference must consume the whole payload; any trailing bytes count as a
        // failure.
        if (reader.HasRemaining()) {
            if (DiagnosticHelper.IsTraceEnabled()) {
                DiagnosticHelper.Trace(AppendPath(null, this).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)).ToString());
            }
            Weight(2);
            return;
        }
        object key = context.fmb(context.flw, area.abdc(), area.abdf());
        ChildNode shared = (ChildNode)context.fmf(key);
        if (shared != null) {
            expression = shared.Target;
            // A cached expression is shifted by this cell's offset from the cell that last used
            // it, then re-anchored here. If it was last used at row 5, column 2 and this cell is
            // row 8, column 2, it shifts by (3, 0) and the cached position becomes row 8.
            expression.__n5feceb66ffc86f38d952786c(Row - shared.Position, Column - shared.Length);
            shared.Position = Row;
            shared.Length = Column;
            WriteRecord(expression, context, false);
            return;
        }
        Cell3 owner = Workbook.GetCellAt(area.abdc(), area.abdf());
        // The owner must exist and either be this cell or hold a formula itself.
        if (owner == null || (owner != this && !owner.HasFormula())) {
            if (DiagnosticHelper.IsTraceEnabled()) {
                DiagnosticHelper.Trace(AppendPath(null, this).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)).ToString());
            }
            Weight(2);
            return;
        }
        PictureData data = owner.Data;
        if (data == null) {
            if (DiagnosticHelper.IsTraceEnabled()) {
                DiagnosticHelper.Trace(AppendPath(null, this).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)).ToString());
            }
            Weight(2);
            return;
        }
        expression = decoder.ParseTokens(data.aboj(), 0, -1, true);
        // Only when this comparison holds is the parsed expression cached under the key, so later
        // cells sharing this owner reuse and shift it instead of parsing again.
        if (data.aboh().StartColumn > data.aboh().StartRow || data.aboh().EndColumn > data.aboh().EndRow) {
            shared = new ChildNode(data.aboh(), expression);
            context.fmb(key, shared);
        }
        WriteRecord(expression, context, false);
    }

    private StyledRangeCursor ReadRange(ParseContext context, bool expand) {
        int textId = 15;
        AttachTo(context);
        FormulaDecoder2 decoder = new FormulaDecoder2(context);
        RecordReader2 reader = decoder.Parser();
        byte[] payload = ((ResourceEntry)Value).Payload;
        reader.__n5feceb66ffc86f38d952786c(payload, 0, -1);
        // The payload is read as an owner position, and the context is moved to that owner before
        // evaluating.
        AreaRange area = reader.__n5feceb66ffc86f38d952786c(context);
        Cell3 cell = Workbook.GetCellAt(area.abdc(), area.abdf());
        if (cell == null || !cell.HasFormula()) {
            Weight(2);
            return null;
        }
        SheetDataWriter sheet = Workbook;
        context.CurrentRow = area.abdc();
        context.CurrentColumn = (short)area.abdf();
        PictureData data = cell.Data;
        CellRange7 range = data.aboh();
        int rowStart = range.StartRow;
        int columnStart = range.EndRow;
        // Both spans add one to a difference of bounds. StartColumn 7 with StartRow 4 gives 4, and
        // these spans bound every loop over the range.
        context.flu = range.StartColumn - rowStart + 1;
        context.flv = (short)(range.EndColumn - columnStart + 1);
        object key = context.fmb(context.CurrentRow, context.CurrentColumn, context.flw);
        RangeCursor cursor = context.fmf(key);
        ArrayRange values = null;
        // The owner's expression is evaluated only when no cursor is cached under this key;
        // otherwise the cached cursor is used and values stays null.
        if (cursor == null) {
            Expression expression = decoder.ParseTokens(data.aboj(), 0, -1, true);
            int weight = cell.Weight();
            // Weight 1 means the owner is still being evaluated further up this same call chain.
            // That throws a FormulaError unless the context allows errors, in which case it is
            // treated like weight 2.
            switch (weight) {
            case 1:
                if (!context.fly) {
                    throw new RecordException(ErrorCode.FormulaError, string.Concat(DescribePath(cell), cell == this ? "" : string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId), Address)));
                }
                DiagnosticHelper.Trace(DescribePath(cell));
                weight = 2;
                break;
            case 2:
                DiagnosticHelper.Trace(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId), DescribePath(cell), cell == this ? "" : string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId), Address)));
                break;
            }
            // When there is no expression or a failure is marked, every cell in the range gets
            // weight 2 so none of them is written later.
            if (expression == null || weight == 2) {
                for (int row = 0; row < context.flu; row++) {
                    Track track = sheet.GetCellStore()[rowStart + row];
                    for (int column = 0; column < context.flv; column++) {
                        track[columnStart + column].Weight = 2;
                    }
                }
                return null;
            }
            context.fmo(cell);
            // The owner is marked 1 only while its expression evaluates and is reset to 0 right
            // after. That is what lets the case above detect re-entry.
            cell.Weight(1);
            values = expression.__n5feceb66ffc86f38d952786c(context, global::ValueKind.Reference);
            // A single non-array result is unwrapped repeatedly until it becomes an array or
            // resolves to itself. If it resolves to nothing, it ends as a constant holding null.
            while (values.IsSingle && expression.__n5feceb66ffc86f38d952786c(context) != global::ValueKind.Array) {
                Expression first = values.Resolve(0, 0);
                if (first == null || object.ReferenceEquals(first, expression)) {
                    break;
                }
                expression = first.__nd4735e3a265e16eee03f5971(context);
                if (expression == null) {
                    values = new ConstantExpression((Expression)null);
                    break;
                }
                values = expression.__n5feceb66ffc86f38d952786c(context, global::ValueKind.Array);
            }
            cell.Weight(0);
            context.fmr();
            SlotKind kind = values.Kind;
            if (kind == SlotKind.Reference || kind == SlotKind.Area || kind == SlotKind.Area3D) {
                // A reference-like result is cached as a cursor unless the caller expands a
                // one-by-one range. Any other kind forces expansion.
                if (!expand || context.flu > 1 || context.flv > 1) {
                    cursor = new StyledRangeCursor(range, values);
                    context.fmb(key, cursor);
                }
            } else {
                expand = true;
            }
        }
        if (!expand) {
            return (StyledRangeCursor)cursor;
        }
        for (int row = 0; row < context.flu; row++) {
            Track track = sheet.GetCellStore()[rowStart + row];
            for (int column = 0; column < context.flv; column++) {
                Cell3 target = track[columnStart + column];
                // Only cells still at weight 0 are written, so cells marked as failed or in
                // progress keep their state.
                if (target.Weight() == 0) {
                    target.WriteRecord(LocateCell(values, context, row, column), context, false);
                }
            }
        }
        if (cursor != null) {
            // The cached cursor is passed back to the context once expansion is done.
            context.fmq(key);
        }
        return null;
    }

    private string DescribePath(Cell3 cell) {
        int textId = 12;
        return AppendPath(new System.Text.StringBuilder().Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)), cell).ToString();
    }

    private System.Text.StringBuilder AppendPath(System.Text.StringBuilder builder, Cell3 cell) {
        int textId = 15;
        if (builder == null) {
            builder = new System.Text.StringBuilder();
        }
        builder.Append(cell.Workbook.GetOptions().jsx()).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId)).Append(cell.Address);
        return builder;
    }

    private Expression LocateCell(ArrayRange values, ParseContext context, int row, int column) {
        // The value is sliced at the given offset, then resolved until it is an array kind. A
        // value whose single slot resolves to itself is returned as is, and a failed resolve
        // returns null.
        Expression value = FormulaEvaluator5.SliceValue(values, context, global::ValueKind.Array, row, column);
        while (value != null && value.__n5feceb66ffc86f38d952786c(context) != global::ValueKind.Array) {
            value = value.__nd4735e3a265e16eee03f5971(context);
            if (value == null) {
                return null;
            }
            values = value.__n5feceb66ffc86f38d952786c(context, global::ValueKind.Array);
            if (values.IsSingle && object.ReferenceEquals(values.Resolve(0, 0), value)) {
                return value;
            }
            value = FormulaEvaluator5.SliceValue(values, context, global::ValueKind.Array, row, column);
        }
        return value;
    }

    internal void EvaluateSafely(bool ignoreErrors, CalcState state) {
        int textId = 19;
        // Cells without a formula are left untouched.
        if (!HasFormula()) {
            return;
        }
        try {
            CellStyle5 evaluator = new CellStyle5(Workbook.Workbook.rdq());
            evaluator.ahwz(ignoreErrors, state);
            evaluator.ahwz(DeliveryMode.Direct);
            object result = evaluator.ahxb(this);
            // The result is applied only after evaluation succeeds. When ignoreErrors is set, a
            // thrown exception is swallowed and the previous value stays.
            ApplyValue(result, 2);
        } catch (System.Exception ex) {
            if (!ignoreErrors) {
                string[] parts = new string[5];
                parts[0] = DiagnosticHelper.GetMessage(ex);
                parts[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId);
                parts[2] = Address();
                parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textId);
                parts[4] = Workbook.GetOptions().jsx();
                // The original exception message is joined with the cell address and sheet text
                // into one FormulaError message.
                throw new RecordException(ErrorCode.FormulaError, string.Concat(parts));
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetDataWriter Workbook2() {
            return Workbook;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SheetContext Sheet()
    {
            return Workbook.GetOptions();
    }

    internal void ParseRecord(byte[] record, RecordContext context) {
        // The record must be at least 20 bytes for this copy and at least 23 for the block checks
        // below; the block holds everything after byte 20.
        byte[] block = new byte[record.Length - 20];
        System.Array.Copy(record, 20, block, 0, block.Length);
        // When bytes 12 and 13 are both 255, byte 6 selects the kind of cached result. Otherwise
        // bytes 6 to 13 are read as a double.
        if (record[12] == 255 && record[13] == 255) {
            switch (record[6]) {
            case 0:
                // Kind 0 leaves Value as it was before this call.
                break;
            case 1:
                Value = record[8] != 0 ? SpreadsheetConstants.TrueValue : SpreadsheetConstants.FalseValue;
                break;
            case 2:
                Value = ErrorConverter.vyk(record[8]);
                break;
            case 3:
                Value = null;
                break;
            default:
                double result = System.BitConverter.ToDouble(record, 6);
                // A zero result, including negative zero since it compares equal to 0d, is stored
                // as the shared ZeroInt constant instead of a double.
                if (result == 0d) {
                    Value = SpreadsheetConstants.ZeroInt;
                } else {
                    Value = result;
                }
                break;
            }
        } else {
            double number = System.BitConverter.ToDouble(record, 6);
            if (number == 0d) {
                Value = SpreadsheetConstants.ZeroInt;
            } else {
                Value = number;
            }
        }
        // The cached result is wrapped together with the raw block, which WriteCell and ReadRange
        // later read back as Payload.
        Value = new ResourceEntry((string)null, block, Value);
        // Only a block starting 5, 0, 1 goes on to the owner lookup; every other block keeps
        // IsLocked unset.
        if (block[0] != 5 || block[1] != 0 || block[2] != 1) {
            return;
        }
        int row = 0;
        int column = 0;
        Workbook.Workbook.rew().khs(block, out row, out column);
        Cell3 owner = Workbook.GetCellAt(row, column);
        // The wrapped value is locked only when the referenced owner exists, has a formula and
        // data, and its data check passes.
        if (owner == null || !owner.HasFormula() || owner.Data == null || !owner.Data().aboi()) {
            return;
        }
        ((ResourceEntry)Value).IsLocked = true;
    }
}
