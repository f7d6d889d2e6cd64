using System;
using System.Text;

internal partial class Cell {
#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    private IRangeFormatter ParseFormula(FormulaEvaluationCell A_0, bool A_1)
    {
        FormulaParser6 parser;
        byte[] data;
        IRangeFormatter result;
        FormulaParserBase cursor;
        byte tokenType;
        CellRange3 range;
        Cell cell;
        ShapeRecord shape;
        HyperlinkRecord2 link;
        ArrayConstant parsedFormula;
        IRangeFormatter[] operators;
        if (!IsRecord())
        {
            return null;
        }
        Entry2 entry = (Entry2)Value;
        parser = new FormulaParser6(A_0);
        data = entry.Content;
        result = parser.ParseToken(data, 0, -1, A_1);
        if (result != null)
        {
            return result;
        }
        cursor = parser.Cursor();
        cursor.Read(data, 0, -1);
        if (!cursor.HasMoreData())
        {
            return null;
        }
        tokenType = data[cursor.GetPosition()];
        if (tokenType != (byte)1 && tokenType != (byte)2)
        {
            return null;
        }
        range = cursor.Read(A_0);
        if (cursor.HasMoreData())
        {
            return null;
        }
        cell = context.GetCellOrCreate(range.FirstRow(), range.FirstColumn());
        if (cell == null)
        {
            return null;
        }
        if (tokenType == (byte)1)
        {
            if (!cell.IsRecord())
            {
                return null;
            }
            shape = cell.Handle();
            if (shape == null)
            {
                return null;
            }
            return parser.ParseToken(shape.Data, 0, -1, A_1);
        }
        if (cell.Link == null)
        {
            return null;
        }
        link = cell.Link;
        parsedFormula = new ArrayConstant(FunctionDefinition.Create(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13)));
        operators = new IRangeFormatter[2];
        if (link.HasAddress())
        {
            operators[0] = new TextCriteria(link.FirstCellReference());
        }
        if (link.HasNoAddress())
        {
            operators[1] = new TextCriteria(link.SecondCellReference());
        }
        parsedFormula.SetItems(operators);
        return parsedFormula;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string Formula()
    {
        return this.RenderFormula(new FormulaEvaluationCell(context.Document()));
    }

    internal string RenderFormula(FormulaEvaluationCell prgc)
    {
        IRangeFormatter op;
        Attach(prgc);
        op = this.ParseFormula(prgc, false);
        if (op == null)
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append('=');
        if (op.DataType() == SlotKind.tkExtern
            && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1).Equals(((ArrayConstant)op).Owner().Name()))
        {
            sb.Append('{');
            op.AppendTo(sb, prgc);
            sb.Append('}');
        }
        else
        {
            op.AppendTo(sb, prgc);
        }
        return sb.ToString();
    }
#endif
    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        if (!IsRecord())
        {
            return null;
        }
        context.Context().rgl().WriteCells();
        Entry2 entry = (Entry2)Value;
        if (entry.Name != null && entry.Name != "")
        {
            return entry.Name;
        }
        return (entry.Name = context.Context().rfp().Encode(this));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string A_0)
    {
        DetachFromSheet();
        if (A_0 != null && A_0 != "")
        {
            context.Context().rhn().WriteFormulaToCell(this, A_0.Trim(), 0, true);
        }
        if (!context.Context().rgl().adaa)
        {
            return;
        }
        context.Context().rgl().adab.yqd(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Label()
    {
        if (IsRecord())
        {
            var entry = (Entry2)Value;
            if (entry.Content != null)
            {
                return context.Context().rfp().Encode(this);
            }
            return entry.Name;
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormula(string A_0)
    {
        if (context.Context().rgl().adat().AutoRecalc())
        {
            context.Context().rhn().WriteFormulaToCell(this, A_0.Trim(), 0, false);
        }
        else
        {
            Entry2 entry;
            entry = new Entry2();
            entry.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11) + A_0;
            Value = entry;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Address2()
    {
        if (IsRecord())
        {
            context.Context().rgl().WriteCells();
            return StringSplitter.SerializeCell(this);
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Address(string A_0)
    {
        string num;
        num = StringSplitter.ConvertR1C1ToA1(A_0, rowIndex, columnIndex);
        Text(num);
    }

    internal void AssignText(string A_0)
    {
        if (A_0 != null && A_0 != "")
        {
            context.Context().rhn().WriteFormulaToCell(this, A_0.Trim(), 0, true);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool TryDecode()
    {
        if (IsRecord())
        {
            context.Context().rgl().WriteCells();
            byte[] rpos = RawData();
            Cell referencedCell = null;
            int x = 0;
            int y = 0;

            if (context.Context().rhn().CheckRecordMarker(1, rpos))
            {
                context.Context().rhn().ReadRowAndColumn(rpos, out x, out y);
                referencedCell = context.GetCellOrCreate(x, y);
                if (referencedCell == null || referencedCell.Handle() == null)
                {
                    return false;
                }
                return SerializerDispatch.IsValid(referencedCell.Handle().Data, -1, -1, context.Context());
            }
            return SerializerDispatch.IsValid(rpos, -1, -1, context.Context());
        }
        return false;
    }

    internal RecordList6 Serialize()
    {
        if (IsRecord())
        {
            context.Context().rgl().WriteCells();
            byte[] rpos = RawData();
            RecordList6 cloner = new RecordList6();
            SerializerDispatch.ReadRecord(rpos, -1, -1, rowIndex, columnIndex, context.Context(), context, cloner, false, null, (context.Document()).Name());
            return cloner;
        }
        return null;
    }
    public Cell[] GetNeighbours(bool A_0)
    {
        return context.CollectCells(A_0, rowIndex, columnIndex);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] RawData()
    {
        if (IsRecord())
        {
            return ((Entry2)Value).Content;
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void RawData(byte[] A_0)
    {
        if (!IsRecord())
        {
            Value = new Entry2();
        }
        var sharedFormulaObject = (Entry2)Value;
        sharedFormulaObject.Name = null;
        sharedFormulaObject.Content = A_0;
    }

    internal void LoadRecord(byte[] A_0)
    {
        byte[] rpos;
        if (A_0 == null)
        {
            return;
        }
        if (A_0[0] != 5 || A_0[4] != 2 && A_0[4] != 1)
        {
            RawData(A_0);
            return;
        }
        rpos = new byte[15];
        rpos[0] = 7;
        rpos[4] = A_0[4];
        Array.Copy(A_0, 5, rpos, 5, 4);
        Array.Copy(A_0, 13, rpos, 9, 2);
        RawData(rpos);
    }
    public int ComputeHash()
    {
        CellFormat7 cellAddress = CreateCellRange();
        return TextHelpers.SumCharacterWidths(DisplayText(), cellAddress.ExistingRules());
    }
    internal byte[] ToRecord()
    {
        byte[] rpos = RawData();
        if (rpos == null)
        {
            return null;
        }
        if (context.Context().rhn().CheckRecordMarker(1, rpos))
        {
            byte[] record = new byte[17];
            record[0] = 5;
            record[4] = 1;
            Array.Copy(rpos, 5, record, 5, 4);
            record[9] = 4;
            Array.Copy(rpos, 9, record, 13, 2);
            return record;
        }
        return rpos;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasData()
    {
        if (IsRecord())
        {
            Entry2 entry = (Entry2)Value;
            return entry.IsReady;
        }
        return false;
    }

    internal RangeBounds GetArea()
    {
        Entry2 entry;
        byte[] content;
        int row;
        int col;
        Cell cell;

        if (!IsArray())
        {
            return new RangeBounds();
        }
        entry = (Entry2)Value;

        if (entry.Handle != null)
        {
            return entry.Handle.Range;
        }

        content = entry.Content;

        context.Context().rhn().ReadRowAndColumn(content, out row, out col);
        cell = context.GetCellFlagged(row, col, false);
        entry = (Entry2)cell.Value;
        return entry.Handle.Range;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        if (IsRecord())
        {
            return ((Entry2)Value).CanBind;
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsArray()
    {
        return IsRecord() && ((Entry2)Value).IsLoaded;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDirty()
    {
        if (IsRecord())
        {
            return ((Entry2)Value).TryInitialize(context);
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsValid()
    {
        if (IsRecord())
        {
            return ((Entry2)Value).TryResolveContent(context);
        }
        return false;
    }
    internal Cell ResolveCell()
    {
        int x;
        int y;
        context.Context().rhn().ReadRowAndColumn(RawData(), out x, out y);
        return context.GetCellFlagged(x, y, false);
    }
    internal void Unmerge()
    {
        Entry2 sf;
        byte[] content;
        int row;
        int col;
        Cell cell;

        if (!IsRecord())
        {
            return;
        }

        sf = (Entry2)Value;
        content = sf.Content;

        if (!context.Context().rhn().CheckRecordMarker(1, content))
        {
            return;
        }
        context.Context().rhn().ReadRowAndColumn(content, out row, out col);
        cell = context.GetCellOrCreate(row, col);
        if (cell == null || !cell.IsRecord())
        {
            return;
        }
        sf = (Entry2)cell.Value;
        if (sf.Handle == null || sf.Handle.IsHidden)
        {
            return;
        }
        cell.RefreshSharedFormulas();
    }

    internal void FillRange(string A_0, int A_1, int A_2)
    {
        int rw, col;
        Cell cell;
        if (A_1 <= 0 || A_2 <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        SpreadsheetUtilities.ValidateCellCoordinates(rowIndex + A_1 - 1, columnIndex + A_2 - 1);
        DetachFromSheet();

        A_0 = A_0.Trim();
        context.Context().rhn().WriteSharedFormula(this, A_0, A_1, A_2);
        byte[] content = ((Entry2)Value).Content;
        ((Entry2)Value).IsLoaded = true;
        for (rw = rowIndex; rw < rowIndex + A_1; rw++)
        {
            for (col = columnIndex; col < columnIndex + A_2; col++)
            {
                if (rw == rowIndex && col == columnIndex)
                {
                    continue;
                }
                cell = context.GetCellFlagged(rw, col, false);
                cell.DetachFromSheet();

                byte[] rpos = new byte[content.Length];
                Array.Copy(content, rpos, content.Length);

                cell.Value = new Entry2(A_0, rpos, null);
                ((Entry2)cell.Value).IsLoaded = true;

                if (!cell.context.Context().rgl().adaa)
                {
                    continue;
                }
                cell.context.Context().rgl().adab.yqd(cell);
            }
        }
    }
    internal void ApplyValidation(int A_0, int A_1, bool A_2, bool A_3, string A_4, string A_5, bool A_6, bool A_7)
    {
        int col;
        int rw;
        Cell cell;

        DetachFromSheet();
        byte[] rpos = context.Context().rhn().GetFormulaEncoder.BuildHeader((byte)2, rowIndex, (int)columnIndex);
        Entry2 sf = new Entry2(null, rpos, null);
        Value = sf;
        HyperlinkRecord2 link = new HyperlinkRecord2();
        RangeBounds bounds = default(RangeBounds);
        bounds.FirstX = rowIndex;
        bounds.LastX = rowIndex + A_0 - 1;
        bounds.FirstY = columnIndex;
        bounds.LastY = columnIndex + A_1 - 1;
        link.Range = bounds;
        sf.Owner = link;
        link.SetHasLocation(A_6);
        link.SetHasTextMark(A_7);

        if (A_2)
        {
            link.SetHasTargetFrame(true);
            link.SetFirstCellReference(A_4);
            link.SetSecondCellReference(A_5);
        }
        else if (link.HasNoAddress())
        {
            link.SetHasTargetFrame(false);
            link.SetHasAddress(false);
            link.SetSecondCellReference(A_4);
        }
        else
        {
            link.SetHasTargetFrame(false);
            link.SetHasAddress(true);
            link.SetSecondCellReference(A_4);
        }

        for (rw = rowIndex; rw < rowIndex + A_0; rw++)
        {
            for (col = columnIndex; col < columnIndex + A_1; col++)
            {
                if (rw == rowIndex && col == columnIndex)
                {
                    continue;
                }
                cell = context.GetCellFlagged(rw, col, false);

                cell.DetachFromSheet();
                byte[] rpos2 = new byte[rpos.Length];
                Array.Copy(rpos, rpos2, rpos.Length);
                cell.Value = new Entry2(null, rpos2, null);

                if (!cell.context.Context().rgl().adaa)
                {
                    continue;
                }
                cell.context.Context().rgl().adab.yqd(cell);
            }
        }
    }
}
