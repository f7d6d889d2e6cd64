#region Using directive

using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

#endregion



#nullable enable
namespace Spire.Spreadsheet.Grid;

/// <summary>
/// Print entry points for grid, spreadsheet data and tree controls; the spreadsheet and tree
/// overloads forward to their internal grid.
/// </summary>
public static class GridPrintExtensions
{
	/// <summary>
	/// Print GridControl using GridPrintDialog form.
	/// </summary>
	/// <param name="grid">GridControl to be printed.</param>
	/// <returns>Returns the result of the GridPrintDialog.</returns>
	internal static bool? ShowGridPrintDialog(this GridControlBase grid)
	{
		return grid.PrintGridWithSetup((System.Action<GridPrintDialog>?)null);
	}

	/// <summary>
	/// Prints GridControl using GridPrintDialog form.
	/// </summary>
	/// <param name="grid">The grid to be printed.</param>
	/// <param name="gridPrintDialog">The modifier action to modify GridPrintDialog.</param>
	/// <returns>Returns true if a modifier action is given, otherwise the result of the GridPrintDialog.</returns>
	internal static bool? PrintGridWithSetup(this GridControlBase grid, System.Action<GridPrintDialog>? gridPrintDialog)
	{
		GridPrintDialog gridPrintDialog2 = new GridPrintDialog(grid);
		Window window = grid.FindParentElementOfType<Window>();
		// Without a parent window the dialog has no owner and opens at its default position.
		if (window != null)
		{
			((Window)gridPrintDialog2).Owner = window;
			((Window)gridPrintDialog2).WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}
		// With a modifier action the dialog is configured but never shown, and the result is
		// always true.
		if (gridPrintDialog != null)
		{
			gridPrintDialog(gridPrintDialog2);
			return true;
		}
		return ((Window)gridPrintDialog2).ShowDialog();
	}

	/// <summary>
	/// Prints SpreadDataControl using GridPrintDialog form.
	/// </summary>
	/// <param name="grid">The spreadDataControl to be printed.</param>
	/// <returns>Returns the result of the GridPrintDialog.</returns>
	internal static bool? ShowSpreadPrintDialog(this SpreadDataControl grid)
	{
		return ((GridControlBase)grid.InternalGrid).ShowGridPrintDialog();
	}

	/// <summary>
	/// Prints SpreadDataControl using GridPrintDialog form.
	/// </summary>
	/// <param name="grid">The spreadDataControl to be printed.</param>
	/// <param name="gridPrintDialog">The modifier action to modify GridPrintDialog.</param>
	/// <returns>Returns the result of the GridPrintDialog.</returns>
	internal static bool? PrintSpreadWithSetup(this SpreadDataControl grid, System.Action<GridPrintDialog>? gridPrintDialog)
	{
		GridPrintDialog gridPrintDialog2 = new GridPrintDialog(grid.InternalGrid);
		// Unlike the grid and tree overloads, the action here does not end the call: the column
		// selection and fit setting are copied to the grid and the dialog is still shown.
		if (gridPrintDialog != null)
		{
			gridPrintDialog(gridPrintDialog2);
		}
		// Column names chosen in the dialog are mapped to the internal grid's column indices,
		// keeping the order in which they were chosen; a null list leaves PrintColumns unchanged.
		if (gridPrintDialog2.PrintDataColumnNames != null)
		{
			int num = 0;
			grid.InternalGrid.PrintColumns = new int[gridPrintDialog2.PrintDataColumnNames.Count];
			foreach (string item in gridPrintDialog2.PrintDataColumnNames)
			{
				// The indexer looks the column up by name and IndexOf turns it back into a visible
				// position before conversion to a model column.
				grid.InternalGrid.PrintColumns[num] = SpreadDataTableModelHelper.a(grid.Model, grid.VisibleColumns.IndexOf(grid.VisibleColumns[item]));
				num++;
			}
		}
		((GridControlBase)grid.InternalGrid).FitColumnsToPage = gridPrintDialog2.FitColumnsToPage;
		return ((Window)gridPrintDialog2).ShowDialog();
	}

	/// <summary>
	/// Prints GridControl using GridPrintDialog form.
	/// </summary>
	/// <param name="gridTreeControl">The gridTreeControl to be printed.</param>
	/// <returns>Returns the result of the GridPrintDialog.</returns>
	internal static bool? ShowTreePrintDialog(this GridTreeControl gridTreeControl)
	{
		return ((GridControlBase)gridTreeControl.InternalGrid).ShowGridPrintDialog();
	}

	/// <summary>
	/// Prints GridControl using GridPrintDialog form.
	/// </summary>
	/// <param name="gridTreeControl">The gridTreeControl to be printed.</param>
	/// <param name="gridPrintDialog">The modifier action to modify GridPrintDialog.</param>
	/// <returns>Returns true if a modifier action is given, otherwise the result of the GridPrintDialog.</returns>
	internal static bool? PrintTreeWithSetup(this GridTreeControl gridTreeControl, System.Action<GridPrintDialog>? gridPrintDialog)
	{
		return ((GridControlBase)gridTreeControl.InternalGrid).PrintGridWithSetup(gridPrintDialog);
	}

	/// <summary>
	/// Print GridControl using PrintDialog form.
	/// </summary>
	/// <param name="grid">GridControl to be printed.</param>
	/// <returns>Returns true if the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintGrid(this GridControlBase grid)
	{
		return grid.PrintGridWithSetup((System.Action<PrintDialog>?)null);
	}

	/// <summary>
	/// Prints GridControl using grid PrintDialog.
	/// </summary>
	/// <param name="grid">The grid to be printed.</param>
	/// <param name="printDialog">The modifier action to modify PrintDialog.</param>
	/// <returns>Returns true if a modifier action is given or the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintGridWithSetup(this GridControlBase grid, System.Action<PrintDialog>? printDialog)
	{
		// When no print range is set, one is assigned before printing so the paginator always has
		// a range to work from; an existing range is left as is.
		if (GridRangeInfo.c(grid.PrintRange, (GridRangeInfo)null))
		{
			grid.PrintRange = GridRangeInfo.c();
		}
		PrintDialog printDialog2 = new PrintDialog();
		// Defaults are A4 and grayscale; a modifier action runs after this and can override either
		// setting.
		printDialog2.PrintTicket.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
		printDialog2.PrintTicket.OutputColor = OutputColor.Grayscale;
		// With a modifier action the printer dialog is never shown and nothing is printed; the
		// action receives the preset dialog and the method returns true.
		if (printDialog != null)
		{
			printDialog(printDialog2);
			return true;
		}
		Nullable<bool> flag = printDialog2.ShowDialog();
		// ShowDialog returns null or false when the user cancels or closes the dialog; only an
		// explicit true prints.
		if (flag.GetValueOrDefault() && flag.HasValue)
		{
			// Rows are arranged to the printable area before the paginator is built, so pages are
			// cut to the size the printer reports.
			Size size = new Size(printDialog2.PrintableAreaWidth, printDialog2.PrintableAreaHeight);
			IVisualRowProvider rowProvider = grid;
			rowProvider.ArrangeRows(size);
			DocumentPaginator paginator = new GridPaginator(size, rowProvider, printDialog2);
			printDialog2.PrintDocument(paginator, rowProvider.abr());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Prints SpreadDataControl using grid PrintDialog.
	/// </summary>
	/// <param name="grid">The spreadDataControl to be printed.</param>
	/// <param name="printDialog">The modifier action to modify PrintDialog.</param>
	/// <returns>Returns true if a modifier action is given or the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintSpreadWithSetup(this SpreadDataControl grid, System.Action<PrintDialog>? printDialog)
	{
		return ((GridControlBase)grid.InternalGrid).PrintGridWithSetup(printDialog);
	}

	/// <summary>
	/// Prints SpreadDataControl using PrintDialog.
	/// </summary>
	/// <param name="grid">The spreadDataControl to be printed.</param>
	/// <returns>Returns true if the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintSpread(this SpreadDataControl grid)
	{
		return ((GridControlBase)grid.InternalGrid).PrintGridWithSetup((System.Action<PrintDialog>?)null);
	}

	/// <summary>
	/// Prints GridTreeControl using grid PrintDialog.
	/// </summary>
	/// <param name="gridTreeControl">The gridTreeControl to be printed.</param>
	/// <param name="printDialog">The modifier action to modify PrintDialog.</param>
	/// <returns>Returns true if a modifier action is given or the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintTreeWithSetup(this GridTreeControl gridTreeControl, System.Action<PrintDialog>? printDialog)
	{
		return ((GridControlBase)gridTreeControl.InternalGrid).PrintGridWithSetup(printDialog);
	}

	/// <summary>
	/// Prints GridTreeControl using PrintDialog.
	/// </summary>
	/// <param name="gridTreeControl">The gridTreeControl to be printed.</param>
	/// <returns>Returns true if the grid was printed, otherwise returns false.</returns>
	internal static bool? PrintTree(this GridTreeControl gridTreeControl)
	{
		return ((GridControlBase)gridTreeControl.InternalGrid).PrintGridWithSetup((System.Action<PrintDialog>?)null);
	}
}
