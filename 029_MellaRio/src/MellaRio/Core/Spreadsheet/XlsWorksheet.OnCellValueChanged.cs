// Class held by no folder (second part): the worksheet as IWorksheet/ITabSheet (WorksheetsCollection hands the
// sheets out through them; the sheet group XlsWorksheetCollection reads and sets the same members on each sheet).
// The view settings are kept on the sheet as the xlsx reader and writer set and read them (no BIFF WINDOW2 record
// class is in the code yet); cells, rows, columns, merged areas, replace, HTML and image output go through what the
// sheet already has. The object collections whose classes are not written yet (list objects, OLE objects, check
// boxes, radio buttons, text boxes, auto filters) are held in fields that stay null until those classes are
// written; the comments are XlsCommentsCollection and the page breaks XlsHPageBreaksCollection/
// XlsVPageBreaksCollection (made in XlsWorksheet.InitializeCollections), the hyperlinks XlsHyperLinksCollection
// (made on first use).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Calculation;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : IWorksheet
    {
        // Sheet view (WINDOW2/PANE, xlsx sheetView): defaults as a new sheet has them.
        private int m_zoom = 100;
        private bool m_gridLinesVisible = true;
        private ExcelColors m_gridLineColor = ExcelColors.Black;
        private bool m_rowColumnHeadersVisible = true;
        private bool m_displayZeros = true;
        private bool m_displayPageBreaks;
        private bool m_rightToLeft;
        private bool m_selected;
        private int m_topVisibleRow = 1;
        private int m_leftVisibleColumn = 1;
        private int m_firstVisibleRow;
        private int m_firstVisibleColumn;
        private int m_verticalSplit;
        private int m_horizontalSplit;
        // Pane 3 is the top-left one, the only pane of a sheet without splits.
        private int m_activePane = 3;
        private bool m_stringsPreserved;
        private bool m_useRangesCache = true;
        private bool m_allocatedRangeIncludesFormatting = true;
        private NameRangeCollection2 m_names;
        private XlsPicturesCollection m_pictures;
        private ComboBoxCollection m_comboBoxes;
        private PivotTablesCollection m_pivotTables;
        private IComments m_comments;
        private IListObjects m_listObjects;
        private IHPageBreaks m_hPageBreaks;
        private IVPageBreaks m_vPageBreaks;
        private IOleObjects m_oleObjects;
        private ICheckBoxes m_checkBoxes;
        private IRadioButtons m_radioButtons;
        private ITextBoxes m_textBoxes;
        private IAutoFilters m_autoFilters;
        private IHyperLinks m_hyperLinks;
        private XlsRange.CellValueChangedEventHandler m_cellValueChanged;

        public event XlsRange.CellValueChangedEventHandler CellValueChanged
        {
            add { m_cellValueChanged += value; }
            remove { m_cellValueChanged -= value; }
        }

        // Raised by XlsRange when a cell's value is set.
        internal void OnCellValueChanged(object oldValue, object newValue, IXLSRange cell)
        {
            m_cellValueChanged?.Invoke(this, new CellValueChangedEventArgs(oldValue, newValue, cell));
        }

        #region Cells

        // Cells by row and column (1-based), an area, or an address (A1, A1:B2).
        public IXLSRange this[int row, int column]
        {
            get { return InnerGetCell(column, row); }
        }

        public IXLSRange this[int firstRow, int firstColumn, int lastRow, int lastColumn]
        {
            get { return Range[firstRow, firstColumn, lastRow, lastColumn]; }
        }

        public IXLSRange this[string name]
        {
            get { return Range[name]; }
        }

        public IXLSRange[] Cells
        {
            get { return AllocatedRange.Cells; }
        }

        public IXLSRange[] Rows
        {
            get { return AllocatedRange.Rows; }
        }

        public IXLSRange[] Columns
        {
            get { return AllocatedRange.Columns; }
        }

        // The merged areas, each as a range (the merge table keeps them 0-based).
        public IXLSRange[] MergedCells
        {
            get
            {
                List<Rectangle> areas = m_mergeCells.GetMergedRectangles();
                IXLSRange[] result = new IXLSRange[areas.Count];
                for (int i = 0; i < areas.Count; i++)
                {
                    Rectangle area = areas[i];
                    result[i] = this[area.Top + 1, area.Left + 1, area.Bottom + 1, area.Right + 1];
                }
                return result;
            }
        }

        // Empties the sheet: cell values and formats, the cell objects handed out, merged areas and the used range.
        public void Clear()
        {
            for (int row = m_firstRow; row >= 1 && row <= m_lastRow; row++)
            {
                for (int column = m_firstColumn; column <= m_lastColumn; column++)
                {
                    m_cellRecords.Remove(row, column);
                }
            }
            m_cells.Clear();
            m_mergeCells.Clear();
            m_firstRow = -1;
            m_lastRow = -1;
            m_firstColumn = int.MaxValue;
            m_lastColumn = int.MaxValue;
        }

        // Every used cell whose text is oldValue takes the new value(s) (arrays and columns from that cell on).
        public void Replace(string oldValue, string newValue)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValue);
            }
        }

        public void Replace(string oldValue, double newValue)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValue);
            }
        }

        public void Replace(string oldValue, string[] newValues, bool isVertical)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValues, isVertical);
            }
        }

        public void Replace(string oldValue, DataTable newValues, bool isFieldNamesShown)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValues, isFieldNamesShown);
            }
        }

        public void Replace(string oldValue, DateTime newValue)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValue);
            }
        }

        public void Replace(string oldValue, double[] newValues, bool isVertical)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValues, isVertical);
            }
        }

        public void Replace(string oldValue, int[] newValues, bool isVertical)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValues, isVertical);
            }
        }

        public void Replace(string oldValue, DataColumn newValues, bool isFieldNamesShown)
        {
            foreach (IXLSRange cell in FindCells(oldValue))
            {
                ((XlsRange)cell).Replace(oldValue, newValues, isFieldNamesShown);
            }
        }

        // The used cells whose text is the given one, found before any is replaced.
        private List<IXLSRange> FindCells(string text)
        {
            List<IXLSRange> found = new List<IXLSRange>();
            for (int row = m_firstRow; row >= 1 && row <= m_lastRow; row++)
            {
                for (int column = m_firstColumn; column <= m_lastColumn; column++)
                {
                    if (m_cellRecords.Contains(row, column) && GetText(row, column) == text)
                    {
                        found.Add(InnerGetCell(column, row));
                    }
                }
            }
            return found;
        }

        // A data column down from the cell (row and column 1-based), its name first when asked; the rows written.
        internal int InsertDataColumn(DataColumn dataColumn, bool isFieldNameShown, int firstRow, int firstColumn)
        {
            DataTable table = new DataTable();
            table.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
            foreach (DataRow source in dataColumn.Table.Rows)
            {
                table.Rows.Add(source[dataColumn]);
            }
            return InsertDataTable(table, isFieldNameShown, firstRow, firstColumn);
        }

        // The stored cells of the range (within the used range) that the matcher accepts, row by row; null when
        // none (the first only when findFirst). Each cell is tested by its own single-cell Find rule.
        private CellRange[] FindCells(IXLSRange range, bool findFirst, Func<XlsRange, bool> matches)
        {
            List<CellRange> found = new List<CellRange>();
            int lastRow = Math.Min(range.LastRow, m_lastRow);
            int lastColumn = Math.Min(range.LastColumn, m_lastColumn);
            for (int row = Math.Max(range.Row, m_firstRow); row >= 1 && row <= lastRow; row++)
            {
                for (int column = Math.Max(range.Column, m_firstColumn); column <= lastColumn; column++)
                {
                    if (!m_cellRecords.Contains(row, column))
                        continue;
                    XlsRange cell = (XlsRange)InnerGetCell(column, row);
                    if (matches(cell))
                    {
                        found.Add((CellRange)cell);
                        if (findFirst)
                            return found.ToArray();
                    }
                }
            }
            return found.Count > 0 ? found.ToArray() : null;
        }

        // Cells whose text, formula, formula text result or error is findValue, as the flags choose.
        internal CellRange[] Find(IXLSRange range, string findValue, FindType flags, bool findFirst)
        {
            return FindCells(range, findFirst, cell => cell.FindFirst(findValue, flags) != null);
        }

        // Cells whose number or formula result is findValue, as the flags choose.
        internal CellRange[] Find(IXLSRange range, double findValue, FindType flags, bool findFirst)
        {
            return FindCells(range, findFirst, cell => cell.FindFirst(findValue, flags) != null);
        }

        // Cells holding the boolean value (1 true, 0 false); error codes are not searched this way.
        internal CellRange[] Find(IXLSRange range, byte value, bool isError, bool findFirst)
        {
            if (isError)
                throw new NotSupportedException("Searching error codes by number is not supported.");
            return FindCells(range, findFirst, cell => cell.FindFirst(value != 0) != null);
        }

        #endregion

        #region Rows

        // A ROW record read from the sheet's BIFF stream: its row storage takes the height, options and format
        // (and the column bounds when withBounds), as the cell table's own reader does.
        internal void ApplyRowRecord(RowRecord row, bool withBounds)
        {
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row.GetRowIndex(), DefaultPrintRowHeight, true, ParentWorkbook.Version);
            storage.LoadRowInfo(row, withBounds);
        }

        #endregion

        #region Output

        public void SaveToHtml(Stream stream)
        {
            SaveToHtml(stream, new HTMLOptions());
        }

        // The sheet as an HTML page; images go to the folder the options name.
        public void SaveToHtml(Stream stream, HTMLOptions options)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            new SpreadsheetXmlExporter().Save(stream, this, options.ImagePath, options);
        }

        // The cells from firstRow/firstColumn to lastRow/lastColumn as a metafile written to the stream.
        public Image SaveToImage(Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, EmfType emfType)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            return new WorksheetImageRenderer().ToImage(this, firstRow, firstColumn, lastRow, lastColumn, emfType, stream);
        }

        #endregion

        #region View

        public int Zoom
        {
            get { return m_zoom; }
            set
            {
                if (value < 10 || value > 400)
                    throw new ArgumentOutOfRangeException("Zoom");
                m_zoom = value;
            }
        }

        public bool GridLinesVisible
        {
            get { return m_gridLinesVisible; }
            set { m_gridLinesVisible = value; }
        }

        public ExcelColors GridLineColor
        {
            get { return m_gridLineColor; }
            set { m_gridLineColor = value; }
        }

        public bool RowColumnHeadersVisible
        {
            get { return m_rowColumnHeadersVisible; }
            set { m_rowColumnHeadersVisible = value; }
        }

        public bool IsDisplayZeros
        {
            get { return m_displayZeros; }
            set { m_displayZeros = value; }
        }

        public bool DisplayPageBreaks
        {
            get { return m_displayPageBreaks; }
            set { m_displayPageBreaks = value; }
        }

        public bool IsRightToLeft
        {
            get { return m_rightToLeft; }
            set { m_rightToLeft = value; }
        }

        // Whether the sheet's tab is selected; the active sheet is.
        public bool IsSelected
        {
            get { return m_selected || ParentWorkbook?.ActiveSheet == this; }
            internal set { m_selected = value; }
        }

        // First row and column shown in the top-left pane (1-based).
        public int TopVisibleRow
        {
            get { return m_topVisibleRow; }
            set { m_topVisibleRow = value; }
        }

        public int LeftVisibleColumn
        {
            get { return m_leftVisibleColumn; }
            set { m_leftVisibleColumn = value; }
        }

        // First row and column shown in the pane below and right of a split.
        public int FirstVisibleRow
        {
            get { return m_firstVisibleRow; }
            set { m_firstVisibleRow = value; }
        }

        public int FirstVisibleColumn
        {
            get { return m_firstVisibleColumn; }
            set { m_firstVisibleColumn = value; }
        }

        public int VerticalSplit
        {
            get { return m_verticalSplit; }
            set { m_verticalSplit = value; }
        }

        public int HorizontalSplit
        {
            get { return m_horizontalSplit; }
            set { m_horizontalSplit = value; }
        }

        public int ActivePane
        {
            get { return m_activePane; }
            set { m_activePane = value; }
        }

        public Color TabColor
        {
            get { return ParentWorkbook.GetPaletteColor(TabKnownColor); }
            set { TabKnownColor = ParentWorkbook.GetNearestColor(value); }
        }

        public int TabIndex
        {
            get { return Index; }
        }

        #endregion

        #region Options and protection

        public bool IsStringsPreserved
        {
            get { return m_stringsPreserved; }
            set { m_stringsPreserved = value; }
        }

        public bool UseRangesCache
        {
            get { return m_useRangesCache; }
            set { m_useRangesCache = value; }
        }

        public bool AllocatedRangeIncludesFormatting
        {
            get { return m_allocatedRangeIncludesFormatting; }
            set { m_allocatedRangeIncludesFormatting = value; }
        }

        public FormulaEngine FormulaEngine { get; set; }

        #endregion

        #region Collections

        // The ranges whose error checks are ignored (IXLSRange.IgnoreErrorOptions), made when first asked for.
        private IgnoreErrorCollection m_errorIndicators;

        internal IgnoreErrorCollection ErrorIndicators
        {
            get
            {
                if (m_errorIndicators == null)
                    m_errorIndicators = new IgnoreErrorCollection(AppImplementation, this);
                return m_errorIndicators;
            }
        }

        public INameRanges Names
        {
            get
            {
                if (m_names == null)
                    m_names = new NameRangeCollection2(AppImplementation, this);
                return m_names;
            }
        }

        public IPageSetup PageSetup
        {
            get { return m_pageSetup as IPageSetup; }
        }

        public IPictures Pictures
        {
            get
            {
                if (m_pictures == null)
                    m_pictures = new XlsPicturesCollection(AppImplementation, this);
                return m_pictures;
            }
        }

        public IComboBoxes ComboBoxes
        {
            get
            {
                if (m_comboBoxes == null)
                    m_comboBoxes = new ComboBoxCollection(AppImplementation, this);
                return m_comboBoxes;
            }
        }

        public PivotTablesCollection PivotTables
        {
            get { return m_pivotTables; }
        }

        internal PivotTablesCollection InnerPivotTables
        {
            get { return m_pivotTables; }
            set { m_pivotTables = value; }
        }

        public IComments Comments
        {
            get { return m_comments; }
        }

        public IListObjects ListObjects
        {
            get { return InnerListObjects; }
        }

        internal MellaRio.Core.Spreadsheet.Tables.ListObjectCollection InnerListObjects
        {
            get
            {
                if (m_listObjects == null)
                    m_listObjects = new MellaRio.Core.Spreadsheet.Tables.ListObjectCollection(AppImplementation, this);
                return (MellaRio.Core.Spreadsheet.Tables.ListObjectCollection)m_listObjects;
            }
        }

        public IHPageBreaks HPageBreaks
        {
            get { return m_hPageBreaks; }
        }

        public IVPageBreaks VPageBreaks
        {
            get { return m_vPageBreaks; }
        }

        public IOleObjects OleObjects
        {
            get { return m_oleObjects; }
        }

        public bool HasOleObjects
        {
            get { return m_oleObjects != null && m_oleObjects.Count > 0; }
        }

        public ICheckBoxes CheckBoxes
        {
            get { return TypedCheckBoxes; }
        }

        public IRadioButtons RadioButtons
        {
            get { return TypedOptionButtons; }
        }

        public ITextBoxes TextBoxes
        {
            get { return m_textBoxes; }
        }

        public IAutoFilters AutoFilters
        {
            get { return m_autoFilters; }
        }

        public IHyperLinks HyperLinks
        {
            get { return InnerHyperLinks; }
        }

        // The sheet's hyperlinks, made on first use (the xlsx reader adds to them); the sheet writer takes
        // InnerHyperLinksOrNull, null while none were made.
        internal XlsHyperLinksCollection InnerHyperLinks
        {
            get
            {
                if (m_hyperLinks == null)
                    m_hyperLinks = new XlsHyperLinksCollection(AppImplementation, this);
                return (XlsHyperLinksCollection)m_hyperLinks;
            }
        }

        internal XlsHyperLinksCollection InnerHyperLinksOrNull
        {
            get { return m_hyperLinks as XlsHyperLinksCollection; }
        }

                // The sheet's split/frozen pane (the BIFF PANE record; null when the sheet has no panes).
        internal PaneRecord3 Pane { get; set; }

        // The view the sheet is shown in, and the zooms kept for the normal view, the page break preview and the
        // page layout view (0: not set, the file keeps none).
        public ViewMode ViewMode { get; set; }

        internal int ZoomScaleNormal { get; set; }

        internal int ZoomScalePageBreakView { get; set; }

        internal int ZoomScalePageLayoutView { get; set; }

        // A number written into a cell that already holds a NUMBER record: that record with the new value; null when
        // the cell holds another record or none (the caller adds a NUMBER record then). Row and column are 1-based.
        internal MellaRio.Core.Parser.Biff_Records.BiffRecordRaw UpdateNumberRecord(int row, int column, double value)
        {
            NumberRecord number = CellRecords.GetCellRecord(row, column) as NumberRecord;
            if (number == null)
                return null;
            number.Value = value;
            return number;
        }

        // The value of a boolean cell (false for any other cell). Row and column are 1-based.
        internal bool GetBoolean(int row, int column)
        {
            BoolErrRecord record = CellRecords.GetCellRecord(row, column) as BoolErrRecord;
            return record != null && !record.IsError && record.ErrorValue != 0;
        }

        // Formulas are evaluated with the transition (Lotus) rules (sheetPr transitionEvaluation).
        internal bool IsTransitionEvaluation { get; set; }

        // The file version the sheet is kept for: the workbook sets it on its sheets when its version changes;
        // until then the workbook's.
        private ExcelVersion? m_version;

        internal ExcelVersion Version
        {
            get { return m_version ?? ParentWorkbook.Version; }
            set { m_version = value; }
        }

        // The sheet's extLst element as read from the xlsx part (written back as it is; null: none).
        internal Stream ExtLstStream { get; set; }

        // The sheet's active cell (a single-cell range; null until one is set): IXLSRange.Activate sets it, the xlsx
        // writer writes it as the selection's active cell.
        private IXLSRange m_activeCell;

        internal IXLSRange ActiveCell
        {
            get { return m_activeCell; }
        }

        internal void SetActiveCell(IXLSRange cell)
        {
            if (cell == null)
                throw new ArgumentNullException("cell");
            m_activeCell = cell;
        }

        // As above; scroll also makes the cell the window's top-left cell (as IXLSRange.Activate(scroll) does).
        internal void SetActiveCell(IXLSRange cell, bool scroll)
        {
            SetActiveCell(cell);
            if (scroll)
                TopLeftCell = cell;
        }

        // Makes the sheet the workbook's active sheet (the new workbook activates its first sheet; a range's
        // Activate activates its sheet).
        public void Activate()
        {
            ParentWorkbook.SetActiveWorksheet(this);
        }

        // The cell a range's Activate(scroll) brought to the window's top-left corner (null: none).
        internal IXLSRange TopLeftCell { get; set; }

        // The window's top-left cell by name (TopVisibleRow/LeftVisibleColumn); empty for A1, which the file leaves out.
        internal string TopLeftCellOfSheet
        {
            get
            {
                if (TopVisibleRow <= 1 && LeftVisibleColumn <= 1)
                    return string.Empty;
                return CellKeyHelper.GetCellName(Math.Max(LeftVisibleColumn, 1), Math.Max(TopVisibleRow, 1));
            }
        }

        // The panes are frozen (the WINDOW2 record's flag).
        internal bool IsFreezePanes
        {
            get { return WindowTwo.IsFrozen; }
        }

        // Column width in characters (1/256 units) -> the width the file keeps (with the cell padding, 1/256 units):
        // the xlsx defaultColWidth, as SetColumnWidth converts a column's width.
        internal int ConvertColumnWidth(int width)
        {
            return (int)Math.Round(ParentWorkbook.WidthToFileWidth(width / 256d) * 256d);
        }

        // The width the file keeps (1/256 units) -> column width in characters (1/256 units), as GetColumnWidth reads it.
        internal int FileWidthToColumnWidth(int fileWidth)
        {
            double pixels = ParentWorkbook.FileWidthToPixels(fileWidth / 256d);
            return (int)Math.Round(ParentWorkbook.PixelsToWidth(pixels) * 256d);
        }

        #endregion
    }
}
