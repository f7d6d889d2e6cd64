using System;
using System.Collections;

internal class SegmentCollection2 : CollectionBase
{
#if MELLARIO_SEGMENTCOLLECTION2_INSTANCE // the collection itself is named by nothing built (its only holder SheetRecordWriter.27 is out); the static Is*Kind tests below are used.
    private Worksheet2 _context;

    internal SegmentCollection2(Worksheet2 context)
    {
        _context = context;
    }

    internal Worksheet2 GetOwner()
    {
        return _context;
    }

    public int AddItem(TokenKind3 kind, int left, int top, int width, int height)
    {
        SheetContext item = new SheetContext(_context, kind);

        InnerList.Add(item);
        _context.GetStyles().Register(item.StyledCell);

        if (_context.GetChartFlag() != ChartFlag.Legacy)
        {
            item.StyledCell.GetView().GetLayout().SetAlignment(Alignment5.None);
            item.StyledCell.GetView().GetLayout().SetTop(top);
            item.StyledCell.GetView().GetLayout().SetLeft(left);
            item.StyledCell.GetView().GetLayout().SetWidth(width);
            item.StyledCell.GetView().GetLayout().SetHeight(height);
        }
        else
        {
            item.StyledCell.GetView().GetLayout().SetAlignment(Alignment5.None);
            item.StyledCell.GetView().GetLayout().SetTop(0);
            item.StyledCell.GetView().GetLayout().SetLeft(0);
            item.StyledCell.GetView().GetLayout().SetWidth(900);
            item.StyledCell.GetView().GetLayout().SetHeight(600);
        }
        return Count - 1;
    }

    public int AddPositionedItem(TokenKind3 kind, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        SheetContext item = new SheetContext(_context, kind);

        InnerList.Add(item);
        _context.GetStyles().Register(item.StyledCell);

        if (_context.GetChartFlag() != ChartFlag.Legacy)
        {
            item.StyledCell.SetCellRegion(firstRow, firstColumn, lastRow, lastColumn);
        }
        else
        {
            item.StyledCell.GetView().GetLayout().SetAlignment(Alignment5.None);
            item.StyledCell.GetView().GetLayout().SetTop(0);
            item.StyledCell.GetView().GetLayout().SetLeft(0);
            item.StyledCell.GetView().GetLayout().SetWidth(900);
            item.StyledCell.GetView().GetLayout().SetHeight(600);
        }
        return Count - 1;
    }

    public SheetContext this[int index]
    {
        get { return (SheetContext)InnerList[index]; }
    }

    internal void RenderItems()
    {
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                    cell.FormulaObject().Dispose();

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                    cell.DisplayFormulaObject().Dispose();

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                    cell.ArrayFormulaObject().Dispose();
            }
        }
    }

    internal void RenderItemsTo(int row, int column, Worksheet2 context, bool adjust)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.WriteFields(context, adjust, row, column, 0, 0, -1, -1, data);
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.WriteFields(context, adjust, row, column, 0, 0, -1, -1, data);
                    if (cell.FormulaObject().GetValues() != null && cell.FormulaObject().HasReference())
                        cell.FormulaObject().SetValues(null);
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.WriteFields(context, adjust, row, column, 0, 0, -1, -1, data);
                    if (cell.DisplayFormulaObject().GetValues() != null && cell.DisplayFormulaObject().HasReference())
                        cell.DisplayFormulaObject().SetValues(null);
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.WriteFields(context, adjust, row, column, 0, 0, -1, -1, data);
                }
            }
        }
    }

    internal void Reset(SegmentCollection2 source, int row, int column, int count)
    {
    }

    internal void RenderItemsWithOffset(int row, int column, Worksheet2 context, bool adjust)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.WriteFieldsChecked(context, adjust, row, column, 0, 0, -1, -1, data);
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.WriteFieldsChecked(context, adjust, row, column, 0, 0, -1, -1, data);
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.WriteFieldsChecked(context, adjust, row, column, 0, 0, -1, -1, data);
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.WriteFieldsChecked(context, adjust, row, column, 0, 0, -1, -1, data);
                }
            }
        }
    }

    internal void RenderItemsWithAnchor(CellRange7 range, int index, Anchor4 anchor, Worksheet2 context, bool adjust)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.DispatchWrite(range, index, anchor, context, adjust, data, -1, -1, 0, 0, 0, 0);
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.DispatchWrite(range, index, anchor, context, adjust, data, -1, -1, 0, 0, 0, 0);
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.DispatchWrite(range, index, anchor, context, adjust, data, -1, -1, 0, 0, 0, 0);
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.DispatchWrite(range, index, anchor, context, adjust, data, -1, -1, 0, 0, 0, 0);
                }
            }
        }
    }

    internal void ExportItems(Hashtable table)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.WriteHashtable(data, -1, -1, table, _context.GetCodecState());
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.WriteHashtable(data, -1, -1, table, _context.GetCodecState());
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.WriteHashtable(data, -1, -1, table, _context.GetCodecState());
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.WriteHashtable(data, -1, -1, table, _context.GetCodecState());
                }
            }
        }
    }

    internal bool ContainsValue(int value)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    if (BinaryFieldCodec.ReadBooleanAt(data, -1, -1, value, _context.GetCodecState()))
                        return true;
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    if (BinaryFieldCodec.ReadBooleanAt(data, -1, -1, value, _context.GetCodecState()))
                        return true;
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    if (BinaryFieldCodec.ReadBooleanAt(data, -1, -1, value, _context.GetCodecState()))
                        return true;
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    if (BinaryFieldCodec.ReadBooleanAt(data, -1, -1, value, _context.GetCodecState()))
                        return true;
                }
            }
        }
        return false;
    }

    internal bool HasSortedMatch(SortedList list)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.WriteSortedList(data, -1, -1, list, _context.GetCodecState());
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.WriteSortedList(data, -1, -1, list, _context.GetCodecState());
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.WriteSortedList(data, -1, -1, list, _context.GetCodecState());
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.WriteSortedList(data, -1, -1, list, _context.GetCodecState());
                }
            }
        }
        return false;
    }

    internal bool HasFlaggedMatch(bool[] flags)
    {
        byte[] data = null;
        foreach (SheetContext sheet in this)
        {
            foreach (SheetCell cell in sheet.Cells())
            {
                object raw = cell.RawValue();
                if (raw is byte[])
                {
                    data = (byte[])raw;
                    BinaryFieldCodec.WriteBooleans(data, -1, -1, flags, _context.GetCodecState());
                }

                if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null)
                {
                    data = cell.FormulaObject().Data();
                    BinaryFieldCodec.WriteBooleans(data, -1, -1, flags, _context.GetCodecState());
                }

                if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null)
                {
                    data = cell.DisplayFormulaObject().Data();
                    BinaryFieldCodec.WriteBooleans(data, -1, -1, flags, _context.GetCodecState());
                }

                if (cell.ArrayFormulaObject() != null && cell.ArrayFormulaObject().Data() != null)
                {
                    data = cell.ArrayFormulaObject().Data();
                    BinaryFieldCodec.WriteBooleans(data, -1, -1, flags, _context.GetCodecState());
                }
            }
        }
        return false;
    }

    internal void AppendItem(SheetContext item)
    {
        InnerList.Add(item);
    }

    internal void RemoveItem(SheetContext item)
    {
        InnerList.Remove(item);
    }

    internal void RemoveAllItems()
    {
        InnerList.Clear();
    }
#endif

    internal static bool IsSelectableKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Default3:
            case TokenKind3.Default6:
            case TokenKind3.Margin3:
            case TokenKind3.Margin6:
            case TokenKind3.Spacing3:
            case TokenKind3.Spacing7:
            case TokenKind3.Cell3:
            case TokenKind3.Cell6:
            case TokenKind3.Range3:
            case TokenKind3.Range6:
            case TokenKind3.Filter3:
            case TokenKind3.Filter6:
            case TokenKind3.Shape3:
            case TokenKind3.Shape6:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsNumericCode(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Default4:
            case TokenKind3.Default5:
            case TokenKind3.Default6:
            case TokenKind3.Margin4:
            case TokenKind3.Margin5:
            case TokenKind3.Margin6:
            case TokenKind3.Print2:
            case TokenKind3.Spacing4:
            case TokenKind3.Spacing5:
            case TokenKind3.Spacing6:
            case TokenKind3.Spacing7:
            case TokenKind3.Cell1:
            case TokenKind3.Cell2:
            case TokenKind3.Cell3:
            case TokenKind3.Cell4:
            case TokenKind3.Cell5:
            case TokenKind3.Cell6:
            case TokenKind3.Cell7:
            case TokenKind3.Range1:
            case TokenKind3.Range2:
            case TokenKind3.Range3:
            case TokenKind3.Range4:
            case TokenKind3.Range5:
            case TokenKind3.Range6:
            case TokenKind3.Range7:
            case TokenKind3.Filter7:
            case TokenKind3.Border2:
            case TokenKind3.Border5:
            case TokenKind3.Shape1:
            case TokenKind3.Shape2:
            case TokenKind3.Shape3:
            case TokenKind3.Shape4:
            case TokenKind3.Shape5:
            case TokenKind3.Shape6:
            case TokenKind3.Shape7:
            case TokenKind3.High1:
            case TokenKind3.High2:
            case TokenKind3.High3:
            case TokenKind3.High4:
                return true;
            default:
                return false;
        }
    }

    internal static bool AreEquivalent(TokenKind3 first, TokenKind3 second)
    {
        if (first == second)
            return true;

        switch (first)
        {
            case TokenKind3.Default1:
            case TokenKind3.Default2:
            case TokenKind3.Default3:
            case TokenKind3.Default4:
            case TokenKind3.Default5:
            case TokenKind3.Default6:
                return IsDefaultKind(second);
            case TokenKind3.Margin1:
            case TokenKind3.Margin2:
            case TokenKind3.Margin3:
            case TokenKind3.Margin4:
            case TokenKind3.Margin5:
            case TokenKind3.Margin6:
                return IsMarginKind(second);
            case TokenKind3.Print1:
            case TokenKind3.Print2:
                return IsPrintKind(second);
            case TokenKind3.Spacing1:
            case TokenKind3.Spacing2:
            case TokenKind3.Spacing3:
            case TokenKind3.Spacing4:
            case TokenKind3.Spacing5:
            case TokenKind3.Spacing6:
            case TokenKind3.Spacing7:
                return second >= TokenKind3.Spacing1 && second <= TokenKind3.Spacing7;
            case TokenKind3.Cell1:
            case TokenKind3.Cell2:
            case TokenKind3.Cell3:
            case TokenKind3.Cell4:
            case TokenKind3.Cell5:
            case TokenKind3.Cell6:
            case TokenKind3.Cell7:
                return second >= TokenKind3.Cell1 && second <= TokenKind3.Cell7;
            case TokenKind3.Range1:
            case TokenKind3.Range2:
            case TokenKind3.Range3:
            case TokenKind3.Range4:
            case TokenKind3.Range5:
            case TokenKind3.Range6:
            case TokenKind3.Range7:
                return second >= TokenKind3.Range1 && second <= TokenKind3.Range7;
            case TokenKind3.Format1:
            case TokenKind3.Format2:
                return IsFormatKind(second);
            case TokenKind3.Filter1:
            case TokenKind3.Filter2:
            case TokenKind3.Filter3:
            case TokenKind3.Filter4:
            case TokenKind3.Filter5:
            case TokenKind3.Filter6:
            case TokenKind3.Filter7:
                return IsFilterKind(second);
            case TokenKind3.Border1:
            case TokenKind3.Border2:
            case TokenKind3.Border3:
            case TokenKind3.Border4:
            case TokenKind3.Border5:
            case TokenKind3.Border6:
                return IsBorderKind(second);
            case TokenKind3.Shape1:
            case TokenKind3.Shape2:
            case TokenKind3.Shape3:
            case TokenKind3.Shape4:
            case TokenKind3.Shape5:
            case TokenKind3.Shape6:
            case TokenKind3.Shape7:
                return second >= TokenKind3.Shape1 && second <= TokenKind3.Shape7;
            case TokenKind3.Group1:
            case TokenKind3.Group2:
            case TokenKind3.Group3:
                return IsGroupKind(second);
            case TokenKind3.Link1:
            case TokenKind3.Link2:
            case TokenKind3.Link3:
            case TokenKind3.Link4:
            case TokenKind3.Link5:
                return IsLinkKind(second);
            case TokenKind3.Visible1:
            case TokenKind3.Visible2:
            case TokenKind3.Visible3:
            case TokenKind3.Visible4:
                return IsVisibleKind(second);
            case TokenKind3.High1:
            case TokenKind3.High2:
            case TokenKind3.High3:
            case TokenKind3.High4:
                return IsHighKind(second);
            default:
                return false;
        }
    }

    internal static bool IsInRange(TokenKind3 kind, TokenKind3 other)
    {
        if (kind == other)
            return true;

        if (IsNumericCode(kind))
            throw new ArgumentException();

        switch (kind)
        {
            case TokenKind3.Default1:
            case TokenKind3.Default2:
            case TokenKind3.Default3:
            case TokenKind3.Spacing1:
            case TokenKind3.Spacing2:
            case TokenKind3.Spacing3:
            case TokenKind3.Filter1:
            case TokenKind3.Filter2:
            case TokenKind3.Filter3:
            case TokenKind3.Filter4:
            case TokenKind3.Filter5:
            case TokenKind3.Filter6:
            case TokenKind3.Link1:
            case TokenKind3.Link2:
            case TokenKind3.Link3:
            case TokenKind3.Link4:
            case TokenKind3.Link5:
                switch (other)
                {
                    case TokenKind3.Default1:
                    case TokenKind3.Default2:
                    case TokenKind3.Default3:
                    case TokenKind3.Spacing1:
                    case TokenKind3.Spacing2:
                    case TokenKind3.Spacing3:
                    case TokenKind3.Filter1:
                    case TokenKind3.Filter2:
                    case TokenKind3.Filter3:
                    case TokenKind3.Filter4:
                    case TokenKind3.Filter5:
                    case TokenKind3.Filter6:
                    case TokenKind3.Link1:
                    case TokenKind3.Link2:
                    case TokenKind3.Link3:
                    case TokenKind3.Link4:
                    case TokenKind3.Link5:
                        return true;
                    default:
                        return false;
                }
            case TokenKind3.Margin1:
            case TokenKind3.Margin2:
            case TokenKind3.Margin3:
                return other == TokenKind3.Margin1 || other == TokenKind3.Margin2 || other == TokenKind3.Margin3;
            case TokenKind3.Format1:
            case TokenKind3.Format2:
                return other == TokenKind3.Format1 || other == TokenKind3.Format2;
            case TokenKind3.Border1:
            case TokenKind3.Border3:
            case TokenKind3.Border6:
                return other == TokenKind3.Border1 || other == TokenKind3.Border3 || other == TokenKind3.Border6;
            case TokenKind3.Group1:
            case TokenKind3.Group2:
                return other == TokenKind3.Group1 || other == TokenKind3.Group2;
            case TokenKind3.Group3:
                return other == TokenKind3.Group3;
            default:
                return false;
        }
    }

    internal static bool IsBorderKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Border1:
            case TokenKind3.Border2:
            case TokenKind3.Border3:
            case TokenKind3.Border4:
            case TokenKind3.Border5:
            case TokenKind3.Border6:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsTextKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Format1:
            case TokenKind3.Format2:
            case TokenKind3.Border1:
            case TokenKind3.Border2:
            case TokenKind3.Border3:
            case TokenKind3.Border4:
            case TokenKind3.Border5:
            case TokenKind3.Border6:
                return false;
            default:
                return true;
        }
    }

    internal static bool IsHighKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.High1:
            case TokenKind3.High2:
            case TokenKind3.High3:
            case TokenKind3.High4:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsFixedKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Default4:
            case TokenKind3.Spacing4:
            case TokenKind3.Cell7:
            case TokenKind3.Range7:
            case TokenKind3.Filter7:
            case TokenKind3.Shape7:
            case TokenKind3.High1:
            case TokenKind3.High2:
            case TokenKind3.High3:
            case TokenKind3.High4:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsSpacingKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Margin1:
            case TokenKind3.Margin2:
            case TokenKind3.Margin3:
            case TokenKind3.Margin4:
            case TokenKind3.Margin5:
            case TokenKind3.Margin6:
            case TokenKind3.Spacing1:
            case TokenKind3.Spacing2:
            case TokenKind3.Spacing3:
            case TokenKind3.Spacing4:
            case TokenKind3.Spacing5:
            case TokenKind3.Spacing6:
            case TokenKind3.Spacing7:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsMarginKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Margin1:
            case TokenKind3.Margin2:
            case TokenKind3.Margin3:
            case TokenKind3.Margin4:
            case TokenKind3.Margin5:
            case TokenKind3.Margin6:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsLayoutKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Default2:
            case TokenKind3.Default5:
            case TokenKind3.Margin2:
            case TokenKind3.Margin5:
            case TokenKind3.Spacing2:
            case TokenKind3.Spacing6:
            case TokenKind3.Cell2:
            case TokenKind3.Cell5:
            case TokenKind3.Range2:
            case TokenKind3.Range5:
            case TokenKind3.Filter2:
            case TokenKind3.Filter5:
            case TokenKind3.Shape2:
            case TokenKind3.Shape5:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsHiddenKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Margin4:
            case TokenKind3.Margin5:
            case TokenKind3.Margin6:
            case TokenKind3.Spacing4:
            case TokenKind3.Spacing5:
            case TokenKind3.Spacing6:
            case TokenKind3.Spacing7:
            case TokenKind3.Cell1:
            case TokenKind3.Cell2:
            case TokenKind3.Cell3:
            case TokenKind3.Cell4:
            case TokenKind3.Cell5:
            case TokenKind3.Cell6:
            case TokenKind3.Cell7:
            case TokenKind3.Range1:
            case TokenKind3.Range2:
            case TokenKind3.Range3:
            case TokenKind3.Range4:
            case TokenKind3.Range5:
            case TokenKind3.Range6:
            case TokenKind3.Range7:
            case TokenKind3.Shape1:
            case TokenKind3.Shape2:
            case TokenKind3.Shape3:
            case TokenKind3.Shape4:
            case TokenKind3.Shape5:
            case TokenKind3.Shape6:
            case TokenKind3.Shape7:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsLinkKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Link1:
            case TokenKind3.Link2:
            case TokenKind3.Link3:
            case TokenKind3.Link4:
            case TokenKind3.Link5:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsStyleKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Print1:
            case TokenKind3.Print2:
            case TokenKind3.Link1:
            case TokenKind3.Link2:
            case TokenKind3.Link3:
            case TokenKind3.Link4:
            case TokenKind3.Link5:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsFormatKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Format1:
            case TokenKind3.Format2:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsFilterKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Filter1:
            case TokenKind3.Filter2:
            case TokenKind3.Filter3:
            case TokenKind3.Filter4:
            case TokenKind3.Filter5:
            case TokenKind3.Filter6:
            case TokenKind3.Filter7:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsGroupKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Group1:
            case TokenKind3.Group2:
            case TokenKind3.Group3:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsDefaultKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Default1:
            case TokenKind3.Default2:
            case TokenKind3.Default3:
            case TokenKind3.Default4:
            case TokenKind3.Default5:
            case TokenKind3.Default6:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsPrintKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Print1:
            case TokenKind3.Print2:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsVisibleKind(TokenKind3 kind)
    {
        switch (kind)
        {
            case TokenKind3.Visible1:
            case TokenKind3.Visible2:
            case TokenKind3.Visible3:
            case TokenKind3.Visible4:
                return true;
            default:
                return false;
        }
    }
}
