/*
 * SheetModel holds the state of one chart-style sheet: the cell list, a list of chart formats, the
 * four axis borders plus an optional depth border, the plot area, and print and picture settings,
 * most of them created lazily. The constructor that takes a layout kind calls InitializeLayout,
 * which rebuilds the format list for that layout, and the Layout setter then ties each cell to one
 * of those formats. SerializeCells turns each cell's formula objects into lists of reference or
 * value strings. PrepareFonts gathers every font in a fixed order and gives each one a 1-based
 * index, sharing entries through childRows and pendingFonts. ApplyFormats and ApplyFonts pass the
 * same byte payloads and formulas through RecordCodec or TableEncoder, and WritePageSetup writes
 * print settings to a BinaryStreamWriter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetModel
{
    /// <summary>
    /// Set from outside; the SheetIndexValue setter clears its Subject whenever an accepted index
    /// is stored.
    /// </summary>
    internal DocumentProperties2 owner;
    internal ArrayList pendingItems;
    /// <summary>
    /// Created on first read of Cache; stays null until then.
    /// </summary>
    private Hashtable cache;
    private SharedFormulaRecord2 pageSetup;
    /// <summary>
    /// Created on first read of Rows, so RowsOrNull can report that no rows were ever requested.
    /// </summary>
    private ArrayList rows;
    private bool isProtected;
    private InternalLicense license;
    private string name;
    private CalcMode style;
    private bool isEnabled;
    private Workbook2 workbook;
    /// <summary>
    /// The context given to the constructor; it supplies Segments and the Flag read by
    /// InitializeLayout.
    /// </summary>
    private SheetContext document;
    /// <summary>
    /// Created lazily by Pictures; ApplyFormats and ApplyFonts check it through PicturesOrNull so
    /// they never create it.
    /// </summary>
    private SheetContext2 pictures;
    private SheetObjectTable objectTable;
    /// <summary>
    /// The chart formats built by InitializeLayout; StartAngle, SeriesSpacing and the Layout setter
    /// reach them by position, with styles[1] present only for the two volume stock layouts.
    /// </summary>
    internal ContentList styles;
    private CellList cells;
    private TextBoxFormat outline;
    private PointValue plotArea;
    private AxisInfo filter;
    /// <summary>
    /// The four side borders are built by every constructor; only diagonalBorder starts null and is
    /// made by DepthBorder or supplied through SetBorder.
    /// </summary>
    private CellProperties topBorder;
    private CellProperties bottomBorder;
    private CellProperties leftBorder;
    private CellProperties rightBorder;
    private CellProperties diagonalBorder;
    private Canvas2 canvas;
    private Cursor2 cursor;
    private bool isSelected;
    private bool refreshPending;
    private Annotation comments;
    /// <summary>
    /// Created by InitializeLayout for numeric layouts that are not high kinds, or later by any of
    /// the on-demand shape getters.
    /// </summary>
    private OutlineStyle shapes;
    private OutlineStyle secondaryShapes;
    private bool isRendering;
    private ArrayList childRows;
    /// <summary>
    /// Non-null only while PrepareFonts runs; RegisterPlainFont enumerates it, so it must not be
    /// called outside that pass.
    /// </summary>
    private ArrayList pendingFonts;
    private PageMargins2 printSetup;
    internal int drawingIndex;
    private AlignmentMode2 rendering;
    private ResponsePacket measurement;
    /// <summary>
    /// -1 means no index has been assigned; both setters accept only 1 to 48.
    /// </summary>
    private int sheetIndex = -1;
    /// <summary>
    /// Bit value 2 is IsHidden and bit value 4 is the inverted IsLocked flag, so a new model starts
    /// hidden and locked.
    /// </summary>
    private byte flags = 2;
    private TokenKind3 layout = TokenKind3.ColumnClustered;
    private bool showGridlines = true;
    private bool showHeaders = true;
    /// <summary>
    /// These defaults hold unless InitializeLayout changes rotation, tilt, spacing or autoSize for
    /// the 3D and surface layouts.
    /// </summary>
    private int zoomPercent = 150;
    private int rotation = 20;
    private int tilt = 15;
    private bool autoSize = true;
    private bool visible = true;
    private short lineWidth = 100;
    private short spacing = 30;
    private int resolution = 100;
    private double scale = 1d;
    private double scaleFactor = 1d;

    /// <summary>
    /// Builds a model for a given layout: unlike the other constructors it resets the plot area
    /// layout, shows the bottom border's line, marks the left and right borders as secondary and
    /// runs InitializeLayout.
    /// </summary>
    internal SheetModel(SheetContext context, TokenKind3 kind)
    {
        workbook = context.GetWorkbook();
        document = context;
        // The model is disabled when it is built while the workbook is still loading.
        isEnabled = !context.Workbook.GetSettings().IsLoading();
        pageSetup = new SharedFormulaRecord2(context.Sheet, this);
        cells = new CellList(this);
        filter = new AxisInfo(this);
        plotArea = new PointValue(this);
        plotArea.ResetLayout();
        // Top and bottom borders pass true and left and right pass false, which matches SetBorder:
        // a primary Category border replaces top, a primary Value border replaces bottom, and the
        // secondary ones replace right and left.
        topBorder = new CellProperties(ValueKind7.Category, true, this);
        bottomBorder = new CellProperties(ValueKind7.Value, true, this);
        bottomBorder.LineBorder().Visible = true;
        leftBorder = new CellProperties(ValueKind7.Value, false, this);
        rightBorder = new CellProperties(ValueKind7.Category, false, this);
        leftBorder.SetValueKind(ValueKind5.Secondary);
        rightBorder.SetValueKind(ValueKind5.Secondary);
        // Must be assigned before InitializeLayout, which reads layout to choose defaults and
        // formats.
        layout = kind;
        InitializeLayout();
    }

    /// <summary>
    /// Builds a bare model: layout keeps its ColumnClustered default, InitializeLayout is not run
    /// and styles starts as an empty list with no formats.
    /// </summary>
    internal SheetModel(SheetContext context)
    {
        workbook = context.GetWorkbook();
        document = context;
        isEnabled = !context.Workbook.GetSettings().IsLoading();
        pageSetup = new SharedFormulaRecord2(context.Sheet, this);
        cells = new CellList(this);
        filter = new AxisInfo(this);
        plotArea = new PointValue(this);
        topBorder = new CellProperties(ValueKind7.Category, true, this);
        bottomBorder = new CellProperties(ValueKind7.Value, true, this);
        leftBorder = new CellProperties(ValueKind7.Value, false, this);
        rightBorder = new CellProperties(ValueKind7.Category, false, this);
        styles = new ContentList(this);
    }

    /// <summary>
    /// Same bare setup as the previous constructor, except the page setup is built from the given
    /// sheet and not from context.Sheet.
    /// </summary>
    internal SheetModel(SheetContext context, SheetContext2 sheet)
    {
        workbook = context.GetWorkbook();
        document = context;
        isEnabled = !context.Workbook.GetSettings().IsLoading();
        pageSetup = new SharedFormulaRecord2(sheet, this);
        cells = new CellList(this);
        filter = new AxisInfo(this);
        plotArea = new PointValue(this);
        topBorder = new CellProperties(ValueKind7.Category, true, this);
        bottomBorder = new CellProperties(ValueKind7.Value, true, this);
        leftBorder = new CellProperties(ValueKind7.Value, false, this);
        rightBorder = new CellProperties(ValueKind7.Category, false, this);
        styles = new ContentList(this);
    }

    internal int SheetIndex
    {
        get { return sheetIndex; }
    }

    /// <summary>
    /// Values outside 1 to 48 are dropped silently; for example 0 or 49 leave sheetIndex unchanged,
    /// which is -1 if it was never set.
    /// </summary>
    internal void SetSheetIndex(int value)
    {
        if (value >= 1 && value <= 48)
            sheetIndex = value;
    }

    internal int GetSheetIndex()
    {
        return sheetIndex;
    }

    /// <summary>
    /// The public form uses the same 1 to 48 range and also clears owner.Subject; a rejected value
    /// returns before owner is touched.
    /// </summary>
    public int SheetIndexValue
    {
        get { return sheetIndex; }
        set
        {
            if (value < 1 || value > 48)
                return;
            sheetIndex = value;
            if (owner != null)
                owner.Subject = null;
        }
    }

    internal Hashtable Cache
    {
        get
        {
            if (cache == null)
                cache = new Hashtable();
            return cache;
        }
    }

    public SharedFormulaRecord2 PageSetup
    {
        get { return pageSetup; }
    }

    internal ArrayList Rows
    {
        get
        {
            if (rows == null)
                rows = new ArrayList();
            return rows;
        }
    }

    internal ArrayList RowsOrNull()
    {
        return rows;
    }

    public bool IsProtected
    {
        get { return isProtected; }
        set { isProtected = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// True only for a non-null, non-empty name; SerializeCells uses this to choose the named path.
    /// </summary>
    internal bool HasName
    {
        get
        {
            if (name != null)
                return name != "";
            return false;
        }
    }

    internal void SetName(string value)
    {
        name = value;
    }

    /// <summary>
    /// Builds "=" then sheetName, then "!" and the first cell reference; when isRange is set it
    /// adds ":" and the last cell reference. The sheet name is appended exactly as given.
    /// </summary>
    private string BuildRangeFormula(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append('=');
        builder.Append(sheetName);
        builder.Append('!');
        builder.Append(DateConverter.ToCellReference(firstRow, firstColumn));
        if (isRange)
        {
            builder.Append(':');
            builder.Append(DateConverter.ToCellReference(lastRow, lastColumn));
        }
        return builder.ToString();
    }

    /// <summary>
    /// A named model hands everything to SerializeNamedCells. Otherwise the read-only test runs
    /// once over all cells and its result is passed to every value expansion, so one read-only
    /// formula affects how every display formula is expanded.
    /// </summary>
    internal void SerializeCells()
    {
        if (HasName)
        {
            SerializeNamedCells();
            return;
        }
        bool readOnly = HasReadOnlyFormula();
        for (int i = 0; i < Cells().Count; i++)
        {
            SheetCell cell = Cells()[i];
            // Display formulas go to the value path, which calls SetValues; plain formulas go to
            // the reference path, which calls SetReferences. Each runs only when the formula has
            // non-empty data.
            if (cell.DisplayFormulaObject() != null && cell.DisplayFormulaObject().Data() != null && cell.DisplayFormulaObject().Data().Length > 0)
                SerializeReferences(readOnly, cell.DisplayFormulaObject());
            if (cell.FormulaObject() != null && cell.FormulaObject().Data() != null && cell.FormulaObject().Data().Length > 0)
                SerializeReferences(cell.FormulaObject());
        }
    }

    /// <summary>
    /// Joins the formula's references into one string and splits it back into a list. A reference
    /// marked not visible is left out while the sheet is hidden. A kept reference adds its address
    /// when it is Named, Area or Reference, and the RecordTableEnumerator text otherwise.
    /// </summary>
    private void SerializeReferences(IRecordProperties formula)
    {
        bool isArray = false;
        StringBuilder builder = new StringBuilder(50);
        ArrayList references = formula.GetReferences(true, false, ref isArray);
        if (references != null && references.Count != 0)
        {
            bool first = true;
            for (int i = 0; i < references.Count; i++)
            {
                FormulaRecord3 reference = (FormulaRecord3)references[i];
                if (IsHidden && !reference.isVisible)
                    continue;
                // The default text used for references of any other cell type.
                string text = RecordTableEnumerator.GetString("", 9);
                if (reference.cellType == CellType2.Named || reference.cellType == CellType2.Area || reference.cellType == CellType2.Reference)
                    text = reference.GetAddress();
                // Only the first kept entry goes in without the separator text; skipped references
                // do not change first, so the entry after a skipped first one still has no
                // separator.
                if (first)
                    builder.Append(text);
                else
                    builder.Append(RecordTableEnumerator.GetString("", 9) + text);
                first = false;
            }
            // Trailing commas are removed so the split adds no empty items at the end; for example
            // "A,B,," becomes "A,B" and then the two items A and B.
            TrimTrailing(builder, ',');
        }
        string result = builder.ToString();
        // When nothing is left, the formula gets null and not an empty list.
        if (result.Length == 0)
        {
            formula.SetReferences((ArrayList)null);
            return;
        }
        ArrayList parts = new ArrayList();
        // The list is built by splitting on commas, so a comma inside one reference's text would
        // turn it into several entries.
        parts.AddRange(result.Split(new char[] { ',' }));
        formula.SetReferences(parts);
    }

    /// <summary>
    /// Value form: ExpandValues fills dimensions. When it is 1 the result is a flat list of
    /// Fragment; otherwise it is a list of rows, each an ArrayList of Fragment, which is turned
    /// into text column by column.
    /// </summary>
    private void SerializeReferences(bool readOnly, IRecordProperties formula)
    {
        int dimensions = 1;
        StringBuilder builder = new StringBuilder(50);
        ArrayList references = formula.ExpandValues(readOnly, false, ref dimensions);
        if (references != null && references.Count != 0)
        {
            if (dimensions == 1)
            {
                bool first = true;
                for (int i = 0; i < references.Count; i++)
                {
                    Fragment reference = (Fragment)references[i];
                    // Hidden filtering uses the frj flag and applies only to the flat case; the
                    // row case keeps every fragment.
                    if (IsHidden && !reference.frj)
                        continue;
                    string text = "";
                    // A fragment adds its frn() text only when frl is not set and the text is not
                    // empty; otherwise it adds an empty string, which still takes up a position.
                    if (!reference.frl && reference.frn() != "")
                        text = reference.frn();
                    if (first)
                        builder.Append(text);
                    else
                        builder.Append(RecordTableEnumerator.GetString("", 13) + text);
                    first = false;
                }
                TrimTrailing(builder, ',');
            }
            else
            {
                // The number of columns comes from the first row, so every row must have no more
                // entries than row 0, or columns[column] will go past the end.
                int rowCount = references.Count;
                int columnCount = ((ArrayList)references[0]).Count;
                ArrayList columns = new ArrayList(columnCount);
                for (int i = 0; i < columnCount; i++)
                    columns.Add(new StringBuilder());
                // Rows are read from last to first, and the last row is visited first, so it is
                // the one added without a separator. With two rows and two columns, column 0 gets
                // row 1's text, then the separator and row 0's text.
                for (int row = rowCount - 1; row >= 0; row--)
                {
                    ArrayList rowReferences = (ArrayList)references[row];
                    for (int column = 0; column < rowReferences.Count; column++)
                    {
                        Fragment reference = (Fragment)rowReferences[column];
                        string text = "";
                        if (!reference.frl && reference.frn() != "")
                            text = reference.frn();
                        StringBuilder columnText = (StringBuilder)columns[column];
                        if (row != rowCount - 1)
                            columnText.Append(RecordTableEnumerator.GetString("", 13) + text);
                        else
                            columnText.Append(text);
                    }
                }
                for (int column = 0; column < columnCount; column++)
                {
                    StringBuilder columnText = (StringBuilder)columns[column];
                    // Trailing newlines are removed from each column's text before the columns are
                    // joined, the first without a separator and the rest with one.
                    TrimTrailing(columnText, '\n');
                    if (column != 0)
                        builder.Append(RecordTableEnumerator.GetString("", 13) + columnText.ToString());
                    else
                        builder.Append(columnText.ToString());
                }
            }
        }
        string result = builder.ToString();
        if (result.Length == 0)
        {
            formula.SetValues((ArrayList)null);
            return;
        }
        ArrayList parts = new ArrayList();
        parts.AddRange(result.Split(new char[] { ',' }));
        formula.SetValues(parts);
    }

    /// <summary>
    /// Removes every trailing copy of value, not just one; an empty builder or one with no such
    /// copy is left as it is.
    /// </summary>
    private void TrimTrailing(StringBuilder builder, char value)
    {
        while (builder.Length > 0 && builder[builder.Length - 1] == value)
            builder.Remove(builder.Length - 1, 1);
    }

    /// <summary>
    /// Returns true at the first cell whose plain formula reports IsReadOnly; cells without a
    /// formula are skipped.
    /// </summary>
    private bool HasReadOnlyFormula()
    {
        for (int i = 0; i < Cells().Count; i++)
        {
            IRecordProperties formula = Cells()[i].FormulaObject();
            if (formula != null && formula.IsReadOnly())
                return true;
        }
        return false;
    }

    internal byte Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public CalcMode Style
    {
        get { return style; }
        set { style = value; }
    }

    public bool IsHidden
    {
        // Bit value 2 holds the hidden state; 253 clears only that bit and leaves the others as
        // they were.
        get { return (flags & 2) != 0; }
        set
        {
            if (value)
                flags |= 2;
            else
                flags &= 253;
        }
    }

    public string Title
    {
        get { return PageSetup.Summary; }
        set { PageSetup.Summary = value; }
    }

    public bool IsLocked
    {
        // Bit value 4 set means unlocked. The setter always clears it with 251 first, then sets it
        // again for false; starting from flags 2, IsLocked = false gives 6 and IsLocked = true
        // gives 2 again.
        get { return (Flags & 4) == 0; }
        set
        {
            Flags = (byte)(Flags & 251);
            if (!value)
                Flags = (byte)(Flags | 4);
        }
    }

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// Applies the current layout: it sets defaults for some kinds and then replaces styles with a
    /// new list of formats. The Layout setter calls it again, which drops earlier formats, and
    /// values it changed are not put back when a later layout does not mention them.
    /// </summary>
    private void InitializeLayout()
    {
        // A standalone document sets the unlocked bit. This method never clears that bit, so it
        // stays set after later layout changes.
        if (document.Flag == ChartFlag.Standalone)
            flags |= 4;

        // Border kinds hide the plot area's binding tracker and lock its animator; numeric kinds
        // that are not high kinds get a shapes object. Neither branch undoes the other when the
        // layout changes.
        if (SegmentCollection2.IsBorderKind(layout))
        {
            plotArea.GetBindingTracker().Visible = false;
            plotArea.GetAnimator().muq(LockState.Locked);
        }
        else if (SegmentCollection2.IsNumericCode(layout) && !SegmentCollection2.IsHighKind(layout))
        {
            shapes = new OutlineStyle(this);
        }

        // Only the 3D and surface kinds listed here change the view defaults. For example,
        // SurfaceTopView turns autoSize off, sets tilt to 90 and sets rotation and spacing to 0.
        switch (layout)
        {
            case TokenKind3.Column3D:
            case TokenKind3.Surface3D:
            case TokenKind3.Cylinder3D:
            case TokenKind3.Cone3D:
                autoSize = false;
                break;
            case TokenKind3.SurfaceContour:
            case TokenKind3.SurfaceContourWireframe:
                rotation = 0;
                autoSize = false;
                break;
            case TokenKind3.SurfaceTopView:
            case TokenKind3.SurfaceTopViewWireframe:
                autoSize = false;
                tilt = 90;
                rotation = 0;
                spacing = 0;
                break;
        }

        styles = new ContentList(this);
        ChartFormat format;
        // Each stock layout uses Doughnut-typed formats marked resizable, and the open variants
        // are also flipped. The two volume layouts merge the left border and add a ColumnClustered
        // format first, so their Doughnut format sits at styles[1]. Every other layout gets one
        // format of its own kind.
        switch (layout)
        {
            case TokenKind3.StockHighLowClose:
                format = new ChartFormat(styles, TokenKind3.Doughnut, false);
                format.SetResizable(true);
                styles.AddItem(format);
                return;
            case TokenKind3.StockOpenHighLowClose:
                format = new ChartFormat(styles, TokenKind3.Doughnut, false);
                format.SetResizable(true);
                format.SetFlipped(true);
                styles.AddItem(format);
                return;
            case TokenKind3.StockVolumeHighLowClose:
                LeftBorder().SetMerged(true);
                format = new ChartFormat(styles, TokenKind3.ColumnClustered, false);
                styles.AddItem(format);
                format = new ChartFormat(styles, TokenKind3.Doughnut, true);
                format.SetResizable(true);
                styles.AddItem(format);
                return;
            case TokenKind3.StockVolumeOpenHighLowClose:
                LeftBorder().SetMerged(true);
                format = new ChartFormat(styles, TokenKind3.ColumnClustered, false);
                styles.AddItem(format);
                format = new ChartFormat(styles, TokenKind3.Doughnut, true);
                format.SetResizable(true);
                format.SetSpacing(100);
                format.SetFlipped(true);
                styles.AddItem(format);
                return;
            default:
                format = new ChartFormat(styles, layout, false);
                styles.AddItem(format);
                return;
        }
    }

    internal Workbook2 Workbook
    {
        get { return workbook; }
    }

    internal SheetContext Document
    {
        get { return document; }
    }

    internal SegmentCollection2 Segments
    {
        get { return document.Segments; }
    }

    /// <summary>
    /// Created on first use with index -1 and the workbook's palette; PicturesOrNull reads the
    /// field without creating it.
    /// </summary>
    public SheetContext2 Pictures
    {
        get
        {
            if (pictures == null)
                pictures = new SheetContext2(workbook, document, workbook.Palette, this, -1);
            return pictures;
        }
    }

    internal SheetContext2 PicturesOrNull()
    {
        return pictures;
    }

    internal void SetPictures(SheetContext2 value)
    {
        pictures = value;
    }

    public SheetObjectTable ObjectTable
    {
        get { return objectTable; }
        set { objectTable = value; }
    }

    /// <summary>
    /// Changing the layout resets the canvas when it has content, rebuilds the formats and then
    /// rebinds the cells. Setting the same value returns at once and does nothing.
    /// </summary>
    public TokenKind3 Layout
    {
        get { return layout; }
        set
        {
            if (layout == value)
                return;
            layout = value;
            if (canvas != null && canvas.yrw() != null)
                canvas.Reset();
            InitializeLayout();

            // Stock layouts need an exact cell count: 3 for HighLowClose, 4 for OpenHighLowClose
            // and VolumeHighLowClose, 5 for VolumeOpenHighLowClose. The check runs after
            // InitializeLayout, so a throw leaves the new layout and formats in place with the
            // cells not yet rebound.
            switch (layout)
            {
                case TokenKind3.StockHighLowClose:
                    if (cells.Count != 3)
                        throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
                    for (int i = 0; i < 3; i++)
                    {
                        // In stock layouts the price cells have their font hidden and are tied to
                        // the first format, or, in the volume layouts, to the second.
                        cells[i].Font().Visible = false;
                        cells[i].AssignCellValue(styles[0]);
                    }
                    // The last cell of the two close-only stock layouts gets error kind None and
                    // black text and border colors; the open-high-low-close variants skip this.
                    cells[2].SetErrorKind(AlignmentKind5.None);
                    cells[2].SetTextColor(Color.Black);
                    cells[2].SetBorderColor(Color.Black);
                    return;
                case TokenKind3.StockOpenHighLowClose:
                    if (cells.Count != 4)
                        throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
                    for (int i = 0; i < 4; i++)
                    {
                        cells[i].Font().Visible = false;
                        cells[i].AssignCellValue(styles[0]);
                    }
                    return;
                case TokenKind3.StockVolumeHighLowClose:
                    if (cells.Count != 4)
                        throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
                    // In volume layouts cell 0 keeps the ColumnClustered format at styles[0] and
                    // its font stays visible; the other cells use the Doughnut format at
                    // styles[1].
                    cells[0].AssignCellValue(styles[0]);
                    for (int i = 1; i < 4; i++)
                    {
                        cells[i].Font().Visible = false;
                        cells[i].AssignCellValue(styles[1]);
                    }
                    cells[3].SetErrorKind(AlignmentKind5.None);
                    cells[3].SetTextColor(Color.Black);
                    cells[3].SetBorderColor(Color.Black);
                    return;
                case TokenKind3.StockVolumeOpenHighLowClose:
                    if (cells.Count != 5)
                        throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
                    cells[0].AssignCellValue(styles[0]);
                    for (int i = 1; i < 5; i++)
                    {
                        cells[i].Font().Visible = false;
                        cells[i].AssignCellValue(styles[1]);
                    }
                    return;
            }

            // Any layout that is not a stock layout ties every cell to the single format and
            // clears its validation.
            foreach (SheetCell cell in cells)
            {
                cell.AssignCellValue(styles[0]);
                cell.CommentsOrNull();
                cell.ClearValidation();
            }
        }
    }

    internal ContentList Styles
    {
        get { return styles; }
    }

    /// <summary>
    /// Stores the layout without running InitializeLayout or rebinding cells, so styles and cells
    /// keep matching the old layout.
    /// </summary>
    internal void SetLayoutValue(TokenKind3 value)
    {
        layout = value;
    }

    public void SetCellRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        pageSetup.SetCellRegion(firstRow, firstColumn, lastRow, lastColumn);
    }

    public CellList Cells()
    {
        return cells;
    }

    /// <summary>
    /// Created on first read with its binding tracker hidden and its animator locked, the same
    /// treatment InitializeLayout gives the plot area for border kinds.
    /// </summary>
    public TextBoxFormat Outline
    {
        get
        {
            if (outline == null)
            {
                outline = new TextBoxFormat(this);
                outline.GetBindingTracker().Visible = false;
                outline.GetAnimator().muq(LockState.Locked);
            }
            return outline;
        }
    }

    internal TextBoxFormat OutlineOrNull()
    {
        return outline;
    }

    /// <summary>
    /// Builds a new LayerState on each read from the plot area's current offsets, width and height.
    /// </summary>
    public LayerState PlotFrame
    {
        get
        {
            LayerState frame = new LayerState(this);
            frame.SetBounds(plotArea.GetOffsetX(), plotArea.GetOffsetY(), plotArea.GetWidth(), plotArea.GetHeight());
            return frame;
        }
    }

    public PointValue PlotArea
    {
        get { return plotArea; }
    }

    public AxisInfo Filter()
    {
        return filter;
    }

    public CellProperties TopBorder()
    {
        return topBorder;
    }

    public CellProperties BottomBorder()
    {
        return bottomBorder;
    }

    public CellProperties LeftBorder()
    {
        return leftBorder;
    }

    public CellProperties RightBorder()
    {
        return rightBorder;
    }

    /// <summary>
    /// Creates a primary Series-kind border on first read; DiagonalBorder returns the field and may
    /// be null.
    /// </summary>
    public CellProperties DepthBorder
    {
        get
        {
            if (diagonalBorder == null)
                diagonalBorder = new CellProperties(ValueKind7.Series, true, this);
            return diagonalBorder;
        }
    }

    internal CellProperties DiagonalBorder
    {
        get { return diagonalBorder; }
    }

    /// <summary>
    /// Puts a border into the slot that matches its kind and whether it is secondary. A secondary
    /// Series border, or any kind not handled here, is ignored.
    /// </summary>
    internal void SetBorder(bool secondary, CellProperties border)
    {
        if (secondary)
        {
            switch (border.Kind())
            {
                case ValueKind7.Category:
                    rightBorder = border;
                    return;
                case ValueKind7.Value:
                    leftBorder = border;
                    return;
            }
            return;
        }
        switch (border.Kind())
        {
            case ValueKind7.Category:
                topBorder = border;
                return;
            case ValueKind7.Value:
                bottomBorder = border;
                return;
            case ValueKind7.Series:
                diagonalBorder = border;
                return;
        }
    }

    /// <summary>
    /// Created on first read; Tables returns the same field without creating it and may give null.
    /// </summary>
    public Canvas2 Canvas
    {
        get
        {
            if (canvas == null)
                canvas = new Canvas2(this);
            return canvas;
        }
    }

    internal Canvas2 Tables
    {
        get { return canvas; }
    }

    /// <summary>
    /// Created on first read; Pivots returns the field without creating it.
    /// </summary>
    public Cursor2 Cursor
    {
        get
        {
            if (cursor == null)
                cursor = new Cursor2(this);
            return cursor;
        }
    }

    internal Cursor2 Pivots
    {
        get { return cursor; }
    }

    public bool ShowGridlines
    {
        get { return showGridlines; }
        set { showGridlines = value; }
    }

    /// <summary>
    /// Another name for ShowGridlines; both read and write the same field.
    /// </summary>
    public bool GridlinesVisible
    {
        get { return showGridlines; }
        set { showGridlines = value; }
    }

    public bool ShowHeaders
    {
        get { return showHeaders; }
        set { showHeaders = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    /// <summary>
    /// Another name for IsSelected, backed by the same field.
    /// </summary>
    public bool Selected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    /// <summary>
    /// Stored on the first format, not on this model. Values from 0 to 360 inclusive are accepted
    /// and anything else throws ArgumentException.
    /// </summary>
    public int StartAngle
    {
        get { return styles[0].GetRotation(); }
        set
        {
            if (value < 0 || value > 360)
                throw new ArgumentException(RecordTableEnumerator.GetString("", 2));
            styles[0].SetRotation(value);
        }
    }

    /// <summary>
    /// Also stored on the first format; values from 0 to 500 inclusive are accepted.
    /// </summary>
    public int SeriesSpacing
    {
        get { return styles[0].GetSpacing(); }
        set
        {
            if (value < 0 || value > 500)
                throw new ArgumentException(RecordTableEnumerator.GetString("", 16));
            styles[0].SetSpacing(value);
        }
    }

    /// <summary>
    /// Accepts 0 to 500 inclusive; the default is 150.
    /// </summary>
    public int ZoomPercent
    {
        get { return zoomPercent; }
        set
        {
            if (value < 0 || value > 500)
                throw new ArgumentException(RecordTableEnumerator.GetString("", 9));
            zoomPercent = value;
        }
    }

    /// <summary>
    /// Calls the internal overload with full = true and force = false.
    /// </summary>
    public void Refresh()
    {
        Refresh(true, false);
    }

    internal void SetRefreshPending(bool value)
    {
        refreshPending = value;
    }

    internal void Refresh(bool full, bool force)
    {
    }

    internal void Validate()
    {
    }

    /// <summary>
    /// Created on demand only for numeric layouts; for any other layout the current field is
    /// returned, which may be null. CommentsOrCreate creates it whatever the layout.
    /// </summary>
    public Annotation Comments
    {
        get
        {
            if (!SegmentCollection2.IsNumericCode(layout))
                return comments;
            if (comments == null)
                comments = new Annotation(this);
            return comments;
        }
    }

    internal Annotation CommentsOrCreate
    {
        get
        {
            if (comments == null)
                comments = new Annotation(this);
            return comments;
        }
    }

    internal Annotation CommentsOrNull()
    {
        return comments;
    }

    /// <summary>
    /// Same rule as Comments: a shapes object is created only for numeric layouts, and other
    /// layouts get whatever is stored.
    /// </summary>
    public OutlineStyle Shapes
    {
        get
        {
            if (!SegmentCollection2.IsNumericCode(layout))
                return shapes;
            if (shapes == null)
                shapes = new OutlineStyle(this);
            return shapes;
        }
    }

    internal OutlineStyle OutlineShapes
    {
        get
        {
            if (!SegmentCollection2.IsNumericCode(layout))
                return shapes;
            if (shapes == null)
                shapes = new OutlineStyle(this);
            return shapes;
        }
    }

    /// <summary>
    /// Same numeric-layout rule, applied to the secondary shapes.
    /// </summary>
    internal OutlineStyle SecondaryShapes
    {
        get
        {
            if (!SegmentCollection2.IsNumericCode(layout))
                return secondaryShapes;
            if (secondaryShapes == null)
                secondaryShapes = new OutlineStyle(this);
            return secondaryShapes;
        }
    }

    internal OutlineStyle ShapesOrNull()
    {
        return shapes;
    }

    internal OutlineStyle CurrentShapes()
    {
        return shapes;
    }

    /// <summary>
    /// Creates the shapes whatever the layout, unlike Shapes; EnsuredShapes does the same.
    /// </summary>
    internal OutlineStyle ShapesOrCreate
    {
        get
        {
            if (shapes == null)
                shapes = new OutlineStyle(this);
            return shapes;
        }
    }

    internal OutlineStyle SecondaryShapesOrNull()
    {
        return secondaryShapes;
    }

    internal OutlineStyle SecondaryShapesOrCreate
    {
        get
        {
            if (secondaryShapes == null)
                secondaryShapes = new OutlineStyle(this);
            return secondaryShapes;
        }
    }

    internal OutlineStyle EnsuredShapes
    {
        get
        {
            if (shapes == null)
                shapes = new OutlineStyle(this);
            return shapes;
        }
    }

    /// <summary>
    /// For layouts that are not numeric, the getter resets the field to false and the setter
    /// ignores the value, so the flag can only be true for numeric layouts.
    /// </summary>
    public bool IsRendering
    {
        get
        {
            if (!SegmentCollection2.IsNumericCode(layout))
                isRendering = false;
            return isRendering;
        }
        set
        {
            if (SegmentCollection2.IsNumericCode(layout))
                isRendering = value;
        }
    }

    public int Rotation
    {
        get { return rotation; }
        set
        {
            // The three Bar3D layouts accept 0 to 44 and every other layout accepts 0 to 360;
            // out-of-range values throw ArgumentException with no message.
            if (layout == TokenKind3.Bar3DPercentStacked || layout == TokenKind3.Bar3DClustered || layout == TokenKind3.Bar3DStacked)
            {
                if (value < 0 || value > 44)
                    throw new ArgumentException();
            }
            else if (value < 0 || value > 360)
            {
                throw new ArgumentException();
            }
            rotation = value;
        }
    }

    /// <summary>
    /// The setter goes through Rotation, so it has the same per-layout range check.
    /// </summary>
    public int RotationAngle
    {
        get { return rotation; }
        set { Rotation = value; }
    }

    public int Tilt
    {
        get { return tilt; }
    }

    /// <summary>
    /// The Bar3D layouts accept 0 to 44 and others accept -90 to 90. For example, -30 is accepted
    /// for Column3D but throws for Bar3DClustered.
    /// </summary>
    public void SetTilt(int value)
    {
        if (layout == TokenKind3.Bar3DPercentStacked || layout == TokenKind3.Bar3DClustered || layout == TokenKind3.Bar3DStacked)
        {
            if (value < 0 || value > 44)
                throw new ArgumentException();
        }
        else if (value < -90 || value > 90)
        {
            throw new ArgumentException();
        }
        tilt = value;
    }

    public bool AutoSize
    {
        get { return autoSize; }
        set { autoSize = value; }
    }

    public bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public short LineWidth
    {
        get { return lineWidth; }
        set
        {
            // Accepts 5 to 500 inclusive and throws RecordException otherwise.
            if (value < 5 || value > 500)
                throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
            lineWidth = value;
        }
    }

    public short Spacing
    {
        get { return spacing; }
        set
        {
            if (spacing < 0 || spacing > 100)
                throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 4));
            spacing = value;
        }
    }

    public bool HasDepth
    {
        // True exactly when the layout is a numeric code, the same test that controls Comments,
        // Shapes and IsRendering.
        get { return SegmentCollection2.IsNumericCode(layout); }
    }

    public int Resolution
    {
        get { return resolution; }
        set
        {
            // Accepts 20 to 2000 inclusive; the default is 100.
            if (value < 20 || value > 2000)
                throw new ArgumentException();
            resolution = value;
        }
    }

    /// <summary>
    /// The stored license is passed to the writer only by the ToBitmap overload without parameters.
    /// </summary>
    internal void SetLicense(InternalLicense value)
    {
        license = value;
    }

    /// <summary>
    /// Each export creates its own CellRecordWriter and disposes it when the using block ends, also
    /// when rendering throws. The overloads without a setting pass null to the writer.
    /// </summary>
    public Bitmap ToBitmap()
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.SetLicense(license);
            return writer.ToBitmap(this);
        }
    }

    public void SaveToImage(string fileName)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.Save(fileName, this);
        }
    }

    public void SaveToImage(string fileName, ImageFormat format)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.Save(fileName, format, this);
        }
    }

    public void SaveToImage(string fileName, long quality)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.Save(fileName, quality, this);
        }
    }

    public void SaveToImage(Stream stream, long quality)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.Save(stream, quality, this);
        }
    }

    public void SaveToImage(Stream stream, ImageFormat format)
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            writer.Save(stream, format, this);
        }
    }

    public Bitmap ToBitmap(ConverterSetting setting)
    {
        using (CellRecordWriter writer = new CellRecordWriter(setting))
        {
            return writer.ToBitmap(this);
        }
    }

    public void SaveToImage(string fileName, ConverterSetting setting)
    {
        using (CellRecordWriter writer = new CellRecordWriter(setting))
        {
            writer.Save(fileName, this);
        }
    }

    /// <summary>
    /// The image format comes from setting.ImageFormat, so setting must not be null here, unlike
    /// the overloads that pass null.
    /// </summary>
    public void SaveToImage(Stream stream, ConverterSetting setting)
    {
        ImageFormat format = setting.ImageFormat;
        using (CellRecordWriter writer = new CellRecordWriter(setting))
        {
            writer.Save(stream, format, this);
        }
    }

    internal ShapeGroup CreateImage()
    {
        using (CellRecordWriter writer = new CellRecordWriter(null))
        {
            return writer.ToChartBitmap(this);
        }
    }

    /// <summary>
    /// Holds the ColumnBounds entries seen by RegisterBoundFont; each entry's sheetIndex is the
    /// font index it has taken, which RegisterPlainFont checks before sharing an index.
    /// </summary>
    internal ArrayList ChildRows
    {
        get
        {
            if (childRows == null)
                childRows = new ArrayList();
            return childRows;
        }
    }

    /// <summary>
    /// Fonts whose holder tag is set go to the bounds path; all others go to the plain
    /// format-matching path.
    /// </summary>
    internal void CollectFonts(FontFormat font, ArrayList fonts)
    {
        if (font.IsFontHolderTag)
        {
            RegisterBoundFont(font, fonts);
            return;
        }
        RegisterPlainFont(font, fonts);
    }

    /// <summary>
    /// Does nothing while the workbook is loading. pendingFonts lives only for this pass and
    /// childRows is made sure to exist, because both are enumerated during collection. Pictures
    /// reset their fonts after the indices are assigned.
    /// </summary>
    internal void PrepareFonts(ArrayList fonts)
    {
        if (Workbook.GetSettings().IsLoading())
            return;
        pendingFonts = new ArrayList();
        if (childRows == null)
            childRows = new ArrayList();
        CollectFonts(fonts);
        pendingFonts = null;
        if (pictures != null)
            pictures.ResetFonts();
    }

    /// <summary>
    /// The font's tag must be a ColumnBounds. With a null tag the font is not indexed. A font whose
    /// bounds match an entry already recorded takes that entry's index; otherwise it is appended
    /// and its tag recorded.
    /// </summary>
    internal void RegisterBoundFont(FontFormat font, ArrayList fonts)
    {
        ColumnBounds bounds = (ColumnBounds)font.Tag();
        if (bounds == null)
            return;
        foreach (ColumnBounds existing in childRows)
        {
            if (existing.IsSameBounds(bounds, font))
            {
                font.Index(existing.sheetIndex);
                bounds.sheetIndex = font.Index();
                return;
            }
        }
        fonts.Add(font);
        // Indices are 1-based: with 3 fonts already in the list, the new font becomes the fourth
        // item and gets index 4.
        font.Index(fonts.Count);
        ColumnBounds added = (ColumnBounds)font.Tag();
        childRows.Add(added);
        added.sheetIndex = font.Index();
    }

    /// <summary>
    /// Searches fonts from startIndex for an entry with an equal format and copies its index,
    /// skipping entries that share the same holder tag object. If none matches, the font is
    /// appended, gets the new 1-based count as its index, added is set, and the returned position
    /// is the old count, for example 5 with index 6.
    /// </summary>
    internal int FindOrAddFont(FontFormat font, ArrayList fonts, int startIndex, ref bool added)
    {
        added = false;
        int index = startIndex;
        for (; index < fonts.Count; index++)
        {
            FontFormat existing = (FontFormat)fonts[index];
            if (font.IsFontHolderTag && existing.IsFontHolderTag && font.Tag() == existing.Tag())
                continue;
            if (font.IsFormatEqual(existing))
            {
                font.Index(existing.Index());
                return index;
            }
        }
        fonts.Add(font);
        font.Index(fonts.Count);
        added = true;
        return index;
    }

    /// <summary>
    /// First reuses the index of an equal font already added by this path during the current pass.
    /// Otherwise it searches fonts for a match whose index is not taken by any ColumnBounds in
    /// childRows, and appends the font when no such match exists.
    /// </summary>
    internal void RegisterPlainFont(FontFormat font, ArrayList fonts)
    {
        foreach (FontFormat existing in pendingFonts)
        {
            if (existing.IsFormatEqual(font))
            {
                font.Index(existing.Index());
                return;
            }
        }
        int index = -1;
        bool added = false;
        bool conflict = false;
        while (true)
        {
            // Each round starts one past the previous match, so the loop moves forward and ends at
            // the latest when it reaches the end of the list and appends. For example, if position
            // 2 matches but its index belongs to a bounds entry, the search goes on from position
            // 3.
            index = FindOrAddFont(font, fonts, index + 1, ref added);
            if (added)
            {
                pendingFonts.Add(font);
                return;
            }
            foreach (ColumnBounds bounds in childRows)
            {
                if (bounds.sheetIndex == font.Index())
                {
                    conflict = true;
                    break;
                }
            }
            if (!conflict)
            {
                pendingFonts.Add(font);
                return;
            }
            // Reset before the next round so a conflict found earlier does not reject the next
            // match.
            conflict = false;
        }
    }

    /// <summary>
    /// Returns null when no bounds were ever recorded or no entry has the given index.
    /// </summary>
    internal ColumnBounds FindBounds(int index)
    {
        if (childRows == null)
            return null;
        foreach (ColumnBounds bounds in childRows)
        {
            if (bounds.sheetIndex == index)
                return bounds;
        }
        return null;
    }

    /// <summary>
    /// Nothing is collected when the workbook reports aczl and the filter has no resolved content,
    /// or when unresolved content already has both an index and a reference index.
    /// </summary>
    internal void CollectFilterFonts(ArrayList fonts)
    {
        if (workbook.aczl() && filter.ResolveContent() == null)
            return;
        if (filter.ResolveContent() == null && filter.GetIndex() != -1 && filter.ReferenceIndex != -1)
            return;

        // When enabled, the filter font is registered with its bounds moved to the front of
        // ChildRows. A level-0 copy of those bounds with a copied font is then registered and
        // moved in front of it, so the copy ends first and the original second.
        if (filter.IsEnabled())
        {
            FontFormat font = filter.BuildContent();
            RegisterBoundFont(font, fonts);
            ChildRows.Remove(font.Tag());
            ChildRows.Insert(0, font.Tag());
            ColumnBounds bounds = new ColumnBounds(this, 0, false);
            bounds.CopyFrom((ColumnBounds)font.Tag());
            bounds.level = 0;
            FontFormat copy = new FontFormat(Workbook, (object)bounds, true);
            copy.CopyFrom(font);
            copy.Tag(bounds);
            RegisterBoundFont(copy, fonts);
            ChildRows.Remove(copy.Tag());
            ChildRows.Insert(0, copy.Tag());
            filter.SetIndex(filter.BuildContent().Index());
        }
        else
        {
            CollectFonts(filter.BuildContent(), fonts);
            filter.SetIndex(filter.BuildContent().Index());
        }
        // The reference index is cleared after each collection, so the second early return can
        // apply only until the next pass.
        filter.ReferenceIndex = -1;
    }

    /// <summary>
    /// Fonts are collected in a fixed order: filter, the cursor layer when selected, outline,
    /// canvas and its item formats, the borders, the bottom-left comment pair, the depth border,
    /// then each cell's comments, validation items and borders. New fonts get indices in the order
    /// they are reached, so changing this order changes the indices written.
    /// </summary>
    internal void CollectFonts(ArrayList fonts)
    {
        CollectFilterFonts(fonts);
        if (isSelected && cursor != null && cursor.FindLayer() != null)
            CollectFonts(cursor.FindLayer(), fonts);
        CollectFonts(outline, fonts);
        if (canvas != null)
        {
            CollectFonts((LayerState)canvas, fonts);
            // Canvas item formats are collected only when gridlines are shown and the canvas has
            // yrw content; entries without a format are skipped.
            if (showGridlines && canvas.yrw() != null)
            {
                ItemList items = canvas.yru();
                for (int i = 0; i < items.Count; i++)
                {
                    CellEntry5 entry = items.EntryAt(i);
                    if (entry != null && entry.Format != null)
                        CollectFonts(entry.Format, fonts);
                }
            }
        }
        CollectFonts(topBorder, fonts);
        CollectFonts(bottomBorder, fonts);
        CollectFonts(leftBorder, fonts);
        CollectFonts(RightBorder(), fonts);
        CollectFonts(bottomBorder, LeftBorder(), fonts);
        if (DiagonalBorder != null)
            CollectFonts(DiagonalBorder, fonts);
        for (int i = 0; i < cells.Count; i++)
        {
            SheetCell cell = cells[i];
            CollectFonts((LayerState)cell.CommentsOrNull(), fonts);
            if (cell.ExistingValidation() != null)
            {
                NodeList validation = cell.Validation();
                for (int j = 0; j < validation.ItemCount(); j++)
                    CollectFonts((LayerState)validation.ItemAt(j).ytt(), fonts);
            }
            if (cell.BordersOrNull() != null && cell.Borders().Count != 0)
            {
                for (int j = 0; j < cell.Borders().Count; j++)
                {
                    CellRecord record = cell.Borders[j];
                    CollectFonts((LayerState)record.Layer, fonts);
                }
            }
        }
    }

    /// <summary>
    /// A null format adds nothing. Resolved content is registered and its index stored. Unresolved
    /// content with index -1 is collected only when the format has entries, and then each segment
    /// layer is collected.
    /// </summary>
    internal void CollectFonts(TextBoxFormat format, ArrayList fonts)
    {
        if (format == null)
            return;
        if (format.ResolveContent() != null)
        {
            CollectFonts(format.BuildContent(), fonts);
            format.SetIndex(format.BuildContent().Index());
        }
        if (format.GetEntries() == null)
            return;
        if (format.ResolveContent() == null && format.GetIndex() == -1)
            CollectFonts(format.BuildContent(), fonts);
        foreach (Segment segment in format.GetEntries())
        {
            if (segment.Layer != null)
                CollectFonts(segment.Layer, fonts);
        }
    }

    /// <summary>
    /// A null layer or one without resolved content adds nothing and keeps its index.
    /// </summary>
    internal void CollectFonts(LayerState layer, ArrayList fonts)
    {
        if (layer != null && layer.ResolveContent() != null)
        {
            CollectFonts(layer.BuildContent(), fonts);
            layer.SetIndex(layer.BuildContent().Index());
        }
    }

    /// <summary>
    /// Covers the extra pattern's entries when present, the comment font when the frame has
    /// resolved content, and the border's shape.
    /// </summary>
    internal void CollectFonts(CellProperties border, ArrayList fonts)
    {
        if (border == null)
            return;
        if (border.ExtraPattern() != null && border.ExtraPattern().GetEntries() != null)
        {
            CollectFonts(border.ExtraPattern().PrepareEntries(), fonts);
            border.ExtraPattern().CurrentIndex(border.ExtraPattern().PrepareEntries().Index());
        }
        if (border.Frame != null && border.Frame.ResolveContent() != null)
        {
            CollectFonts(border.Comment().BuildContent(), fonts);
            border.Comment().SetIndex(border.Comment().BuildContent().Index());
        }
        CollectFonts(border.Shape(), fonts);
    }

    /// <summary>
    /// Handles each border's comment only for a Value-kind border with a non-zero parent whose
    /// comment is hidden. When the comment is enabled, its bounds index is matched to the font's
    /// index, which needs the font's tag to be a ColumnBounds.
    /// </summary>
    internal void CollectFonts(CellProperties first, CellProperties second, ArrayList fonts)
    {
        bool hasComment = first.Kind() == ValueKind7.Value && (int)first.Parent() != 0 && first.IsCommentHidden();
        FontFormat font = null;
        if (hasComment)
        {
            font = first.Comment().BuildContent();
            CollectFonts(font, fonts);
            if (first.Comment().IsEnabled)
                ((ColumnBounds)font.Tag()).sheetIndex = font.Index();
            first.Comment().SetIndex(font.Index());
        }
        hasComment = second.Kind() == ValueKind7.Value && (int)second.Parent() != 0 && second.IsCommentHidden();
        if (hasComment)
        {
            font = second.Comment().BuildContent();
            CollectFonts(font, fonts);
            if (second.Comment().IsEnabled)
                ((ColumnBounds)font.Tag()).sheetIndex = font.Index();
            second.Comment().SetIndex(font.Index());
        }
    }

    /// <summary>
    /// Resolves each border's extra-pattern label into an owner through the workbook, skipping
    /// patterns with no label or with a pending label. It then resolves names on cell validation
    /// items and comments that report abme and are not default.
    /// </summary>
    internal void ApplyStyles()
    {
        Coordinate2 coordinate = topBorder.ExtraPattern();
        if (coordinate != null && coordinate.Label() != null && !coordinate.LabelPending())
            coordinate.Owner(workbook.ResolveReference(coordinate.Label()));

        coordinate = bottomBorder.ExtraPattern();
        if (coordinate != null && coordinate.Label() != null && !coordinate.LabelPending())
            coordinate.Owner(workbook.ResolveReference(coordinate.Label()));

        coordinate = LeftBorder().ExtraPattern();
        if (coordinate != null && coordinate.Label() != null && !coordinate.LabelPending())
            coordinate.Owner(workbook.ResolveReference(coordinate.Label()));

        if (DiagonalBorder != null)
        {
            coordinate = DiagonalBorder.ExtraPattern();
            if (coordinate != null && coordinate.Label() != null && !coordinate.LabelPending())
                coordinate.Owner(workbook.ResolveReference(coordinate.Label()));
        }

        coordinate = RightBorder().ExtraPattern();
        if (coordinate != null && coordinate.Label() != null && !coordinate.LabelPending())
            coordinate.Owner(workbook.ResolveReference(coordinate.Label()));

        foreach (SheetCell cell in cells)
        {
            AttributeSet attributes = null;
            if (cell.ExistingValidation() != null)
            {
                ArrayList items = cell.ExistingValidation().Items;
                foreach (SeriesPoint region in items)
                {
                    if (region.ytt() == null || !region.ytt().abme())
                        continue;
                    attributes = region.ytt();
                    if (!attributes.IsDefault && attributes.Name != null)
                        attributes.Index = workbook.ResolveReference(attributes.Name);
                }
            }
            attributes = cell.CommentsOrNull();
            if (attributes != null && attributes.abme() && !attributes.IsDefault && attributes.Name != null)
                attributes.Index = workbook.ResolveReference(attributes.Name);
        }
    }

    public Alignment5 Properties
    {
        get { return PageSetup.Mode; }
        set { PageSetup.Mode = value; }
    }

    public PageMargins2 PrintSetup
    {
        get
        {
            if (printSetup == null)
            {
                printSetup = new PageMargins2(document);
                printSetup.Initialize();
            }
            return printSetup;
        }
    }

    internal double Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    internal double ScaleFactor
    {
        get { return scaleFactor; }
        set { scaleFactor = value; }
    }

    /// <summary>
    /// Passes stored payloads through RecordCodec.WriteSizedBlock and formulas through
    /// ConvertExpression: pictures, the outline, the top and bottom border shapes, and for each
    /// cell its raw bytes, its three formulas, both style sources and its validation payloads. Each
    /// formula is cast through object to FormulaExpression, so any other object type throws
    /// InvalidCastException.
    /// </summary>
    internal void ApplyFormats()
    {
        if (PicturesOrNull() != null && PicturesOrNull().Count > 0)
            Pictures.ConvertFormats();

        TextBoxFormat format = OutlineOrNull();
        if (format != null && format.data != null)
            format.data = RecordCodec.WriteSizedBlock(format.data, -1, 0, 0, false);

        format = topBorder.Shape();
        if (format != null && format.data != null)
            format.data = RecordCodec.WriteSizedBlock(format.data, -1, 0, 0, false);

        format = bottomBorder.Shape();
        if (format != null && format.data != null)
            format.data = RecordCodec.WriteSizedBlock(format.data, -1, 0, 0, false);

        for (int i = 0; i < cells.Count; i++)
        {
            SheetCell cell = cells[i];
            object value = cell.RawValue;
            // Only byte-array raw values are rewritten; any other value is left as it is.
            if (value != null && value is byte[])
                cell.AssignValue((object)RecordCodec.WriteSizedBlock((byte[])value, -1, 0, 0, false));

            if (cell.DisplayFormulaObject != null)
                cell.SetDisplayFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.DisplayFormulaObject).ConvertExpression());
            if (cell.FormulaObject != null)
                cell.SetFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.FormulaObject).ConvertExpression());
            if (cell.ArrayFormulaObject != null)
                cell.SetArrayFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.ArrayFormulaObject).ConvertExpression());

            if (cell.PrimaryStyleOrNull() != null)
            {
                CellSource source = cell.PrimaryStyleOrNull();
                if (source.MinusValues() != null)
                    source.MinusValues((IRecordProperties)((FormulaExpression)(object)source.MinusValues()).ConvertExpression());
                if (source.PlusValues() != null)
                    source.PlusValues((IRecordProperties)((FormulaExpression)(object)source.PlusValues()).ConvertExpression());
            }

            if (cell.SecondaryStyleOrNull() != null)
            {
                CellSource source = cell.SecondaryStyleOrNull();
                if (source.MinusValues() != null)
                    source.MinusValues((IRecordProperties)((FormulaExpression)(object)source.MinusValues()).ConvertExpression());
                if (source.PlusValues() != null)
                    source.PlusValues((IRecordProperties)((FormulaExpression)(object)source.PlusValues()).ConvertExpression());
            }

            if (cell.ExistingValidation() != null)
            {
                ArrayList items = cell.ExistingValidation().Items;
                for (int j = 0; j < items.Count; j++)
                {
                    SeriesPoint region = (SeriesPoint)items[j];
                    if (region.ytt() == null)
                        continue;
                    AttributeSet attributes = region.ytt();
                    if (attributes.payload != null)
                        attributes.payload = RecordCodec.WriteSizedBlock(attributes.payload, -1, 0, 0, false);
                }
            }
        }
    }

    /// <summary>
    /// Goes over the same objects as ApplyFormats in the same order, using TableEncoder.Transform
    /// for byte payloads and CloneExpression for formulas.
    /// </summary>
    internal void ApplyFonts()
    {
        if (PicturesOrNull() != null && PicturesOrNull().Count > 0)
            Pictures.ConvertFonts();

        TextBoxFormat format = OutlineOrNull();
        if (format != null && format.data != null)
            format.data = TableEncoder.Transform(format.data, -1);

        format = topBorder.Shape();
        if (format != null && format.data != null)
            format.data = TableEncoder.Transform(format.data, -1);

        format = bottomBorder.Shape();
        if (format != null && format.data != null)
            format.data = TableEncoder.Transform(format.data, -1);

        for (int i = 0; i < cells.Count; i++)
        {
            SheetCell cell = cells[i];
            object value = cell.RawValue;
            if (value != null && value is byte[])
                cell.AssignValue((object)TableEncoder.Transform((byte[])value, -1));

            if (cell.DisplayFormulaObject != null)
                cell.SetDisplayFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.DisplayFormulaObject).CloneExpression());
            if (cell.FormulaObject != null)
                cell.SetFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.FormulaObject).CloneExpression());
            if (cell.ArrayFormulaObject != null)
                cell.SetArrayFormulaObject((IRecordProperties)((FormulaExpression)(object)cell.ArrayFormulaObject).CloneExpression());

            if (cell.PrimaryStyleOrNull() != null)
            {
                CellSource source = cell.PrimaryStyleOrNull();
                if (source.MinusValues() != null)
                    source.MinusValues((IRecordProperties)((FormulaExpression)(object)source.MinusValues()).CloneExpression());
                if (source.PlusValues() != null)
                    source.PlusValues((IRecordProperties)((FormulaExpression)(object)source.PlusValues()).CloneExpression());
            }

            if (cell.SecondaryStyleOrNull() != null)
            {
                CellSource source = cell.SecondaryStyleOrNull();
                if (source.MinusValues() != null)
                    source.MinusValues((IRecordProperties)((FormulaExpression)(object)source.MinusValues()).CloneExpression());
                if (source.PlusValues() != null)
                    source.PlusValues((IRecordProperties)((FormulaExpression)(object)source.PlusValues()).CloneExpression());
            }

            if (cell.ExistingValidation() != null)
            {
                ArrayList items = cell.ExistingValidation().Items;
                for (int j = 0; j < items.Count; j++)
                {
                    SeriesPoint region = (SeriesPoint)items[j];
                    if (region.ytt() == null)
                        continue;
                    AttributeSet attributes = region.ytt();
                    if (attributes.payload != null)
                        attributes.payload = TableEncoder.Transform(attributes.payload, -1);
                }
            }
        }
    }

    /// <summary>
    /// With no print setup ever created, a fixed sequence of values is written and nothing else.
    /// Reading the field directly means this method never creates a print setup.
    /// </summary>
    internal void WritePageSetup(BinaryStreamWriter writer)
    {
        if (printSetup == null)
        {
            writer.Write(20);
            writer.Write(21);
            writer.Write(131203);
            writer.WriteInt16(0);
            writer.Write(131204);
            writer.WriteInt16(0);
            return;
        }

        // Page breaks are written only when the list exists and is not empty.
        if (printSetup.PageBreaks != null && printSetup.PageBreaks.Count != 0)
        {
            RowSetPacket packet = new RowSetPacket();
            packet.BindRows(printSetup.PageBreaks);
            packet.WriteRowSet(writer);
        }

        // The header record is written before the footer record, and both are always written.
        HeaderFooterRecord header = new HeaderFooterRecord(true);
        header.SetText(printSetup.header);
        header.Serialize(writer);
        HeaderFooterRecord footer = new HeaderFooterRecord(false);
        footer.SetText(printSetup.footer);
        footer.Serialize(writer);

        // Each centering flag is written as a 16-bit marker, the value 2 and then 1 or 0.
        writer.WriteInt16(131);
        writer.WriteInt16(2);
        if (printSetup.CenterHorizontally)
            writer.WriteInt16(1);
        else
            writer.WriteInt16(0);

        writer.WriteInt16(132);
        writer.WriteInt16(2);
        if (printSetup.CenterVertically)
            writer.WriteInt16(1);
        else
            writer.WriteInt16(0);

        // A margin is written only when it is zero or more, so a negative margin leaves its entry
        // out. The check uses LeftMargin but the value written is LeftMarginValue, and the other
        // three margins follow the same pattern.
        if (printSetup.LeftMargin >= 0d)
        {
            writer.WriteInt16(38);
            writer.WriteInt16(8);
            writer.Write(printSetup.LeftMarginValue);
        }
        if (printSetup.RightMargin >= 0d)
        {
            writer.WriteInt16(39);
            writer.WriteInt16(8);
            writer.Write(printSetup.RightMarginValue);
        }
        if (printSetup.TopMargin >= 0d)
        {
            writer.WriteInt16(40);
            writer.WriteInt16(8);
            writer.Write(printSetup.TopMarginValue);
        }
        if (printSetup.BottomMargin >= 0d)
        {
            writer.WriteInt16(41);
            writer.WriteInt16(8);
            writer.Write(printSetup.BottomMarginValue);
        }

        if (printSetup.PrinterData != null)
        {
            ContinueRecord record = new ContinueRecord();
            record.SetPayload(printSetup.PrinterData);
            record.Serialize(writer);
        }

        // The page setup record is always written last, after any printer data.
        PageSetupRecord setup = new PageSetupRecord();
        setup.SetData(printSetup.SetupData);
        setup.Serialize(writer);
    }

    internal AlignmentMode2 Rendering
    {
        get { return rendering; }
        set { rendering = value; }
    }

    internal ResponsePacket Measurement
    {
        get { return measurement; }
        set { measurement = value; }
    }
}
