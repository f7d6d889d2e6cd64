/*
 * Sizes a template cell by rendering its item template. Only the first view of the grid model is
 * used: the template is looked up there by the style's key, then a temporary ContentControl
 * holding the style is measured with no size limit. With no view, no key or no resource found, the
 * base measurement is returned.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataDataBoundTemplateCellBoundModel : SpreadCellModel<SpreadDataDataTemplateCellRenderer>
	{
		public override Size MeasureTemplateCell(int rowIndex, int columnIndex, GridStyleInfo style, GridQueryBounds queryBounds)
		{
			DataTemplate dataTemplate = null;
			GridModel gridModel = base.GridModel;
			GridControlBase gridControlBase = null;
			IEnumerator<GridControlBase> enumerator = gridModel.Views.GetEnumerator();
			if (enumerator.MoveNext())
			{
				gridControlBase = enumerator.Current;
				if (gridControlBase != null && style.CellItemTemplateKey != null)
				{
					dataTemplate = (DataTemplate)gridControlBase.TryFindResource(style.CellItemTemplateKey);
				}
				if (dataTemplate != null)
				{
					ContentControl contentControl = new ContentControl();
					contentControl.ContentTemplate = dataTemplate;
					contentControl.Measure(new Size(double.MaxValue, double.MaxValue));
					contentControl.Content = style;
					// Measured a second time because the first pass ran before Content was set.
					contentControl.Measure(new Size(double.MaxValue, double.MaxValue));
					return contentControl.DesiredSize;
				}
			}
			return base.MeasureTemplateCell(rowIndex, columnIndex, style, queryBounds);
		}
	}
}
