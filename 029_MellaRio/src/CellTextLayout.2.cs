/*
 * Builds, measures and paints the text label of one chart data point. MeasureCell and
 * DrawCellInBounds follow the same steps. They look up the series, point and cell, then take the
 * category text from the point's own value, from the cached key and label lists of
 * chart.GetPictures(), or from scale.nce. They scale and format the value and percent, then join
 * the enabled parts with a separator unless the cell carries explicit text. MeasureCell returns
 * the size that text needs, while DrawCellInBounds clamps the bounds, paints a padded frame and
 * optional key, then passes the text to DrawRotatedText.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// Has only static members, so all state travels through the parameters and the static CellPadding.
/// </summary>
internal struct CellTextLayout
{
	/// <summary>
	/// Inset in pixels added around the drawn frame, set to 3 by the static constructor; as a
	/// mutable static, any change affects every later draw.
	/// </summary>
	internal static int CellPadding;

	/// <summary>
	/// Returns 0×0 when the cell check fails or the composed text is empty. Otherwise it returns
	/// the measured label size, with width capped by maxWidth and height by half the chart height.
	/// When the key flag is set, the key width is added to the width but not to the height.
	/// </summary>
	internal static SizeF MeasureCell(Canvas context, AxisScale2 scale, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, int maxWidth)
	{
		DataSeries3 series = seriesCollection.apay(seriesIndex);
		ChartData chart = series.kzu();
		DataPoint3 point = series.lac().nai(pointIndex);
		CellData cell = point.vul();
		if (!cell.__nd4735e3a265e16eee03f5971())
		{
			return new SizeF(0f, 0f);
		}
		ArrayList keys;
		ArrayList labels;
		bool useCache;
		// A non-zero scale.ncz() selects the apax list and its switch apar; labels come from the
		// separate apba list only when the GetLeftSection() check is false and the cache is on,
		// otherwise keys double as labels.
		if (scale.ncz() != 0)
		{
			useCache = chart.GetPictures().apar;
			keys = chart.GetPictures().apax();
			labels = keys;
			if (!chart.GetLeftSection().__n19581e27de7ced00ff1ce50b() && useCache)
			{
				labels = chart.GetPictures().apba();
			}
		}
		else
		{
			// Zero selects apav with switch apaq, and keys always serve as their own labels.
			useCache = chart.GetPictures().apaq;
			keys = chart.GetPictures().apav();
			labels = keys;
		}
		string numberFormat = cell.__n6b51d431df5d7f141cbececc();
		bool formatFlag = cell.__n8527a891e224136950ff32ca();
		bool useSourceFormat = cell.__n3fdba35f04dc8c462986c992();
		string seriesName = series.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";
		// Series kinds 60 and 12 take the category from the point's own value instead of any list;
		// with useSourceFormat the point's own format and flag replace the cell's.
		if (IsLineBreakCode(series.lao()))
		{
			object pointValue = point.__n4fc82b26aecb47d2868c4efb();
			categoryText = FormatValue(chart.GetPageSetup(), pointValue, numberFormat, formatFlag);
			if (useSourceFormat)
			{
				categoryText = FormatValue(chart.GetPageSetup(), pointValue, point.__n6b51d431df5d7f141cbececc(), point.__n3fdba35f04dc8c462986c992());
			}
		}
		else if (useCache)
		{
			// An index outside the cached list gives an empty format and false flag; with
			// useSourceFormat these cached values replace numberFormat and formatFlag for the rest
			// of the method.
			string cachedFormat = (pointIndex < keys.Count) ? ((TreeNode3)labels[pointIndex]).get_Label() : "";
			bool cachedFlag = (pointIndex < keys.Count) ? ((TreeNode3)labels[pointIndex]).get_Visible() : false;
			if (useSourceFormat)
			{
				numberFormat = cachedFormat;
				formatFlag = cachedFlag;
			}
			if (pointIndex >= keys.Count)
			{
				categoryText = "";
			}
			else
			{
				object key = ((TreeNode3)keys[pointIndex]).__n5feceb66ffc86f38d952786c();
				// A result of -1 from ListHelper.fyz for the key leaves the category empty even
				// though a label exists; otherwise the label, not the key, is formatted.
				int index = ListHelper.fyz(key, chart.GetIsLocked());
				object label = ((TreeNode3)labels[pointIndex]).__n5feceb66ffc86f38d952786c();
				if (index != -1)
				{
					categoryText = FormatValue(chart.GetPageSetup(), label, numberFormat, formatFlag);
				}
				else
				{
					categoryText = "";
				}
			}
		}
		else
		{
			// Without a cache the category is read from scale.nce by point index and formatted
			// with the scale's own palette; an index past the end yields empty text.
			categoryText = (pointIndex >= scale.nce.Count) ? "" : FormatValue(scale.ncy().__n0b918943df0962bc7a1824c0(), scale.nce[pointIndex], numberFormat, formatFlag);
		}
		AxisScale2 style = LabelRenderer2.ResolveStyle(scale);
		double value = point.__n8527a891e224136950ff32ca();
		// Either PowerOfTen is applied or the value is multiplied by ten to the style's exponent
		// truncated to int; an exponent of 3.7 gives a factor of 1000, so 2.5 becomes 2500.
		if (style.__n3fdba35f04dc8c462986c992())
		{
			value = ChartRenderHelper.PowerOfTen(value);
		}
		else
		{
			value = value * Math.Pow(10.0, (int)style.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
		}
		string valueText = FormatValue(style.ncy().__n0b918943df0962bc7a1824c0(), value, numberFormat, formatFlag);
		// useSourceFormat discards the cell-format result and formats with the point's own value
		// format and flag.
		if (useSourceFormat)
		{
			valueText = FormatValue(style.ncy().__n0b918943df0962bc7a1824c0(), value, point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
		}
		string percentText = FormatValue(chart.GetPageSetup(), point.__n9400f1b21cb527d7fa3d3eab(), numberFormat, formatFlag);
		if (useSourceFormat)
		{
			percentText = FormatValue(point.vui().__n0b918943df0962bc7a1824c0(), point.__n9400f1b21cb527d7fa3d3eab(), point.__nf5ca38f748a1d6eaf726b8a4(), point.__n6f4b6612125fb3a0daecd279());
		}
		// When vup() is true the value text becomes a plain ToString, bypassing all formatting
		// above.
		if (point.vup())
		{
			valueText = point.__nb17ef6d19c7a5b1ee83b907c().ToString();
		}
		string separator = FormatSpacingText(cell.__n2c624232cdd221771294dfbb());
		Font font = cell.zbx().__n5f9c4ab08cac7457e9111a30();
		int rotation = cell.__n19581e27de7ced00ff1ce50b();
		Alignment4 hAlignment = cell.__n4a44dc15364204a80fe80e90();
		Alignment4 vAlignment = cell.__n4fc82b26aecb47d2868c4efb();
		SizeF legendKeySize = new SizeF(0f, 0f);
		if (cell.__n8527a891e224136950ff32ca())
		{
			legendKeySize = new SizeF((float)cell.zcb(), (float)cell.zcc());
		}
		string labelText = "";
		// Explicit cell text wins whenever it is non-null, even when empty; an empty one makes the
		// method return zero size.
		if (cell.__ne629fa6598d732768f7c726b() != null)
		{
			labelText = cell.__ne629fa6598d732768f7c726b();
		}
		else
		{
			// Parts are appended in the fixed order name, category, value, percent, with the
			// separator added only when text already precedes; name "S", category "Q1" and value
			// "42" give S, separator, Q1, separator, 42, while value alone gives just 42.
			if (cell.__nef2d127de37b942baad06145())
			{
				labelText += seriesName;
			}
			if (cell.__n6b86b273ff34fce19d6b804e())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += categoryText;
			}
			if (cell.__n4b227777d4dd1fc61c6f884f())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += valueText;
			}
			if (cell.__n2c624232cdd221771294dfbb())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += percentText;
			}
		}
		// Height is limited to half the chart height, so a chart 300 high allows at most 150.
		SizeF maxSize = new SizeF((float)maxWidth, chart.GetHeight() * 0.5f);
		Size size = TextLayoutHelper.MeasureRotatedText(context, labelText, rotation, font, maxSize, hAlignment, vAlignment);
		// The measurement above also runs for empty text, but its result is dropped in that case.
		if (labelText == "")
		{
			return new SizeF(0f, 0f);
		}
		if (cell.__n8527a891e224136950ff32ca())
		{
			return new SizeF(size.Width + legendKeySize.Width, (float)size.Height);
		}
		return new SizeF((float)size.Width, (float)size.Height);
	}

	/// <summary>
	/// Integer-bounds overload that converts to RectangleF and delegates.
	/// </summary>
	internal static void DrawCellInRectangle(Canvas context, AxisScale2 scale, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, Rectangle bounds)
	{
		RectangleF boundsF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
		DrawCellInBounds(context, scale, seriesCollection, seriesIndex, pointIndex, boundsF);
	}

	/// <summary>
	/// Bounds arrives as a copy, so the clamping inside does not reach the caller. The padded frame
	/// is stored on the cell before it is filled and outlined, and the text turns red when the
	/// category or value is negative under its own format.
	/// </summary>
	internal static void DrawCellInBounds(Canvas context, AxisScale2 scale, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, RectangleF bounds)
	{
		DataSeries3 series = seriesCollection.apay(seriesIndex);
		ChartData chart = series.kzu();
		DataPoint3 point = series.lac().nai(pointIndex);
		CellData cell = point.vul();
		// Clamping runs before the cell check, so it happens even when nothing is drawn; it moves
		// the rectangle without resizing it.
		ClampRectToPage(ref bounds, chart);
		if (!cell.__nd4735e3a265e16eee03f5971())
		{
			return;
		}
		ArrayList keys;
		ArrayList labels;
		bool useCache;
		if (scale.ncz() != 0)
		{
			useCache = chart.GetPictures().apar;
			keys = chart.GetPictures().apax();
			labels = keys;
			if (!chart.GetLeftSection().__n19581e27de7ced00ff1ce50b() && useCache)
			{
				labels = chart.GetPictures().apba();
			}
		}
		else
		{
			useCache = chart.GetPictures().apaq;
			keys = chart.GetPictures().apav();
			labels = keys;
		}
		string numberFormat = cell.__n6b51d431df5d7f141cbececc();
		bool formatFlag = cell.__n8527a891e224136950ff32ca();
		bool useSourceFormat = cell.__n3fdba35f04dc8c462986c992();
		string seriesName = series.__n19581e27de7ced00ff1ce50b();
		string categoryText = "";
		// categoryNegative and valueNegative are set only under useSourceFormat, so red text
		// requires that flag.
		bool categoryNegative = false;
		if (IsLineBreakCode(series.lao()))
		{
			object pointValue = point.__n4fc82b26aecb47d2868c4efb();
			categoryText = FormatValue(chart.GetPageSetup(), pointValue, numberFormat, formatFlag);
			if (useSourceFormat)
			{
				categoryText = FormatValue(chart.GetPageSetup(), pointValue, point.__n6b51d431df5d7f141cbececc(), point.__n3fdba35f04dc8c462986c992());
				categoryNegative = IsNumericFormat(pointValue, point.__n6b51d431df5d7f141cbececc());
			}
		}
		else if (useCache)
		{
			string cachedFormat = (pointIndex < keys.Count) ? ((TreeNode3)labels[pointIndex]).get_Label() : "";
			bool cachedFlag = (pointIndex < keys.Count) ? ((TreeNode3)labels[pointIndex]).get_Visible() : false;
			if (useSourceFormat)
			{
				numberFormat = cachedFormat;
				formatFlag = cachedFlag;
			}
			if (pointIndex >= keys.Count)
			{
				categoryText = "";
			}
			else
			{
				object key = ((TreeNode3)keys[pointIndex]).__n5feceb66ffc86f38d952786c();
				int index = ListHelper.fyz(key, chart.GetIsLocked());
				object label = ((TreeNode3)labels[pointIndex]).__n5feceb66ffc86f38d952786c();
				if (index != -1)
				{
					categoryText = FormatValue(chart.GetPageSetup(), label, numberFormat, formatFlag);
				}
				else
				{
					categoryText = "";
				}
				if (useSourceFormat)
				{
					// Tests the key rather than the label, against the possibly replaced
					// numberFormat.
					categoryNegative = IsNumericFormat(key, numberFormat);
				}
			}
		}
		else
		{
			categoryText = (pointIndex >= scale.nce.Count) ? "" : FormatValue(scale.ncy().__n0b918943df0962bc7a1824c0(), scale.nce[pointIndex], numberFormat, formatFlag);
			if (pointIndex < scale.nce.Count && useSourceFormat)
			{
				categoryNegative = IsNumericFormat(scale.nce[pointIndex], numberFormat);
			}
		}
		AxisScale2 style = LabelRenderer2.ResolveStyle(scale);
		double value = point.__n8527a891e224136950ff32ca();
		if (style.__n3fdba35f04dc8c462986c992())
		{
			value = ChartRenderHelper.PowerOfTen(value);
		}
		else
		{
			value = value * Math.Pow(10.0, (int)style.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
		}
		string valueText = FormatValue(chart.GetPageSetup(), value, numberFormat, formatFlag);
		bool valueNegative = false;
		if (useSourceFormat)
		{
			valueText = FormatValue(chart.GetPageSetup(), value, point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
			valueNegative = IsNumericFormat(value, point.__n4523540f1504cd17100c4835());
		}
		if (point.vup())
		{
			valueText = point.__nb17ef6d19c7a5b1ee83b907c().ToString();
		}
		string percentText = FormatValue(chart.GetPageSetup(), point.__n9400f1b21cb527d7fa3d3eab(), numberFormat, formatFlag);
		if (useSourceFormat)
		{
			percentText = FormatValue(chart.GetPageSetup(), point.__n9400f1b21cb527d7fa3d3eab(), point.__nf5ca38f748a1d6eaf726b8a4(), point.__n6f4b6612125fb3a0daecd279());
		}
		string separator = FormatSpacingText(cell.__n2c624232cdd221771294dfbb());
		Font font = cell.zbx().__n5f9c4ab08cac7457e9111a30();
		Color color = cell.zbx().__n4e07408562bedb8b60ce05c1();
		int rotation = cell.__n19581e27de7ced00ff1ce50b();
		Alignment4 hAlignment = cell.__n4a44dc15364204a80fe80e90();
		Alignment4 vAlignment = cell.__n4fc82b26aecb47d2868c4efb();
		// Key size is always read here but only used when the key flag is set.
		SizeF legendKeySize = new SizeF((float)cell.zcb(), (float)cell.zcc());
		int x = (int)bounds.X;
		int y = (int)bounds.Y;
		int width = (int)bounds.Width;
		int height = (int)bounds.Height;
		// The frame grows by CellPadding at top and bottom always, and at left and right only with
		// the key flag; bounds (100, 50, 80, 20) with padding 3 give (97, 47, 86, 26) with the
		// flag and (100, 47, 80, 26) without.
		int frameX = cell.__n8527a891e224136950ff32ca() ? (x - CellPadding) : x;
		int frameY = y - CellPadding;
		int frameWidth = cell.__n8527a891e224136950ff32ca() ? (width + 2 * CellPadding) : width;
		int frameHeight = height + 2 * CellPadding;
		// Fill and then border are drawn from the stored rectangle, so the border sits over the
		// fill.
		cell.zbx().aejk = new Rectangle(frameX, frameY, frameWidth, frameHeight);
		BrushFactory2.PaintRectangle(context, ImageUtil.ToRectangleF(cell.zbx().aejk), cell.zbx().aejy());
		LineStyleRenderer.DrawRectangle(context, ImageUtil.ToRectangleF(cell.zbx().aejk), cell.zbx().aejz());
		// The key is drawn at the unpadded top-left at its own size, and the text area starts
		// after it; a key 12 wide turns the text rectangle (100, 50, 80, 20) into (112, 50, 68,
		// 20).
		if (cell.__n8527a891e224136950ff32ca())
		{
			RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y, legendKeySize.Width, legendKeySize.Height);
			CellRenderer2.DrawBarBody(context, keyBounds, series);
			x += (int)legendKeySize.Width;
			width -= (int)legendKeySize.Width;
		}
		string labelText = "";
		if (cell.__ne629fa6598d732768f7c726b() != null)
		{
			labelText = cell.__ne629fa6598d732768f7c726b();
		}
		else
		{
			if (cell.__nef2d127de37b942baad06145())
			{
				labelText += seriesName;
			}
			if (cell.__n6b86b273ff34fce19d6b804e())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += categoryText;
			}
			if (cell.__n4b227777d4dd1fc61c6f884f())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += valueText;
			}
			if (cell.__n2c624232cdd221771294dfbb())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += percentText;
			}
		}
		Rectangle textBounds = new Rectangle(x, y, width, height);
		// Either negative flag overrides the cell's font colour with red.
		if (categoryNegative || valueNegative)
		{
			color = Color.Red;
		}
		DrawRotatedText(context, cell, textBounds, labelText, rotation, font, color, hAlignment, vAlignment);
	}

	/// <summary>
	/// Pulls the rectangle inside the page margin ListHelper.fyu by moving X and Y only. Left and
	/// top are handled first, then right and bottom, so a rectangle wider or taller than the page
	/// ends aligned to the right or bottom margin. With margin m on a page 400 wide, X 350 and
	/// width 80 give right 430, so X becomes 320 − m.
	/// </summary>
	public static void ClampRectToPage(ref RectangleF bounds, ChartData chart)
	{
		if (bounds.X < ListHelper.fyu)
		{
			bounds.X = ListHelper.fyu;
		}
		if (bounds.Y < ListHelper.fyu)
		{
			bounds.Y = ListHelper.fyu;
		}
		if (bounds.Right > chart.__n5feceb66ffc86f38d952786c() - ListHelper.fyu)
		{
			bounds.X = chart.__n5feceb66ffc86f38d952786c() - ListHelper.fyu - bounds.Width;
		}
		if (bounds.Bottom > chart.GetHeight() - ListHelper.fyu)
		{
			bounds.Y = chart.GetHeight() - ListHelper.fyu - bounds.Height;
		}
	}

	/// <summary>
	/// Kinds 0 and 2 share a case, and any kind outside 0 to 5 yields an empty string, so the parts
	/// are then joined with nothing between them.
	/// </summary>
	internal static string FormatSpacingText(HorizontalAlignment2 separatorKind)
	{
		string text = "";
		switch (separatorKind)
		{
		case (HorizontalAlignment2)0:
		case (HorizontalAlignment2)2:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			break;
		case (HorizontalAlignment2)1:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			break;
		case (HorizontalAlignment2)3:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			break;
		case (HorizontalAlignment2)4:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			break;
		case (HorizontalAlignment2)5:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			break;
		}
		return text;
	}

	/// <summary>
	/// Kind 0 has a further branch taken only when __n6b86b273ff34fce19d6b804e and
	/// __nb17ef6d19c7a5b1ee83b907c are true and __nef2d127de37b942baad06145 and
	/// __n4b227777d4dd1fc61c6f884f are false; kinds outside 0 to 5 give an empty string.
	/// </summary>
	internal static string GetCellText(CellData cell)
	{
		HorizontalAlignment2 separatorKind = cell.__n2c624232cdd221771294dfbb();
		string result = "";
		switch (separatorKind)
		{
		case (HorizontalAlignment2)0:
			if (cell.__n6b86b273ff34fce19d6b804e() && cell.__nb17ef6d19c7a5b1ee83b907c() && !cell.__nef2d127de37b942baad06145() && !cell.__n4b227777d4dd1fc61c6f884f())
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			else
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			break;
		case (HorizontalAlignment2)1:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			break;
		case (HorizontalAlignment2)2:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			break;
		case (HorizontalAlignment2)3:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			break;
		case (HorizontalAlignment2)4:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			break;
		case (HorizontalAlignment2)5:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			break;
		}
		return result;
	}

	/// <summary>
	/// Null obj gives empty text and a null format gives ToString. When the format holds a date
	/// token, an Int32 or Double is read as a serial day number and formatted as a DateTime; any
	/// other type, including float or long, goes to the engine as it is.
	/// </summary>
	internal static string FormatValue(ColorPalette palette, object obj, string format, bool formatFlag)
	{
		if (obj == null)
		{
			return "";
		}
		if (format == null)
		{
			return obj.ToString();
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (ContainsDateToken(format))
		{
			if (typeCode == TypeCode.Int32)
			{
				DateTime date = FromSerialDate((int)obj);
				return ValueFormatter2.FormatWithEngine(palette, date, format);
			}
			if (typeCode == TypeCode.Double)
			{
				DateTime date = FromSerialDate((double)obj);
				return ValueFormatter2.FormatWithEngine(palette, date, format);
			}
		}
		return ValueFormatter2.FormatWithEngine(palette, obj, format);
	}

	/// <summary>
	/// Returns red only for a negative Int32 or Double whose lowercased format contains the marker
	/// text after its first character. A null or empty format, another type, or a marker that is
	/// absent or at position 0 keeps defaultColor. Value must be non-null once the format is
	/// non-empty, since GetType is called on it.
	/// </summary>
	internal static Color PickColorForValue(object value, string format, Color defaultColor)
	{
		if (format == null)
		{
			return defaultColor;
		}
		if (format == "")
		{
			return defaultColor;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return defaultColor;
		}
		if (format.ToLower().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) <= 0)
		{
			return defaultColor;
		}
		if (Convert.ToDouble(value) < 0.0)
		{
			return Color.Red;
		}
		return defaultColor;
	}

	/// <summary>
	/// Applies the same gates as PickColorForValue with its own marker text, returning a bool;
	/// DrawCellInBounds uses it to decide on red text.
	/// </summary>
	internal static bool IsNumericFormat(object value, string format)
	{
		if (format == null)
		{
			return false;
		}
		if (format == "")
		{
			return false;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.Double && typeCode != TypeCode.Int32)
		{
			return false;
		}
		if (format.ToLower().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) <= 0)
		{
			return false;
		}
		return Convert.ToDouble(value) < 0.0;
	}

	/// <summary>
	/// Each of the 32 tokens is tried against the format as written and then against its uppercase
	/// form, so a capitalised token also matches lowercase format text. The array is rebuilt on
	/// every call.
	/// </summary>
	private static bool ContainsDateToken(string format)
	{
		string[] tokens = new string[32]
		{
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
		};
		for (int i = 0; i < tokens.Length; i++)
		{
			if (format.IndexOf(tokens[i]) != -1)
			{
				return true;
			}
			if (format.ToUpper().IndexOf(tokens[i]) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the serial as days to a base that carries one extra second, so the fraction gives the
	/// time of day. Negative serials return the base and serials above the cap return a fixed upper
	/// bound. Serials below 60 get one more day, matching the day numbering that counts a
	/// nonexistent leap day before serial 60: serial 1 lands two days after the base, serial 61
	/// lands 61 days after it.
	/// </summary>
	private static DateTime FromSerialDate(double serial)
	{
		DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
		if (serial < 0.0)
		{
			return baseDate;
		}
		if (serial > 2958465.99)
		{
			return new DateTime(9999, 12, 31, 23, 59, 59);
		}
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		return baseDate + TimeSpan.FromDays(serial);
	}

	/// <summary>
	/// True only for kinds 60 and 12, the kinds whose category comes from the point's own value;
	/// both also fall in the first group of GetTextAlignment.
	/// </summary>
	internal static bool IsLineBreakCode(TokenKind5 kind)
	{
		return kind == (TokenKind5)60 || kind == (TokenKind5)12;
	}

	/// <summary>
	/// The 14 kinds in the first group give position 8, the 20 in the second give 4, and any other
	/// kind gives 1.
	/// </summary>
	internal static LabelPosition4 GetTextAlignment(TokenKind5 kind)
	{
		switch (kind)
		{
		case (TokenKind5)12:
		case (TokenKind5)13:
		case (TokenKind5)37:
		case (TokenKind5)38:
		case (TokenKind5)39:
		case (TokenKind5)40:
		case (TokenKind5)41:
		case (TokenKind5)42:
		case (TokenKind5)43:
		case (TokenKind5)60:
		case (TokenKind5)61:
		case (TokenKind5)62:
		case (TokenKind5)63:
		case (TokenKind5)64:
			return (LabelPosition4)8;
		case (TokenKind5)6:
		case (TokenKind5)9:
		case (TokenKind5)14:
		case (TokenKind5)17:
		case (TokenKind5)18:
		case (TokenKind5)21:
		case (TokenKind5)24:
		case (TokenKind5)27:
		case (TokenKind5)28:
		case (TokenKind5)31:
		case (TokenKind5)34:
		case (TokenKind5)44:
		case (TokenKind5)45:
		case (TokenKind5)46:
		case (TokenKind5)47:
		case (TokenKind5)48:
		case (TokenKind5)49:
		case (TokenKind5)50:
		case (TokenKind5)53:
		case (TokenKind5)56:
			return (LabelPosition4)4;
		default:
			return (LabelPosition4)1;
		}
	}

	/// <summary>
	/// Only the absolute angle picks the path, so 90 and -90 share the quarter-turn path while the
	/// sign still sets the turn passed on.
	/// </summary>
	public static void DrawRotatedText(Canvas context, CellData cell, Rectangle bounds, string text, int rotation, Font font, Color color, Alignment4 hAlignment, Alignment4 vAlignment)
	{
		bool hintChanged = false;
		TextRenderingHint previousHint = context.__n4523540f1504cd17100c4835();
		// Anti-aliasing is switched on only when both aejy() checks pass, and hintChanged makes
		// the restore at the end run only in that case.
		if (cell.zbx().aejw().aemn().aejy().__nd4735e3a265e16eee03f5971() && cell.zbx().aejy().__nd4735e3a265e16eee03f5971())
		{
			hintChanged = true;
			context.__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		}
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(hAlignment);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(vAlignment);
		int angle = Math.Abs(rotation);
		if (angle == 0)
		{
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
		}
		else if (angle == 90)
		{
			// Moves the origin to the integer centre of bounds, passes -rotation, and rebuilds the
			// rectangle around the origin with sides swapped, so an 80 by 20 box becomes (-10,
			// -40, 20, 80). The no-argument call afterwards ends that placement.
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-rotation));
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// Other angles measure the text unwrapped, up to the diagonal of bounds as width, then
			// centre a box of exactly the measured size. The text can therefore reach past bounds;
			// a 30 by 40 box allows width 50.
			double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
			context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			context.__n5feceb66ffc86f38d952786c((float)(-rotation));
			RectangleF textBounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
			context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), textBounds, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}
		if (hintChanged)
		{
			context.__n5feceb66ffc86f38d952786c(previousHint);
		}
	}

	/// <summary>
	/// Sets CellPadding before any member of the struct is used.
	/// </summary>
	static CellTextLayout()
	{
		CellPadding = 3;
	}
}
