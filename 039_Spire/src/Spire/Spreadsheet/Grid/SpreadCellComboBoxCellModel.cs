using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 下拉列表模型定义
    /// </summary>
    internal class SpreadCellComboBoxCellModel : SpreadCellDropDownCellModel<SpreadCellComboBoxCellRenderer>
    {
    }
}
