/*
 * Brushes for the header background and foreground and for selected header states.
 */
using System.Windows.Media;

namespace Spire.Spreadsheet
{
	public interface ISpreadsheetVisualStyle
	{
		Brush HeaderBackgroundBrush { get; }

		Brush HeaderForegroundBrush { get; }

		Brush SelectionHeaderBackgroundBrush { get; }

		Brush RowColumnSelectionHeaderBackgroundBrush { get; }
	}
}
