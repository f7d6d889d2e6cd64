using System.Collections;

internal partial class CellRangeScanner {
#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    internal ArrayList FindCells(Node condition, bool useBaseBounds, FormulaEvaluationCell context) {
        var matches = new ArrayList();
        var bounds = default(RangeBounds);
        if (useBaseBounds) {
            bounds = GetBaseBounds();
        } else {
            bounds = GetTrimmedBounds();
        }
        for (int x = bounds.FirstX; x <= bounds.LastX; x++) {
            for (int y = bounds.FirstY; y <= bounds.LastY; y++) {
                Cell cell = Book.Worksheet.GetCells().GetCell(x, y);
                condition.SetLeftChild(FormulaHelpers.ResolveSource(cell, context), false);
                var result = condition.Bind(context);
                if (((BoolToken)result).Value) {
                    matches.Add(new int[] {
                        x,
                        y
                    });
                }
            }
        }
        return matches;
    }
#endif
    internal ArrayList FindCells(object value, bool useBaseBounds) {
        var matches = new ArrayList();
        var bounds = default(RangeBounds);
        if (useBaseBounds) {
            bounds = GetBaseBounds();
        } else {
            bounds = GetTrimmedBounds();
        }
        for (int x = bounds.FirstX; x <= bounds.LastX; x++) {
            for (int y = bounds.FirstY; y <= bounds.LastY; y++) {
                Cell cell = Book.Worksheet.GetCells().GetCell(x, y);
                var result = CriteriaEvaluator.CompareObjectsDefault(cell.ConvertValue(), value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 10), false);
                if (result is bool && (bool)result) {
                    matches.Add(new int[] {
                        x,
                        y
                    });
                }
            }
        }
        return matches;
    }
    internal int FindBlockIndex(int level) {
        for (int index = 0; index < Lines.Count; index++) {
            BiffRecord2 record = new BiffRecord2((int[])Lines[index]);
            if (!record.IsLocked()) {
                continue;
            }
            if (record.GroupLevel() == level) {
                return index;
            }
        }
        return 0;
    }
    internal int LocateCellIndex(int row, int column) {
        BiffRecord2 record;
        int[] source = (int[])Lines[row - AnchorRight];
        int key = source[column + 4];
        for (int index = 0; index < Lines.Count; index++) {
            record = new BiffRecord2((int[])Lines[index]);
            if (!record.IsActive()) {
                continue;
            }
            if (record.Payload[column] == key) {
                return index + AnchorRight;
            }
        }
        return 0;
    }
    internal CellRangeScanner(PivotTableList workbook) {
        Level2 = -1;
        AllowFilter = true;
        AllowGroup = true;
        AllowResize = true;
        AllowMove = true;
        Prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13);
        IsInitialized = true;
        IsTracking = true;
        Bordered = true;
        Revision = -1;
        alignmentCode = 19;
        Book = workbook;
        IsLocked = true;
        CellStyles = new CellFormat5(this);
        CacheFields = new SheetTableRecord(this);
        Charts = new PropertyRecord5(this);
        Attributes = new FormatSpec();
        BinaryBlockStore = new CellRecordList();
        AllowEdit = true;
        AllowSort = true;
        Items = new WorkbookItems(this);
        Document = new ItemCollection(this);
    }
    internal NamedStyle Value()
    {
        if (Result == null) {
            return Book.Worksheet.Document().GetContext().TableStyles().CreateByCategory(CellKind3.None);
        }
        if (Result is string) {
            return Book.Worksheet.Document().GetContext().TableStyles().FindEntry((string)Result);
        }
        if (Result is CellKind3) {
            return Book.Worksheet.Document().GetContext().TableStyles().CreateByCategory((CellKind3)Result);
        }
        if (Result is NamedStyle) {
            return (NamedStyle)Result;
        }
        return Book.Worksheet.Document().GetContext().TableStyles().CreateByCategory(CellKind3.Default);
    }

    internal void Value(NamedStyle value)
    {
        Result = value;
    }
    public string Text {
        get {
            if (Result is NamedStyle) {
                return ((NamedStyle)Result).Name();
            }
            if (Result is string) {
                return (string)Result;
            }
            if (Result == null) {
                return null;
            }
            return SpreadsheetCodec.TokenTypeToText((CellKind3)Result);
        }
        set {
            IsInitialized = true;
            var kind = SpreadsheetCodec.ParseTokenType(value);
            if (kind == CellKind3.Custom || kind == CellKind3.None) {
                Result = value;
            } else {
                Result = kind;
            }
        }
    }
    public CellKind3 Kind {
        get {
            if (Result == null) {
                return CellKind3.None;
            }
            if (Result is string) {
                return CellKind3.Custom;
            }
            return (CellKind3)Result;
        }
        set {
            IsInitialized = true;
            Result = value;
        }
    }
    private void MergeFormat(CellFormat7 target, CellFormat7 source) {
        if (source.HasOption(RecordKind4.Font)) {
            if (source.HasOption(RecordKind4.FontName)) {
                target.Rules().SetNameMode(source.Rules().FontName(), source.Rules().LineMode);
            }
            if (source.HasOption(RecordKind4.FontWeight)) {
                target.Rules().Weight = source.Rules().Weight;
            }
            if (source.HasOption(RecordKind4.FontColor)) {
                target.Rules().formatData.CopyFrom(source.Rules().formatData);
                target.SetOption(RecordKind4.FontColor);
            }
            if (source.HasOption(RecordKind4.FontItalic)) {
                target.Rules().SetIsItalic(source.Rules().IsItalic());
            }
            if (source.HasOption(RecordKind4.FontSize)) {
                target.Rules().Size(source.Rules().Size());
            }
            if (source.HasOption(RecordKind4.FontUnderline)) {
                target.Rules().SetUnderlineKind(source.Rules().UnderlineKind());
            }
            if (source.HasOption(RecordKind4.FontScript)) {
                target.Rules().RawScriptOffset = source.Rules().RawScriptOffset;
            }
            if (source.HasOption(RecordKind4.FontStrikeout)) {
                target.Rules().SetIsStrikeout(source.Rules().IsStrikeout());
            }
        }
        if (source.HasOption(RecordKind4.Border)) {
            if (source.HasOption(RecordKind4.BorderLeft)) {
                target.Annotation2().GetBorder(BorderEdge.Left).CopyFrom(source.Annotation2().GetBorder(BorderEdge.Left));
                target.SetOption(RecordKind4.BorderLeft);
            }
            if (source.HasOption(RecordKind4.BorderRight)) {
                target.Annotation2().GetBorder(BorderEdge.Right).CopyFrom(source.Annotation2().GetBorder(BorderEdge.Right));
                target.SetOption(RecordKind4.BorderRight);
            }
            if (source.HasOption(RecordKind4.BorderTop)) {
                target.Annotation2().GetBorder(BorderEdge.Top).CopyFrom(source.Annotation2().GetBorder(BorderEdge.Top));
                target.SetOption(RecordKind4.BorderTop);
            }
            if (source.HasOption(RecordKind4.BorderBottom)) {
                target.Annotation2().GetBorder(BorderEdge.Bottom).CopyFrom(source.Annotation2().GetBorder(BorderEdge.Bottom));
                target.SetOption(RecordKind4.BorderBottom);
            }
        }
        if (!source.HasOption(RecordKind4.Fill)) {
            return;
        }
        if (source.HasOption(RecordKind4.FillPattern)) {
            target.PatternKind(source.PatternKind());
        }
        if (source.HasOption(RecordKind4.FillForeground)) {
            target.FillProps = source.FillProps;
            target.SetOption(RecordKind4.FillForeground);
        }
        if (source.HasOption(RecordKind4.FillBackground)) {
            if (target.PatternKind() == FillPattern3.None || target.PatternKind() == FillPattern3.Solid) {
                target.PatternKind(FillPattern3.Solid);
                target.FillProps = source.BackgroundProps;
                target.SetOption(RecordKind4.FillForeground);
                return;
            }
            target.BackgroundProps = source.BackgroundProps;
            target.SetOption(RecordKind4.FillBackground);
        }
    }
    private void ApplyStyleElement(CellFormat7 format, CommentKind element) {
        var entry = Value().Entries().FindByKey(element);
        if (entry == null || format == null) {
            return;
        }
        MergeFormat(format, entry.GetValue());
    }
}
