/*
 * Per-cell background and per-side border values, with equality checks against another cell, plus
 * border thickness and margins.
 */
using System.Windows;

namespace Spire.Spreadsheet.Cells
{
	internal interface IRenderCellInfo
	{
		object GetBackground();

		bool HasSameBackground(IRenderCellInfo other);

		object GetBorder(CellBorderSide side);

		bool HasSameBorder(CellBorderSide side, IRenderCellInfo other);

		Thickness GetBorderThickness();

		Thickness GetBorderMargins();
	}
}
