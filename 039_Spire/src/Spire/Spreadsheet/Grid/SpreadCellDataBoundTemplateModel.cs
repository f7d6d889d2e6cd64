/*
 * Measures a cell by building its DataTemplate content and falls back to the base measurement when
 * no template is found.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// 表示默认的单元格样式 - 绑定单元格模板化内容。
	/// </summary>
	internal class SpreadCellDataBoundTemplateModel : SpreadCellModel<SpreadCellDataBoundTemplateRenderer>
	{
		/// <summary>
		/// 返回单元格的期望大小。
		/// </summary>
		public override Size MeasureCell(int rowIndex, int columnIndex, GridStyleInfo style, GridQueryBounds queryBounds)
		{
			DataTemplate dataTemplate = null;
			GridModel gridModel = base.GridModel;
			GridControlBase grid = null;
			// Only the first view is used. With no views, grid stays null and the base measurement
			// applies.
			foreach (GridControlBase current in gridModel.Views)
			{
				grid = current;
				break;
			}
			if (grid != null && style.CellItemTemplateKey != null)
			{
				dataTemplate = (DataTemplate)grid.TryFindResource(style.CellItemTemplateKey);
			}
			if (dataTemplate == null)
			{
				return base.MeasureCell(rowIndex, columnIndex, style, queryBounds);
			}
			// A temporary ContentControl takes the template and the style as content. It is
			// measured with unbounded space, so DesiredSize is the content's unconstrained size.
			ContentControl contentControl = new ContentControl();
			contentControl.ContentTemplate = dataTemplate;
			Size availableSize = new Size(double.MaxValue, double.MaxValue);
			contentControl.Measure(availableSize);
			contentControl.Content = style;
			availableSize = new Size(double.MaxValue, double.MaxValue);
			contentControl.Measure(availableSize);
			// The size returned comes from the second Measure, the one made after Content is
			// assigned.
			return contentControl.DesiredSize;
		}
	}
}
