using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes
{
	/// <summary>
	/// All possible chart data label attribute types
	/// </summary>
	internal enum DmlChartDataLabelAttrs
	{
		/// <summary>
		/// None is 0, so an attribute that is never set reads as None. In DmlChartAxisAttr, 0 is
		/// Auto instead.
		/// </summary>
		None,
		/// <summary>
		/// Delete is 1 here and 8 in DmlChartAxisAttr; members with the same name do not share
		/// values.
		/// </summary>
		Delete,					// 5.1.2.1.15 delete (Delete Axis) 
		DLblPos,				// 5.1.2.1.16 dLblPos (Data Label Position)
		Idx,					// 5.1.2.1.17 idx (Data Label Index) 
		Layout,					// 5.1.2.1.21 layout (Layout) 
		NumFmt,					// 5.1.2.1.37 numFmt (Number Format) 
		Separator,				// 5.1.2.1.40 separator (Data Label Separator)
		ShowBubbleSize,			// 5.1.2.1.41 showBubbleSize (Show Bubble Size)
		ShowCatName,			// 5.1.2.1.43 showCatName (Show Category Name)
		ShowLegendKey,			// 5.1.2.1.49 showLegendKey (Show Legend Key) 
        ShowPercent,			// 5.1.2.1.50 showPercent (Show Percentage)
        ShowSerName,			// 5.1.2.1.51 showSerName (Show Series Name)
        ShowVal,				// 5.1.2.1.49 showVal (Show Value)
        SpPr,					// 5.1.2.1.42 spPr (Shape Properties)
        Tx,						//5.2.2.200 tx (Data Source for Text Value) 
		TxPr,					//5.2.2.202 txPr (Rich Text for Series Text, Chart Title, etc)
	}
}
