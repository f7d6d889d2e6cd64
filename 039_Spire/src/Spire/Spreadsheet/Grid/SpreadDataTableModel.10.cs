/*
 * Supplies part of a grid model for a data table: a cached indent style, a cut handler that
 * honours the edit setting, and a base-style query that adds row banding colours and border styles
 * to each cell. OnQueryBaseStyles runs the base implementation first and stops if the event is
 * already marked set. It then decides whether the cell holds a record, either through the group
 * model's display elements or through the view's records, and picks background and foreground from
 * the table properties. Last, it adds border styles for the trailing nested-table column and for
 * indent columns to the left of the visible columns.
 */
using Spire.Windows.Data;
using Spire.Windows.WPF;
using System;
using System.ComponentModel;
using Spire.Spreadsheet.Cells;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        /// <summary>
        /// Built on first read with empty left and right pens, then the same instance is returned
        /// every time, so changing it changes every indent cell that uses it.
        /// </summary>
        internal GridStyleInfo IndentColumnStyle
        {
            get
            {
                if (cachedIndentStyle == null)
                {
                    this.cachedIndentStyle = new GridStyleInfo()
                    {
                        Borders = new CellBordersInfo
                        {
                            Right = new Pen(),
                            Left = new Pen()
                        }
                    };
                }
                return this.cachedIndentStyle; 
            }
        }
        #region GridModel implementations

        internal override void OnCutting(GridCutPasteEventArgs e)
        {
            base.OnCutting(e);
            // The base handler runs first; when editing is off the event is marked set, whatever
            // the base did.
            if (!TableProperties.AllowEdit)
                e.SetIsSet(true);
        }

        internal override void OnQueryBaseStyles(GridQueryBaseStylesEventArgs e)
        {
            base.OnQueryBaseStyles(e);
            // Returning here keeps whatever base styles an earlier handler already supplied.
            if (e.GetIsSet())
                return;

            // For example, a shown row header, nested tables and two HeaderColumns give 1 + 1 + 2
            // = 4, so columns 0 to 3 never get banding.
            int headerColumnCount = (this.TableProperties.ShowRowHeader ? 1 : 0) + (this.Table.HasNestedTables ? 1 : 0) + this.TableProperties.HeaderColumns;

            var cell = e.Cell;
            // Banding is considered only if at least one of the four colours is set and the cell
            // lies past the header columns and at or below the first record row.
            if ((this.TableProperties.RowBackground != null || this.TableProperties.AlternatingRowBackground != null
                || this.TableProperties.RowForeground != null || this.TableProperties.AlternatingRowForeground != null)
                && cell.ColumnIndex >= headerColumnCount
                && cell.RowIndex >= SpreadDataTableModelHelper.GetFirstRecordRowIndex(this))
            {
                bool isRecordCell = false;
                int gIndex = -1;
                if (this.Table.HasGroups)
                {
                    // With groups, gIndex indexes the display elements, and only a record entry
                    // that is not a summary record counts as a record cell.
                    gIndex = SpreadDataTableModelHelper.GetDisplayElementIndex(this, cell.RowIndex);
                    NodeEntry nodeEntry = null;
                    if (gIndex > -1 && gIndex < this.Table.GroupModel.DisplayElements.Count)
                        nodeEntry = this.Table.GroupModel.DisplayElements[gIndex];

                    if (nodeEntry != null)
                        isRecordCell = nodeEntry is RecordEntry && !(nodeEntry is SummaryRecordEntry);
                }
                else
                {
                    // Without groups, gIndex is a record index checked against the view's record
                    // count; a null View or Records leaves the cell a non-record cell.
                    gIndex = SpreadDataTableModelHelper.GetRecordIndex(this, cell.RowIndex);
                    if (this.View != null && this.View.Records != null)
                        isRecordCell = gIndex > -1 && gIndex < this.View.Records.Count;
                }

                // Columns before the first record column, or past the visible column list, are
                // never banded.
                if (cell.ColumnIndex < SpreadDataTableModelHelper.GetFirstRecordColumnIndex(this))
                    isRecordCell = false;
                else
                    isRecordCell = isRecordCell && SpreadDataTableModelHelper.GetVisibleColumnIndex(this, cell.ColumnIndex) < this.TableProperties.VisibleColumns.Count;

                GridStyleInfo rowStyle;
                GridStyleInfo colStyle;

                // Row and column styles are read only for record rows other than the excluded row.
                if (isRecordCell && cell.RowIndex != SpreadDataTableModelHelper.GetExcludedRowIndex(this))
                {
                    this.RowStyles.TryGetStyle(cell.RowIndex, out rowStyle);
                    this.ColStyles.TryGetStyle(cell.ColumnIndex, out colStyle);

                    // When both a row and a column style exist, the row style's colour wins; the
                    // column style is used only when there is no row style.
                    bool hasCellStyle = rowStyle != null || colStyle != null;

                    if ((this.Grid != null && this.TableProperties.RowBackground != null && this.TableProperties.AlternatingRowBackground != null)
                        || (this.TableProperties.RowForeground != null && this.TableProperties.AlternatingRowForeground != null))
                    {
                        // With AlternatingRowCount 2, gIndex 4 gives 4 % 2 = 0 and takes the row
                        // colour, while gIndex 5 takes the alternating colour.
                        bool isEvenRow = gIndex % this.TableProperties.AlternatingRowCount == 0;

                        if (this.TableProperties.RowBackground != null && this.TableProperties.AlternatingRowBackground != null)
                        {
                            e.BaseStyles.Add(new GridStyleInfo()
                            {
                                Background = hasCellStyle
                                    ? (rowStyle == null ? colStyle.Background : rowStyle.Background)
                                    : (isEvenRow ? this.TableProperties.RowBackground : this.TableProperties.AlternatingRowBackground)
                            });
                        }

                        if (this.TableProperties.RowForeground != null && this.TableProperties.AlternatingRowForeground != null)
                        {
                            e.BaseStyles.Add(new GridStyleInfo()
                            {
                                Foreground = hasCellStyle
                                    ? (rowStyle == null ? colStyle.Foreground : rowStyle.Foreground)
                                    : (isEvenRow ? this.TableProperties.RowForeground : this.TableProperties.AlternatingRowForeground)
                            });
                        }
                    }
                    else if ((this.Grid != null && this.TableProperties.RowBackground != null && this.tableProperties.AlternatingRowBackground == null)
                        || (this.TableProperties.RowForeground != null && this.tableProperties.AlternatingRowForeground == null))
                    {
                        // With only the primary colour set, every record row gets it, whatever
                        // gIndex is.
                        if (this.TableProperties.RowBackground != null && this.tableProperties.AlternatingRowBackground == null)
                            e.BaseStyles.Add(new GridStyleInfo() { Background = this.TableProperties.RowBackground });

                        if (this.TableProperties.RowForeground != null && this.tableProperties.AlternatingRowForeground == null)
                            e.BaseStyles.Add(new GridStyleInfo() { Foreground = this.TableProperties.RowForeground });
                    }
                    else if (((this.Grid != null && this.tableProperties.AlternatingRowBackground != null && this.TableProperties.RowBackground == null)
                        || (this.tableProperties.AlternatingRowForeground != null && this.TableProperties.RowForeground == null))
                        && gIndex % this.TableProperties.AlternatingRowCount != 0)
                    {
                        // With only the alternating colour set, it goes just to rows where gIndex
                        // is not a multiple of AlternatingRowCount; the other rows get no banding
                        // style.
                        if (this.TableProperties.AlternatingRowBackground != null && this.TableProperties.RowBackground == null)
                            e.BaseStyles.Add(new GridStyleInfo() { Background = this.TableProperties.AlternatingRowBackground });

                        if (this.TableProperties.AlternatingRowForeground != null && this.TableProperties.RowForeground == null)
                            e.BaseStyles.Add(new GridStyleInfo() { Foreground = this.TableProperties.AlternatingRowForeground });
                    }
                }
            }

            // Column 0 is excluded, so a grid with a single column never takes this style.
            if (e.Cell.ColumnIndex > 0 && e.Cell.ColumnIndex == this.ColumnCount - 1 && this.Table.HasNestedTables)
                e.BaseStyles.Add(this.EmptyColumnStyle);

            bool isRowHeaderCell = this.TableProperties.ShowRowHeader && e.Cell.ColumnIndex == 0;
            int visibleColumnIndex = SpreadDataTableModelHelper.GetVisibleColumnIndex(this, e.Cell.ColumnIndex);

            // Row header cells get none of the border styles below.
            if (isRowHeaderCell)
                return;

            // For example, HeaderRows 2 makes row 1 the last header row; that row matches none of
            // the three branches below.
            int lastHeaderRowIndex = this.HeaderRows - 1;

            if (visibleColumnIndex < 0 && e.Cell.RowIndex < lastHeaderRowIndex)
            {
                // Indent columns above the last header row share the cached style, which has empty
                // left and right pens.
                e.BaseStyles.Add(this.IndentColumnStyle);
                return;
            }

            // Below the headers, a visible index of exactly -1 takes its right border from the
            // value-cell borders and gets empty top and bottom pens. This branch returns before
            // the next one.
            if (visibleColumnIndex == -1 && e.Cell.RowIndex > lastHeaderRowIndex)
            {
                e.BaseStyles.Add(new GridStyleInfo()
                {
                    Borders = new CellBordersInfo()
                    {
                        Right = this.ResolveValueCellBordersOrDefault().Right,
                        Top = new Pen(),
                        Bottom = new Pen()
                    }
                });
                return;
            }

            // Other negative visible indices below the headers get only empty top and bottom pens,
            // with no right border.
            if (visibleColumnIndex < 0 && e.Cell.RowIndex > lastHeaderRowIndex)
            {
                e.BaseStyles.Add(new GridStyleInfo()
                {
                    Borders = new CellBordersInfo()
                    {
                        Top = new Pen(),
                        Bottom = new Pen()
                    }
                });
            }
        }
        #endregion
    }
}
