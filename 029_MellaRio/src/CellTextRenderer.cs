/*
 * Measures and draws the text of one chart point's data label, and maps chart kinds to default
 * label positions. MeasureContent and RenderContent build the text the same way. Each looks up the
 * series, point and label by index and picks where the category text comes from: the point's
 * cached value for the two scatter kinds, the page list entries, or the axis values. It then
 * scales the point value and joins the enabled parts with a mode-dependent separator.
 * MeasureContent only returns the size of that text. RenderContent also fills and outlines the
 * label box, draws the legend key, prepends category names and colours negative values red. It
 * then hands the text to DrawRotatedText and draws pie connector lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Provides methods for measuring and rendering chart data label text.
/// </summary>
internal struct CellTextRenderer
{
	/// <summary>
	/// Pixels added around the label background in RenderContent: always above and below, and left
	/// and right only when the label is expanded. For example, rect (10,20,50,15) gives bounds
	/// (10,18,50,19), or (8,18,54,19) when expanded.
	/// </summary>
	internal static int Padding = 2;

	/// <summary>
	/// Returns the size the label text needs, or zero when the label cannot render or the composed
	/// text is empty. The text is built exactly as in RenderContent, so the two must stay in step,
	/// or layout and drawing will disagree. The available area is maxWidth wide and half the
	/// chart's centered bounds tall.
	/// </summary>
	internal static SizeF MeasureContent(Canvas canvas, LogarithmicAxis axis, SegmentCollection segments, int seriesIndex, int pointIndex, int maxWidth)
	{
		ChartSeries2 series = segments.SegmentAt(seriesIndex);
		PagePreview chart = series.Workbook();
		LayoutNode point = series.Points().GetSample(pointIndex);
		DataLabelRenderer label = point.GetFooterElement();
		if (!label.CanRender())
		{
			return new SizeF(0f, 0f);
		}

		bool useLists = false;
		ArrayList valueList;
		ArrayList nameList;
		// A nonzero axis mode selects the secondary list, gated by IsFrozen, and takes names from
		// Entries when the vertical bar is disabled. Otherwise the primary list, gated by
		// IsReversed, serves as both the value and the name list.
		if (axis.Mode2() != 0)
		{
			useLists = chart.PageListHost().IsFrozen;
			valueList = chart.PageListHost().SecondaryList;
			nameList = valueList;
			if (!chart.VerticalBar().IsEnabled() && useLists)
			{
				nameList = chart.PageListHost().Entries;
			}
		}
		else
		{
			useLists = chart.PageListHost().IsReversed;
			valueList = chart.PageListHost().PrimaryList;
			nameList = valueList;
		}

		string numberFormat = label.GetText();
		bool isLinked = label.GetIsExpanded();
		bool useOwnFormat = label.GetIsActive();
		string seriesName = series.Name();
		string categoryText = "";
		// For Scatter and ScatterLine the category comes from the point's cached value. With
		// useOwnFormat set, it is reformatted using the point's title format and its visibility
		// flag as the linked flag.
		if (IsTextKind(series.LastToken()))
		{
			object cachedValue = point.GetCachedValue();
			categoryText = FormatValue(chart.RendererHost(), cachedValue, numberFormat, isLinked);
			if (useOwnFormat)
			{
				categoryText = FormatValue(chart.RendererHost(), cachedValue, point.GetTitleText(), point.GetIsVisible());
			}
		}
		else if (useLists)
		{
			string listFormat = "";
			if (pointIndex < valueList.Count)
			{
				listFormat = ((ModelNode)nameList[pointIndex]).GetName();
			}
			bool listLinked = false;
			if (pointIndex < valueList.Count)
			{
				listLinked = ((ModelNode)nameList[pointIndex]).HasValue();
			}
			// With useOwnFormat set, the list entry's name and HasValue replace the label's number
			// format and linked flag. This applies to the category, value and percent texts that
			// follow.
			if (useOwnFormat)
			{
				numberFormat = listFormat;
				isLinked = listLinked;
			}
			if (pointIndex >= valueList.Count)
			{
				categoryText = "";
			}
			else
			{
				object rawValue = ((ModelNode)valueList[pointIndex]).GetValue();
				int numericValue = ArrayConstantReader.ToNumericValue(rawValue, chart.IsDirty());
				object displayValue = ((ModelNode)nameList[pointIndex]).GetValue();
				// A result of -1 from ToNumericValue leaves the category text empty, even though
				// the display value exists.
				if (numericValue != -1)
				{
					categoryText = FormatValue(chart.RendererHost(), displayValue, numberFormat, isLinked);
				}
				else
				{
					categoryText = "";
				}
			}
		}
		else
		{
			// Points past the end of the axis values get an empty category rather than an index
			// error.
			if (pointIndex >= axis.values.Count)
			{
				categoryText = "";
			}
			else
			{
				categoryText = FormatValue(chart.RendererHost(), axis.values[pointIndex], numberFormat, isLinked);
			}
		}

		LogarithmicAxis style = LabelRenderer.ResolveCellStyle(axis);
		double value = point.GetWidthValue();
		// Auto-scaled styles convert the value through ToLog. Otherwise it is multiplied by ten to
		// the power of the cursor status, so 1.5 with status 3 becomes 1500.
		if (style.IsAutoScaled())
		{
			value = style.ToLog(value);
		}
		else
		{
			value = value * Math.Pow(10d, (int)style.Cursor().Status);
		}
		string valueText = FormatValue(chart.RendererHost(), value, numberFormat, isLinked);
		if (useOwnFormat)
		{
			valueText = FormatValue(chart.RendererHost(), value, point.GetSubtitleText(), point.GetIsEnabled());
		}

		string percentText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), numberFormat, isLinked);
		if (useOwnFormat)
		{
			percentText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), point.GetLabelText(), point.GetIsSelected());
		}

		string separator = AlignmentToText(label.GetMode());
		Font font = label.Source().Font();
		int angle = label.GetIndex();
		PatternKind horizontalAlign = label.GetHorizontalAlign();
		PatternKind verticalAlign = label.GetVerticalAlign();
		SizeF keySize = new SizeF(0f, 0f);
		// The key area is only reserved when the label is expanded; its size comes from the
		// label's layout mode and line height.
		if (label.GetIsExpanded())
		{
			keySize = new SizeF((float)label.GetLayoutMode(), (float)label.GetLineHeight());
		}

		string text = "";
		// A non-null caption replaces all generated parts. Otherwise series name, category, value
		// and percent are appended in that order. A separator goes in only once some text already
		// exists, so with the name "S1" and value "5" enabled the result is "S1", separator, "5".
		if (label.GetCaption() != null)
		{
			text = label.GetCaption();
		}
		else
		{
			if (label.GetIsBusy())
			{
				text += seriesName;
			}
			if (label.GetIsModified())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.GetIsLocked())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.GetIsDirty())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		float width = maxWidth;
		Rectangle chartBounds = chart.CenteredBounds();
		SizeF area = new SizeF(width, chartBounds.Height * 0.5f);
		Size textSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, angle, font, area, horizontalAlign, verticalAlign);
		// An empty text returns zero even though it has already been measured; an expanded label
		// adds the key width beside the text.
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}
		if (label.GetIsExpanded())
		{
			return new SizeF(textSize.Width + keySize.Width, textSize.Height);
		}
		return new SizeF((float)textSize.Width, (float)textSize.Height);
	}

	internal static void DrawContentInRectangle(Canvas canvas, LogarithmicAxis axis, SegmentCollection segments, int seriesIndex, int pointIndex, Rectangle bounds)
	{
		RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		RenderContent(canvas, axis, segments, seriesIndex, pointIndex, rect);
	}

	/// <summary>
	/// Draws the label for one point into rect, which the chart may first shrink to its border
	/// limits. The call order matters: background and outline first, then the key marker, then the
	/// text, then pie connector lines. The label's Source().Bounds is overwritten as a side effect.
	/// </summary>
	internal static void RenderContent(Canvas canvas, LogarithmicAxis axis, SegmentCollection segments, int seriesIndex, int pointIndex, RectangleF rect)
	{
		ChartSeries2 series = segments.SegmentAt(seriesIndex);
		PagePreview chart = series.Workbook();
		LayoutNode point = series.Points().GetSample(pointIndex);
		DataLabelRenderer label = point.GetFooterElement();
		// Unlike MeasureContent, a label that cannot render is still drawn when the series has
		// category names.
		if (!label.CanRender() && series.Categories() == null)
		{
			return;
		}

		chart.AdjustRectBorderLimit(ref rect);
		bool useLists = false;
		ArrayList valueList;
		ArrayList nameList;
		if (axis.Mode2() != 0)
		{
			useLists = chart.PageListHost().IsFrozen;
			valueList = chart.PageListHost().SecondaryList;
			nameList = valueList;
			if (!chart.VerticalBar().IsEnabled() && useLists)
			{
				nameList = chart.PageListHost().Entries;
			}
		}
		else
		{
			useLists = chart.PageListHost().IsReversed;
			valueList = chart.PageListHost().PrimaryList;
			nameList = valueList;
		}

		string numberFormat = label.GetText();
		bool isLinked = label.GetIsExpanded();
		bool useOwnFormat = label.GetIsActive();
		string seriesName = series.Name();
		string categoryText = "";
		// These flags record whether the category or value is a negative number whose own format
		// contains the marker checked by IsNegativeWithMarker; either one turns the text red.
		bool isNegative = false;
		if (IsTextKind(series.LastToken()))
		{
			object cachedValue = point.GetCachedValue();
			categoryText = FormatValue(chart.RendererHost(), cachedValue, numberFormat, isLinked);
			if (useOwnFormat)
			{
				categoryText = FormatValue(chart.RendererHost(), cachedValue, point.GetTitleText(), point.GetIsVisible());
				isNegative = IsNegativeWithMarker(cachedValue, point.GetTitleText());
			}
		}
		else if (useLists)
		{
			string listFormat = "";
			if (pointIndex < valueList.Count)
			{
				listFormat = ((ModelNode)nameList[pointIndex]).GetName();
			}
			bool listLinked = false;
			if (pointIndex < valueList.Count)
			{
				listLinked = ((ModelNode)nameList[pointIndex]).HasValue();
			}
			if (useOwnFormat)
			{
				numberFormat = listFormat;
				isLinked = listLinked;
			}
			if (pointIndex >= valueList.Count)
			{
				categoryText = "";
			}
			else
			{
				object rawValue = ((ModelNode)valueList[pointIndex]).GetValue();
				int numericValue = ArrayConstantReader.ToNumericValue(rawValue, chart.IsDirty());
				object displayValue = ((ModelNode)nameList[pointIndex]).GetValue();
				if (numericValue != -1)
				{
					categoryText = FormatValue(chart.RendererHost(), displayValue, numberFormat, isLinked);
				}
				else
				{
					categoryText = "";
				}
				if (useOwnFormat)
				{
					isNegative = IsNegativeWithMarker(rawValue, numberFormat);
				}
			}
		}
		else
		{
			if (pointIndex >= axis.values.Count)
			{
				categoryText = "";
			}
			else
			{
				categoryText = FormatValue(chart.RendererHost(), axis.values[pointIndex], numberFormat, isLinked);
				if (useOwnFormat)
				{
					isNegative = IsNegativeWithMarker(axis.values[pointIndex], numberFormat);
				}
			}
		}

		LogarithmicAxis style = LabelRenderer.ResolveCellStyle(axis);
		double value = point.GetWidthValue();
		if (style.IsAutoScaled())
		{
			value = style.ToLog(value);
		}
		else
		{
			value = value * Math.Pow(10d, (int)style.Cursor().Status);
		}
		string valueText = FormatValue(chart.RendererHost(), value, numberFormat, isLinked);
		bool isValueNegative = false;
		if (useOwnFormat)
		{
			valueText = FormatValue(chart.RendererHost(), value, point.GetSubtitleText(), point.GetIsEnabled());
			isValueNegative = IsNegativeWithMarker(value, point.GetSubtitleText());
		}

		string percentText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), numberFormat, isLinked);
		if (useOwnFormat)
		{
			percentText = FormatValue(chart.RendererHost(), point.GetMinimumValue(), point.GetLabelText(), point.GetIsSelected());
		}

		string separator = AlignmentToText(label.GetMode());
		Font font = label.Source().Font();
		Color color = label.Source().Color();
		int angle = label.GetIndex();
		PatternKind horizontalAlign = label.GetHorizontalAlign();
		PatternKind verticalAlign = label.GetVerticalAlign();
		// Here the key size is taken regardless of the expanded flag, but it is only used when the
		// label is expanded.
		SizeF keySize = new SizeF((float)label.GetLayoutMode(), (float)label.GetLineHeight());
		int left = (int)rect.X;
		int top = (int)rect.Y;
		int width = (int)rect.Width;
		int height = (int)rect.Height;

		int boundsX = label.GetIsExpanded() ? left - Padding : left;
		int boundsY = top - Padding;
		int boundsWidth = label.GetIsExpanded() ? width + 2 * Padding : width;
		int boundsHeight = height + 2 * Padding;
		// Zero or negative widths or heights skip the background fill and the outline.
		label.Source().Bounds = new Rectangle(boundsX, boundsY, boundsWidth, boundsHeight);
		if (label.Source().Bounds.Width > 0 && label.Source().Bounds.Height > 0)
		{
			label.Source().Fill().FillArea(label.Source().Bounds);
			label.Source().Line.DrawRectangle(label.Source().Bounds);
		}
		// If the Bounds property stores a different rectangle than was assigned, the text origin
		// moves by the same offset. When it stores it unchanged, both offsets are zero.
		left += label.Source().Bounds.X - boundsX;
		top += label.Source().Bounds.Y - boundsY;
		// The marker is drawn at the unpadded rect origin, and the text area then starts after the
		// key and is narrowed by its width.
		if (label.GetIsExpanded())
		{
			RectangleF keyBounds = new RectangleF(rect.X, rect.Y, keySize.Width, keySize.Height);
			SheetLayout.DrawMarker(canvas, keyBounds, series);
			left += (int)keySize.Width;
			width -= (int)keySize.Width;
		}

		string text = "";
		if (label.GetCaption() != null)
		{
			text = label.GetCaption();
		}
		else
		{
			if (label.GetIsBusy())
			{
				text += seriesName;
			}
			if (label.GetIsModified())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.GetIsLocked())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.GetIsDirty())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		// When the series carries category names and there is no caption, the point's name is
		// prepended, or used alone if the text is blank. The box is then resized to the measured
		// string plus one pixel and recentred. For example, an old width of 40 and a measured 61
		// give width 62 and shift left by 11.
		if (series.Categories() != null && label.GetCaption() == null && series.Categories().Count > pointIndex)
		{
			if (text.Trim() == "")
			{
				text = series.Categories()[pointIndex];
			}
			else
			{
				text = string.Concat(series.Categories()[pointIndex], separator, text);
			}
			SizeF textSize = canvas.MeasureString(text, font);
			int oldWidth = width;
			int oldHeight = height;
			width = (int)textSize.Width + 1;
			height = (int)textSize.Height + 1;
			// Pie series keep their left edge and only recentre vertically.
			if (series.NextToken() != PatternKind2.Pie)
			{
				left -= (width - oldWidth) / 2;
			}
			top -= (height - oldHeight) / 2;
		}

		Rectangle textBounds = new Rectangle(left, top, width, height);
		if (isNegative || isValueNegative)
		{
			color = Color.Red;
		}

		// Anti-aliasing is forced only while both the chart canvas fill and the label fill are
		// transparent. The same test decides whether the saved hint is restored afterwards.
		TextRenderingHint oldHint = chart.Canvas.TextRenderingHint();
		if (chart.CanvasHost().Fill().IsTransparent && label.Source().Fill().IsTransparent)
		{
			chart.Canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		DrawRotatedText(canvas, label, textBounds, text, angle, font, color, horizontalAlign, verticalAlign);
		// Connector lines are drawn only for dirty series on the three pie view kinds, using the
		// final text bounds.
		if (series.IsDirty())
		{
			PatternKind2 chartKind = chart.ViewModeValue();
			if (chartKind == PatternKind2.Pie || chartKind == PatternKind2.Pie3D || chartKind == PatternKind2.PieExploded)
			{
				ChartLayoutHelper.DrawConnectorLines(point, textBounds, canvas);
			}
		}
		if (chart.CanvasHost().Fill().IsTransparent && label.Source().Fill().IsTransparent)
		{
			chart.Canvas.SetTextRenderingHint(oldHint);
		}
	}

	/// <summary>
	/// Returns the separator placed between label parts for a label mode. Top and Distributed share
	/// one case, and modes not listed yield an empty string.
	/// </summary>
	internal static string AlignmentToText(ModeKind mode)
	{
		string strValue = "";
		switch (mode)
		{
			case ModeKind.Top:
			case ModeKind.Distributed:
				strValue = RecordTableEnumerator.GetString("", 6);
				break;
			case ModeKind.Bottom:
				strValue = RecordTableEnumerator.GetString("", 6);
				break;
			case ModeKind.Center:
				strValue = RecordTableEnumerator.GetString("", 6);
				break;
			case ModeKind.Justify:
				strValue = RecordTableEnumerator.GetString("", 6);
				break;
			case ModeKind.Fill:
				strValue = RecordTableEnumerator.GetString("", 6);
				break;
		}
		return strValue;
	}

	/// <summary>
	/// Returns a string chosen by the label's mode. The Distributed case also checks the modified,
	/// hidden, busy and locked flags, and unlisted modes give an empty string.
	/// </summary>
	internal static string FormatCellText(DataLabelRenderer label)
	{
		string strValue = "";
		switch (label.GetMode())
		{
			case ModeKind.Distributed:
				if (label.GetIsModified() && label.GetIsHidden() && !label.GetIsBusy() && !label.GetIsLocked())
				{
					strValue = RecordTableEnumerator.GetString("", 5);
				}
				else
				{
					strValue = RecordTableEnumerator.GetString("", 5);
				}
				break;
			case ModeKind.Bottom:
				strValue = RecordTableEnumerator.GetString("", 5);
				break;
			case ModeKind.Top:
				strValue = RecordTableEnumerator.GetString("", 5);
				break;
			case ModeKind.Center:
				strValue = RecordTableEnumerator.GetString("", 5);
				break;
			case ModeKind.Justify:
				strValue = RecordTableEnumerator.GetString("", 5);
				break;
			case ModeKind.Fill:
				strValue = RecordTableEnumerator.GetString("", 5);
				break;
		}
		return strValue;
	}

	/// <summary>
	/// Formats a label value: null yields an empty string, and a null format falls back to
	/// ToString. Double and Int32 values whose format looks like a date are first turned into
	/// DateTime through ToDateTime. Everything else goes straight to NumberFormatter with the
	/// context.
	/// </summary>
	internal static string FormatValue(FormatContext context, object value, string format, bool isLinked)
	{
		TypeCode objType1;

		if (value == null)
		{
			return "";
		}
		if (format == null)
		{
			return value.ToString();
		}
		objType1 = Type.GetTypeCode(value.GetType());
		if (IsDateFormat(format))
		{
			if (objType1 == TypeCode.Double)
			{
				DateTime dt = ToDateTime((double)value);
				return NumberFormatter.FormatWithContext(context, dt, format);
			}
			else if (objType1 == TypeCode.Int32)
			{
				DateTime dt = ToDateTime((int)value);
				return NumberFormatter.FormatWithContext(context, dt, format);
			}
		}
		return NumberFormatter.FormatWithContext(context, value, format);
	}

	/// <summary>
	/// Returns red instead of defaultColor when a Double or Int32 value is negative and the
	/// lower-cased format contains the marker string after its first character. An empty or null
	/// format always keeps defaultColor.
	/// </summary>
	internal static Color PickHighlightColor(object value, string format, Color defaultColor)
	{
		TypeCode objType1;
		if (format == null || format == "")
		{
			return defaultColor;
		}
		objType1 = Type.GetTypeCode(value.GetType());
		if (objType1 == TypeCode.Double || objType1 == TypeCode.Int32)
		{
			if (format.ToLower().IndexOf(RecordTableEnumerator.GetString("", 7)) > 0 && Convert.ToDouble(value) < 0)
			{
				return Color.Red;
			}
		}
		return defaultColor;
	}

	/// <summary>
	/// True only for negative Double or Int32 values whose lower-cased format contains the marker
	/// after position zero. A marker at index 0 does not count, and null or empty formats return
	/// false.
	/// </summary>
	internal static bool IsNegativeWithMarker(object value, string format)
	{
		TypeCode objType1;
		if (format == null || format == "")
		{
			return false;
		}
		objType1 = Type.GetTypeCode(value.GetType());
		if (objType1 == TypeCode.Double || objType1 == TypeCode.Int32)
		{
			if (format.ToLower().IndexOf(RecordTableEnumerator.GetString("", 12)) > 0 && Convert.ToDouble(value) < 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A format counts as a date format when any token occurs in it, either as written or in its
	/// upper-cased form, so lower-case format letters still match upper-case tokens.
	/// </summary>
	private static bool IsDateFormat(string format)
	{
		string[] tmpMatch = new string[] { RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7) };
		for (int i = 0; i < tmpMatch.Length; i++)
		{
			if (format.IndexOf(tmpMatch[i]) != -1 || format.ToUpper().IndexOf(tmpMatch[i]) != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Converts a day serial to a DateTime by adding that many days to a fixed base instant one
	/// second past midnight. The Int32 path also reaches this method through implicit widening.
	/// </summary>
	private static DateTime ToDateTime(double serial)
	{
		DateTime tmpDatum = new DateTime(1899, 12, 30, 0, 0, 1);
		// Negative serials return the base instant itself.
		if (serial < 0)
		{
			return tmpDatum;
		}
		// Serials beyond this bound return a fixed maximum DateTime instead of overflowing the
		// addition.
		if (serial > 2958465.99)
		{
			return new DateTime(9999, 12, 31, 23, 59, 59);
		}
		// Serials below 60 are shifted forward one day, so serial 10 lands 11 days after the base
		// while serial 60 lands exactly 60 days after it.
		if (serial < 60)
		{
			serial++;
		}
		DateTime dtValue = tmpDatum + TimeSpan.FromDays(serial);

		return dtValue;
	}

	/// <summary>
	/// True only for Scatter and ScatterLine; the other scatter variants return false.
	/// </summary>
	internal static bool IsTextKind(PatternKind2 kind)
	{
		if (kind == PatternKind2.ScatterLine || kind == PatternKind2.Scatter)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps a chart kind to its default label position: OutsideEnd for pie-like, radar, bubble,
	/// area, stock, surface, column and bar kinds, and Right for line, scatter, histogram and
	/// Pareto kinds. Cone, cylinder, pyramid and every unlisted kind fall back to Center.
	/// </summary>
	internal static LabelPosition GetDataCategory(PatternKind2 kind)
	{
		switch (kind)
		{
			case PatternKind2.Pie:
			case PatternKind2.Doughnut:
			case PatternKind2.Radar:
			case PatternKind2.RadarMarkers:
			case PatternKind2.RadarFilled:
			case PatternKind2.Bubble:
			case PatternKind2.Bubble3D:
			case PatternKind2.Area:
			case PatternKind2.AreaStacked:
			case PatternKind2.Area100PercentStacked:
			case PatternKind2.Area3D:
			case PatternKind2.Stock:
			case PatternKind2.StockVolume:
			case PatternKind2.Surface:
				return LabelPosition.OutsideEnd;
			case PatternKind2.Scatter:
			case PatternKind2.ScatterSmooth:
			case PatternKind2.Line:
			case PatternKind2.LineStacked:
			case PatternKind2.Line100PercentStacked:
			case PatternKind2.LineMarkers:
			case PatternKind2.LineMarkersStacked:
			case PatternKind2.LineMarkers100PercentStacked:
			case PatternKind2.Line3D:
			case PatternKind2.ScatterLine:
			case PatternKind2.ScatterLineMarkers:
			case PatternKind2.ScatterSmoothMarkers:
			case PatternKind2.Histogram:
			case PatternKind2.Pareto:
				return LabelPosition.Right;
			case PatternKind2.Column:
			case PatternKind2.ColumnStacked:
			case PatternKind2.Column100PercentStacked:
			case PatternKind2.Bar:
			case PatternKind2.BarStacked:
			case PatternKind2.Bar100PercentStacked:
				return LabelPosition.OutsideEnd;
			case PatternKind2.Cone:
			case PatternKind2.Cylinder:
			case PatternKind2.Pyramid:
				return LabelPosition.Center;
			default:
				return LabelPosition.Center;
		}
	}

	/// <summary>
	/// Draws text inside bounds with the given alignments. Angle 0 draws directly, and an absolute
	/// angle of 90 rotates about the box centre with width and height swapped. Any other angle
	/// draws an unwrapped string, measured against the box diagonal, around that centre. Transforms
	/// are reset afterwards, so any transform already on the canvas is lost.
	/// </summary>
	public static void DrawRotatedText(Canvas canvas, DataLabelRenderer label, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind horizontalAlign, PatternKind verticalAlign)
	{
		bool hintChanged = false;
		TextRenderingHint pri = canvas.TextRenderingHint();
		// The hint switch is keyed to the label source's own preview canvas host and label fill,
		// and is undone at the end only if it was made.
		if (label.Source().Preview().CanvasHost().Fill().IsTransparent && label.Source().Fill().IsTransparent)
		{
			hintChanged = true;
			canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}

		StringFormat strFormat = new StringFormat();
		strFormat.Alignment = RotatedTextHelper.ToStringAlignment(horizontalAlign);
		strFormat.LineAlignment = RotatedTextHelper.ToStringAlignment(verticalAlign);
		int rotationAngle = Math.Abs(angle);
		if (rotationAngle == 0)
		{
			using (SolidBrush textBrush = new SolidBrush(color))
			{
				canvas.DrawString(text, font, textBrush, bounds, strFormat);
			}
		}
		else if (rotationAngle == 90)
		{
			canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			canvas.RotateTransform((-angle));
			// A 40x100 box becomes (-50,-20,100,40) in the rotated space, so the text runs along
			// the box's long side.
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			using (SolidBrush textBrush = new SolidBrush(color))
			{
				canvas.DrawString(text, font, textBrush, bounds, strFormat);
			}
			canvas.ResetTransform();
		}
		else
		{
			// The diagonal caps the measuring width; a 30x40 box allows up to 50 pixels, and
			// NoWrap keeps the text on one line before it is centred on the origin.
			double sqrt = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));
			strFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF actualDrawingSize = canvas.MeasureString(text, font, (int)sqrt, strFormat);
			canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
			canvas.RotateTransform((-angle));
			RectangleF rectF = new RectangleF(-actualDrawingSize.Width / 2, -actualDrawingSize.Height / 2, actualDrawingSize.Width, actualDrawingSize.Height);
			using (SolidBrush textBrush = new SolidBrush(color))
			{
				canvas.DrawString(text, font, textBrush, rectF, strFormat);
			}
			canvas.ResetTransform();
		}
		strFormat.Dispose();

		if (hintChanged)
		{
			canvas.SetTextRenderingHint(pri);
		}
	}
}
