// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI): RadGridView and its columns, built on the
// WinForms DataGridView. Rows and cells are the DataGridView's own; the template settings the program sets
// are kept on the grid.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    static class Align
    {
        internal static DataGridViewContentAlignment Of(ContentAlignment a)
        {
            return (DataGridViewContentAlignment)(int)a;
        }
    }

    /// <summary>Cell of the grid as the formatting and tool tip events hand it on.</summary>
    public class GridDataCellElement : VisualElement
    {
        public GridDataCellElement(DataGridViewCell cell) { Cell = cell; }
        internal DataGridViewCell Cell { get; }
        public DataGridViewColumn ColumnInfo { get { return Cell.OwningColumn; } }
        public DataGridViewRow RowInfo { get { return Cell.OwningRow; } }
        public object Value { get { return Cell.Value; } }
        public int ColumnIndex { get { return Cell.ColumnIndex; } }
        public int RowIndex { get { return Cell.RowIndex; } }
        public Padding Padding { get { return Cell.Style.Padding; } set { Cell.Style.Padding = value; } }
    }

    /// <summary>A row of the grid as the program reads it.</summary>
    public class GridViewRowInfo
    {
        internal GridViewRowInfo(DataGridViewRow row) { Row = row; }
        internal DataGridViewRow Row { get; }
        public DataGridViewCellCollection Cells { get { return Row.Cells; } }
        public bool IsSelected { get { return Row.Selected; } set { Row.Selected = value; } }
        public bool IsCurrent { get { return Row.DataGridView?.CurrentRow == Row; } }
        public int Index { get { return Row.Index; } }
        public object DataBoundItem { get { return Row.DataBoundItem; } }
        public object Tag { get { return Row.Tag; } set { Row.Tag = value; } }
    }

    public class GridViewRowCollection : System.Collections.Generic.IEnumerable<GridViewRowInfo>
    {
        readonly DataGridViewRowCollection inner;
        internal GridViewRowCollection(DataGridViewRowCollection inner) { this.inner = inner; }
        public int Count { get { return inner.Count; } }
        public GridViewRowInfo this[int i] { get { return new GridViewRowInfo(inner[i]); } }
        public GridViewRowInfo Add(params object[] values) { return this[inner.Add(values)]; }
        public void RemoveAt(int i) { inner.RemoveAt(i); }
        public void Clear() { inner.Clear(); }
        public System.Collections.Generic.IEnumerator<GridViewRowInfo> GetEnumerator() { foreach (DataGridViewRow r in inner) yield return new GridViewRowInfo(r); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
    public class GridHeaderCellElement : GridDataCellElement
    {
        public GridHeaderCellElement(DataGridViewCell cell) : base(cell) { }
    }

    public class CellFormattingEventArgs : EventArgs
    {
        public CellFormattingEventArgs(GridDataCellElement cell) { CellElement = cell; }
        public GridDataCellElement CellElement { get; }
        public DataGridViewColumn Column { get { return CellElement.ColumnInfo; } }
        public DataGridViewRow Row { get { return CellElement.RowInfo; } }
    }
    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class VisualItemFormattingEventArgs : EventArgs
    {
        public VisualItemFormattingEventArgs(RadElement item) { VisualItem = item; }
        public RadElement VisualItem { get; }
    }

    /// <summary>The grid's template: the settings the program reads and writes.</summary>
    public class GridViewTemplate
    {
        readonly RadGridView grid;
        internal GridViewTemplate(RadGridView grid) { this.grid = grid; }
        public string Caption { get; set; }
        public DataGridViewColumn CurrentColumn { get { return grid.CurrentCell?.OwningColumn; } set { } }
        public GridViewRowInfo CurrentRow { get { return grid.CurrentRow; } set { grid.CurrentRow = value; } }
        public bool VirtualMode { get { return grid.VirtualMode; } set { grid.VirtualMode = value; } }
        public bool ShowColumnHeaders { get { return grid.ColumnHeadersVisible; } set { grid.ColumnHeadersVisible = value; } }
        public bool ShowRowHeaderColumn { get { return grid.RowHeadersVisible; } set { grid.RowHeadersVisible = value; } }
        public bool AutoGenerateColumns { get { return grid.AutoGenerateColumns; } set { grid.AutoGenerateColumns = value; } }
        public bool AllowDeleteRow { get { return grid.AllowUserToDeleteRows; } set { grid.AllowUserToDeleteRows = value; } }
        public DataGridViewColumnCollection Columns { get { return grid.Columns; } }
        public ScrollState VerticalScrollState { get; set; }
        public ScrollState HorizontalScrollState { get; set; }
    }

    public class GridTableSearchRow { public bool ShowCloseButton { get; set; } }
    public class GridViewInfo { public GridTableSearchRow TableSearchRow { get; } = new GridTableSearchRow(); }

    public class RadGridView : DataGridView
    {
        public RadGridView()
        {
            MasterTemplate = new GridViewTemplate(this);
            AllowUserToAddRows = false;
            base.CellFormatting += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var a = new CellFormattingEventArgs(new GridDataCellElement(base.Rows[e.RowIndex].Cells[e.ColumnIndex]));
                ViewCellFormatting?.Invoke(this, a);
                CellFormatting?.Invoke(this, a);
            };
            CellToolTipTextNeeded += (s, e) =>
            {
                if (ToolTipTextNeeded == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var a = new ToolTipTextNeededEventArgs { ToolTipText = e.ToolTipText };
                ToolTipTextNeeded(new GridDataCellElement(base.Rows[e.RowIndex].Cells[e.ColumnIndex]), a);
                e.ToolTipText = a.ToolTipText;
            };
        }
        public string ThemeName { get; set; }
        public GridViewTemplate MasterTemplate { get; }
        public GridViewInfo MasterView { get; } = new GridViewInfo();
        public event CellFormattingEventHandler ViewCellFormatting;
        public new event CellFormattingEventHandler CellFormatting;
        public new GridViewRowCollection Rows { get { return new GridViewRowCollection(base.Rows); } }
        /// <summary>The current row; null clears the selection and the current cell.</summary>
        public new GridViewRowInfo CurrentRow
        {
            get { return base.CurrentRow == null ? null : new GridViewRowInfo(base.CurrentRow); }
            set
            {
                if (value == null) { ClearSelection(); CurrentCell = null; return; }
                foreach (DataGridViewCell c in value.Row.Cells) if (c.Visible) { CurrentCell = c; break; }
            }
        }
        public bool ShowItemToolTips { get { return ShowCellToolTips; } set { ShowCellToolTips = value; } }
        public bool EnableAlternatingRowColor { get; set; }
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        public bool ShowRowHeaderColumn { get { return RowHeadersVisible; } set { RowHeadersVisible = value; } }
        public bool ShowColumnHeaders { get { return ColumnHeadersVisible; } set { ColumnHeadersVisible = value; } }
        public RadGridViewBeginEditMode BeginEditMode { get; set; }
        public bool EnableHotTracking { get; set; }
        public new GridViewSelectionMode SelectionMode
        {
            get { return base.SelectionMode == DataGridViewSelectionMode.FullRowSelect ? GridViewSelectionMode.FullRowSelect : GridViewSelectionMode.CellSelect; }
            set { base.SelectionMode = value == GridViewSelectionMode.FullRowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect; }
        }
        public bool ShowNoDataText { get; set; }
        public bool AllowAddNewRow { get { return AllowUserToAddRows; } set { AllowUserToAddRows = value; } }
        public bool AllowDeleteRow { get { return AllowUserToDeleteRows; } set { AllowUserToDeleteRows = value; } }
        public bool AllowEditRow { get { return !ReadOnly; } set { ReadOnly = !value; } }
        public bool EnableGrouping { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnableSorting { get; set; }
        public bool AllowAutoSizeColumns { get; set; }
        public bool AllowRowResize { get { return AllowUserToResizeRows; } set { AllowUserToResizeRows = value; } }
        public bool AllowColumnResize { get { return AllowUserToResizeColumns; } set { AllowUserToResizeColumns = value; } }
        public bool AllowColumnReorder { get { return AllowUserToOrderColumns; } set { AllowUserToOrderColumns = value; } }
        public bool AutoGenerateHierarchy { get; set; }
        public void BestFitColumns() { AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); }
        public void BestFitColumns(BestFitColumnMode mode) { BestFitColumns(); }
    }

    // ---- columns: FieldName binds the column to the data source's field ----
    public class GridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
        public GridViewTextBoxColumn() { }
        public GridViewTextBoxColumn(string fieldName) { Name = fieldName; DataPropertyName = fieldName; }
        public string FieldName { get { return DataPropertyName; } set { DataPropertyName = value; } }
        public ContentAlignment HeaderTextAlignment { get; set; }
        public ContentAlignment TextAlignment { get { return (ContentAlignment)(int)DefaultCellStyle.Alignment; } set { DefaultCellStyle.Alignment = Align.Of(value); } }
        public bool AllowResize { get { return Resizable != DataGridViewTriState.False; } set { Resizable = value ? DataGridViewTriState.True : DataGridViewTriState.False; } }
        public bool WrapText { get { return DefaultCellStyle.WrapMode == DataGridViewTriState.True; } set { DefaultCellStyle.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; } }
        public string FormatString { get; set; }
        public int MaxLength { get; set; }
        public bool IsVisible { get { return Visible; } set { Visible = value; } }
    }
    public class GridViewDecimalColumn : GridViewTextBoxColumn
    {
        public GridViewDecimalColumn() { ValueType = typeof(decimal); }
        public GridViewDecimalColumn(string fieldName) : base(fieldName) { ValueType = typeof(decimal); }
        public int DecimalPlaces { get; set; }
        public bool ThousandsSeparator { get; set; }
        public bool ShowUpDownButtons { get; set; }
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
    }
    public class GridViewMaskBoxColumn : GridViewTextBoxColumn
    {
        public Type DataType { get { return ValueType; } set { ValueType = value; } }
        public MaskFormat TextMaskFormat { get; set; }
        public MaskType MaskType { get; set; }
        public string Mask { get; set; }
    }
    public class GridViewDateTimeColumn : GridViewTextBoxColumn
    {
        public GridViewDateTimeColumn() { ValueType = typeof(DateTime); }
        public string CustomFormat { get; set; }
        public DateTimePickerFormat Format { get; set; }
    }
    public class GridViewCalculatorColumn : GridViewDecimalColumn { }
    public class GridViewCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public ContentAlignment TextAlignment { get { return (ContentAlignment)(int)DefaultCellStyle.Alignment; } set { DefaultCellStyle.Alignment = Align.Of(value); } }
        public string FieldName { get { return DataPropertyName; } set { DataPropertyName = value; } }
        public ContentAlignment HeaderTextAlignment { get; set; }
        public bool AllowResize { get { return Resizable != DataGridViewTriState.False; } set { Resizable = value ? DataGridViewTriState.True : DataGridViewTriState.False; } }
        public bool IsVisible { get { return Visible; } set { Visible = value; } }
    }
    public class GridViewComboBoxColumn : DataGridViewComboBoxColumn
    {
        public ContentAlignment TextAlignment { get { return (ContentAlignment)(int)DefaultCellStyle.Alignment; } set { DefaultCellStyle.Alignment = Align.Of(value); } }
        public bool WrapText { get { return DefaultCellStyle.WrapMode == DataGridViewTriState.True; } set { DefaultCellStyle.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; } }
        public bool SyncSelectionWithText { get; set; }
        public object NullValue { get { return DefaultCellStyle.NullValue; } set { DefaultCellStyle.NullValue = value; } }
        public RadDropDownStyle DropDownStyle { get; set; }
        public int AutoFilterDelay { get; set; }
        public bool AutoEllipsis { get; set; }
        public AutoCompleteMode AutoCompleteMode { get; set; }
        public bool AllowSort { get { return SortMode != DataGridViewColumnSortMode.NotSortable; } set { SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable; } }
        public bool AllowSearching { get; set; }
        public bool AllowReorder { get; set; }
        public bool AllowNaturalSort { get; set; }
        public bool AllowHide { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowFiltering { get; set; }
        public new BestFitColumnMode AutoSizeMode { get; set; }
        public string FieldName { get { return DataPropertyName; } set { DataPropertyName = value; } }
        public ContentAlignment HeaderTextAlignment { get; set; }
        public bool AllowResize { get { return Resizable != DataGridViewTriState.False; } set { Resizable = value ? DataGridViewTriState.True : DataGridViewTriState.False; } }
        public bool IsVisible { get { return Visible; } set { Visible = value; } }
    }
}

namespace Telerik.WinControls.UI.Localization
{
    /// <summary>Texts of the grid.</summary>
    public class RadGridLocalizationProvider
    {
        public virtual string GetLocalizedString(string id) { return id; }
    }
}
