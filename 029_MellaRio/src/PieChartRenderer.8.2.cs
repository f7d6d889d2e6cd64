/*
 * Measures and draws the text block attached to one pie data point, and computes the bounds of a
 * pie slice including its outline stroke. MeasureCellContent and DrawCellContent take the same
 * path: they resolve the series and point, pick a scale and node list by the series axis kind,
 * format the category, value and percent strings, and join the enabled parts with a separator. The
 * measure method returns the padded size for that text. The draw method paints the cell's frame
 * and optional key into the given bounds, then the text. The two methods must build the text
 * identically, or the measured size will not fit what is drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Builds the slice as a GraphicsPath, widens it with a 1-unit pen so the stroke's extent is
	/// included, and returns those bounds. The pen is disposed in the finally block even if path
	/// building throws.
	/// </summary>
	internal static RectangleF GetWidenedPieBounds(RectangleF bounds, double startAngle, double sweepAngle)
	{
		Pen pen = new Pen(Color.Black, 1f);
		RectangleF result;
		try
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
			graphicsPath.Widen(pen);
			result = ImageUtil.GetBounds(graphicsPath);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
		return result;
	}

	internal static SizeF MeasureCellContent(Canvas context, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double percent, float width, float height, double pointValue)
	{
		// The series comes from the collection passed in, whereas DrawCellContent looks it up
		// through chartData.GetPictures().
		DataSeries3 series = seriesCollection.apay(seriesIndex);
		ChartData chartData = series.kzu();
		DataPoint3 point = series.lac().nai(pointIndex);
		// When nai finds no point at this index, including -1, the series' kzt() point supplies
		// the cell formatting instead.
		if (point == null)
		{
			point = series.kzt();
		}

		AxisKind axisKind = series.lan();
		AxisScale2 scale;
		ArrayList nodes;
		// A horizontal series reads categories from the top section and nodes from apav(); any
		// other kind uses the left section and apax().
		if (axisKind == AxisKind.Horizontal)
		{
			scale = chartData.GetTopSection();
			nodes = chartData.GetPictures().apav();
		}
		else
		{
			scale = chartData.GetLeftSection();
			nodes = chartData.GetPictures().apax();
		}

		CellData cell = point.vul();
		bool showLegendKey = cell.__n8527a891e224136950ff32ca();
		bool useNodeFormat = cell.__n3fdba35f04dc8c462986c992();

		string numberFormat;
		// When this flag is set, values and categories are formatted with an empty format string;
		// the same flag later decides whether the percent text is appended.
		if (cell.__nb17ef6d19c7a5b1ee83b907c())
		{
			numberFormat = "";
		}
		else
		{
			numberFormat = cell.__n6b51d431df5d7f141cbececc();
		}

		string percentFormat;
		// An empty format on the cell falls back to the string from RecordTableEnumerator.b for
		// percent formatting.
		if (cell.__n6b51d431df5d7f141cbececc() == "")
		{
			percentFormat = RecordTableEnumerator.b("", 19);
		}
		else
		{
			percentFormat = cell.__n6b51d431df5d7f141cbececc();
		}

		string seriesName = series.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";
		// An index of -1 takes the fallback category string; an index at or past scale.nce.Count
		// leaves the category empty rather than throwing.
		if (pointIndex != -1)
		{
			if (pointIndex < scale.nce.Count)
			{
				categoryText = CellTextLayout.FormatValue(chartData.GetPageSetup(), scale.nce[pointIndex], numberFormat, showLegendKey);
			}
		}
		else
		{
			categoryText = RecordTableEnumerator.b("", 19);
		}

		// With this flag set, the category is reformatted using the matching node's label and
		// visibility; the node is read only when the index is inside the node list, otherwise the
		// label is empty and visibility false.
		if (useNodeFormat)
		{
			string nodeLabel = "";
			if (pointIndex >= 0 && pointIndex < nodes.Count)
			{
				nodeLabel = ((TreeNode3)nodes[pointIndex]).get_Label();
			}
			bool nodeVisible = false;
			if (pointIndex >= 0 && pointIndex < nodes.Count)
			{
				nodeVisible = ((TreeNode3)nodes[pointIndex]).get_Visible();
			}
			if (pointIndex != -1)
			{
				if (pointIndex < scale.nce.Count)
				{
					categoryText = CellTextLayout.FormatValue(chartData.GetPageSetup(), scale.nce[pointIndex], nodeLabel, nodeVisible);
				}
			}
			else
			{
				categoryText = RecordTableEnumerator.b("", 19);
			}
		}

		string valueText;
		// Index -1 formats the pointValue argument; any other index formats the point's own value.
		if (pointIndex == -1)
		{
			valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), pointValue, numberFormat, showLegendKey);
		}
		else
		{
			valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), point.__n8527a891e224136950ff32ca(), numberFormat, showLegendKey);
		}

		// Node formatting takes the format and the last argument from the point itself, except at
		// index -1 where the result matches the plain formatting.
		if (useNodeFormat)
		{
			if (pointIndex == -1)
			{
				valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), pointValue, numberFormat, showLegendKey);
			}
			else
			{
				valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
			}
		}

		string percentText = CellTextLayout.FormatValue(chartData.GetPageSetup(), percent, percentFormat, showLegendKey);
		string separator = CellTextLayout.GetCellText(cell);
		Font font = cell.zbx().__n5f9c4ab08cac7457e9111a30();
		int rotation = cell.__n19581e27de7ced00ff1ce50b();
		Alignment4 horizontalAlignment = cell.__n4a44dc15364204a80fe80e90();
		Alignment4 verticalAlignment = cell.__n4fc82b26aecb47d2868c4efb();
		SizeF keySize = new SizeF((float)cell.zcb(), (float)cell.zcc());

		// An explicit text on the cell replaces the composed text entirely. Otherwise parts join
		// in fixed order, name, category, value, percent, with the separator only between
		// non-empty runs; for example name "S" and value "10" with separator ";" give "S;10".
		string text = "";
		if (cell.__ne629fa6598d732768f7c726b() != null)
		{
			text = cell.__ne629fa6598d732768f7c726b();
		}
		else
		{
			if (cell.__nef2d127de37b942baad06145())
			{
				text += seriesName;
			}
			if (cell.__n6b86b273ff34fce19d6b804e())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (cell.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (cell.__nb17ef6d19c7a5b1ee83b907c())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		SizeF availableSize = new SizeF(width, height);
		Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, rotation, font, availableSize, horizontalAlignment, verticalAlignment);
		// Empty text yields a zero size, so no padding or key width is reserved.
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}

		SizeF result;
		// With the key flag set, the key's width is added but not its height. For example, text
		// 40x12, key width 8 and ayin 2 give 40+8+4 = 52 by 12+4 = 16.
		if (cell.__n8527a891e224136950ff32ca())
		{
			result = new SizeF(textSize.Width + keySize.Width, (float)textSize.Height);
		}
		else
		{
			result = new SizeF((float)textSize.Width, (float)textSize.Height);
		}
		if (cell.__n8527a891e224136950ff32ca())
		{
			result.Width += 2 * CellTextLayout.ayin;
		}
		result.Height += 2 * CellTextLayout.ayin;
		return result;
	}

	internal static void DrawCellContent(Canvas context, ChartData chartData, int seriesIndex, int pointIndex, double percent, RectangleF bounds, double pointValue)
	{
		// Mirrors MeasureCellContent up to text composition, and also tracks whether the category
		// or value should be drawn in red.
		DataSeries3 series = chartData.GetPictures().apay(seriesIndex);
		DataPoint3 point = series.lac().nai(pointIndex);
		if (point == null)
		{
			point = series.kzt();
		}

		AxisKind axisKind = series.lan();
		AxisScale2 scale;
		ArrayList nodes;
		if (axisKind == AxisKind.Horizontal)
		{
			scale = chartData.GetTopSection();
			nodes = chartData.GetPictures().apav();
		}
		else
		{
			scale = chartData.GetLeftSection();
			nodes = chartData.GetPictures().apax();
		}

		CellData cell = point.vul();
		bool showLegendKey = cell.__n8527a891e224136950ff32ca();
		bool useNodeFormat = cell.__n3fdba35f04dc8c462986c992();

		string numberFormat;
		if (cell.__nb17ef6d19c7a5b1ee83b907c())
		{
			numberFormat = "";
		}
		else
		{
			numberFormat = cell.__n6b51d431df5d7f141cbececc();
		}

		string percentFormat;
		if (cell.__n6b51d431df5d7f141cbececc() == "")
		{
			percentFormat = RecordTableEnumerator.b("", 16);
		}
		else
		{
			percentFormat = cell.__n6b51d431df5d7f141cbececc();
		}

		string seriesName = series.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";
		if (pointIndex != -1)
		{
			if (pointIndex < scale.nce.Count)
			{
				categoryText = CellTextLayout.FormatValue(chartData.GetPageSetup(), scale.nce[pointIndex], numberFormat, showLegendKey);
			}
		}
		else
		{
			categoryText = RecordTableEnumerator.b("", 16);
		}

		bool categoryInRed = false;
		if (useNodeFormat)
		{
			string nodeLabel = "";
			if (pointIndex >= 0 && pointIndex < nodes.Count)
			{
				nodeLabel = ((TreeNode3)nodes[pointIndex]).get_Label();
			}
			bool nodeVisible = false;
			if (pointIndex >= 0 && pointIndex < nodes.Count)
			{
				nodeVisible = ((TreeNode3)nodes[pointIndex]).get_Visible();
			}
			if (pointIndex != -1)
			{
				if (pointIndex < scale.nce.Count)
				{
					categoryText = CellTextLayout.FormatValue(chartData.GetPageSetup(), scale.nce[pointIndex], nodeLabel, nodeVisible);
				}
			}
			else
			{
				categoryText = RecordTableEnumerator.b("", 16);
			}
			// categoryInRed is computed only under node formatting and for an index inside
			// scale.nce.
			if (pointIndex >= 0 && pointIndex < scale.nce.Count)
			{
				categoryInRed = CellTextLayout.IsNumericFormat(scale.nce[pointIndex], nodeLabel);
			}
		}

		string valueText;
		if (pointIndex == -1)
		{
			valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), pointValue, numberFormat, showLegendKey);
		}
		else
		{
			valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), point.__n8527a891e224136950ff32ca(), numberFormat, showLegendKey);
		}

		bool valueInRed = false;
		if (useNodeFormat)
		{
			if (pointIndex == -1)
			{
				valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), pointValue, numberFormat, showLegendKey);
			}
			else
			{
				valueText = CellTextLayout.FormatValue(chartData.GetPageSetup(), point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
			}
			// valueInRed is never set for index -1, because that case has no point value to test.
			if (pointIndex != -1)
			{
				valueInRed = CellTextLayout.IsNumericFormat(point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835());
			}
		}

		string percentText = CellTextLayout.FormatValue(chartData.GetPageSetup(), percent, percentFormat, showLegendKey);
		string separator = CellTextLayout.GetCellText(cell);
		Font font = cell.zbx().__n5f9c4ab08cac7457e9111a30();
		Color color = cell.zbx().__n4e07408562bedb8b60ce05c1();
		int rotation = cell.__n19581e27de7ced00ff1ce50b();
		Alignment4 horizontalAlignment = cell.__n4a44dc15364204a80fe80e90();
		Alignment4 verticalAlignment = cell.__n4fc82b26aecb47d2868c4efb();
		SizeF keySize = new SizeF((float)cell.zcb(), (float)cell.zcc());
		// The frame rectangles are truncated to integers and set before ChartPainter.aimz paints,
		// so the frame lands at these bounds and the text drawn afterwards sits on top.
		cell.zbx().aejk = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
		cell.zbx().aejj = cell.zbx().aejk;
		ChartPainter.aimz(context, cell.zbx());

		// With the key flag set, the text area is inset by ayin on the left and shrunk by 2*ayin
		// in width; the top inset and 2*ayin height loss always apply, matching the padding added
		// in MeasureCellContent.
		int x;
		if (cell.__n8527a891e224136950ff32ca())
		{
			x = (int)(bounds.X + CellTextLayout.ayin);
		}
		else
		{
			x = (int)bounds.X;
		}
		int y = (int)bounds.Y + CellTextLayout.ayin;

		int textWidth;
		if (cell.__n8527a891e224136950ff32ca())
		{
			textWidth = (int)(bounds.Width - 2 * CellTextLayout.ayin);
		}
		else
		{
			textWidth = (int)bounds.Width;
		}
		int textHeight = (int)bounds.Height - 2 * CellTextLayout.ayin;

		// The key is drawn at the inset corner, then the text start moves right and the width
		// shrinks by the key width. For example, X 10, width 100, ayin 2 and key width 8 give x =
		// 20 and width 88.
		if (cell.__n8527a891e224136950ff32ca())
		{
			RectangleF keyBounds = new RectangleF(bounds.X + CellTextLayout.ayin, bounds.Y + CellTextLayout.ayin, keySize.Width, keySize.Height);
			CellRenderer2.DrawDataPoint(context, keyBounds, series, pointIndex);
			x += (int)keySize.Width;
			textWidth -= (int)keySize.Width;
		}

		string text = "";
		if (cell.__ne629fa6598d732768f7c726b() != null)
		{
			text = cell.__ne629fa6598d732768f7c726b();
		}
		else
		{
			if (cell.__nef2d127de37b942baad06145())
			{
				text += seriesName;
			}
			if (cell.__n6b86b273ff34fce19d6b804e())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (cell.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (cell.__nb17ef6d19c7a5b1ee83b907c())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		// Nothing is drawn when the text is empty, though the frame above has already been
		// painted.
		if (text != "")
		{
			Rectangle textBounds = new Rectangle(x, y, textWidth, textHeight);
			// Red overrides the font colour when either the category or the value check came back
			// true.
			if (categoryInRed || valueInRed)
			{
				color = Color.Red;
			}
			CellTextLayout.DrawRotatedText(context, cell, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
		}
	}

	/// <summary>
	/// Assigns DefaultMinRatio 0.05 and BaseScale 0.6 once, before any static member of the struct
	/// is first used.
	/// </summary>
	static PieChartRenderer()
	{
		DefaultMinRatio = 0.05f;
		BaseScale = 0.6f;
	}
}
