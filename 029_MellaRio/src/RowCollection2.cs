using System.Collections;
using System.Drawing;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class CellList : CollectionBase
{
    private SheetModel _sheet;

    internal CellList(SheetModel sheet)
    {
        _sheet = sheet;
    }

    internal SheetContext Styles()
    {
        return _sheet.Document;
    }

    internal Workbook2 Formats()
    {
        return _sheet.Workbook;
    }

    public SheetCell this[int index]
    {
        get
        {
            return (SheetCell)InnerList[index];
        }
    }

    public void RemoveItem(int index)
    {
        SheetCell row = (SheetCell)InnerList[index];
        InnerList.RemoveAt(index);
    }

    internal void RemoveRange(int index, int count)
    {
        InnerList.RemoveRange(index, count);
    }

#if MELLARIO_CELLLIST_B // B series-list members over the B series Cell2 (text, defaults, formula parsing); SheetCell has none of their members, and nothing built calls them
    public string ActiveText()
    {
        foreach (SheetCell cell in this)
        {
            if (!cell.IsPending())
            {
                return cell.GetText();
            }
        }

        return "";
    }

    public void ApplyText(string value)
    {
        string val = value.Trim();
        foreach (SheetCell cell in this)
        {
            if (cell.IsPending())
                continue;
            cell.SetText(val);
            break;
        }
    }

    public string PendingText()
    {
        foreach (SheetCell cell in this)
            if (cell.IsPending())
            {
                return cell.GetText();
            }

        return "";
    }

    public void ApplyPendingText(string value)
    {
        string val = value.Trim();
        foreach (SheetCell cell in this)
        {
            if (!cell.IsPending())
                continue;
            cell.SetText(val);
            break;
        }
    }

    private void ApplyDefaults(SheetCell cell)
    {
        switch (_sheet.GetKind())
        {
            case CellChar.StockHighLowClose:
                cell.GetLine().SetVisible(false);
                if (InnerList.Count == 2)
                {
                    cell.Set(CellAttribute.Dash);
                    cell.Set(Color.Black);
                    cell.Assign(Color.Black);
                }
                break;
            case CellChar.StockOpenHighLowClose:
                cell.GetLine().SetVisible(false);
                break;
            case CellChar.StockVolumeHighLowClose:
                cell.GetLine().SetVisible(false);
                cell.Set(CellAttribute.Bar);
                if (InnerList.Count == 0)
                {
                    cell.Set(_sheet.ShapeFormats.GetFormat(0));
                    cell.SetIndex(3);
                }
                else if (InnerList.Count < 3)
                {
                    cell.Set(_sheet.ShapeFormats.GetFormat(1));
                    cell.SetIndex(InnerList.Count - 1);
                }
                else if (InnerList.Count == 3)
                {
                    cell.Set(_sheet.ShapeFormats.GetFormat(1));
                    cell.Set(CellAttribute.Dash);
                    cell.Set(Color.Black);
                    cell.Assign(Color.Black);
                    cell.SetIndex(InnerList.Count - 1);
                }
                break;
            case CellChar.StockVolumeOpenHighLowClose:
                if (InnerList.Count == 0)
                {
                    cell.Set(_sheet.ShapeFormats.GetFormat(0));
                    cell.SetIndex(4);
                }
                else if (InnerList.Count < 5)
                {
                    cell.GetLine().SetVisible(false);
                    cell.Set(CellAttribute.Bar);
                    cell.Set(_sheet.ShapeFormats.GetFormat(1));
                    cell.Set((short)100);
                    cell.SetIndex(InnerList.Count - 1);
                }
                break;
        }
    }

    private void PrepareCell(SheetCell cell)
    {
        ApplyDefaults(cell);
        if (cell.GetKind() == CellChar.Bubble3D)
        {
            cell.SetFlag(true);
        }
    }

    private void AddCell(SheetCell cell)
    {
        PrepareCell(cell);
        InnerList.Add(cell);
    }
#endif

    public void SwapItems(int i, int j)
    {
        object a = InnerList[j];
        object b = InnerList[i];
        InnerList[j] = b;
        InnerList[i] = a;
    }

    internal void MoveItem(int oldIndex, int newIndex)
    {
        object temporaryObject = InnerList[oldIndex];
        //We should insert the new item before modify the collection, or else the index will be wrong
        InnerList.Insert(newIndex, temporaryObject);
        InnerList.RemoveAt(oldIndex + 1);
    }

    internal void MoveItemTo(int oldIndex, int newIndex)
    {
        object temp = InnerList[oldIndex];
        InnerList.Insert(newIndex, temp);
        InnerList.RemoveAt(oldIndex);
    }

    internal void InsertCell(int index, SheetCell cell)
    {

        if (index < Count)
            InnerList.Insert(index, cell);
        else
            InnerList.Add(cell);
    }

    internal void AppendCell(SheetCell cell)
    {
        InnerList.Add(cell);
    }

#if MELLARIO_CELLLIST_B // as above
    internal void WriteRowValues(int index, string value)
    {
        if (index >= Count)
            return;

        value = value.Trim();
        CellBuilder builder = ReportFactory.Create(Formats(), Styles(), value);
        switch (builder.GetState())
        {
            case BlockState.Values:
            case BlockState.Array:
                {
                    ArrayList values = builder.GetValues();
                    if (values == null || values.Count == 0)
                        return;
                    for (int i = 0; index < Count && i < values.Count; i++)
                    {
                        this[index++].SetValue(values[i].ToString());
                    }
                    break;
                }
            case BlockState.Value:
                {
                    this[index].Set((object)builder.GetValue());
                    break;
                }
            case BlockState.Area:
                {
                    int column = builder.FirstColumn();
                    int row = builder.FirstRow();
                    int lastColumn = builder.LastColumn();
                    int lastRow = builder.LastRow();
                    if (column != lastColumn)
                    {
                        for (; column <= lastColumn && index < Count; column++)
                        {
                            this[index++].SetValue(CellsColor.TemporaryColor + DateConverter.GetCellName(column, row));
                        }
                    }
                    else
                    {
                        for (; row <= lastRow && index < Count; row++)
                        {
                            this[index++].SetValue(CellsColor.TemporaryColor + DateConverter.GetCellName(column, row));
                        }
                    }
                    break;
                }
            case BlockState.Reference:
                {
                    AreaReference reference = builder.GetReference();
                    if (reference == null)
                        return;
                    CellRange5 range = reference.GetRange();
                    int column = range.firstColumn;
                    int row = range.firstRow;
                    int lastColumn = range.lastColumn;
                    int lastRow = range.lastRow;
                    if (column != lastColumn)
                    {
                        for (; column <= lastColumn && index < Count; column++)
                        {
                            this[index++].SetValue(CellsColor.TemporaryColor + DateConverter.GetCellName(column, row));
                        }
                    }
                    else
                    {
                        for (; row <= lastRow && index < Count; row++)
                        {
                            this[index++].SetValue(CellsColor.TemporaryColor + DateConverter.GetCellName(column, row));
                        }
                    }
                    break;
                }
            case BlockState.Text:
                {
                    string[] FileContent = value.Split(',');
                    for (int i = 0; i < FileContent.Length; i++)
                    {
                        FileContent[i] = FileContent[i].Trim();
                    }
                    if (FileContent.Length > 0 && FileContent[0][0] == '=')
                    {
                        FileContent[0] = FileContent[0].Substring(1);
                    }
                    for (int i = 0; i < FileContent.Length && index < Count; i++)
                    {
                        this[index++].SetValue(CellsColor.TemporaryColor + FileContent[i]);
                    }
                    break;
                }
        }
    }

    public int AddFromText(string f, bool within)
    {
        f = ReferenceExpander.Expand(f, 0, 0);
        return AppendParsed(f, within);
    }

    public int AppendParsed(string formula, bool within)
    {
        if (formula == null)
            return -1;

        formula = formula.Trim();
        CellBuilder builder = ReportFactory.Create(Formats(), Styles(), formula);
        int index = Count;
        SheetCell cell;
        switch (builder.GetState())
        {
            case BlockState.Values:
            case BlockState.Array:
            case BlockState.Value:
            case BlockState.Text:
                cell = new SheetCell(Formats(), this, Count);
                cell.SetFormula(formula);
                cell.Assign(_sheet.GetKind());
                AddCell(cell);
                break;
            case BlockState.Area:
                {
                    string sheetName = "";
                    int start = 0;
                    int sheetIndex = 0;
                    builder.GetPosition(out start, out sheetIndex);
                    if (sheetIndex != Styles().ActiveSheetIndex())
                    {
                        sheetName = Formats().GetSheet(sheetIndex).GetName();
                    }
                    else if (Formats().GetSheet(Styles().ActiveSheetIndex()).GetMode() == ChannelMode.Chart)
                    {
                        throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.TemporaryColor);
                    }
                    AddRangeCells(within, sheetName, builder.FirstColumn(), builder.FirstRow(), builder.LastColumn(), builder.LastRow(), false);
                    break;
                }
            case BlockState.Reference:
                {
                    AreaReference reference = builder.GetReference();
                    if (reference != null)
                    {
                        bool single = within ? reference.ColumnCount() == 1 : reference.RowCount() == 1;
                        if (single)
                        {
                            cell = new SheetCell(Formats(), this, Count);
                            cell.Assign(builder);
                            cell.Assign(_sheet.GetKind());
                            AddCell(cell);
                            return index;
                        }
                        CellRange5 range = reference.GetRange();
                        AddRangeCells(within, reference.GetSheet().GetName(), range.firstColumn, range.firstRow, range.lastColumn, range.lastRow, false);
                    }
                    break;
                }
            default:
                throw new FormulaException3(ErrorCode.InvalidFormula, CellsColor.TemporaryColor);
        }

        if (Count >= 256)
        {
            throw new FormulaException3(ErrorCode.TooManyItems, CellsColor.TemporaryColor);
        }
        return index;
    }

    internal int AddRange(string formula, bool f_new, bool leftBorder, bool rightBorder, bool topBorder, bool bottomBorder)
    {
        return 0;
    }

    private void AddRangeCells(bool innerRowOrCol, string f, int colStart, int rowStart, int colEnd, int rowEnd, bool within)
    {
        if (f != "")
        {
            if (NameValidator.NeedsQuotes(f))
            {
                f = CellsColor.TemporaryColor + f + CellsColor.TemporaryColor;
            }
            f += CellsColor.TemporaryColor;
        }

        if (innerRowOrCol)
        {
            for (int k = rowStart; k <= rowEnd; k++)
            {
                string NameString = DateConverter.GetCellName(colStart, k);
                string RightString = DateConverter.GetCellName(colEnd, k);

                SheetCell cell = new SheetCell(Formats(), this, Count);
                cell.SetFormula(f + NameString + CellsColor.TemporaryColor + RightString);
                cell.Assign(_sheet.GetKind());
                if (Count < 65535)
                {
                    AddCell(cell);
                }
            }
        }
        else
        {
            for (int k = colStart; k <= colEnd; k++)
            {
                string NameString = DateConverter.GetCellName(k, rowStart);
                string RightString = DateConverter.GetCellName(k, rowEnd);

                SheetCell cell = new SheetCell(Formats(), this, Count);
                cell.SetFormula(f + NameString + CellsColor.TemporaryColor + RightString);
                cell.Assign(_sheet.GetKind());
                if (Count < 65535)
                {
                    AddCell(cell);
                }
            }
        }
    }

    internal void CopyRowsFrom(CellList source, CopyOptions options)
    {
        for (int i = 0; i < source.InnerList.Count; i++)
        {
            SheetCell item = (SheetCell)source.InnerList[i];
            SheetCell cell = new SheetCell(Formats(), this, Count);
            cell.Set(item, options);
            InnerList.Add(cell);
        }
    }
#endif

    public bool IsVisible()
    {
        return _sheet.ShapeFormats.GetFormat(0).IsCustomGeometry();
    }

    public void IsVisible(bool value)
    {
        switch (_sheet.GetKind())
        {
            case CellChar.Surface:
            case CellChar.SurfaceWireframe:
            case CellChar.SurfaceContour:
            case CellChar.SurfaceContourWireframe:
            case CellChar.SurfaceFlat:
            case CellChar.SurfaceFlatWireframe:
                _sheet.ShapeFormats.GetFormat(0).IsCustomGeometry(value);
                return;
        }

        if (Count == 1)
        {
            _sheet.ShapeFormats.GetFormat(0).IsCustomGeometry(value);
        }
    }

    internal SheetModel Owner()
    {
        return _sheet;
    }

    internal int CountMatching(bool value)
    {
        int result = 0;
        foreach (SheetCell item in this)
        {
            if (item.CellValue().GetVisible() == value)
            {
                result++;
            }
        }
        return result;
    }

#if MELLARIO_CELLLIST_B // as above
    internal void RegisterListener(ShapeFormat format, RangeFormat rangeFormat)
    {
        foreach (SheetCell item in this)
        {
            if (ReferenceEquals(item.GetShapeFormat(), format) && item.GetRangeFormat() == null)
            {
                item.CreateRangeFormat().CopyFrom(rangeFormat);
            }
        }
    }
#endif
}
