/*
 * Cell model for button cells, paired with SpreadCellButtonRenderer, whose display text is taken
 * from the style's Description.
 */
using System.Windows;

using System.Windows.Markup;
using System.Windows.Threading;
using Spire.Spreadsheet.Cells;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellButtonModel : SpreadCellModel<SpreadCellButtonRenderer>
    {

        /// <summary>
        /// 重写基类GetDisplayText方法
        /// </summary>
        public override string GetDisplayText(GridStyleInfo style, object value, int recurseCount)
        {
            // The cell value and recurseCount are ignored; the text comes only from
            // style.Description.
            return style.Description;
        }
    }
}
