using System;
using System.Text;
using System.Collections;

class CellRefCodec
{
    internal static string FormatReferenceText(int index, Workbook2 book, int extSheetNumber, Hashtable sheetHashTable)
    {
        string sheetName = default;
        StringBuilder sheetRec = default;
        Hyperlink3 info = default;
        string linkAddr = default, extBook = default;
        int temp01 = default;
        CellAddress range;
        int first, second, last;

        range = book.GetExternSheets().GetItem(index);
        first = range.ColumnIndex;
        second = range.RowIndex;
        last = range.SheetIndex;

        if (first == book.GetSelfLinkIndex())
        {
            if (second < 0 || second >= book.Count)
                return Convert.ToChar(34).ToString();
            sheetName = book.GetSheet(second).GetName();
            if (second != last)
                sheetName = sheetName + Convert.ToChar(34) + book.GetSheet(last).GetName();
            if (sheetName.IndexOf('\'') != -1)
            {
                sheetName = Convert.ToChar(34) + sheetName.Replace(Convert.ToChar(34), Convert.ToChar(34)) + Convert.ToChar(34);
                return sheetName;
            }
            if (SpreadsheetUtilities.IsValidNamedRange(sheetName))
                sheetName = Convert.ToChar(34) + sheetName + Convert.ToChar(34);
            return sheetName;
        }

        sheetRec = new StringBuilder();
        info = book.GetExternalReferences().GetItem(first);
        if (info.Kind() == RecordKind2.AddIn)
            return "";
        if (info.SheetNames() == null || second < 0 || second >= info.SheetNames().Length)
            return Convert.ToChar(34).ToString();

        linkAddr = info.SheetNames()[second]; //get refed table name
        sheetRec.Append('\'');
        if (extSheetNumber == 1)
        {
            sheetRec.Append('[');
            sheetRec.Append(sheetHashTable[first]);
        }
        else
        {
            extBook = info.FormatAddress(book); //get refed book path
            extBook = extBook.Replace('/', '\\');
            temp01 = extBook.LastIndexOf('\\');
            if (temp01 != -1)
            {
                sheetRec.Append(extBook.Substring(0, temp01 + 1));
                sheetRec.Append('[');
                sheetRec.Append(extBook.Substring(temp01 + 1));
            }
            else if (extBook.Length > 2 && extBook[1] == ':')
            {
                sheetRec.Append(extBook.Substring(0, 3));
                sheetRec.Append('[');
                sheetRec.Append(extBook.Substring(3));
            }
            else
            {
                sheetRec.Append('[');
                sheetRec.Append(extBook);
            }
        }
        sheetRec.Append(']');

        if (linkAddr.IndexOf('\'') != -1)
            linkAddr = linkAddr.Replace(Convert.ToChar(39), Convert.ToChar(34));
        sheetRec.Append(linkAddr);

        if (second != last)
        {
            sheetRec.Append(':');
            linkAddr = info.SheetNames()[last];
            if (linkAddr.IndexOf('\'') != -1)
                linkAddr = linkAddr.Replace(Convert.ToChar(39), Convert.ToChar(34));
            sheetRec.Append(linkAddr);
        }
        sheetRec.Append('\'');
        return sheetRec.ToString();
    }

    internal static int ReadColumnIndex(byte[] data, int offset)
    {
        //get refed col
        return System.BitConverter.ToUInt16(data, offset) & 0x3fff;
    }

    internal static int ReadRowIndex(byte[] data, int offset)
    {
        //get refed row
        return System.BitConverter.ToInt32(data, offset) & 0xfffff;
    }

    internal static int ResolveRelativeRow(byte[] data, int offset, int delta, byte flags)
    {
        int row;
        if ((flags & 0x80) != 0)
        {
            row = System.BitConverter.ToInt32(data, offset);
            if (row + delta <= 0xfffff)
                return row + delta;
            return (row + delta - 0xfffff) - 1;
        }
        return System.BitConverter.ToInt32(data, offset);
    }

    internal static void WriteRowReference(byte[] Data, int Offset, int rowNumber, int number,
        bool forceRow, bool forceCol)
    {
        int delta;
        byte[] bytes;
        if (forceRow || !forceCol)
        {
            System.Array.Copy(System.BitConverter.GetBytes(rowNumber), 0, Data, Offset, 4);
            return;
        }
        delta = rowNumber - number;
        bytes = System.BitConverter.GetBytes(delta);
        if (delta < 0)
        {
            bytes[3] = 0;
            bytes[2] &= 0xf;
        }
        System.Array.Copy(bytes, 0, Data, Offset, 4);
    }

    internal static void WriteColumnReference(byte[] Data, int Offset, int rowNumber, int number,
        bool forceRow, bool forceCol)
    {
        byte[] temp0120 = null;
        if (!forceRow && forceCol)
            temp0120 = System.BitConverter.GetBytes((short)(rowNumber - number));
        else
            temp0120 = System.BitConverter.GetBytes((short)rowNumber);
        Data[Offset] = temp0120[0];
        Data[Offset + 1] = (byte)((temp0120[1] & 0x3f) | Data[Offset + 1] & 0xc0);
    }

    internal static void WriteRelativeColumn(byte[] data, int offset, int rowNumber, int number,
        bool forceRow, bool forceColumn)
    {
        byte[] value = null;
        if (!forceRow && forceColumn)
            value = System.BitConverter.GetBytes((short)(rowNumber - number));
        else
            value = System.BitConverter.GetBytes((short)rowNumber);
        data[offset] = value[0];
        data[offset + 1] = (byte)((value[1] & 0x3f) | data[offset + 1] & 0xc0);
    }

    internal static int ResolveRelativeColumn(byte[] data, int offset, int delta, byte flags)
    {
        int column;
        if ((flags & 0x40) != 0)
        {
            column = System.BitConverter.ToUInt16(data, offset) & 0x3fff;
            if (column + delta <= 0x3fff)
                return column + delta;
            return (column + delta - 0x3fff) - 1;
        }
        return System.BitConverter.ToUInt16(data, offset) & 0x3fff;
    }

    // The same under the names the token scanners and encoders give them (they call this class BitHelper).
    internal static int amcp(byte[] data, int offset)
    {
        return ReadColumnIndex(data, offset);
    }

    internal static int amcp(byte[] data, int offset, int delta, byte flags)
    {
        return ResolveRelativeRow(data, offset, delta, flags);
    }

    internal static int amco(byte[] data, int offset, int delta, byte flags)
    {
        return ResolveRelativeColumn(data, offset, delta, flags);
    }

    internal static void amcq(byte[] data, int offset, int rowNumber, int number, bool forceRow, bool forceCol)
    {
        WriteRowReference(data, offset, rowNumber, number, forceRow, forceCol);
    }

    internal static void WriteRow(byte[] data, int offset, int rowNumber, int number, bool forceRow, bool forceCol)
    {
        WriteRowReference(data, offset, rowNumber, number, forceRow, forceCol);
    }

    internal static void WriteColumn(byte[] data, int offset, int columnNumber, int number, bool forceRow, bool forceCol)
    {
        WriteColumnReference(data, offset, columnNumber, number, forceRow, forceCol);
    }

    internal static int ReadIndex(byte[] data, int offset)
    {
        return ReadColumnIndex(data, offset);
    }

    internal static int ReadIndex(byte[] data, int offset, int delta, byte flags)
    {
        return ResolveRelativeRow(data, offset, delta, flags);
    }
}

#if MELLARIO_EXTERNBOOK_UNUSED // an external-book wrapper over WorkbookHost (declared nowhere, no twin); built by no file (new DefinedName(bool) in SheetReader.2 is another class)
class DefinedName
{
    private WorkbookHost _book;
    private ExternalLink _target;

    #region Constructor

    internal DefinedName(WorkbookHost book)
    {
        _book = book;
    }

    #endregion

    /// <summary>
    /// set target link
    /// </summary>
    /// <param name="val"></param>
    internal void AssignTarget(ExternalLink val)
    {
        _target = val;
    }

    /// <summary>
    /// get target link
    /// </summary>
    /// <returns></returns>
    internal ExternalLink Target()
    {
        return _target;
    }

    /// <summary>
    /// get address of target link
    /// </summary>
    public string Address()
    {
        return _target.FormatReference(_book.GetWorkbook().GetReferenceStyle());
    }

    /// <summary>
    /// set address of target link
    /// </summary>
    /// <param name="address"></param>
    public void SetAddress(string address)
    {
        _target.SetPathAndSheets(address, _target.SheetNames, CalcMode.Manual);
    }

    public void RegisterSheetName(string name, string formula)
    {
        int refSheetNumIndex = name.LastIndexOf('!');
        string refSheetName = null;
        int refSheetNum = -1;
        FormulaRecord temp01 = default;
        int i = default;
        FormulaRecord temp03 = default;

        if (refSheetNumIndex != -1)
        {
            //get ref sheet name
            refSheetName = name.Substring(0, refSheetNumIndex);
            if (refSheetName[0] == '\'')
                refSheetName = refSheetName.Substring(1, refSheetName.Length - 2);
            refSheetNum = _target.IndexOfSheetName(refSheetName);
            name = name.Substring(refSheetNumIndex + 1);
        }

        if (formula == null)
            return;
        if (formula.Length == 0)
            return;
        if (formula[0] == '=')
            formula = formula.Substring(1);

        temp01 = new FormulaRecord(_target);
        temp01.SourceText(name);
        temp01.ResetIndex(refSheetNum + 1);
        temp01.ParseFormula(_book.GetWorkbook(), formula);
        if (_target.ExternalNames() == null)
            _target.ExternalNames(new ArrayList());

        //find same defined name
        for (i = 0; i < _target.ExternalNames().Count; i++)
        {
            temp03 = (FormulaRecord)_target.ExternalNames()[i];
            if (temp03.ShortIndex() == refSheetNum + 1 && string.Compare(temp03.SourceText(), name, true) == 0)
            {
                _target.ExternalNames()[i] = temp01;
                return;
            }
        }
        _target.ExternalNames().Add(temp01);
    }

    public bool HasDependents()
    {
        Hashtable usedNameID = new Hashtable();
        Workbook2 wb = _book.GetWorkbook();
        ReferenceCollection links = wb.GetExternalLinks();
        int refTableNumber = -1;
        int i;

        //find refsheet in cur book
        for (i = 0; i < links.Count; i++)
        {
            if ((object)links.GetItem(i) == (object)_target)
            {
                refTableNumber = i;
                break;
            }
        }
        if (refTableNumber == -1)
            return false;

        RangeCollection3 cellTables = wb.GetExternSheets();
        for (i = 0; i < cellTables.Count; i++)
        {
            CellAddress var01 = cellTables.GetItem(i);
            if (var01.ColumnIndex == refTableNumber)
                usedNameID[(object)i] = (object)i; //add variable
        }

        Hashtable formulaRpStackTable = new Hashtable();
        for (i = 0; i < wb.GetFormulaSources().Count; i++)
        {
            CellFormulaSource source = wb.GetFormulaSources().GetItem(i);
            if (source.GetTokens() != null
                && ArrayUtil.ReferencesAny(source.GetTokens(), -1, -1, wb, usedNameID, formulaRpStackTable))
                return true;
        }

        for (int sheetIndex = 0; sheetIndex < wb.Count; sheetIndex++)
        {
            Worksheet2 sheet = wb.GetSheet(sheetIndex).GetWorksheet();
            for (int rowIndex = 0; rowIndex < sheet.GetRows().Count; rowIndex++)
            {
                Row2 row = sheet.GetRows().GetItem(rowIndex);
                for (int cellIndex = 0; cellIndex < row.GetCellCount(); cellIndex++)
                {
                    EvaluationContext2 cell = row.GetCell(cellIndex);
                    if (!cell.HasFormula())
                        continue;
                    if (cell.GetArrayFormula() != null)
                    {
                        if (ArrayUtil.ReferencesAny(cell.GetArrayFormula().GetTokens(), -1, -1, wb, usedNameID, formulaRpStackTable))
                            return true;
                    }
                    else if (ArrayUtil.ReferencesAny(cell.GetFormulaTokens(), -1, -1, wb, usedNameID, formulaRpStackTable))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
#endif

#if MELLARIO_DRAWINGCOLLECTION_UNUSED // a per-book list of CellFormat7 over the default font; named and built by no other file
class DrawingObjectCollection
{
    #region Attributes

    private Workbook2 _book;
    private ArrayList _sheets;

    #endregion

    #region Constructor

    /// <summary>
    /// initialize object
    /// </summary>
    /// <param name="book">parent book object</param>
    internal DrawingObjectCollection(Workbook2 book)
    {
        // initialize common attributes
        _sheets = new ArrayList();
        _book = book;
    }

    #endregion

    /// <summary>
    /// create an item based on the default font of the book
    /// </summary>
    /// <param name="color">fill color</param>
    /// <param name="tint">fill tint</param>
    /// <returns>item</returns>
    public CellFormat7 CreateDrawing(Container color, double tint)
    {
        CellFormat7 chart = new CellFormat7(_book);
        chart.GetFont().SetFontName(_book.GetDefaultFont().GetFontName(), _book.GetDefaultFont().GetFontFamily());
        chart.GetFont().SetFontHeight(_book.GetDefaultFont().GetFontHeight());
        chart.GetFont().Color().CopyFrom(_book.GetDefaultFont().Color);
        chart.MarkChanged(FontChange.Name);
        chart.SetFillPattern(FillPattern4.Solid);
        chart.MarkChanged(FontChange.Height);
        chart.FillColor.SetColor(ColorKind.Indexed, (int)color);
        chart.FillColor.SetTint(tint);
        return chart;
    }

    /// <summary>
    /// create an item from a template
    /// </summary>
    /// <param name="template">template</param>
    /// <returns>item</returns>
    public CellFormat7 AddFromTemplate(FormatTemplate template)
    {
        return NameFormatter.CreateFormat(template, _book);
    }

    /// <summary>
    /// add a new item
    /// </summary>
    public int AddNew()
    {
        /// get current items count
        int itemIndex = _sheets.Count;
        /// add a new item
        CellFormat7 newItem = new CellFormat7(_book);
        newItem.Initialize(_book, 0xf);
        _sheets.Add(newItem);
        /// increase count
        itemIndex++;
        return itemIndex - 1;
    }

    /// <summary>
    /// add a insatnce to items
    /// </summary>
    /// <param name="item">item</param>
    internal int AddAndGetIndex(CellFormat7 item)
    {
        _sheets.Add(item);
        /// set index to return
        return _sheets.Count - 1;
    }

    /// <summary>
    /// return item 
    /// </summary>
    public CellFormat7 GetItem(int index)
    {
        return (CellFormat7)_sheets[index];
    }

    /// <summary>
    /// return named item
    /// </summary>
    public CellFormat7 FindByName(string name)
    {
        CellFormat7 chart = default;
        int index;
        /// find named item
        for (index = 0; index < this.Count(); index++)
        {
            chart = this.GetItem(index);
            if (chart.Name() == name)
                return chart;
        }
        return null;
    }

    /// <summary>
    /// count of item
    /// </summary>
    public int Count()
    {
        return _sheets.Count;
    }

    internal void Include(CellFormat7 item)
    {
        _sheets.Add(item);
    }

    internal void Clear()
    {
        _sheets.Clear();
    }

    internal void CopyFrom(DrawingObjectCollection charts)
    {
        CellFormat7 SourceChart = null;
        CellFormat7 descChart = null;
        int i;
        for (i = 0; i < charts._sheets.Count; i++)
        {
            SourceChart = (CellFormat7)charts._sheets[i];
            descChart = new CellFormat7(_book);
            descChart.CopyFrom(SourceChart);
            if (SourceChart.Name() != null)
                descChart.Name(SourceChart.Name());
            _sheets.Add(descChart);
        }
    }
}
#endif
