/*
 * Gives checkbox cells a fixed 13 by 13 size, whatever row, column, style or query bounds are
 * passed in.
 */
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
  internal class SpreadCellCheckboxModel : SpreadCellModel<SpreadCellCheckboxRenderer>
  {
    protected override Size GetCellSize(int rowIndex, int columnIndex, GridStyleInfo style, GridQueryBounds queryBounds)
    {
      Size size = new Size();
      size.Width = 13.0;
      size.Height = 13.0;
      return size;
    }
  }
}
