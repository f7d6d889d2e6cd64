/*
 * Runs export and layout passes over a worksheet's rectangular region: rows sheet.enh..eni and
 * columns sheet.enj..enk, plus an optional header block of eqa().anwf() rows by two columns just
 * above it. The constructors bind the sheet and its cell table, and each public entry point
 * returns at once when sheet.enb.ajkt is null, otherwise running a fixed sequence of steps.
 * Per-cell shapes are kept in two grids on the sheet, eou for the body and eov for the header
 * block. InitializeGrids builds them, CopyRowCells clears them, and WriteColumnItems and
 * WriteRowItems push their shapes back into the cells.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;

internal partial class FormulaEvaluator4
{
    private Worksheet3 sheet;
    /// <summary>
    /// Assigned from context.jsq() or worksheet.emy.rlm.jsq(); the methods shown fetch the cell
    /// table through sheet.emy.rlm.jsq() on each use instead of reading this field.
    /// </summary>
    private SheetDataWriter cellTable;
    private AxisNode firstGroup = null;
    private AxisNode columnAxis = null;
    internal ArrayList nodeList;
    private int nextId = 1;
    /// <summary>
    /// Filled by aqtp(-1), aqtq() or aqvc(), depending on the entry point, before aqvf runs.
    /// </summary>
    private int[][] sheetIndexes = null;

    private bool[] flagBits = null;

    private AxisKind2 mode;

    private int maxLevel = 0;

    private bool isDirty = false;
    private Hashtable headerNames = new Hashtable();

    private bool[] rowHidden;


    private bool[] columnHidden;

    private bool hasRange = false;

    private bool hasFormula = false;

    internal bool includeHeaders = false;

    private ArrayList orderedItems = new ArrayList();

    internal bool hasPendingChanges;

    internal bool useSharedStrings = false;
    private int nextRowIndex;

    private int columnCursor;

    private Hashtable columnFormulas = new Hashtable();

    internal static int DefaultCapacity;

    internal bool isExporting = false;
    internal int exportIndex = 0;
    /// <summary>
    /// Sheet row of the first header row: with enh = 10 and three header rows it is 10 - 3 - 1 = 6.
    /// </summary>
    private int rowOffset = 0;

    /// <summary>
    /// True only when a header block exists (anwf() &gt; 0).
    /// </summary>
    private bool deferred = false;
    /// <summary>
    /// Despite its name, this holds the number of body rows (eni - enh + 1); columnCount2 holds the
    /// number of body columns.
    /// </summary>
    private int columnCount = 0;
    private int columnCount2 = 0;

    /// <summary>
    /// One map per body cell, keyed by BorderEdge, with every edge starting at -1.
    /// </summary>
    private Hashtable[,] cellFlags = null;

    /// <summary>
    /// The same edge maps for the header block, sized [anwf(), 2].
    /// </summary>
    private Hashtable[,] columnBorders = null;
    private ArrayList cellAddresses;
    private ArrayList columnItems;
    private ArrayList columnItems2;

    private ArrayList formulaItems;
    private ArrayList linkItems;
    private ArrayList fieldSegments;
    private ArrayList columnNodes;

    private int[][] rowMap = null;

    private int[][] columnMap = null;
    /// <summary>
    /// Both constructors assign sheet and cellTable before calling aqtn, so aqtn runs with both
    /// fields already set.
    /// </summary>
    internal FormulaEvaluator4(Worksheet3 worksheet, SheetContext context)
    {
        sheet = worksheet;
        cellTable = context.jsq();
        aqtn();
    }

    internal FormulaEvaluator4(Worksheet3 worksheet)
    {
        sheet = worksheet;
        cellTable = worksheet.emy.rlm.jsq();
        aqtn();
    }

    /// <summary>
    /// Registers a new cursor with sheet.eox and points its adan at the shape's entry in the
    /// differential formats. IndexOfOrAdd reuses an existing entry or adds one. It then attaches
    /// border settings with two switches off and value 3 before BuildGeometry.
    /// </summary>
    internal void AppendCellFormula(SheetShape shape)
    {
        EntryCursor cursor = new EntryCursor(sheet.eox);
        sheet.eox.adas(cursor);
        cursor.adan = sheet.emy.rlm.jsn().DifferentialFormats().IndexOfOrAdd(shape);
        BorderSettings settings = new BorderSettings();
        cursor.adao = settings;
        settings.alsw(false);
        settings.alsy(false);
        settings.alsx(3 & 0xFF);
        BuildGeometry(cursor);
    }

    /// <summary>
    /// Maps each attribute to a single-bit mask. Any value not listed falls through to 1. The bits
    /// do not follow the case order: Border takes 256 while Fill takes 16.
    /// </summary>
    private ushort ToAttributeFlags(CellAttribute attribute)
    {
        ushort flags = 1;
        switch (attribute)
        {
            case CellAttribute.Number:
                flags = 2;
                break;
            case CellAttribute.Alignment:
                flags = 4;
                break;
            case CellAttribute.Font:
                flags = 8;
                break;
            case CellAttribute.Border:
                flags = 256;
                break;
            case CellAttribute.Fill:
                flags = 16;
                break;
            case CellAttribute.Protection:
                flags = 32;
                break;
            case CellAttribute.Indent:
                flags = 64;
                break;
            case CellAttribute.Rotation:
                flags = 128;
                break;
            case CellAttribute.WrapText:
                flags = 512;
                break;
            case CellAttribute.ShrinkToFit:
                flags = 1024;
                break;
            case CellAttribute.Hidden:
                flags = 2048;
                break;
            case CellAttribute.Locked:
                flags = 4096;
                break;
        }
        return flags;
    }

    /// <summary>
    /// Shares the index and tree steps with RunFullExport but ends in aqtr with the target
    /// worksheet and name, skipping the layout and save passes.
    /// </summary>
    internal void ExportSelection(Worksheet2 worksheet, string name)
    {
        if (sheet.enb.ajkt == null)
        {
            return;
        }
        sheetIndexes = aqtp(-1);
        aqvf();
        BuildTreeNodes();
        aquz();
        aqvb();
        aqtr(worksheet, name);
    }

    /// <summary>
    /// Concatenates from the last element to the first, so ["A","B","C"] gives "CBA" and an empty
    /// list gives "".
    /// </summary>
    private string JoinItemsReversed(ArrayList items)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = items.Count - 1; i >= 0; i--)
        {
            string item = (string)items[i];
            builder.Append(item);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Produces "=" + sheetName + "!" + the first cell text, adding ":" + the last cell text only
    /// when isRange is true. The sheet name is appended exactly as given.
    /// </summary>
    private string BuildRangeReference(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        StringBuilder builder = new StringBuilder();
        if (isRange)
        {
            builder.Append('=');
            builder.Append(sheetName);
            builder.Append('!');
            builder.Append(DateConverter.asia(firstRow, firstColumn));
            builder.Append(':');
            builder.Append(DateConverter.asia(lastRow, lastColumn));
        }
        else
        {
            builder.Append('=');
            builder.Append(sheetName);
            builder.Append('!');
            builder.Append(DateConverter.asia(firstRow, firstColumn));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Clears the shape grids and resolves existing cells first, rebuilds indexes and tree, then
    /// lays out, emits, writes stored shapes back and saves. eoy is set only if every step returns
    /// without throwing.
    /// </summary>
    internal void RunFullExport()
    {
        if (sheet.enb.ajkt == null)
        {
            return;
        }
        aqve();
        CopyRowCells();
        sheetIndexes = aqtp(-1);
        aqvf();
        BuildTreeNodes();
        aquz();
        aqvb();
        aqux();
        ResetLayoutState();
        EmitBody();
        WriteColumnItems();
        SaveAll();
        sheet.eoy = true;
    }

    /// <summary>
    /// Rebuilds indexes and tree only: nothing is laid out, written back or saved, and eoy is left
    /// untouched.
    /// </summary>
    internal void RunPartialExport()
    {
        if (sheet.enb.ajkt == null)
        {
            return;
        }
        sheetIndexes = aqtq();
        aqvf();
        BuildTreeNodes();
        aquz();
        aqvb();
    }

    /// <summary>
    /// Nulling both grids first makes WriteColumnItems and WriteRowItems skip their loops until the
    /// grids are rebuilt. Cells that do not exist (lookup returns null) are skipped.
    /// </summary>
    private void CopyRowCells()
    {
        sheet.eou = null;
        sheet.eov = null;
        for (int row = sheet.enh; row <= sheet.eni; row++)
        {
            for (int column = sheet.enj; column <= sheet.enk; column++)
            {
                Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(row, column, false);
                if (cell != null)
                {
                    cell.ResolveIndex(new SheetShape(sheet.emy.rlm.jsn()));
                }
            }
        }
        // Header block rows run from enh - anwf - 1 to enh - 2: with enh = 10 and anwf = 3 that is
        // rows 6 to 8, over columns enj and enj + 1.
        if (sheet.eqa().anwf() > 0)
        {
            int firstRow = sheet.enh - sheet.eqa().anwf() - 1;
            int lastRow = sheet.enh - 2;
            int firstColumn = sheet.enj;
            int lastColumn = sheet.enj + 1;
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(row, column, false);
                    if (cell != null)
                    {
                        cell.ResolveIndex(new SheetShape(sheet.emy.rlm.jsn()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other entry points, this also guards against a null sheet.enb. It runs aquz after
    /// the write-back rather than before layout.
    /// </summary>
    internal void ExportSafely()
    {
        if (sheet.enb == null || sheet.enb.ajkt == null)
        {
            return;
        }
        try
        {
            sheetIndexes = aqvc();
            aqvf();
            BuildTreeNodes();
            ResetLayoutState();
            EmitBody();
            WriteColumnItems();
            aquz();
            SaveAll();
            sheet.eoy = true;
        }
        catch (Exception)
        {
            sheet.eov = null;
            sheet.eou = null;
        }
    }

    /// <summary>
    /// Resolves each cell with the shape stored at its offset in the grid, where row - enh and
    /// column - enj index eou.
    /// </summary>
    private void WriteColumnItems()
    {
        if (sheet.eou != null)
        {
            for (int row = sheet.enh; row <= sheet.eni; row++)
            {
                for (int column = sheet.enj; column <= sheet.enk; column++)
                {
                    Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(row, column, false);
                    cell.ResolveIndex(sheet.eou[row - sheet.enh, column - sheet.enj]);
                }
            }
        }
        if (sheet.eov != null)
        {
            for (int headerRow = 0; headerRow < sheet.eqa().anwf(); headerRow++)
            {
                for (int headerColumn = 0; headerColumn < 2; headerColumn++)
                {
                    // Row enh - 1 - anwf + headerRow covers the same rows as CopyRowCells: with
                    // enh = 10 and anwf = 3, headerRow 0..2 gives rows 6..8.
                    Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(sheet.enh - 1 - sheet.eqa().anwf() + headerRow, sheet.enj + headerColumn, false);
                    cell.ResolveIndex(sheet.eov[headerRow, headerColumn]);
                }
            }
        }
    }

    /// <summary>
    /// Each cell gets a fresh SheetShape: the stored grid shape is copied into it and the cell's
    /// current record state is merged in. The cell is then resolved with that copy rather than with
    /// the grid entry itself.
    /// </summary>
    private void WriteRowItems()
    {
        if (sheet.eou != null)
        {
            for (int row = sheet.enh; row <= sheet.eni; row++)
            {
                for (int column = sheet.enj; column <= sheet.enk; column++)
                {
                    Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(row, column, false);
                    SheetShape shape = new SheetShape(sheet.emy.rlm.jsn());
                    shape.CopyFrom(sheet.eou[row - sheet.enh, column - sheet.enj]);
                    RecordCopier.CopyRecordState(shape, cell.BuildNode());
                    cell.ResolveIndex(shape);
                }
            }
        }
        if (sheet.eov != null)
        {
            for (int headerRow = 0; headerRow < sheet.eqa().anwf(); headerRow++)
            {
                for (int headerColumn = 0; headerColumn < 2; headerColumn++)
                {
                    Cell3 cell = sheet.emy.rlm.jsq().GetCellAtWithFlag(sheet.enh - 1 - sheet.eqa().anwf() + headerRow, sheet.enj + headerColumn, false);
                    SheetShape shape = new SheetShape(sheet.emy.rlm.jsn());
                    shape.CopyFrom(sheet.eov[headerRow, headerColumn]);
                    RecordCopier.CopyRecordState(shape, cell.BuildNode());
                    cell.ResolveIndex(shape);
                }
            }
        }
    }

    /// <summary>
    /// Builds the header grid only when a header block exists, then the body grid, with every cell
    /// given a new SheetShape and a Top/Bottom/Left/Right map set to -1.
    /// </summary>
    private void InitializeGrids()
    {
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        deferred = sheet.eqa().anwf() > 0;
        if (deferred)
        {
            rowOffset = sheet.enh - sheet.eqa().anwf() - 1;
            sheet.eov = new SheetShape[sheet.eqa().anwf(), 2];
            columnBorders = new Hashtable[sheet.eqa().anwf(), 2];
            for (int headerRow = 0; headerRow < sheet.eqa().anwf(); headerRow++)
            {
                for (int headerColumn = 0; headerColumn < 2; headerColumn++)
                {
                    sheet.eov[headerRow, headerColumn] = new SheetShape(workbook);
                    columnBorders[headerRow, headerColumn] = new Hashtable();
                    columnBorders[headerRow, headerColumn].Add(BorderEdge.Top, -1);
                    columnBorders[headerRow, headerColumn].Add(BorderEdge.Bottom, -1);
                    columnBorders[headerRow, headerColumn].Add(BorderEdge.Left, -1);
                    columnBorders[headerRow, headerColumn].Add(BorderEdge.Right, -1);
                }
            }
        }
        // For rows 5..8 and columns 2..4 this gives a 4 by 3 grid.
        columnCount = sheet.eni - sheet.enh + 1;
        columnCount2 = sheet.enk - sheet.enj + 1;
        sheet.eou = new SheetShape[columnCount, columnCount2];
        cellFlags = new Hashtable[columnCount, columnCount2];
        for (int row = 0; row < columnCount; row++)
        {
            for (int column = 0; column < columnCount2; column++)
            {
                sheet.eou[row, column] = new SheetShape(workbook);
                cellFlags[row, column] = new Hashtable();
                cellFlags[row, column].Add(BorderEdge.Top, -1);
                cellFlags[row, column].Add(BorderEdge.Bottom, -1);
                cellFlags[row, column].Add(BorderEdge.Left, -1);
                cellFlags[row, column].Add(BorderEdge.Right, -1);
            }
        }
    }
}
