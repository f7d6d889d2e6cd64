/*
 * Holds one hyperlink anchored at a cell range of a sheet, with its target text, display address,
 * qualifier and raw bytes, plus a small reader for one data block. Address and LoadAddress reach
 * the owning sheet through the range collection, write text into the anchor cell when its type
 * allows, and restyle that cell with the workbook's default font name and size, not bold or
 * italic, blue and single underlined. ClassifyReference sorts the target text into numeric kinds,
 * and ResolveCell turns it into a cell, from either a sheet!cell form or the first area of a
 * matching defined name. SegmentReader2 reads its block once, in its constructor.
 */
using System.Collections;

// A hyperlink of a sheet's hyperlink list (RangeCollection.3.cs; position as CellRange5): another rendering of Hyperlink.cs,
// declared here under the name CellReference2, which its other callers give the table-style element (CellReference2.cs).
internal class Hyperlink4
{
    /// <summary>
    /// Owner collection that Address and LoadAddress go through to find the sheet; the
    /// parameterless constructor leaves it unset, so an owner must exist before those methods are
    /// called.
    /// </summary>
    private RangeCollection ranges;
    private bool isVisible = false;
    private bool isExternal = false;
    /// <summary>
    /// Holds the link target text; ClassifyReference and ResolveCell read it, and ClassifyReference
    /// may trim quotes from it in place.
    /// </summary>
    private string sheetName = null;
    private string address = null;
    /// <summary>
    /// Anchor range; only its first row and first column pick the cell that Address and LoadAddress
    /// write to.
    /// </summary>
    private CellRange5 position;
    private string qualifier = null;
    private byte[] rawBytes = null;
    internal Hyperlink4(RangeCollection owner, CellRange5 range)
    {
        ranges = owner;
        position = range;
    }
    internal bool IsVisible()
    {
        return isVisible;
    }
    internal void IsVisible(bool value)
    {
        isVisible = value;
    }
    internal bool IsExternal()
    {
        return isExternal;
    }
    internal void IsExternal(bool value)
    {
        isExternal = value;
    }
    public string SheetName()
    {
        return sheetName;
    }
    public void SheetName(string value)
    {
        sheetName = value;
    }
    public string Address()
    {
        return address;
    }
    public void Address(string value)
    {
        address = value;
        // A null sheet means only the stored address changes and no cell is touched.
        WorkbookContext context = ranges.GetSheet();
        if (context == null)
        {
            return;
        }
        Worksheet2 worksheet = context.GetWorksheet();
        EvaluationContext2 cell = worksheet.GetCell(position.firstRow, position.firstColumn, false);
        CellDataType2 dataType = cell.GetDataType();
        // Only general or string cells take the text, so a number in the anchor cell keeps its
        // value, while its font is still restyled below.
        if (dataType == CellDataType2.GENERAL || dataType == CellDataType2.STRING)
        {
            cell.SetValue(value);
        }
        // The font is rebuilt from the workbook default, so whatever font the cell had is replaced
        // by the hyperlink look.
        ExcelFont defaultFont = context.GetWorkbook().GetDefaultFont();
        CellFormat7 format = cell.GetFormat();
        format.GetFont().SetName(defaultFont.FontName());
        format.GetFont().SetIntegerSize(defaultFont.IntegerSize());
        format.GetFont().SetBold(false);
        format.GetFont().SetItalic(false);
        format.GetFont().SetColor(System.Drawing.Color.Blue);
        format.GetFont().SetUnderlineKind(BorderKind3.Single);
        cell.SetFormat(format);
    }
    /// <summary>
    /// Unlike Address, the stored address follows the cell: a general cell takes the given text, a
    /// string cell keeps its own text as the address, and any other type leaves the address
    /// unchanged.
    /// </summary>
    internal void LoadAddress(string value)
    {
        WorkbookContext context = ranges.GetSheet();
        if (context == null)
        {
            return;
        }
        Worksheet2 worksheet = context.GetWorksheet();
        EvaluationContext2 cell = worksheet.GetCell(position.firstRow, position.firstColumn, false);
        CellDataType2 dataType = cell.GetDataType();
        if (dataType == CellDataType2.GENERAL)
        {
            cell.SetValue(value);
            address = value;
        }
        else if (dataType == CellDataType2.STRING)
        {
            address = cell.GetText();
        }
        ExcelFont defaultFont = context.GetWorkbook().GetDefaultFont();
        CellFormat7 format = cell.GetFormat();
        format.GetFont().SetName(defaultFont.FontName());
        format.GetFont().SetIntegerSize(defaultFont.IntegerSize());
        format.GetFont().SetBold(false);
        format.GetFont().SetItalic(false);
        format.GetFont().SetColor(System.Drawing.Color.Blue);
        format.GetFont().SetUnderlineKind(BorderKind3.Single);
        cell.SetFormat(format);
    }
    /// <summary>
    /// Sets only the field, without touching the cell or its format.
    /// </summary>
    internal void StoreAddress(string value)
    {
        address = value;
    }
    public CellRange5 Position()
    {
        return position;
    }
    internal void Position(CellRange5 value)
    {
        position = value;
    }
    internal Hyperlink4()
    {
    }
    public string Qualifier()
    {
        return qualifier;
    }
    public void Qualifier(string value)
    {
        qualifier = value;
    }
    internal void CopyFrom(Hyperlink4 other)
    {
        sheetName = other.sheetName;
        // Position goes through CellRange5.Copy instead of sharing the other link's reference;
        // visibility, external flag, owner and raw bytes are not taken over.
        position = CellRange5.Copy(other.position);
        qualifier = other.qualifier;
        address = other.address;
    }
    internal void CopyTextFrom(Hyperlink4 other)
    {
        // Same as CopyFrom except that this link keeps its own position.
        sheetName = other.sheetName;
        qualifier = other.qualifier;
        address = other.address;
    }
    internal void MoveTo(int row, int columns)
    {
        // Example: MoveTo(5, 2) on a range with last column 7 gives first row 5 and last column 5;
        // first column and last row stay as they were.
        position.firstRow = row;
        position.lastColumn -= columns;
    }
    internal void Shift(int count)
    {
        // Example: count 3 turns first row 10 and last column 4 into 7 and 1.
        position.firstRow -= count;
        position.lastColumn -= count;
    }
    internal byte[] RawBytes()
    {
        return rawBytes;
    }
    internal void RawBytes(byte[] value)
    {
        rawBytes = value;
    }
    /// <summary>
    /// Returns -1 for null or empty text, 0 for web or mail links and text the pattern accepts, 1
    /// for drive or file paths and names not found, 2 for workbook!reference forms and defined
    /// names.
    /// </summary>
    internal int ClassifyReference(Workbook2 workbook)
    {
        if (sheetName == null || sheetName == "")
        {
            return -1;
        }
        string text = sheetName.ToLower();
        if (text.StartsWith("http://") || text.StartsWith("https://") || text.StartsWith("mailto:") || text.StartsWith("www."))
        {
            return 0;
        }
        // A colon as the second character marks a drive letter, so c:\data.xlsx gives 1.
        if (text.Length > 1 && text[1] == ':')
        {
            return 1;
        }
        if (text.StartsWith("file:"))
        {
            return 1;
        }
        // The pattern is not anchored, so one letter or digit anywhere in the text is enough for a
        // match, e.g. a1 or 123 gives 0.
        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, "([A-Za-z]{1,3}[0-9]{1,7})|([A-Za-z]+)|([0-9]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (match.Success)
        {
            return 0;
        }
        if (sheetName.IndexOf("!") != -1)
        {
            string[] array = sheetName.Split('!');
            // More than one exclamation mark gives 1, e.g. a!b!c splits into three parts.
            if (array.Length != 2)
            {
                return 1;
            }
            string bookName = array[0];
            // Only a workbook part containing a path separator is checked with NameValidator after
            // its quotes are trimmed; without one the result is 2 at once.
            if (bookName.IndexOf('\\') != -1 || bookName.IndexOf('/') != -1 || bookName.IndexOf("\\") != -1)
            {
                bookName = bookName.Trim('\'');
                if (!NameValidator.IsWorkbookName(workbook, bookName))
                {
                    return 1;
                }
                return 2;
            }
            return 2;
        }
        // The trim is written back to the field, so the target stays unquoted after this call.
        this.sheetName = sheetName.Trim('\'');
        for (int i = 0; i < workbook.GetNames().Count; i++)
        {
            CellFormulaSource name = workbook.GetNames().GetAt(i);
            // Compared case-sensitively, against the trimmed target.
            if (name.GetName().Equals(sheetName))
            {
                return 2;
            }
        }
        return 1;
    }
    internal EvaluationContext2 ResolveCell(WorkbookContext context, Hashtable cache)
    {
        // The lower-cased copy serves only the sheet!cell path; the defined-name lookup below uses
        // the original text.
        string text = SheetName().ToLower();
        if (text.IndexOf("!") != -1)
        {
            string[] parts = text.Split('!');
            // The cell part must be non-empty, free of #REF and a valid cell name; otherwise
            // control falls through to the defined-name lookup.
            if (parts[1] != null && parts[1] != "" && parts[1].IndexOf("#REF") == -1 && NameValidator.IsCellName(parts[1]))
            {
                string bookName = parts[0];
                // A quoted book part loses its first and last characters, e.g. 'sales data'
                // becomes sales data.
                if (bookName.Length > 1 && bookName[0] == '\'')
                {
                    bookName = bookName.Substring(1, bookName.Length - 2);
                }
                WorkbookContext target = context.GetWorkbook().FindSheetContext(bookName);
                if (target != null)
                {
                    try
                    {
                        parts[1] = parts[1].Replace("#REF", "");
                        int row;
                        int column;
                        // If parsing or the cell lookup throws, the exception is swallowed and the
                        // defined-name lookup runs instead.
                        DateConverter.ParseCellName(parts[1], out row, out column);
                        EvaluationContext2 cell = target.GetWorksheet().GetCell(row, column, false);
                        return cell;
                    }
                    catch
                    {
                    }
                }
            }
        }
        CellFormulaSource definedName = context.GetWorkbook().GetNames().Find(sheetName);
        if (definedName == null)
        {
            return null;
        }
        AreaReference[] areas = definedName.GetAreas();
        if (areas == null || areas.Length == 0)
        {
            return null;
        }
        // Only the first area of the name counts; its sheet index picks the sheet context and its
        // row and column pick the cell.
        AreaReference area = areas[0];
        int index = area.GetSheetReference().GetIndex();
        EvaluationContext2 result = context.GetWorkbook().GetSheetContext(index).GetWorksheet().GetCell(area.GetRow(), area.GetColumn(), false);
        return result;
    }
}
/// <summary>
/// Reads one block when constructed: it takes the source's index and start block, fetches a chain
/// of index+1 entries from that start, and reads the block numbered by the entry at position index
/// minus one, e.g. index 2 fetches three entries and reads chain[2] - 1.
/// </summary>
internal class SegmentReader2
{
    private readonly int[] chain;
    private readonly byte[] data;
    private readonly int index;
    private readonly BlockSource source;
    private readonly short startBlock;
    internal byte[] Data()
    {
        return data;
    }
    internal SegmentReader2(BlockSource blockSource)
    {
        source = blockSource;
        index = source.GetIndex();
        startBlock = source.GetStartBlock();
        // Asking for index+1 entries makes chain[index] the last one fetched, so the chain must
        // hold at least that many entries.
        chain = source.GetChain(startBlock, index + 1);
        data = source.GetReader().ReadBlock(chain[index] - 1);
    }
}
