/*
 * Applies per-cell styles to a GridStyleInfo at a row and column index, either whole or for one
 * property, returns style nodes, exposes the base style map, and creates a cell model from a type
 * name.
 */
using Spire.Spreadsheet.Cells;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	internal interface IGridVolatileCellStylesHost
	{
		GridBaseStylesMap BaseStylesMap { get; }

		void ApplyVolatileStyles(RowColumnIndex cellIndex, GridStyleInfo style);

		void ApplyVolatileStyle(RowColumnIndex cellIndex, GridStyleInfo style, StyleInfoProperty property);

		IStyleNode[] GetVolatileStyles(RowColumnIndex cellIndex, GridStyleInfo style);

		SpreadCellModelBase CreateUnboundColumnExpression(string cellType);
	}
}
