/*
 * Implements cut, copy and paste for a grid model, using the system clipboard, a model-supplied
 * copy/paste handler and a cell buffer kept between calls. Cut and Copy turn the selection into
 * bounded cell ranges and remember them in cutRanges. Depending on the CopyPaste option flags,
 * they then either place text or XML on the clipboard or clone each cell's style store into
 * cellData, and a cut clears the cells and their merges. Paste takes its data from an event, the
 * handler or the clipboard, then sends it to XML, text or buffered-cell pasting, again by the
 * option flags. The Can* checks refuse while any view is editing a cell, and each one lets a model
 * event veto the operation. The sizes that buffered pasting uses come from the last Cut or Copy,
 * so Cut or Copy must run before Paste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawing;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Graphics;
using Spire.Spreadsheet.Storage;
using Spire.Spreadsheet.Forms;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 剪切/复制/粘贴功能的类.
    /// </summary>
    internal class GridModelCutPaste : CopyPasteBase
    {
        #region Fields
        /// <summary>
        /// Bounded ranges from the last Cut or Copy, or null until one runs. The space checks and
        /// PasteCellsFromBuffer size the paste block from these, not from the target selection.
        /// </summary>
        private GridRangeInfoList cutRanges;
        /// <summary>
        /// Data object taken from the event arguments in Cut and Copy. Only Cut puts it on the
        /// clipboard, and only when a handler marked the event as set.
        /// </summary>
        private DataObject gridData;
        /// <summary>
        /// Merged ranges found in the captured blocks, each stored relative to its block's top-left
        /// corner. RestoreCoveredRanges shifts them back onto every paste range.
        /// </summary>
        private GridRangeInfoList coveredRanges;
        private GridModel gridModel;
        /// <summary>
        /// True after Cut and false after Copy. A successful buffered paste resets it, and while it
        /// is true that paste also drops the buffer and empties the clipboard.
        /// </summary>
        private bool cutFlag;
        /// <summary>
        /// Set by CutCells when a cut option is enabled and cleared by Copy. Like CutFlag, it makes
        /// a buffered paste drop the buffer, but the paste methods never reset it.
        /// </summary>
        private bool cutCell;
        #endregion  

        #region Constructor
        /// <summary>
        /// 构造函数 , 将GridMode传入GridModelCutPaste.
        /// </summary>
        /// <param name="gridModel">初始化一个GridModel类.</param>
        public GridModelCutPaste(GridModel gridModel)
        {
            this.Model = gridModel;
        }
        #endregion

        #region Properties


        /// <summary>
        /// 获取或设置一个值，该值表示该GridMode.
        /// </summary>
        /// <value>当前GridModel</value>
        /// 
        public GridModel Model
        {
            get
            {
                return gridModel;

            }
            set
            {
                gridModel = value;
            }
        }

        /// <summary>
        /// 获取或设置一个值，剪切复制的标志
        /// </summary>
        public bool CutFlag
        {
            get
            {
                return cutFlag;

            }
            set
            {
                cutFlag = value;
            }
        }

        /// <summary>
        /// 获取或设置一个值，是否剪切单元格.
        /// </summary>
        public bool CutCell
        {
            get { return cutCell; }
            set { cutCell = value; }
        }
        #endregion

        /// <summary>
        /// 释放资源.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the buffered cell data only on an explicit dispose, before the base class
            // cleans up.
            if (disposing)
                this.cellData = null;
            base.Dispose(disposing);
        }

        #region 剪切复制粘贴
        /// <summary>
        /// 是否可以进行剪切操作.
        /// </summary>
        public bool CanCut()
        {
            GridCutPasteEventArgs cutData;

            // Stays true unless some view is editing; false here means the cut is refused.
            bool cancel = true;

            // A cut is not allowed while any view has an open cell editor, because the editor's
            // text would not be part of the grid data yet.
            foreach (var grid in this.Model.Views.Where(c => c.CurrentCell.IsEditing))
                cancel = false;

            if (!cancel)
                return false;

            if (this.Model.SelectedRanges.Count > 0)
            {
                // When ExcludeCurrentCell is set, cutting is disabled whatever the selection is.
                if ((this.Model.Options.CopyPasteOption & CopyPaste.ExcludeCurrentCell) != CopyPaste.ExcludeCurrentCell)
                {
                    // The event carries the current selection, and a handler marks it as set to
                    // veto the cut.
                    cutData = new GridCutPasteEventArgs(this.Model.SelectedRanges);
                    this.Model.RaiseCopying(cutData);
                    return !cutData.GetIsSet();
                }
            }
            // Also reached when nothing is selected.
            return false;
        }
        /// <summary>
        /// 剪切标志位置为true,剪切单元格.
        /// </summary>
        public void Cut()
        {
            // Set first, so that the later buffered paste treats this as a move and clears the
            // buffer.
            this.CutFlag = true;
            GridCutPasteEventArgs cutData = new GridCutPasteEventArgs(this.Model.SelectedRanges);
            // A handler may supply its own DataObject and mark the event as set, which replaces
            // the built-in cut.
            this.Model.RaiseDeleting(cutData);
            this.gridData = cutData.DataObject;
            GridRangeInfoList cut = this.Model.SelectedRanges.Copy();
            // Whole-row, whole-column and whole-table selections become finite cell ranges; an
            // empty selection yields null.
            cut = this.GetCutPasteRegion(cut);
            this.cutRanges = cut;
            // When a handler marked the event, only its data object (if any) goes to the clipboard
            // and the grid is left untouched.
            if (cutData.GetIsSet())
            {
                if (this.gridData != null)
                    Clipboard.SetDataObject(this.gridData);
                return;
            }
            // Without an external handler, cutting follows the CutText and CutCell option flags.
            if (this.Model.GridCopyPaste == null)
            {
                this.CutCells(cut);
                return;
            }
            // The handler receives cellData as it stands; Cut does not collect cells before this
            // call.
            this.Model.GridCopyPaste.Cut(this.cellData, cut);
        }
        /// <summary>
        /// 是否可以进行复制操作.
        /// </summary>
        /// <returns></returns>
        public bool CanCopy()
        {
            GridCutPasteEventArgs cutData;

            // Same editing and option checks as CanCut, but the veto event is raised through
            // RaiseCut.
            bool cancel = true;

            foreach (var grid in this.Model.Views.Where(c => c.CurrentCell.IsEditing))
                cancel = false;

            if (!cancel)
                return false;

            if (this.Model.SelectedRanges.Count > 0)
            {
                if ((this.Model.Options.CopyPasteOption & CopyPaste.ExcludeCurrentCell) != CopyPaste.ExcludeCurrentCell)
                {
                    cutData = new GridCutPasteEventArgs(this.Model.SelectedRanges);
                    this.Model.RaiseCut(cutData);
                    return !cutData.GetIsSet();
                }
            }
            return false;
        }
        /// <summary>
        /// 复制标志位置为false,复制单元格.
        /// </summary>
        public void Copy()
        {
            // Clearing both flags means a paste after a copy keeps the buffer and the clipboard,
            // so the data can be pasted repeatedly.
            this.CutCell = false;
            this.CutFlag = false;
            GridCutPasteEventArgs cutData = new GridCutPasteEventArgs(this.Model.SelectedRanges);
            this.Model.RaiseInserting(cutData);
            this.gridData = cutData.DataObject;
            GridRangeInfoList cut = this.Model.SelectedRanges.Copy();
            cut = this.GetCutPasteRegion(cut);
            this.cutRanges = cut;
            // A handled event empties the clipboard, so text from an earlier copy is not pasted.
            if (cutData.GetIsSet())
            {
                if (this.gridData != null)
                {
                    Clipboard.SetDataObject(string.Empty);
                    Clipboard.SetText(string.Empty);
                }
                return;
            }
            // Without a handler, copy runs with cut=false and copyCells=true, so CopyCellData
            // alone is enough to fill the buffer.
            if (this.Model.GridCopyPaste == null)
            {
                this.CopyRanges(cut, false, true);
                return;
            }
            // The cells are collected first so that the handler receives a filled buffer.
            this.CollectCells(cut, false);
            this.Model.GridCopyPaste.Copy(this.cellData, cut);
        }

        /// <summary>
        /// 可以进行粘贴操作.
        /// </summary>
        /// <returns></returns>
        public bool CanPaste()
        {
            IDataObject dataObject = null;
            // Without any clipboard object, nothing can be pasted, not even buffered cells.
            dataObject = Clipboard.GetDataObject();
            if (dataObject == null)
                return false;

            string text = string.Empty;
            bool ok = true;

            foreach (var grid in this.Model.Views.Where(c => c.CurrentCell.IsEditing))
                ok = false;

            // Unicode text is preferred, and ANSI text is the fallback.
            if (dataObject.GetDataPresent(DataFormats.UnicodeText))
            {
                text = dataObject.GetData(DataFormats.UnicodeText) as string;
            }
            else if (dataObject.GetDataPresent(DataFormats.Text))
            {
                text = dataObject.GetData(DataFormats.Text) as string;
            }

            // Pasting stays possible with an empty clipboard text as long as cells from an earlier
            // copy are still buffered.
            if (text == string.Empty && this.cellData == null)
                return false;

            // ExcludeCurrentCell blocks pasting the same way it blocks cut and copy.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.ExcludeCurrentCell) == CopyPaste.ExcludeCurrentCell)
                return false;

            if (!ok)
                return false;

            // The veto event carries the ranges of the last Cut or Copy, not the target selection,
            // and is null before any Cut or Copy.
            GridCutPasteEventArgs cutData = new GridCutPasteEventArgs(this.cutRanges);
            this.Model.RaiseCutting(cutData);
            return !cutData.GetIsSet();
        }


        /// <summary>
        /// 进行粘贴操作.
        /// </summary>
        public void Paste()
        {
            GridCutPasteEventArgs cutData;
            GridRangeInfoList pasteRanges;
            IDataObject pasteData = null;

            // A handler may set a DataObject on this event, and that object then replaces every
            // other paste source.
            cutData = new GridCutPasteEventArgs(this.Model.SelectedRanges);
            this.Model.RaiseClearing(cutData);

            pasteData = null;

            // 获取选中范围.
            pasteRanges = this.Model.SelectedRanges.Copy();
            // The target selection is normalized the same way as the cut source.
            pasteRanges = this.GetCutPasteRegion(pasteRanges);
            // The paste source is chosen in this order: event data, then the model's handler, then
            // the system clipboard.
            if (cutData.GetIsSet())
            {
                pasteData = cutData.DataObject;
            }
            else if (this.Model.GridCopyPaste != null)
            {
                pasteData = this.Model.GridCopyPaste.Paste(pasteRanges);
            }
            else
            {
                pasteData = Clipboard.GetDataObject();
            }

            // With no data, nothing is pasted and the follow-up event is not raised.
            if (pasteData != null)
            {
                this.PasteData(pasteRanges, pasteData);
                // After pasting, the same event arguments are raised again through RaiseMoving.
                this.Model.RaiseMoving(cutData);
            }
        }

        /// <summary>
        /// 将整行、整列或整表的选择转换为单元格区域.
        /// </summary>
        /// <param name="ranges">选中区域.</param>
        /// <returns>剪切粘贴区域.</returns>
        private GridRangeInfoList GetCutPasteRegion(GridRangeInfoList ranges)
        {
            // An empty selection yields null, and the paste path treats that as having nothing to
            // place.
            if (ranges.Count <= 0)
                return null;

            // Only the type of the first range decides the expansion. A column selection is
            // expanded from its top row to RowCount within its own column.
            if (ranges[0].IsCols)
                ranges = ranges.ExpandRange(ranges[0].Top, ranges[0].Left, this.Model.RowCount, ranges[0].Left);

            // A row selection starts after the header columns and extends to ColumnCount along its
            // top row.
            if (ranges[0].IsRows)
                ranges = ranges.ExpandRange(ranges[0].Top, ranges[0].Left + this.Model.HeaderColumns, ranges[0].Top, this.Model.ColumnCount);

            // A whole-table selection is expanded from its top-left corner to RowCount and
            // ColumnCount.
            if (ranges[0].IsTable)
                ranges = ranges.ExpandRange(ranges[0].Top, ranges[0].Left, this.Model.RowCount, this.Model.ColumnCount);

            return ranges;
        }

        /// <summary>
        /// 按剪切复制选项复制区域.
        /// </summary>
        /// <param name="ranges">复制区域.</param>
        /// <param name="cut">是否剪切.</param>
        /// <param name="copyCells">是否复制单元格数据.</param>
        private void CopyRanges(GridRangeInfoList ranges, bool cut, bool copyCells)
        {
            // Each flag is tested on its own, so one call may write XML, write text and collect
            // cells.
            CopyPaste option = this.Model.Options.CopyPasteOption;

            if ((option & CopyPaste.XmlCopyPaste) == CopyPaste.XmlCopyPaste)
                this.CopyXmlData(ranges, cut);

            // Text is exported for CopyText, or for CutText only during a cut.
            if ((option & CopyPaste.CopyText) == CopyPaste.CopyText || ((option & CopyPaste.CutText) == CopyPaste.CutText && cut))
                this.CopyTextToClipboard(ranges, cut);

            // Cells are buffered for CopyCellData only when copyCells is true, or for CutCell
            // during a cut. CutCells passes copyCells=false, so a cut with only CopyCellData set
            // does not collect cells.
            if (((option & CopyPaste.CopyCellData) == CopyPaste.CopyCellData && copyCells) || ((option & CopyPaste.CutCell) == CopyPaste.CutCell && cut))
                this.CollectCells(ranges, cut);
        }

        /// <summary>
        /// 将区域文本复制到剪切板.
        /// </summary>
        private void CopyTextToClipboard(GridRangeInfoList ranges, bool cut)
        {
            string text;
            int rows, columns;
            // The buffer text is built with the cut flag passed through, and the row and column
            // counts are not used.
            this.Model.TextDataExchange.CopyTextToBuffer(out text, ranges, out rows, out columns, cut);
            // The clipboard then holds only the UnicodeText format, and its earlier contents are
            // replaced.
            DataObject data = new DataObject();
            data.SetData(DataFormats.UnicodeText, text);
            Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// 复制区域的Xml数据.
        /// </summary>
        private void CopyXmlData(GridRangeInfoList ranges, bool cut)
        {
            string text;
            int rows, columns;
            this.Model.TextDataExchange.CopyXmlToBuffer(out text, ranges, out rows, out columns, cut);
        }

        /// <summary>
        /// 收集区域内的单元格数据.
        /// </summary>
        /// <param name="ranges">复制区域.</param>
        /// <param name="cut">是否剪切.</param>
        private void CollectCells(GridRangeInfoList ranges, bool cut)
        {
            // Each call starts a new buffer and a new merge list, so the previous capture is
            // dropped.
            this.coveredRanges = new GridRangeInfoList();
            this.cellData = new SpreadCellData();
            // The ranges are split into row bands and column bands. The buffer is a compact grid
            // indexed by the position across all bands, not by sheet coordinates.
            GridRangeInfoList cutRow1 = ranges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList cutCol1 = ranges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            int nRow1 = 0;

            for (int i = 0; i < cutRow1.Count; i++)
            {
                for (int j = 0; j < cutCol1.Count; j++)
                {
                    // For every row-band and column-band block, the overlapping merges are stored
                    // relative to the block's corner. For example, a merge over rows 5–6 and
                    // columns 3–4 in a block at row 5, column 2 is saved as rows 0–1 and columns
                    // 1–2.
                    GridRangeInfo block = GridRangeInfo.IntersectRanges(cutRow1[i], cutCol1[j]);
                    foreach (GridRangeInfo r in this.Model.CoveredRanges.Ranges.GetIntersectedRanges(block))
                        this.coveredRanges.Add(r.OffsetRange(-block.Top, -block.Left));
                }

                // nRow1 counts buffer rows across all row bands, and nCol1 restarts at zero for
                // each sheet row.
                for (int nRow = cutRow1[i].Top; nRow <= cutRow1[i].Bottom; nRow++)
                {
                    int nCol1 = 0;
                    for (int k = 0; k < cutCol1.Count; k++)
                    {
                        for (int nCol = cutCol1[k].Left; nCol <= cutCol1[k].Right; nCol++)
                        {
                            // Cells that lie inside the band grid but outside every selected range
                            // still advance nCol1, so they remain empty (null) slots in the
                            // buffer.
                            if (ranges.AnyRangeContains(GridRangeInfo.Cell(nRow, nCol)))
                            {
                                GridStyleInfo style = this.Model[nRow, nCol];
                                // A clone of the style store is saved, so that clearing the cell
                                // below does not affect the buffered entry.
                                this.cellData[nRow1, nCol1] = (GridStyleInfoStore)style.Store.Clone();
                                // A cell is cleared only for a cut with CutCell set; a copy and a
                                // text-only cut leave the grid unchanged.
                                if (cut && (this.Model.Options.CopyPasteOption & CopyPaste.CutCell) == CopyPaste.CutCell)
                                {
                                    this.Model[nRow, nCol] = new GridStyleInfo();
                                }
                            }
                            nCol1++;
                        }
                    }
                    nRow1++;
                }
            }

            // Every merge that intersects a cut range is removed from all three merge structures,
            // so that no merge is left over empty cells.
            if (cut && (this.Model.Options.CopyPasteOption & CopyPaste.CutCell) == CopyPaste.CutCell)
            {
                var covered = ranges.Cast<GridRangeInfo>()
                    .SelectMany(rgi => this.Model.CoveredRanges.Ranges.GetIntersectedRanges(rgi).Cast<GridRangeInfo>());
                foreach (GridRangeInfo r in covered)
                {
                    this.Model.CoveredCells.Remove(new CoveredCellInfo(r.Top, r.Left, r.Bottom, r.Right));
                    this.Model.CoveredCells.Ranges.Remove(r);
                    this.Model.CoveredCells.RemoveCovered(new CoveredCellInfo(r.Top, r.Left, r.Bottom, r.Right));
                }
            }

            // After repainting the affected ranges, each view's current cell moves back to its
            // initial position.
            foreach (GridRangeInfo rgi in ranges)
                this.Model.InvalidateViewsForRange(rgi);
            this.Model.UpdateViews(true);
            foreach (var grid in this.Model.Views.Where(c => c.CurrentCell != null))
                grid.CurrentCell.MoveInitialCurrentCell();
        }

        /// <summary>
        /// 剪切单元格.
        /// </summary>
        /// <param name="ranges">剪切区域.</param>
        private void CutCells(GridRangeInfoList ranges)
        {
            // Nothing happens unless CutText or CutCell is enabled; when either is set, the
            // CutCell property marks this cut for the paste that follows.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.CutText) == CopyPaste.CutText
                || (this.Model.Options.CopyPasteOption & CopyPaste.CutCell) == CopyPaste.CutCell)
            {
                this.CutCell = true;
                this.CopyRanges(ranges, true, false);
            }
        }

        /// <summary>
        /// 将数据粘贴到区域.
        /// </summary>
        /// <param name="pasteRanges">粘贴区域.</param>
        /// <param name="dataObject">粘贴数据.</param>
        private void PasteData(GridRangeInfoList pasteRanges, IDataObject dataObject)
        {
            string text = string.Empty;

            // The text is extracted first, but only the text and cell branches use it.
            if (dataObject.GetDataPresent(DataFormats.UnicodeText))
                text = dataObject.GetData(DataFormats.UnicodeText) as string;
            else if (dataObject.GetDataPresent(DataFormats.Text))
                text = dataObject.GetData(DataFormats.Text) as string;

            // The XML option takes priority and ends the method. The XML is read from the system
            // clipboard, not from dataObject, and a missing format means nothing is pasted.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.XmlCopyPaste) == CopyPaste.XmlCopyPaste)
            {
                // The clipboard format name comes from DecryptString.
                string format = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11);
                if (!Clipboard.ContainsData(format))
                    return;

                MemoryStream stream = Clipboard.GetData(format) as MemoryStream;
                XmlDocument document = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                document.XmlResolver = null;
                // A missing or non-stream payload still passes an empty document to
                // PasteXmlFromBuffer.
                if (stream != null)
                    document.Load(stream);
                this.Model.TextDataExchange.PasteXmlFromBuffer(document, pasteRanges);
                return;
            }

            // Plain-text pasting comes next and also ends the method.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteText) == CopyPaste.PasteText)
            {
                this.Model.TextDataExchange.PasteTextFromBuffer(text, pasteRanges);
                return;
            }

            // Buffered cells are pasted last, and their success flag is not used.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteCell) == CopyPaste.PasteCell)
                this.PasteCellsFromBuffer(text, pasteRanges);
        }

        /// <summary>
        /// 检查粘贴区域是否能装下剪切的区域.
        /// </summary>
        /// <param name="ranges">选中区域.</param>
        /// <returns>可以粘贴返回true,反之返回false.</returns>
        internal bool HasSpaceForPaste(GridRangeInfoList ranges)
        {
            if (ranges == null)
                return false;

            // The size is measured from the last cut ranges, not from the argument; without them,
            // both counts stay zero.
            GridRangeInfoList cut = GridRangeInfoList.Empty;
            GridRangeInfoList paste = GridRangeInfoList.Empty;
            if (this.cutRanges != null)
            {
                cut = this.cutRanges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
                paste = this.cutRanges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            }

            // The rows are the sum of the row-band heights and the columns the sum of the
            // column-band widths. For example, bands at rows 2–4 and 7–7 with columns 1–2 give 4
            // rows and 2 columns.
            int nRows = 0;
            int nColumns = 0;
            for (int i = 0; i < cut.Count; i++)
            {
                nRows += cut[i].Height;
            }
            for (int i = 0; i < paste.Count; i++)
            {
                nColumns += paste[i].Width;
            }

            // The block is anchored at the first target range. With the example above and an
            // anchor at row 10, column 5, the block reaches row 13 and column 6.
            int bottom = ranges[0].Top + nRows - 1;
            int right = ranges[0].Left + nColumns - 1;

            // A bottom past RowCount, or a negative one (for example zero rows at top 0 gives −1),
            // is moved to the last row.
            if (bottom > this.Model.RowCount || bottom < 0)
                bottom = this.Model.RowCount - 1;

            if (right > this.Model.ColumnCount || right < 0)
                right = this.Model.ColumnCount - 1;

            // 确保选择区域范围内可以装下拷贝的区域
            GridRangeInfo rgiPaste = GridRangeInfo.Cells(ranges[0].Top, ranges[0].Left, bottom, right);
            // If the block ends exactly on RowCount or ColumnCount, the user is asked, and the
            // paste goes ahead unless they choose No. For example, with RowCount 20, top 17 and 4
            // rows, the bottom is 20 and the prompt appears.
            if (rgiPaste.Bottom == this.Model.RowCount || rgiPaste.Right == this.Model.ColumnCount)
            {
                return System.Windows.MessageBox.Show(SpreadDataResourceWrapper.NotEnoughSpaceMessage, SpreadDataResourceWrapper.ClipboardCopyPaste, MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) != MessageBoxResult.No;
            }
            return true;
        }

        /// <summary>
        /// 检查粘贴文本的区域.
        /// </summary>
        /// <param name="ranges">
        /// 载入获取选中区域.
        /// </param>
        /// <param name="dataFormat">
        /// 粘贴板的文本.
        /// </param>
        /// <param name="tabDelimiter">
        /// 剪切字符串.
        /// </param>
        /// <returns>
        /// 可以粘贴返回true,反之返回False.
        /// </returns>
        internal bool HasSpaceForText(GridRangeInfoList ranges, string dataFormat, string tabDelimiter)
        {
            int nRows = 0;
            int nColumns = 0;
            string strLine;

            if (ranges == null)
                return false;

            // After a Cut or Copy, the size comes from its ranges; otherwise it is measured from
            // the text itself.
            GridRangeInfoList cut = GridRangeInfoList.Empty;
            GridRangeInfoList paste = GridRangeInfoList.Empty;
            if (this.cutRanges != null)
            {
                cut = this.cutRanges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
                paste = this.cutRanges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
                for (int i = 0; i < cut.Count; i++)
                {
                    nRows += cut[i].Height;
                }
                for (int i = 0; i < paste.Count; i++)
                {
                    nColumns += paste[i].Width;
                }
            }
            else
            {
                // The rows are the number of pieces when the text is split by the separator string
                // from DecryptString.
                nRows = dataFormat.Split(new string[] { XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18) }, StringSplitOptions.None).Length;//换行符
                // The columns are the tab-delimited fields of the first line; for example, "a",
                // "b" and "c" separated by tabDelimiter give 3.
                strLine = new StringReader(dataFormat).ReadLine();
                if (strLine != null)
                    nColumns = strLine.Split(new string[] { tabDelimiter }, StringSplitOptions.None).Length;
            }

            int top = ranges[0].Top;
            int left = ranges[0].Left;
            int bottom = top + nRows - 1;
            int right = left + nColumns - 1;

            if (bottom > this.Model.RowCount || bottom < 0)
                bottom = this.Model.RowCount - 1;

            if (right > this.Model.ColumnCount || right < 0)
                right = this.Model.ColumnCount - 1;

            GridRangeInfo rgiPaste = GridRangeInfo.Cells(top, left, bottom, right);
            // At the edge, the columns are measured again from the first text line, even when the
            // size came from cutRanges. The prompt appears only if the block still reaches the
            // edge after that.
            if (rgiPaste.Bottom == this.Model.RowCount || rgiPaste.Right == this.Model.ColumnCount)
            {
                strLine = new StringReader(dataFormat).ReadLine();
                if (strLine != null)
                    nColumns = strLine.Split(new string[] { tabDelimiter.ToString() }, StringSplitOptions.None).Length;

                right = left + nColumns - 1;

                if (bottom > this.Model.RowCount || bottom < 0)
                    bottom = this.Model.RowCount - 1;

                if (right > this.Model.ColumnCount || right < 0)
                    right = this.Model.ColumnCount - 1;

                //确保选择区域范围内可以装下拷贝的区域
                rgiPaste = GridRangeInfo.Cells(top, left, bottom, right);
                if (rgiPaste.Bottom == this.Model.RowCount || rgiPaste.Right == this.Model.ColumnCount)
                {
                    return System.Windows.MessageBox.Show(SpreadDataResourceWrapper.NotEnoughSpaceMessage, SpreadDataResourceWrapper.ClipboardCopyPaste, MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) != MessageBoxResult.No;
                }
            }
            return true;
        }

        /// <summary>
        /// 复制区域数据数据.
        /// </summary>
        /// <param name="pasteData">收集到的单元格数据.</param>
        /// <param name="pasteRanges">复制区域.</param>
        /// <param name="cut">是否剪切.</param>
        /// <param name="rows">行数.</param>
        /// <param name="columns">列数.</param>
        internal void CollectCellData(out SpreadCellData pasteData, GridRangeInfoList pasteRanges, bool cut, out int rows, out int columns)
        {
            // Runs the same capture as CollectCells, but hands the buffer and its full size back
            // to the caller.
            this.coveredRanges = new GridRangeInfoList();
            this.cellData = new SpreadCellData();

            GridRangeInfoList cutRow1 = pasteRanges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList cutCol1 = pasteRanges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            // The totals count every band cell, including skipped gaps; for example, row bands of
            // height 3 and 1 give rows = 4.
            int nRows1 = cutRow1.Cast<GridRangeInfo>().Sum(rgi => rgi.Height);
            int nCol1 = cutCol1.Cast<GridRangeInfo>().Sum(rgi => rgi.Width);
            int nRow1 = 0;

            for (int i = 0; i < cutRow1.Count; i++)
            {
                for (int j = 0; j < cutCol1.Count; j++)
                {
                    GridRangeInfo block = GridRangeInfo.IntersectRanges(cutRow1[i], cutCol1[j]);
                    GridRangeInfoList intersected = this.Model.CoveredRanges.Ranges.GetIntersectedRanges(block);
                    foreach (GridRangeInfo r in intersected)
                        this.coveredRanges.Add(r.OffsetRange(-block.Top, -block.Left));
                }

                for (int nRow = cutRow1[i].Top; nRow <= cutRow1[i].Bottom; nRow++)
                {
                    int nCol2 = 0;
                    for (int k = 0; k < cutCol1.Count; k++)
                    {
                        for (int nCol = cutCol1[k].Left; nCol <= cutCol1[k].Right; nCol++)
                        {
                            if (pasteRanges.AnyRangeContains(GridRangeInfo.Cell(nRow, nCol)))
                            {
                                GridStyleInfo style = this.Model[nRow, nCol];
                                this.cellData[nRow1, nCol2] = (GridStyleInfoStore)style.Store.Clone();
                                // Cells are cleared only when cut is true and CutCell is also set.
                                if (cut)
                                {
                                    if ((this.Model.Options.CopyPasteOption & CopyPaste.CutCell) == CopyPaste.CutCell)
                                    {
                                        this.Model[nRow, nCol] = new GridStyleInfo();
                                    }
                                }
                            }
                            nCol2++;
                        }
                    }
                    nRow1++;
                }
            }

            pasteData = this.cellData;
            rows = nRows1;
            columns = nCol1;

            if (cut && (this.Model.Options.CopyPasteOption & CopyPaste.CutCell) == CopyPaste.CutCell)
            {
                foreach (GridRangeInfo rgi in pasteRanges)
                {
                    foreach (GridRangeInfo r in this.Model.CoveredRanges.Ranges.GetIntersectedRanges(rgi))
                    {
                        this.Model.CoveredCells.Remove(new CoveredCellInfo(r.Top, r.Left, r.Bottom, r.Right));
                        this.Model.CoveredCells.Ranges.Remove(r);
                        this.Model.CoveredCells.RemoveCovered(new CoveredCellInfo(r.Top, r.Left, r.Bottom, r.Right));
                    }
                }
            }

            foreach (GridRangeInfo rgi in pasteRanges)
                this.Model.InvalidateViewsForRange(rgi);
            this.Model.UpdateViews(true);
            // Unlike CollectCells, the null check here happens inside the loop, with the same
            // effect.
            foreach (var grid in this.Model.Views)
            {
                if (grid.CurrentCell != null)
                    grid.CurrentCell.MoveInitialCurrentCell();
            }
        }

        /// <summary>
        /// 将单元格数据粘贴到区域,当前选择区域变为粘贴区域.
        /// </summary>
        /// <param name="cutData">粘贴数据</param>
        /// <param name="ranges">粘贴单元格区域</param>
        internal bool PasteCellData(SpreadCellData cutData, GridRangeInfoList ranges)
        {
            // Without data there is nothing to paste; a null target returns true without changing
            // anything.
            if (cutData == null)
                return false;

            if (ranges == null)
                return true;

            // Here the block size comes from the target ranges, and HasSpaceForPaste below
            // measures it from cutRanges.
            GridRangeInfoList cutRow1 = ranges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList cutCol1 = ranges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            int nRows = 0;
            int nColumns = 0;
            for (int i = 0; i < cutRow1.Count; i++)
            {
                nRows = nRows + cutRow1[i].Height;
            }
            for (int i = 0; i < cutCol1.Count; i++)
            {
                nColumns = nColumns + cutCol1[i].Width;
            }

            int top = ranges[0].Top;
            int left = ranges[0].Left;
            int bottom = top + nRows - 1;
            int right = left + nColumns - 1;

            // Bottom and right are clamped to RowCount and ColumnCount themselves, not to the last
            // index.
            if (bottom > this.Model.RowCount)
                bottom = this.Model.RowCount;

            if (right > this.Model.ColumnCount)
                right = this.Model.ColumnCount;

            GridRangeInfo rgiPaste = GridRangeInfo.Cells(top, left, bottom, right);
            // When the user declines, the method returns before any cell changes.
            if (!this.HasSpaceForPaste(ranges))
                return false;

            // IncludeStyle replaces whole styles and rebuilds the merges; without it, only cell
            // values are copied.
            bool includeStyle = (this.Model.Options.CopyPasteOption & CopyPaste.IncludeStyle) == CopyPaste.IncludeStyle;

            if (includeStyle)
            {
                for (int row = rgiPaste.Top; row <= rgiPaste.Bottom; row++)
                {
                    for (int col = rgiPaste.Left; col <= rgiPaste.Right; col++)
                    {
                        // Existing merges touching the block are removed from all three merge
                        // structures before the styles are written.
                        CoveredCellInfo covered = this.Model.CoveredCells.GetCoveredCell(row, col);
                        if (covered != null)
                        {
                            this.Model.CoveredCells.Remove(new CoveredCellInfo(covered.Top, covered.Left, covered.Bottom, covered.Right));
                            this.Model.CoveredCells.Ranges.Remove(GridRangeInfo.Cells(covered.Top, covered.Left, covered.Bottom, covered.Right));
                            this.Model.CoveredCells.RemoveCovered(new CoveredCellInfo(covered.Top, covered.Left, covered.Bottom, covered.Right));
                        }
                    }
                }
            }

            for (int row = rgiPaste.Top; row <= rgiPaste.Bottom; row++)
            {
                for (int col = rgiPaste.Left; col <= rgiPaste.Right; col++)
                {
                    // The buffer is indexed relative to the block's top-left corner, so buffer
                    // [0,0] lands on (top, left).
                    GridStyleInfo gsi = new GridStyleInfo(cutData[row - rgiPaste.Top, col - rgiPaste.Left]);
                    // Gaps in the buffer and missing grid cells are skipped and keep their current
                    // contents.
                    if (this.Model[row, col] == null || cutData[row - rgiPaste.Top, col - rgiPaste.Left] == null)
                        continue;

                    if (!includeStyle)
                    {
                        this.Model[row, col].CellValue = gsi.CellValue;
                    }
                    else
                    {
                        this.Model[row, col] = gsi;
                    }
                }
            }

            // The captured merges are applied again only when whole styles were pasted.
            if (includeStyle)
                this.RestoreCoveredRanges(ranges);

            //选择区域更新为拷贝区域
            this.Model.Selections.Clear();
            this.Model.Selections.Add(GridRangeInfo.Cells(top, left, bottom - 1, right - 1));
            this.Model.InvalidateViewsForSpan(rgiPaste.ToCoveredRange());
            this.Model.UpdateViews(true);

            // After a cut, the buffer is dropped, CutFlag is reset and the clipboard is emptied,
            // so the moved data cannot be pasted a second time.
            if (this.CutFlag || this.CutCell)
            {
                this.cellData = null;
                this.CutFlag = false;
                Clipboard.SetDataObject(string.Empty);
            }
            return true;
        }

        /// <summary>
        /// 将保存的合并区域恢复到粘贴区域.
        /// </summary>
        /// <param name="ranges">粘贴区域.</param>
        private void RestoreCoveredRanges(GridRangeInfoList ranges)
        {
            foreach (GridRangeInfo rgi in ranges)
            {
                // Each saved merge is shifted by the top-left corner of every paste range. For
                // example, a merge saved as rows 0–1 and columns 1–2 and pasted at (10, 5) covers
                // rows 10–11 and columns 6–7.
                int rowOffset = rgi.Top;
                int colOffset = rgi.Left;
                if (this.coveredRanges == null)
                    continue;

                foreach (GridRangeInfo r in this.coveredRanges)
                {
                    GridRangeInfo target = r.OffsetRange(rowOffset, colOffset);
                    // Merges that would overlap an existing merge, or go past the last row or
                    // column, are dropped.
                    if (this.Model.CoveredRanges.Ranges.AnyRangeIntersects(target))
                        continue;
                    if (target.Bottom > this.Model.RowCount - 1)
                        continue;
                    if (target.Right > this.Model.ColumnCount - 1)
                        continue;

                    // New merges are added to only two structures, while removal elsewhere goes
                    // through three.
                    this.Model.CoveredCells.Add(new CoveredCellInfo(target.Top, target.Left, target.Bottom, target.Right));
                    this.Model.CoveredCells.Ranges.Add(target);
                }
            }
        }

        /// <summary>
        /// 将缓存的单元格数据粘贴到区域.
        /// </summary>
        /// <param name="text">剪切板文本.</param>
        /// <param name="pasteRanges">粘贴区域.</param>
        private bool PasteCellsFromBuffer(string text, GridRangeInfoList pasteRanges)
        {
            // Without buffered cells, this returns false; a null target returns true with no
            // change.
            if (this.cellData == null)
                return false;

            if (pasteRanges == null)
                return true;

            // Like HasSpaceForPaste, this reads the source size from the last cut ranges.
            GridRangeInfoList cut = this.cutRanges.GetRowRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList paste = this.cutRanges.GetColRanges(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            int nRows = 0;
            int nColumns = 0;
            for (int i = 0; i < cut.Count; i++)
            {
                nRows += cut[i].Height;
            }
            for (int i = 0; i < paste.Count; i++)
            {
                nColumns += paste[i].Width;
            }

            int top = pasteRanges[0].Top;
            int left = pasteRanges[0].Left;
            int bottom = top + nRows - 1;
            int right = left + nColumns - 1;

            if (bottom > this.Model.RowCount)
                bottom = this.Model.RowCount;

            if (right > this.Model.ColumnCount)
                right = this.Model.ColumnCount;

            // The block starts at the first paste range and spans the rows and columns of the last
            // cut.
            GridRangeInfo rgiPaste = GridRangeInfo.Cells(top, left, bottom, right);
            if (!this.HasSpaceForPaste(pasteRanges))
                return false;

            // Cells whose current type equals this DecryptString value are never written, and
            // buffered cells of that type get only their style.
            string cellType = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4);
            bool includeStyle = (this.Model.Options.CopyPasteOption & CopyPaste.IncludeStyle) == CopyPaste.IncludeStyle;

            if (includeStyle)
            {
                for (int row = rgiPaste.Top; row <= rgiPaste.Bottom; row++)
                {
                    for (int col = rgiPaste.Left; col <= rgiPaste.Right; col++)
                    {
                        CoveredCellInfo covered = this.Model.CoveredCells.GetCoveredCell(row, col);
                        if (covered == null)
                            continue;

                        this.Model.CoveredCells.Remove(new CoveredCellInfo(covered.Top, covered.Left, covered.Bottom, covered.Right));
                        // The range removals run only while the Ranges collection is not empty.
                        if (this.Model.CoveredCells.Ranges.Count > 0)
                            this.Model.CoveredCells.Ranges.Remove(GridRangeInfo.Cells(covered.Top, covered.Left, covered.Bottom, covered.Right));
                        if (this.Model.CoveredCells.Ranges.Count > 0)
                            this.Model.CoveredCells.RemoveCovered(new CoveredCellInfo(covered.Top, covered.Left, covered.Bottom, covered.Right));
                    }
                }
            }

            for (int nRow = rgiPaste.Top; nRow <= rgiPaste.Bottom; nRow++)
            {
                for (int nCol = rgiPaste.Left; nCol <= rgiPaste.Right; nCol++)
                {
                    // Buffer slots map to sheet cells by their offset from the block's top-left
                    // corner.
                    GridStyleInfo gsi = new GridStyleInfo(this.cellData[nRow - rgiPaste.Top, nCol - rgiPaste.Left]);
                    if (this.Model[nRow, nCol] == null
                        || this.cellData[nRow - rgiPaste.Top, nCol - rgiPaste.Left] == null
                        || this.Model[nRow, nCol].CellType == cellType)
                        continue;

                    // The original target style is kept so that text can still be applied to it
                    // after IncludeStyle has replaced the cell.
                    GridStyleInfo gsiCell = this.Model[nRow, nCol];
                    SpreadDataControl grid = null;
                    if (includeStyle)
                    {
                        this.Model[nRow, nCol] = gsi;
                    }

                    if (gsi.CellType == cellType)
                        continue;

                    // The value is applied once per view. A view without a SpreadDataControl
                    // ancestor writes to the kept style, either as formatted or as plain text;
                    // otherwise the value goes through TextDataExchange.
                    foreach (var view in this.Model.Views)
                    {
                        bool test1 = false;
                        string str = gsi.CellValue.ToString();
                        if ((object)view == null)
                            continue;

                        grid = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(view);
                        if ((object)grid == null)
                        {
                            if (gsiCell.CellType == cellType)
                                test1 = gsiCell.ApplyFormattedText(str);
                            else
                                test1 = gsiCell.ApplyText(str);
                        }
                        else
                        {
                            str = gsi.CellValue.ToString();
                            test1 = this.Model.TextDataExchange.SetCellString(nRow, nCol, str);
                        }

                        // Only views where the value was accepted repaint the cell.
                        if (test1)
                            this.Model.InvalidateViewsForIndex(new RowColumnIndex(nRow, nCol));
                    }
                }
            }

            if (includeStyle)
                this.RestoreCoveredRanges(pasteRanges);

            // The selection becomes the pasted block, so the user sees where the data landed.
            this.Model.Selections.Clear();
            this.Model.Selections.Add(GridRangeInfo.Cells(top, left, bottom, right));
            this.Model.InvalidateViewsForSpan(rgiPaste.ToCoveredRange());
            this.Model.UpdateViews(true);

            // A paste after a cut clears the buffer and the clipboard, so it happens only once.
            if (this.CutFlag || this.CutCell)
            {
                this.cellData = null;
                this.CutFlag = false;
                Clipboard.SetDataObject(string.Empty);
            }
            return true;
        }

        #endregion
    }
}
