/*
 * Applies user commands to a spreadsheet control by writing the changes into the underlying
 * workbook and then updating the grid model. The clipboard handlers take the spreadsheet from the
 * routed event's source and pick a copy/paste option, either from the command parameter or from
 * the model's stored option. They then send it to ApplyCopyPaste, which saves that option back
 * into the model before calling the model's cut/paste object. Most formatting methods share one
 * path: look up the worksheet by the current sheet name and edit each selected range's style, or
 * the current cell's style when nothing is selected. They then call the grid model's b for each
 * touched range and finish with y(true).
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;
using MellaRio;
using MellaRio.Core;

namespace Spire.Spreadsheet.Actions
{
	using System.Windows.Input;
	using Spire.Spreadsheet;
    using MellaRio.Core.Spreadsheet;

    /// <summary>
    /// Static holder for the command handlers and the formatting extension methods on Spreadsheet.
    /// None of them keep state of their own; everything they read or change lives on
    /// SpreadsheetProperties and the workbook in SpreadSheetInfo.
    /// </summary>
    internal static class ActionExtensions
	{

		/// <summary>
		/// Shared step behind the Copy, Cut and Paste handlers: the cut flag selects CutPaste.i,
		/// otherwise CutPaste.a runs.
		/// </summary>
		internal static void ApplyCopyPaste(this Spire.Spreadsheet.Spreadsheet stw, bool cut, CopyPaste copySelect)
		{
			// The option is written before anything else. A later command sent without a parameter
			// then reads this same value back from Options, so the last explicit choice becomes
			// the default.
			stw.SpreadsheetProperties.CurrentExcelGridModel.Options.CopyPasteOption = copySelect;
			if (cut)
			{
				// When the current cell is being edited, ai is called on it before CutPaste.i. The
				// null check keeps a grid with no current cell from throwing here.
				if (stw.SpreadsheetProperties.CurrentCell != null && stw.SpreadsheetProperties.CurrentCell.IsEditing)
				{
					stw.SpreadsheetProperties.CurrentCell.ai();
				}

				stw.SpreadsheetProperties.CurrentExcelGridModel.CutPaste.i();
			}
			else
			{
				stw.SpreadsheetProperties.CurrentExcelGridModel.CutPaste.a();
			}
		}

		#region Paste

		/// <summary>
		/// Handles the Executed event of the Copy command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void ExecuteCopy(object sender, ExecutedRoutedEventArgs e)
		{
			// The handler works only when the command was raised on a Spreadsheet. For any other
			// source the as-cast gives null and the command ends with no effect; sender is not
			// consulted.
			var spreadsheet = e.Source as Spreadsheet;
			if (spreadsheet == null)
				return;

			CopyPaste temp;
			// A non-null parameter must be a boxed CopyPaste value, because the cast is unchecked.
			// A null parameter falls back to the option already stored on the model's Options.
			if (e.Parameter != null)
			{
				temp = (CopyPaste)e.Parameter;
			}
			else
			{
				temp = spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.Options.CopyPasteOption;
			}

			// Copy passes cut as false, so ApplyCopyPaste takes the CutPaste.a branch.
			ApplyCopyPaste(spreadsheet, false, temp);
		}

		/// <summary>
		/// Handles the CanExecute event of the Copy command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
		{
			// Copy is always enabled, whatever the selection or clipboard state.
			e.CanExecute = true;
		}

		/// <summary>
		/// Handles the Executed event of the Cut command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void ExecuteCut(object sender, ExecutedRoutedEventArgs e)
		{
			// Same source check as the Copy handler: a source that is not a Spreadsheet ends the
			// command silently.
			var spreadsheet = e.Source as Spreadsheet;
			if (spreadsheet == null)
				return;

			CopyPaste temp;
			// Parameter resolution matches the Copy handler: a CopyPaste parameter wins, otherwise
			// the stored model option is used.
			if (e.Parameter != null)
			{
				temp = (CopyPaste)e.Parameter;
			}
			else
			{
				temp = spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.Options.CopyPasteOption;
			}

			// Passing cut as true makes ApplyCopyPaste first handle an editing current cell and
			// then call CutPaste.i.
			ApplyCopyPaste(spreadsheet, true, temp);
		}

		/// <summary>
		/// Handles the CanExecute event of the Cut command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
		{
			// Cut is always reported as executable, like Copy.
			e.CanExecute = true;
		}

		/// <summary>
		/// Handles the Executed event of the Paste command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void ExecutePaste(object sender, ExecutedRoutedEventArgs e)
		{
			// Resolves the spreadsheet and option the same way as the Copy and Cut handlers.
			var spreadsheet = e.Source as Spreadsheet;
			if (spreadsheet == null)
				return;

			CopyPaste temp;
			if (e.Parameter != null)
			{
				// A non-null parameter has to be a CopyPaste value for this cast to succeed.
				temp = (CopyPaste)e.Parameter;
			}
			else
			{
				temp = spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.Options.CopyPasteOption;
			}

			// The resolved option is stored on the model by ApplyCopyPaste before the cut/paste
			// object is called.
			ApplyCopyPaste(spreadsheet, false, temp);
		}

		/// <summary>
		/// Handles the CanExecute event of the Paste command.
		/// </summary>
		/// <param name="sender">Command handler.</param>
		/// <param name="e">Routed event arguments.</param>
		internal static void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
		{
			// Paste is enabled only while the system clipboard holds text. Clipboard content of
			// any other kind leaves the command disabled.
			if (System.Windows.Clipboard.ContainsText())
			{
				e.CanExecute = true;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		#endregion

		#region SpreadsheetStyles
		/// <summary>
		/// Sets horizontal alignment. Center maps to Center and Right maps to Right; every other
		/// WPF value, Stretch included, maps to the workbook's Left. Selected ranges are handled
		/// one by one; with no selection only the current cell is changed, and with neither, only
		/// the closing y(true) runs.
		/// </summary>
		internal static void SetHorizontalAlignment(this Spire.Spreadsheet.Spreadsheet stw, HorizontalAlignment command)
		{
            // The worksheet is looked up by name in the workbook, so CurrentSheetName has to match
            // a sheet name there.
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];

            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                // Each selected range is handled on its own: its dnx entries are cleared, its
                // style is set and the model's b is called for it.
                foreach (GridRangeInfo info in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    // Every row of the range is scanned across columns 1 to ColumnCount minus 1,
                    // not just the range's own columns, and column 0 is never checked. For rows 3
                    // to 4 with ColumnCount 10, that is 2 × 9 = 18 lookups.
                    for (int x = info.Top; x <= info.Bottom; x++)
                    {
                        int y = 1;
                        while (y < stw.SpreadsheetProperties.CurrentExcelGridModel.ColumnCount)
                        {
                            RowColumnIndex rci = new RowColumnIndex(x, y);
                            // A cell found in dnx gets its text margins reset to zero thickness,
                            // and its entry is removed, so a later scan will not find it again.
                            if (stw.SpreadsheetProperties.CurrentExcelGridModel.dnx.ContainsKey(rci))
                            {
                                stw.SpreadsheetProperties.CurrentExcelGridModel[x, y].TextMargins = new CellMarginsInfo(new Thickness(0, 0, 0, 0));
                                stw.SpreadsheetProperties.CurrentExcelGridModel.dnx.Remove(rci);
                            }
                            y++;
                        }
                    }

                    // The grid range becomes an address string in the model's terms, and that
                    // address is used to reach the matching worksheet style.
                    string rangeName = GridExcelHelper.ToAddressInModel(info, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    // A null style skips the alignment change, but b is still called for the range
                    // afterwards.
                    if (cellstyle != null)
                    {
                        if (command == HorizontalAlignment.Center)
                        {
                            cellstyle.HorizontalAlignment = HorizontalAlignType.Center;
                        }
                        else if (command == HorizontalAlignment.Right)
                        {
                            cellstyle.HorizontalAlignment = HorizontalAlignType.Right;
                        }
                        else
                        {
                            cellstyle.HorizontalAlignment = HorizontalAlignType.Left;
                        }
                    }

                    // b runs for each range after its style is written, so it sees the new
                    // alignment.
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(info);
                }
            }
            else
            {
                // With no selection the current cell style decides the target. If it is null, no
                // cell is changed and only y(true) runs.
                if (stw.SpreadsheetProperties.CurrentCellStyle != null)
                {
                    int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                    int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                    // Only this one cell's dnx entry is checked and cleared, not the whole row as
                    // in the range path.
                    RowColumnIndex rci = new RowColumnIndex(rowIndex, columnIndex);
                    if (stw.SpreadsheetProperties.CurrentExcelGridModel.dnx.ContainsKey(rci))
                    {
                        stw.SpreadsheetProperties.CurrentExcelGridModel[rowIndex, columnIndex].TextMargins = new CellMarginsInfo(new Thickness(0, 0, 0, 0));
                        stw.SpreadsheetProperties.CurrentExcelGridModel.dnx.Remove(rci);
                    }

                    // The cell name is the text GridRangeInfo.b returns for the column, followed
                    // by the row number in decimal. For row 12 the name ends in "12".
                    string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                    IStyle cellXf = currentWorksheet[cellName].Style;
                    if (cellXf != null)
                    {
                        // Same mapping as the range path. The default branch also writes Left into
                        // CurrentCellStyle.CellValue2.
                        switch (command)
                        {
                            case HorizontalAlignment.Center:
                                cellXf.HorizontalAlignment = HorizontalAlignType.Center;
                                break;

                            case HorizontalAlignment.Right:
                                cellXf.HorizontalAlignment = HorizontalAlignType.Right;
                                break;

                            default:
                                cellXf.HorizontalAlignment = HorizontalAlignType.Left;
                                stw.SpreadsheetProperties.CurrentCellStyle.CellValue2 = HorizontalAlignType.Left;
                                break;
                        }
                    }

                    // The WPF value is stored on CurrentCellStyle exactly as given, even when the
                    // workbook received Left in its place, for example for Stretch.
                    stw.SpreadsheetProperties.CurrentCellStyle.HorizontalAlignment = command;
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
                }
            }
            // y(true) runs once after all ranges or the single cell, and it also runs when nothing
            // was changed.
            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

		/// <summary>
		/// Flips text wrapping on the selected ranges or on the current cell. Unlike the other
		/// formatting methods, it makes no per-range b call and ends with the model's a instead of
		/// y(true).
		/// </summary>
		internal static void ToggleWrapText(this Spreadsheet spreadsheet)
		{
            IWorksheet currentWorksheet = spreadsheet.SpreadSheetInfo.Workbook.Worksheets[spreadsheet.SpreadsheetProperties.CurrentSheetName];
            if (spreadsheet.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo selectedRange in spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(selectedRange, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // WrapText is flipped from each range's current style value.
                        cellstyle.WrapText = !cellstyle.WrapText;
                    }
                }
            }
            else
            {
                // With no selection and no current cell style, no style is flipped, but a still
                // runs.
                if (spreadsheet.SpreadsheetProperties.CurrentCellStyle != null)
                {
                    int rowIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                    int columnIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                    // Builds the cell name from the column text and the decimal row number, as the
                    // alignment method does.
                    string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                    IStyle cellXf = currentWorksheet[cellName].Style;
                    if (cellXf != null)
                    {
                        // The current cell's own value is negated: true becomes false and false
                        // becomes true.
                        cellXf.WrapText = !cellXf.WrapText;
                    }
                }
            }

            // a is called once after every range or the single cell has been flipped.
            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.a();
		}

		/// <summary>
		/// Sets every selected range to CenterAcrossSelection. There is no HasSelectedRange check
		/// and no current-cell fallback, so an empty SelectedRanges leaves all styles alone and
		/// only the model's c is called.
		/// </summary>
		internal static void JustifyCells(this Spire.Spreadsheet.Spreadsheet stw)
		{
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            foreach (GridRangeInfo info in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
            {
                string rangeName = GridExcelHelper.ToAddressInModel(info, stw.SpreadsheetProperties.CurrentExcelGridModel);
                IStyle cellXf = currentWorksheet[rangeName].Style;
                // Ranges whose style is null are skipped without an error.
                if (cellXf != null)
                {
                    cellXf.HorizontalAlignment = HorizontalAlignType.CenterAcrossSelection;
                }
            }
            // c runs once at the end, after all styles are written.
            stw.SpreadsheetProperties.CurrentExcelGridModel.c();
		}

		/// <summary>
		/// Sets vertical alignment. Center maps to Center and Bottom maps to Bottom; every other
		/// value, Top and Stretch included, becomes Top in the workbook.
		/// </summary>
		internal static void SetVerticalAlignment(this Spreadsheet spreadsheet, VerticalAlignment alignCommand)
		{
            IWorksheet currentWorksheet = spreadsheet.SpreadSheetInfo.Workbook.Worksheets[spreadsheet.SpreadsheetProperties.CurrentSheetName];
            // A selection takes priority over the current cell. The current cell is used only when
            // no range is selected.
            if (spreadsheet.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;

                    if (cellstyle != null)
                    {
                        // The if-chain's final else catches every unmatched value, so no vertical
                        // alignment is left unmapped.
                        if (alignCommand == VerticalAlignment.Center)
                        {
                            cellstyle.VerticalAlignment = VerticalAlignType.Center;
                        }
                        else if (alignCommand == VerticalAlignment.Bottom)
                        {
                            cellstyle.VerticalAlignment = VerticalAlignType.Bottom;
                        }
                        else
                        {
                            cellstyle.VerticalAlignment = VerticalAlignType.Top;
                        }
                    }

                    // b is called even when the range style is null, matching the other setters.
                    spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (spreadsheet.SpreadsheetProperties.CurrentCellStyle != null)
            {
                // Row and column come from CurrentCellStyle, not from the grid's selection.
                int rowIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    if (alignCommand == VerticalAlignment.Center)
                    {
                        cellXf.VerticalAlignment = VerticalAlignType.Center;
                    }
                    else if (alignCommand == VerticalAlignment.Bottom)
                    {
                        cellXf.VerticalAlignment = VerticalAlignType.Bottom;
                    }
                    else
                    {
                        cellXf.VerticalAlignment = VerticalAlignType.Top;
                    }
                }

                // GridRangeInfo.d builds a range from the single row and column, so b gets a range
                // in both paths.
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            // y(true) closes the operation whichever path ran.
            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

		/// <summary>
		/// Writes a font colour to the selected ranges or the current cell. The WPF colour is
		/// converted with ToDrawingColor for each style.
		/// </summary>
		internal static void SetFontColor(this Spreadsheet spreadsheet, Color fcolor)
		{
            IWorksheet currentWorksheet = spreadsheet.SpreadSheetInfo.Workbook.Worksheets[spreadsheet.SpreadsheetProperties.CurrentSheetName];
            if (spreadsheet.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // The conversion keeps alpha as well, so a semi-transparent WPF colour is
                        // stored with the same alpha.
                        cellstyle.Font.Color = ToDrawingColor(fcolor);
                    }
                    spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (spreadsheet.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    cellXf.Font.Color = ToDrawingColor(fcolor);
                }
                // b is called for the single cell whether or not its style was found.
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

		/// <summary>
		/// Merges or unmerges every selected range depending on the merge flag. With no selection
		/// it returns at once, so the current cell alone is never merged.
		/// </summary>
		internal static void ToggleMergeCells(this Spreadsheet spreadsheet, bool merge)
		{
            if (!spreadsheet.SpreadsheetProperties.HasSelectedRange)
                return;

            IWorksheet currentWorksheet = spreadsheet.SpreadSheetInfo.Workbook.Worksheets[spreadsheet.SpreadsheetProperties.CurrentSheetName];
            foreach (GridRangeInfo selectedRange in spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
            {
                // Before each merge change, dnx entries are cleared for every column from 1 to
                // ColumnCount minus 1 in the range's rows, the same scan the horizontal alignment
                // method uses.
                for (int i = selectedRange.Top; i <= selectedRange.Bottom; i++)
                {
                    int j = 1;
                    while (j < spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.ColumnCount)
                    {
                        RowColumnIndex rci = new RowColumnIndex(i, j);
                        if (spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.dnx.ContainsKey(rci))
                        {
                            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel[i, j].TextMargins = new CellMarginsInfo(new Thickness(0, 0, 0, 0));
                            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.dnx.Remove(rci);
                        }
                        j++;
                    }
                }

                // The address is built after the dnx scan, and the merge call works on the
                // worksheet range rather than on its style.
                string rangeName = GridExcelHelper.ToAddressInModel(selectedRange, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
                if (merge)
                {
                    currentWorksheet.Range[rangeName].Merge();
                }
                else
                {
                    currentWorksheet.Range[rangeName].UnMerge();
                }

                // The grid model's top-left cell of the range is set to centre alignment both
                // ways. This happens for both the merge and the unmerge flag.
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel[selectedRange.Top, selectedRange.Left].HorizontalAlignment = HorizontalAlignment.Center;
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel[selectedRange.Top, selectedRange.Left].VerticalAlignment = VerticalAlignment.Center;
                // b is called once per range, after the merge change and the alignment writes.
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(selectedRange);
            }

            // CoveredCells is emptied before ImportMergedCells is handed the worksheet and the
            // model, so entries from before this change are not kept alongside whatever the import
            // adds.
            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.CoveredCells.Clear();
            ExcelImportExtensions.ImportMergedCells(currentWorksheet, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
            // y(true) runs only after the import, so it sees the refreshed covered cells.
            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.y(true);
		}

		/// <summary>
		/// Fills the selected ranges or the current cell with one colour. Each style gets the
		/// converted colour and a Solid fill pattern together.
		/// </summary>
		internal static void SetFillColor(this Spreadsheet spreadsheet, Color scolor)
		{
            IWorksheet currentWorksheet = spreadsheet.SpreadSheetInfo.Workbook.Worksheets[spreadsheet.SpreadsheetProperties.CurrentSheetName];
            if (spreadsheet.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, spreadsheet.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // The colour is written first and the fill pattern second. A style that
                        // had another pattern is switched to Solid.
                        cellstyle.Color = ToDrawingColor(scolor);
                        cellstyle.Interior.FillPattern = ExcelPatternType.Solid;
                    }
                    spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (spreadsheet.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = spreadsheet.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    cellXf.Color = ToDrawingColor(scolor);
                    // Same two writes as the range path, for the single cell.
                    cellXf.Interior.FillPattern = ExcelPatternType.Solid;
                }
                spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            spreadsheet.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

		/// <summary>
		/// Copies the four channels of a WPF colour into a System.Drawing.Color. Each channel is a
		/// byte, so FromArgb always gets values from 0 to 255. For example, A 128, R 255, G 0, B 0
		/// comes out with the same four values.
		/// </summary>
		internal static System.Drawing.Color ToDrawingColor(Color color)
		{
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Sets the font size from the given value divided by 1.2. The workbook address for each
        /// range comes from range.g applied with the model's row and column counts, while both b
        /// calls still use the original range.
        /// </summary>
        internal static void SetFontSize(this Spreadsheet stw, double fontsize)
		{
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    // expandedRange serves only to build the address for the style lookup; the
                    // calls to b below keep using range.
                    GridRangeInfo expandedRange = range.g(0, 0, stw.SpreadsheetProperties.CurrentExcelGridModel.RowCount, stw.SpreadsheetProperties.CurrentExcelGridModel.ColumnCount);
                    string rangeName = GridExcelHelper.ToAddressInModel(expandedRange, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // The stored size is the input divided by 1.2: an input of 12 stores 10,
                        // and 18 stores 15.
                        cellstyle.Font.Size = fontsize / 1.2;
                    }
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                    // After the plain b call, the overload with GridResizeToFitOptions.None is
                    // called for every selected range, with no check first.
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range, GridResizeToFitOptions.None);
                }
            }
            else if (stw.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    // The single-cell path uses the same 1.2 divisor as the range path.
                    cellXf.Font.Size = fontsize / 1.2;
                }

                stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
                // For a single cell the resize overload of b runs only when the model's a returns
                // true for that row and column.
                bool resizeNeeded = stw.SpreadsheetProperties.CurrentExcelGridModel.a(rowIndex, columnIndex);
                if (resizeNeeded)
                {
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex), GridResizeToFitOptions.None);
                }
            }

            // y(true) runs after both paths, including when no style was found.
            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

		/// <summary>
		/// Sets the font name on the selected ranges or the current cell. The string is passed
		/// through unchanged, with no check that the font exists.
		/// </summary>
		internal static void SetFontName(this Spreadsheet stw, string fontname)
		{
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // Ranges with a null style keep their font, but b is still called for
                        // them.
                        cellstyle.Font.FontName = fontname;
                    }
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (stw.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    // The current cell's font name is set to the same string.
                    cellXf.Font.FontName = fontname;
                }
                stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

        /// <summary>
        /// Cycles the underline: Single or Double becomes None, and any other value, None included,
        /// becomes Single. Double therefore never comes back after a toggle. For example, Double
        /// goes to None, and a second toggle gives Single.
        /// </summary>
        internal static void ToggleUnderline(this Spreadsheet stw)
        {
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // Each range is tested against its own current underline, so ranges that
                        // start out different are changed independently.
                        if (cellstyle.Font.Underline == FontUnderlineType.Double)
                        {
                            cellstyle.Font.Underline = FontUnderlineType.None;
                        }
                        else if (cellstyle.Font.Underline == FontUnderlineType.Single)
                        {
                            cellstyle.Font.Underline = FontUnderlineType.None;
                        }
                        else
                        {
                            cellstyle.Font.Underline = FontUnderlineType.Single;
                        }
                    }

                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (stw.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    // Same three-way rule as the range path, for the current cell.
                    if (cellXf.Font.Underline == FontUnderlineType.Double)
                    {
                        cellXf.Font.Underline = FontUnderlineType.None;
                    }
                    else if (cellXf.Font.Underline == FontUnderlineType.Single)
                    {
                        cellXf.Font.Underline = FontUnderlineType.None;
                    }
                    else
                    {
                        cellXf.Font.Underline = FontUnderlineType.Single;
                    }
                }

                stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

        /// <summary>
        /// Flips italic on the selected ranges or on the current cell. Each style is flipped from
        /// its own current IsItalic value.
        /// </summary>
        internal static void ToggleItalic(this Spreadsheet stw)
		{
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // Ranges that start with different italic states are not made the same;
                        // each one is simply inverted.
                        cellstyle.Font.IsItalic = !cellstyle.Font.IsItalic;
                    }
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (stw.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    // The single-cell flip reads and writes the same style object.
                    cellXf.Font.IsItalic = !cellXf.Font.IsItalic;
                }
                stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

        /// <summary>
        /// Flips bold on the selected ranges or on the current cell, in the same way as the italic
        /// toggle.
        /// </summary>
        internal static void ToggleBold(this Spreadsheet stw)
		{
            IWorksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string rangeName = GridExcelHelper.ToAddressInModel(range, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    IStyle cellstyle = currentWorksheet[rangeName].Style;
                    if (cellstyle != null)
                    {
                        // Each range's IsBold value is negated on its own, so ranges that start
                        // out mixed stay mixed.
                        cellstyle.Font.IsBold = !cellstyle.Font.IsBold;
                    }
                    stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                }
            }
            else if (stw.SpreadsheetProperties.CurrentCellStyle != null)
            {
                int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                IStyle cellXf = currentWorksheet[cellName].Style;
                if (cellXf != null)
                {
                    // A null style leaves the cell unchanged, but b is still called for it.
                    cellXf.Font.IsBold = !cellXf.Font.IsBold;
                }
                stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
            }

            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

        /// <summary>
        /// Applies a number format string. The format is written through the worksheet's Range
        /// indexer, not through a style, and only when it differs from the current one.
        /// </summary>
        internal static void SetNumberFormat(this Spreadsheet stw, string command)
        {
            Xls.Worksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];
            if (stw.SpreadsheetProperties.HasSelectedRange)
            {
                foreach (GridRangeInfo range in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
                {
                    string newLocation = GridExcelHelper.ToAddressInModel(range, stw.SpreadsheetProperties.CurrentExcelGridModel);
                    // The old format is read first so that the write and the b call can be skipped
                    // when nothing would change.
                    string oldvalue = currentWorksheet.Range[newLocation].NumberFormat;

                    // The comparison is an exact, case-sensitive string test. "0.00" against
                    // "0.00" skips the range, while "0.00" against "0.0" writes it.
                    if (oldvalue != command)
                    {
                        currentWorksheet.Range[newLocation].NumberFormat = command;
                        stw.SpreadsheetProperties.CurrentExcelGridModel.b(range);
                    }
                }
            }
            else
            {
                if (stw.SpreadsheetProperties.CurrentCellStyle != null)
                {
                    int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
                    int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
                    string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
                    string oldvalue = currentWorksheet.Range[cellName].NumberFormat;
                    
                    // The single cell follows the same rule: b is called only when the format
                    // actually changes.
                    if (oldvalue != command)
                    {
                        currentWorksheet.Range[cellName].NumberFormat = command;
                        stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
                    }
                }
            }

            // Unlike b, y(true) always runs, even when no format changed.
            stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
        }

        /// <summary>
        /// Applies one of the CellsBorderStyle presets to each selected range or to the current
        /// cell. The work is passed to SetBordersStyle with the worksheet range for that address.
        /// </summary>
        internal static void SetBorderStyle(this Spreadsheet stw, CellsBorderStyle aFormat)
		{
			Xls.Worksheet currentWorksheet = stw.SpreadSheetInfo.Workbook.Worksheets[stw.SpreadsheetProperties.CurrentSheetName];

			if (stw.SpreadsheetProperties.HasSelectedRange)
			{
				foreach (GridRangeInfo info in stw.SpreadsheetProperties.CurrentExcelGridModel.SelectedRanges)
				{
					string rangeName = GridExcelHelper.ToAddressInModel(info, stw.SpreadsheetProperties.CurrentExcelGridModel);
					MellaRio.Core.IXLSRange r = currentWorksheet.Range[rangeName];
					// SetBordersStyle catches its own exceptions, so the b call that follows still
					// runs for this range after a failure.
					SetBordersStyle(r, aFormat);
					stw.SpreadsheetProperties.CurrentExcelGridModel.b(info);
				}
			}
			else
			{
				if (stw.SpreadsheetProperties.CurrentCellStyle != null)
				{
					int rowIndex = stw.SpreadsheetProperties.CurrentCellStyle.RowIndex;
					int columnIndex = stw.SpreadsheetProperties.CurrentCellStyle.ColumnIndex;
					string cellName = GridRangeInfo.b(columnIndex) + rowIndex;
					MellaRio.Core.IXLSRange r = currentWorksheet.Range[cellName];
					// The current cell gets the same border preset as a one-cell range.
					SetBordersStyle(r, aFormat);
					stw.SpreadsheetProperties.CurrentExcelGridModel.b(GridRangeInfo.d(rowIndex, columnIndex));
				}
			}

			// y(true) runs once whether or not any border call failed.
			stw.SpreadsheetProperties.CurrentExcelGridModel.y(true);
		}

		/// <summary>
		/// Maps a border preset onto calls on the range. Every value not listed, including any
		/// added later, falls to BorderNone. Any exception from these calls is shown to the user in
		/// a message box and goes no further.
		/// </summary>
		private static void SetBordersStyle(MellaRio.Core.IXLSRange r, CellsBorderStyle aFormat)
		{
			try
			{
				switch (aFormat)
				{
					case CellsBorderStyle.AllBorder:
						// BorderAround draws the outer edge. Inside lines are added only when the
						// range holds more than one cell, because a single cell has no inner
						// edges.
						r.BorderAround(LineStyleType.Thin, default(ExcelColors));
						if (r.Count > 1)
						{
							r.BorderInside(LineStyleType.Thin, default(ExcelColors));
						}
						break;

					case CellsBorderStyle.OutSideBorder:
						r.BorderAround(LineStyleType.Thin, default(ExcelColors));
						break;

					case CellsBorderStyle.ThickBoxBorder:
						r.BorderAround(LineStyleType.Thick, default(ExcelColors));
						break;

					case CellsBorderStyle.BottomBorder:
						// Single-edge presets set only that edge's line style and leave the other
						// edges as they were.
						r.Borders[BordersLineType.EdgeBottom].LineStyle = LineStyleType.Thin;
						break;

					case CellsBorderStyle.LeftBorder:
						r.Borders[BordersLineType.EdgeLeft].LineStyle = LineStyleType.Thin;
						break;

					case CellsBorderStyle.RightBorder:
						r.Borders[BordersLineType.EdgeRight].LineStyle = LineStyleType.Thin;
						break;

					case CellsBorderStyle.TopBorder:
						r.Borders[BordersLineType.EdgeTop].LineStyle = LineStyleType.Thin;
						break;

					case CellsBorderStyle.ThickBottomBorder:
						r.Borders[BordersLineType.EdgeBottom].LineStyle = LineStyleType.Thick;
						break;

					case CellsBorderStyle.TopAndBottomBorder:
						r.Borders[BordersLineType.EdgeTop].LineStyle = LineStyleType.Thin;
						r.Borders[BordersLineType.EdgeBottom].LineStyle = LineStyleType.Thin;
						break;

					// The bottom edge is made thick and the top edge thin; neither write depends
					// on the other.
					case CellsBorderStyle.TopAndThickBottomBorder:
						r.Borders[BordersLineType.EdgeBottom].LineStyle = LineStyleType.Thick;
						r.Borders[BordersLineType.EdgeTop].LineStyle = LineStyleType.Thin;
						break;

					default:
						{
							// The default case clears all borders, so an unknown preset removes
							// existing borders instead of leaving them.
							r.BorderNone();
							break;
						}
				}
			}
			catch (Exception ex)
			{
				// The exception's message is shown with the resource caption and an OK button.
				// Control then returns normally to the caller.
				System.Windows.MessageBox.Show(ex.Message,
					global::Spire.Spreadsheet.Resources.SpreadsheetResourceWrapper.MessageBoxCaption,
					MessageBoxButton.OK
					);
			}
		}

		#endregion

	}
}
