/*
 * Static helpers for chart rendering: they resolve font metrics and fill and stroke colors, build
 * pens and brushes for chart paths, compute layout bounds and 3D bar widths, and turn numbers into
 * display text through spreadsheet-style format codes. The metric helpers share GetScaledFont,
 * which gives the container's data source one of two sources from the context before asking the
 * context for a font. Value text flows FormatValue, FormatObjectValue, FormatNumber,
 * FormatSections, FormatPattern, and from there into FormatDigits, FormatFraction,
 * ConvertDateFormat or .NET ToString. The regex fields and the duration token list are set once in
 * the static constructor and read by the format tests.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using DmlChartType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType;

/// <summary>
/// Utilities for Charts
/// </summary>
internal class NumberFormatter
{
	#region Fields
	const int circlestart = 5;
	const int nearZero = 1;
	/// <summary>
	/// Pipe-separated token list: ContainsFormatToken splits it on '|', while FormatPattern uses
	/// the whole string as one case-insensitive regex.
	/// </summary>
	private static readonly string duration;
	private static Regex svalue;
	private static Regex sinteger;
	private static Regex sreal;
	private static Regex time;
	private static Regex absTime;
	#endregion

	/// <summary>
	/// Private so no instance can be created; every member is static.
	/// </summary>
	private NumberFormatter()
	{
	}

	#region Methods
	/// <summary>
	/// Returns the Size of the font that GetScaledFont resolves for this container.
	/// </summary>
	internal static float ResolveMeasureExtent(ChartDataContainer container, ChartContext3 context, bool alternate)
	{
		ScaledFont font = GetScaledFont(container, alternate, context);
		return font.Size();
	}

	/// <summary>
	/// Same font lookup as ResolveMeasureExtent, but returns the line height.
	/// </summary>
	internal static float ResolvePositionExtent(ChartDataContainer container, ChartContext3 context, bool alternate)
	{
		ScaledFont font = GetScaledFont(container, alternate, context);
		return font.LineHeight();
	}

	/// <summary>
	/// Measures the width of the given text with the resolved font.
	/// </summary>
	internal static float ResolveTextExtent(string text, ChartDataContainer container, ChartContext3 context, bool alternate)
	{
		ScaledFont font = GetScaledFont(container, alternate, context);
		return font.MeasureWidth(text);
	}

	/// <summary>
	/// alternate picks the ovt source over ovs. The chosen source goes to the container's data
	/// source through ahht before ahmg is asked for a font, so the font reflects that source; the
	/// container is changed as a side effect.
	/// </summary>
	private static ScaledFont GetScaledFont(ChartDataContainer container, bool alternate, ChartContext3 context)
	{
		ChartDataSource source;
		if (alternate)
			source = context.ahme().owv().ovt();
		else
			source = context.ahme().owv().ovs();

		container.DataSource().ahht(source);
		return context.ahmg().__n5feceb66ffc86f38d952786c(container.DataSource());
	}

	internal static ColorValue ResolveFillColor(ChartDataContainer container, ChartContext3 context)
	{
		// A null container gets a fresh ChartDataSource, so a color can still be resolved from the
		// context's default source.
		ChartDataSource source = container == null ? new ChartDataSource() : container.DataSource();
		source.ahht(context.ahme().owv().ovs());
		return source.ahhr().__n8527a891e224136950ff32ca(context.ahme().oww().jgt());
	}

	internal static ColorValue ResolveStrokeColor(ChartDataContainer container, ChartContext3 context)
	{
		ChartDataSource source = container != null ? container.DataSource() : new ChartDataSource();
		source.ahht(context.ahme().owv().ovs());
		// ColorValue.abhf is returned when the source has no ahil entry or that entry has no
		// Paint.
		ColorValue color = ColorValue.abhf;
		if (source.ahil() != null && source.ahil().Paint() != null)
		{
			color = source.ahil().Paint().__n8527a891e224136950ff32ca(context.ahme().oww().jgt());
		}
		return color;
	}

	internal static Pen2 RenderGroupAt(LineStyle lineStyle, FillStyle2 fill, int index)
	{
		// Delegates to RenderNodeAt with the line style's yvz node.
		return RenderNodeAt(lineStyle.yvz(), fill, index);
	}

	/// <summary>
	/// The result is never null. A LineStyle2 whose Paint is a LabelFormat yields a zero-width abhf
	/// pen. Otherwise the pen starts as the fill's pen for this index, and a non-null pen evaluated
	/// from the node replaces it. A null result at the end falls back to the same zero-width pen.
	/// </summary>
	internal static Pen2 RenderNodeAt(IEvaluator node, FillStyle2 fill, int index)
	{
		LineStyle2 lineStyle = node as LineStyle2;
		if (lineStyle != null && (object)lineStyle.Paint() is LabelFormat)
			return new Pen2(ColorValue.abhf, 0f);

		Pen2 pen = fill.jgt(index);
		if (node != null)
		{
			// The node and index go to the fill, and its alat collection is cleared, before the
			// node evaluates against fill.jgt().
			fill.jgw(node, index);
			fill.jgt().alat((INodeCollection)null);
			Pen2 resolved = node.__n5feceb66ffc86f38d952786c(fill.jgt());
			if (resolved != null)
				pen = resolved;
		}

		if (pen == null)
			pen = new Pen2(ColorValue.abhf, 0f);

		return pen;
	}

	internal static Brush2 LayoutGroup(LineStyle lineStyle, FillStyle2 fill, int index, ChartElement element)
	{
		// Delegates to LayoutBlock with the line style's yvy block.
		return LayoutBlock(lineStyle.yvy(), fill, index, element);
	}

	/// <summary>
	/// Unlike RenderNodeAt, a non-null block's result replaces the fill's brush even when that
	/// result is null. The texture offset is applied last, using the bounds from fill.jgt().alau().
	/// </summary>
	internal static Brush2 LayoutBlock(ChartBlock block, FillStyle2 fill, int index, ChartElement element)
	{
		Brush2 brush = fill.jgw(index, element);
		if (block != null)
		{
			fill.jgt().alat((INodeCollection)null);
			brush = block.__ne629fa6598d732768f7c726b(fill.jgt());
		}
		OffsetTexture(brush, fill.jgt().alau());
		return brush;
	}

	/// <summary>
	/// Only texture brushes are touched. A transform that compares equal to null through alhx is
	/// first replaced by a new matrix. The bounds' X and Y are then applied with
	/// MatrixOrder.Append, so they act after any existing transform.
	/// </summary>
	private static void OffsetTexture(Brush2 brush, RectangleF bounds)
	{
		if (brush == null || brush.BrushType() != PsBrushType.Texture)
			return;

		TextureBrush2 texture = (TextureBrush2)(object)brush;
		if (TransformMatrix.alhx(texture.Transform(), (TransformMatrix)null))
			texture.Transform(new TransformMatrix());

		texture.Transform().alhv(bounds.X, bounds.Y, MatrixOrder.Append);
	}

	/// <summary>
	/// Acts only when the path has a pen whose own brush is empty and the path has a brush. The pen
	/// then takes the path's brush and a bevel join, so the outline is drawn with the fill.
	/// </summary>
	internal static void ApplyLineStyle(ChartPath path)
	{
		if (path.izw() == null || !path.izw().yzn().IsEmpty())
			return;

		if (path.izy() == null)
			return;

		path.izw().yzf(path.izy());
		path.izw().yzf(LineJoin.Bevel);
	}

	internal static void RenderSeriesSource(ChartPath path, AxisInfo axis, FillStyle2 fill, int index)
	{
		RenderAxisGroups(path, axis.ywn(), axis.ywo(), fill, index);
	}

	internal static void RenderAxisGroups(ChartPath path, LineStyle lineStyle, AxisGroup group, FillStyle2 fill, int index)
	{
		// The brush is set before the pen. The picture effect from the axis group is added to the
		// block before it is laid out.
		path.izx(LayoutBlock(ApplyPictureEffect(lineStyle.yvy(), group), fill, index, (ChartElement)path));
		path.izx(RenderNodeAt(lineStyle.yvz(), fill, index));
	}

	/// <summary>
	/// True if the path's brush is non-null and non-empty, or if its pen has a brush that passes
	/// the same test.
	/// </summary>
	internal static bool HasVisibleLayer(ChartPath path)
	{
		if (HasVisibleBrush(path.izy()))
			return true;

		return HasVisiblePen(path.izw());
	}

	private static bool HasVisibleBrush(Brush2 brush)
	{
		if (brush == null)
			return false;

		return !brush.IsEmpty();
	}

	private static bool HasVisiblePen(Pen2 pen)
	{
		if (pen == null)
			return false;

		return HasVisibleBrush(pen.yzn());
	}

	/// <summary>
	/// Returns the block unchanged when there is no group or the block does not evaluate to an
	/// EffectList. Otherwise Stack and StackScale add a StackEffect, every other picture format
	/// adds a StretchEffect, and the effect list is returned in place of the block.
	/// </summary>
	private static ChartBlock ApplyPictureEffect(ChartBlock block, AxisGroup group)
	{
		if (group == null)
			return block;

		EffectList effects = block.__n8527a891e224136950ff32ca() as EffectList;
		if (effects == null)
			return block;

		switch (group.ahpa())
		{
			case PictureFormat.Stack:
			case PictureFormat.StackScale:
				effects.aezc((IEffect)new StackEffect());
				break;
			default:
				effects.aezc((IEffect)new StretchEffect());
				break;
		}
		return effects;
	}

	/// <summary>
	/// One slot per point, up to the chart's largest point count. Each series adds its segment
	/// value at that index, and missing segments add nothing. For example, point values 2 and 3
	/// from two series give 5.
	/// </summary>
	internal static float[] ComputeSeriesValues(ChartBase chart)
	{
		float[] values = new float[chart.GetMaxPointCount()];

		foreach (ChartSeries series in chart.SeriesList())
		{
			for (int i = 0; i < values.Length; i++)
			{
				AxisSegment segment = series.aqnb().atft(i);
				if (segment != null)
					values[i] += segment.__n6b86b273ff34fce19d6b804e();
			}
		}

		for (int j = 0; j < values.Length; j++)
		{
			// Totals for which AngleMath.ajrg holds are replaced by 1.
			if (AngleMath.ajrg((double)values[j]))
				values[j] = 1f;
		}

		return values;
	}

	/// <summary>
	/// Returns 1 when one step covers the font ascent. Otherwise it truncates ascent / step + 1;
	/// for example, an ascent of 10 and a step of 4 give 3.5, so 3.
	/// </summary>
	internal static int CalculateStepCount(float step, ChartDataContainer container, ChartContext3 context)
	{
		ScaledFont font = GetScaledFont(container, false, context);
		if (step >= font.Ascent())
			return 1;

		return (int)(font.Ascent() / step + 1f);
	}

	internal static string NormalizeFormatCode(string formatCode)
	{
		// Every 'm' is made uppercase first. Then only the group captured by the time and absTime
		// patterns is lowered again.
		string result = formatCode.Replace('m', 'M');
		result = LowerMatchedGroup(result, true);
		result = LowerMatchedGroup(result, false);
		return result;
	}

	/// <summary>
	/// Uses group 5 of the time pattern or group 1 of absTime. Regex.Match finds only the first
	/// match.
	/// </summary>
	private static string LowerMatchedGroup(string source, bool timePattern)
	{
		Regex regex = timePattern ? time : absTime;
		int groupIndex = timePattern ? 5 : 1;
		Match match = regex.Match(source);

		// If Guard.abpq rejects the matched text, the source comes back unchanged.
		if (!Guard.abpq(match.Value))
			return source;

		string group = match.Groups[groupIndex].Value;
		// Every copy of the group text inside the match is lowered. Then every copy of the whole
		// match text in the source is replaced, not just the first.
		return source.Replace(match.Value, match.Value.Replace(group, group.ToLower()));
	}

	/// <summary>
	/// The token list is split again on every call, and String.Contains is case-sensitive here. The
	/// first token found returns true.
	/// </summary>
	internal static bool ContainsFormatToken(string source)
	{
		string[] tokens = duration.Split(new char[] { '|' });
		for (int i = 0; i < tokens.Length; i++)
		{
			if (source.Contains(tokens[i]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Needs text that passes Guard.abpq, at least one duration token, and a match for sinteger
	/// once every svalue match has been removed.
	/// </summary>
	internal static bool IsNumericFormat(string formatCode)
	{
		if (!Guard.abpq(formatCode))
			return false;

		if (!ContainsFormatToken(formatCode))
			return false;

		string covnertString = svalue.Replace(formatCode, "");
		return sinteger.IsMatch(covnertString);
	}

	/// <summary>
	/// Same as IsNumericFormat without the token check, testing the stripped text with sreal.
	/// </summary>
	internal static bool IsDateFormat(string formatCode)
	{
		if (!Guard.abpq(formatCode))
			return false;

		string covnertString = svalue.Replace(formatCode, "");
		return sreal.IsMatch(covnertString);
	}

	/// <summary>
	/// A null format, or one where aozv is true, returns the input bounds. Otherwise every edge is
	/// a fraction of the context's ahmh size rather than of the input bounds.
	/// </summary>
	internal static RectangleF ComputeInnerBounds(RectangleF bounds, ChartFormat format, ChartContext3 context)
	{
		if (format == null || format.aozv())
			return bounds;

		float left = (float)(context.ahmh().Width * format.aozt());
		float top = (float)(context.ahmh().Height * format.aozu());
		float width = (float)(context.ahmh().Width * format.aozr());
		float height = (float)(context.ahmh().Height * format.aozm());

		// In Edge mode the width fraction marks the right edge, so left is subtracted. For
		// example, a width of 400 with fractions 0.1 and 0.6 gives left 40 and width 240 - 40 =
		// 200.
		if (format.aozn() == LayoutMode.Edge)
			width -= left;

		if (format.aozo() == LayoutMode.Edge)
			height -= top;

		// A width of zero or less falls back to all space right of left. With a fraction of 0.05
		// in Edge mode, 20 - 40 gives -20, so the width becomes 400 - 40 = 360.
		if (width <= 0f)
			width = context.ahmh().Width - left;

		if (height <= 0f)
			height = context.ahmh().Height - top;

		return new RectangleF(left, top, width, height);
	}

	internal static ChartContext CreateTextDocument(string text)
	{
		ChartContext document = CreateDocument();
		AddTextItem(document, text);
		return document;
	}

	/// <summary>
	/// Every element is cast to string in the foreach, so a non-string element throws
	/// InvalidCastException.
	/// </summary>
	internal static ChartContext CreateDocumentFrom(IEnumerable texts)
	{
		ChartContext document = CreateDocument();
		foreach (string text in texts)
		{
			AddTextItem(document, text);
		}
		return document;
	}

	private static ChartContext CreateDocument()
	{
		ChartContext document = new ChartContext();
		document.aldo(new RenderOptions());
		return document;
	}

	/// <summary>
	/// The item is added to the document before its TextContent is attached, and the text is set
	/// last.
	/// </summary>
	private static void AddTextItem(ChartContext document, string text)
	{
		ChartDataItem item = new ChartDataItem();
		document.aldr().aiwl(item);
		TextContent content = new TextContent();
		item.rpx((ITextItem)content);
		content.jdd(text);
	}

	internal static string TruncateText(AxisSegment segment, int maxLength)
	{
		// maxLength is raised to at least 1, so a kept part is never empty.
		if (maxLength <= 0)
			maxLength = 1;

		string text = "";
		// A null segment or one of kind None yields an empty string.
		if (segment == null || segment.wtj() == SegmentKind.None)
			return text;

		text = segment.__nd4735e3a265e16eee03f5971();
		if (text.Length <= maxLength)
			return text;

		// Longer text is cut to maxLength characters and passed as the single argument to the
		// format string from PdfNamedAction.b.
		return string.Format(PdfNamedAction.b("", 0), text.Substring(0, maxLength));
	}

	/// <summary>
	/// Returns 0 for charts that are not 3D. Example: maxUnit 300, 2 slots and gap width 150 give
	/// unit 300 / 3.5 ≈ 85.71. A bar percent of 50 and a gap depth of 100 then give 85.71 × 0.5 × 2
	/// ≈ 85.71.
	/// </summary>
	internal static float ComputeBarWidth(ChartBase chart, float maxUnit, int barPercent)
	{
		if (!chart.IsThreeDimensional())
			return 0f;

		int numberSeries = GetSeriesSlotCount(chart);
		int gapWidth = (int)chart.GetAttributes().anie(DmlChartAttrs.GapWidth);
		int gapDepth = (int)chart.GetAttributes().anie(DmlChartAttrs.GapDepth);

		float unit = maxUnit / (numberSeries + gapWidth / 100f);
		float barWidth = unit * (barPercent / 100f) * (1f + gapDepth / 100f);

		return barWidth;
	}

	/// <summary>
	/// Clustered 3D bars reserve one slot per series. Standard 3D bars, 3D lines, and non-stacked
	/// 3D areas reserve 2. Every other chart reserves 1.
	/// </summary>
	private static int GetSeriesSlotCount(ChartBase chart)
	{
		Grouping grouping = (Grouping)chart.GetAttributes().anie(DmlChartAttrs.Grouping);

		if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == Grouping.Clustered)
			return chart.SeriesList().Count;

		bool split = chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == Grouping.Standard;
		split |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Line3DChart;
		split |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Area3DChart && !IsStackedGrouping(chart);

		if (split)
			return 2;

		return 1;
	}

	internal static bool IsStackedGrouping(ChartBase chart)
	{
		Grouping grouping = (Grouping)chart.GetAttributes().anie(DmlChartAttrs.Grouping);
		return grouping == Grouping.PercentStacked || grouping == Grouping.Stacked;
	}

	/// <summary>
	/// Null values give an empty string, and a null format code gives value.ToString(). Any
	/// exception from formatting falls back to value.ToString().
	/// </summary>
	internal static string FormatValue(object value, string formatCode, bool isSource)
	{
		if (value == null)
			return "";

		if (formatCode == null)
			return value.ToString();

		string source = "";
		TypeCode code = Type.GetTypeCode(value.GetType());

		try
		{
			// Int32 and Double values become serial dates when the code holds a blocked token. The
			// resulting DateTime takes FormatObjectValue's default case, so its ToString() text is
			// returned.
			if (ContainsBlockedToken(formatCode) && (code == TypeCode.Double || code == TypeCode.Int32))
			{
				double oadate;
				if (code == TypeCode.Int32)
					oadate = (int)value;
				else
					oadate = (double)value;

				DateTime dt1 = FromSerialDate(oadate);
				string data = FormatObjectValue(dt1, formatCode, isSource);
				return data;
			}

			source = FormatObjectValue(value, formatCode, false);
		}
		catch (Exception)
		{
			source = value.ToString();
		}

		return source;
	}

	/// <summary>
	/// Tests all 32 tokens against the code as written and lowercased, returning true at the first
	/// hit.
	/// </summary>
	public static bool ContainsBlockedToken(string formatCode)
	{
		string[] tokens = new string[]
		{
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
			PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8)
		};

		for (int i = 0; i < tokens.Length; i++)
		{
			if (formatCode.IndexOf(tokens[i]) != -1)
				return true;

			if (formatCode.ToLower().IndexOf(tokens[i]) != -1)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Converts a spreadsheet serial date to a System.DateTime object.
	/// </summary>
	private static DateTime FromSerialDate(double value)
	{
		// The origin carries one extra second into every result. Negative serials return the
		// origin, and serials past the 9999-12-31 limit are capped.
		DateTime origin = new DateTime(1899, 12, 30, 0, 0, 1);

		if (value < 0d)
			return origin;

		if (value > 2.95846599E+6)
			return new DateTime(9999, 12, 31, 23, 59, 59);

		// Serials below 60 move up one day to skip the spreadsheet's fictitious 1900-02-29. For
		// example, serial 1 becomes 2, which is 1900-01-01 00:00:01, while 61 maps to 1900-03-01.
		if (value < 60d)
			value++;

		return origin + TimeSpan.FromDays(value);
	}

	/// <summary>
	/// Booleans become TRUE or FALSE and strings pass through unchanged. Only Int32 and Double go
	/// through the format code; other types use ToString(), which is also the fallback on any
	/// exception.
	/// </summary>
	internal static string FormatObjectValue(object value, string formatCode, bool isSource)
	{
		if (value == null)
			return null;

		TypeCode code = Type.GetTypeCode(value.GetType());

		if (code == TypeCode.Boolean)
		{
			if ((bool)value)
				return "TRUE";
			return "FALSE";
		}

		if (code == TypeCode.String)
			return (string)value;

		string result;
		try
		{
			switch (code)
			{
				case TypeCode.Int32:
					result = FormatNumber(formatCode, (double)((int)value));
					break;
				case TypeCode.Double:
					result = FormatNumber(formatCode, (double)value);
					break;
				default:
					result = value.ToString();
					break;
			}
		}
		catch (Exception)
		{
			result = value.ToString();
		}

		return result;
	}

	private static string FormatNumber(string formatCode, double value)
	{
		string code = formatCode;

		if (code == null || code == "" || code == PdfNamedAction.b("", 12))
			return value.ToString();

		// Every copy of the prefix token is removed, then the characters after the first seven of
		// the remainder are appended. A shorter remainder makes Substring throw, and the caller's
		// catch returns value.ToString().
		if (code.StartsWith(PdfNamedAction.b("", 12)))
		{
			code = code.Replace(PdfNamedAction.b("", 12), null);
			return value.ToString() + code.Substring(7);
		}

		return FormatSections(code, value, false);
	}

	private static string FormatSections(string formatCode, double value, bool use1904)
	{
		// Sections split on every ';', including any inside quoted literals. A single section
		// formats the whole code.
		string[] sections = formatCode.Split(new char[] { ';' });

		if (sections.Length == 1)
			return FormatPattern(formatCode, value, use1904);

		// A leading '[' with a comparison character selects a condition token from the characters
		// at index 1 and 2.
		if (formatCode.Length > 2 && formatCode[0] == '[')
		{
			string condition = null;
			switch (formatCode[1])
			{
				case '<':
					switch (formatCode[2])
					{
						case '=':
							condition = PdfNamedAction.b("", 15);
							break;
						case '>':
							condition = PdfNamedAction.b("", 15);
							break;
						default:
							condition = PdfNamedAction.b("", 15);
							break;
					}
					break;
				case '=':
					condition = PdfNamedAction.b("", 15);
					break;
				case '>':
					if (formatCode[2] != '=')
						condition = PdfNamedAction.b("", 15);
					else
						condition = PdfNamedAction.b("", 15);
					break;
			}

			if (condition != null)
			{
				int end = formatCode.IndexOf(']');
				// The limit is the text between the condition and the first ']'. With no ']' the
				// length is negative and Substring throws, which reaches the caller's catch.
				string limitText = formatCode.Substring(condition.Length + 1, end - (condition.Length + 1));

				if (IsNumberText(limitText))
				{
					try
					{
						// The limit is parsed with the invariant culture. A true condition picks
						// section 0 and any other result picks section 1. A parse failure is
						// swallowed, and the sign rules below apply.
						double limit = Convert.ToDouble(limitText, CultureInfo.InvariantCulture);
						if (SatisfiesCondition(value, limit, condition))
							return FormatPattern(sections[0], value, use1904);

						return FormatPattern(sections[1], value, use1904);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		// Positive values use section 0 and negative values section 1, passed with their sign.
		// Zero uses section 2 when present, otherwise section 0.
		if (value > 0d)
			return FormatPattern(sections[0], value, use1904);

		if (value < 0d)
			return FormatPattern(sections[1], value, use1904);

		if (sections.Length >= 3)
			return FormatPattern(sections[2], value, use1904);

		return FormatPattern(sections[0], value, use1904);
	}

	/// <summary>
	/// Empty codes give an empty string. Codes matching the general pattern go straight to .NET
	/// formatting. Otherwise a token is removed, the code is converted by ConvertDateFormat, and
	/// the result depends on whether a bracketed tag exists.
	/// </summary>
	private static string FormatPattern(string formatCode, double value, bool use1904)
	{
		if (formatCode == null || formatCode == "")
			return "";

		Match general = Regex.Match(formatCode, PdfNamedAction.b("", 15));
		if (general.Success)
		{
			if (general.Groups[1].Success)
				return value.ToString(PdfNamedAction.b("", 15));

			return value.ToString(formatCode);
		}

		// original keeps the code as given, for the month-name check further down.
		string original = formatCode;
		formatCode = formatCode.Replace(PdfNamedAction.b("", 15), null);
		formatCode = ConvertDateFormat(formatCode, 1);
		int start = formatCode.IndexOf(PdfNamedAction.b("", 15));

		// No tag: quoted literals are stripped to test for date tokens, and non-date codes are
		// formatted piece by piece.
		if (start == -1)
		{
			if (value == 0d)
				formatCode = formatCode.Replace(PdfNamedAction.b("", 15), null);

			string plain = StripQuotedText(formatCode);
			if (Regex.IsMatch(plain, duration, RegexOptions.IgnoreCase))
			{
				// Any duration token outside quotes makes the value a date, formatted with the
				// converted .NET pattern.
				DateTime date = ToDateTime(value, use1904);
				return date.ToString(formatCode);
			}

			if (formatCode.ToUpper() == PdfNamedAction.b("", 15) || formatCode == PdfNamedAction.b("", 15))
				return value.ToString();

			if (formatCode.IndexOf(PdfNamedAction.b("", 15)) != -1)
				return value.ToString(formatCode);

			int quote = formatCode.IndexOf(PdfNamedAction.b("", 15));
			if (quote == -1)
				return FormatDigits(formatCode, value);

			// Walks the code, sending each unquoted run to FormatDigits and copying quoted text
			// without its quotes. For 0.0" kg", the run 0.0 is formatted, " kg" is appended as is,
			// and segmentStart then equals the length, so the builder is returned.
			StringBuilder sb = new StringBuilder();
			int segmentStart = 0;
			int pos = 0;
			while (pos < formatCode.Length)
			{
				if (formatCode[pos] == '"')
				{
					if (segmentStart < pos)
						sb.Append(FormatDigits(formatCode.Substring(segmentStart, pos - segmentStart), value));

					pos++;
					while (pos < formatCode.Length)
					{
						if (formatCode[pos] == '"')
						{
							segmentStart = pos + 1;
							break;
						}

						sb.Append(formatCode[pos]);
						pos++;
					}
				}
				pos++;
			}

			if (segmentStart >= formatCode.Length)
				return sb.ToString();

			// A negative value puts one '-' at the front of everything built so far, and the
			// trailing run is formatted with the absolute value.
			if (value < 0d)
			{
				sb.Insert(0, '-');
				sb.Append(FormatDigits(formatCode.Substring(segmentStart), -value));
			}
			else
			{
				sb.Append(FormatDigits(formatCode.Substring(segmentStart), value));
			}

			return sb.ToString();
		}

		int end = formatCode.IndexOf(PdfNamedAction.b("", 15));
		if (end == -1)
			return value.ToString();

		// A '$' right after the tag opening marks a tag whose text is used as a prefix or literal.
		if (formatCode[start + 1] == '$')
		{
			if (start == 0)
			{
				// The prefix is the text between the two opening characters and the tag's end, cut
				// at the first dash token.
				string prefix = formatCode.Substring(2, end - 2);
				int dash = prefix.IndexOf(PdfNamedAction.b("", 15));
				if (dash != -1)
					prefix = prefix.Substring(0, dash);

				formatCode = formatCode.Substring(end + 1);
				if (formatCode.ToLower() == PdfNamedAction.b("", 15))
					return value.ToString();

				formatCode = formatCode.Replace(PdfNamedAction.b("", 15), "");
				// Trailing separators after the last digit placeholder divide the value by 1000
				// each before formatting.
				int scale = GetScaleDivisor(formatCode, ',');
				if (scale > 1)
					value /= scale;

				string number = value.ToString(formatCode);
				return prefix + number;
			}

			// A code wrapped in parentheses is split into regex groups. A first group carrying a
			// '$' tag contributes its character at index 2 only when index 3 is '-'. Groups that
			// are nothing but the removed token are copied, and the rest are formatted.
			if (formatCode[0] == '(' && formatCode[formatCode.Length - 1] == ')')
			{
				string pattern = PdfNamedAction.b("", 15);
				Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
				Match match = regex.Match(formatCode);
				GroupCollection groups = match.Groups;

				if (groups.Count == 1)
					return PdfNamedAction.b("", 15) + value.ToString(formatCode.Substring(1, formatCode.Length - 2)) + PdfNamedAction.b("", 15);

				string text = "";
				for (int i = 1; i < groups.Count; i++)
				{
					string part = groups[i].Value;
					if (i == 1 && part[1] == '$')
					{
						if (part.Length > 3 && part[3] == '-')
							text = text + part[2];
					}
					else if (part.Replace(PdfNamedAction.b("", 15), null) == "")
					{
						text += part;
					}
					else
					{
						text += value.ToString(part);
					}
				}

				return PdfNamedAction.b("", 15) + text + PdfNamedAction.b("", 15);
			}

			// Otherwise every tag match is collected: the text before it, then its characters
			// after the opening pair up to a '-', then the rest of the code after the last tag.
			StringBuilder result = new StringBuilder();
			int position = 0;
			string tagPattern = PdfNamedAction.b("", 15);
			MatchCollection matches = Regex.Matches(formatCode, tagPattern, RegexOptions.IgnoreCase);

			foreach (Match match in matches)
			{
				if (!match.Success)
					continue;

				start = match.Index;
				int matchEnd = match.Length + start;
				result.Append(formatCode.Substring(position, start));

				for (int k = start + 2; k < matchEnd; k++)
				{
					if (formatCode[k] == '-')
						break;

					result.Append(formatCode[k]);
				}

				position = matchEnd;
			}

			if (position != 0)
			{
				// A '*' right after the last tag is skipped, as long as it is not the final
				// character.
				if (position < formatCode.Length - 1 && formatCode[position] == '*')
					position++;

				int length = formatCode.Length - position;
				if (formatCode.EndsWith(PdfNamedAction.b("", 15)))
					length -= 2;

				result.Append(formatCode.Substring(position, length));
			}

			// With nothing collected, the part before the tag is formatted and the tag's inner
			// text is appended.
			if (result.Length == 0)
				return value.ToString(formatCode.Substring(0, start)) + formatCode.Substring(start + 2, end - start - 2);

			return value.ToString(result.ToString());
		}

		// A tag without '$' is removed and the code trimmed, then the search for a currency tag
		// runs again on the rest.
		formatCode = formatCode.Remove(start, end - start + 1).Trim();
		start = formatCode.IndexOf(PdfNamedAction.b("", 15));
		end = formatCode.IndexOf(PdfNamedAction.b("", 15));

		if (start != -1 && formatCode[start + 1] == '$')
		{
			if (start == 0)
			{
				string prefix = formatCode.Substring(2, end - 2);
				int dash = prefix.IndexOf(PdfNamedAction.b("", 15));
				if (dash != -1)
					prefix = prefix.Substring(0, dash);

				formatCode = formatCode.Substring(end + 1);
				// A leading '*' and a trailing token are removed from the remaining number format.
				if (formatCode[0] == '*')
					formatCode = formatCode.Substring(1).Trim();

				if (formatCode.EndsWith(PdfNamedAction.b("", 15)))
					formatCode = formatCode.Substring(0, formatCode.Length - 1);

				// When what remains equals the month token, the value is read as a date. An
				// original code starting with the given token maps each month number to a fixed
				// string; otherwise the month number is returned.
				if (string.Compare(PdfNamedAction.b("", 15), formatCode, true) == 0)
				{
					DateTime date = ToDateTime(value, use1904);
					int month = date.Month;

					if (original.StartsWith(PdfNamedAction.b("", 15)))
					{
						switch (month)
						{
							case 1:
								return PdfNamedAction.b("", 15);
							case 2:
								return PdfNamedAction.b("", 15);
							case 3:
								return PdfNamedAction.b("", 15);
							case 4:
								return PdfNamedAction.b("", 15);
							case 5:
								return PdfNamedAction.b("", 15);
							case 6:
								return PdfNamedAction.b("", 15);
							case 7:
								return PdfNamedAction.b("", 15);
							case 8:
								return PdfNamedAction.b("", 15);
							case 9:
								return PdfNamedAction.b("", 15);
							case 10:
								return PdfNamedAction.b("", 15);
							case 11:
								return PdfNamedAction.b("", 15);
							case 12:
								return PdfNamedAction.b("", 15);
						}
					}

					return month.ToString();
				}

				string number = value.ToString(formatCode);
				// A two-character token at the end of the formatted number is removed before the
				// prefix is prepended.
				if (number.EndsWith(PdfNamedAction.b("", 15)))
					number = number.Substring(0, number.Length - 2);

				return prefix + number;
			}

			if (formatCode[0] == '(' && formatCode[formatCode.Length - 1] == ')')
			{
				string pattern = PdfNamedAction.b("", 15);
				Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
				Match match = regex.Match(formatCode);
				GroupCollection groups = match.Groups;

				if (groups.Count == 1)
					return PdfNamedAction.b("", 15) + value.ToString(formatCode.Substring(1, formatCode.Length - 2)) + PdfNamedAction.b("", 15);

				string text = "";
				for (int i = 1; i < groups.Count; i++)
				{
					string part = groups[i].Value;
					if (part.IndexOf(PdfNamedAction.b("", 15)) != -1)
					{
						if (part.Length == 3 || part[2] == '-')
							text += PdfNamedAction.b("", 15);
						else
							text = text + part[2];
					}
					else if (part.Replace(PdfNamedAction.b("", 15), null) == "")
					{
						text += part;
					}
					else
					{
						text += value.ToString(part);
					}
				}

				return PdfNamedAction.b("", 15) + text + PdfNamedAction.b("", 15);
			}

			return value.ToString(formatCode.Substring(0, start)) + formatCode.Substring(start + 2, end - start - 2);
		}

		// Plain codes: trailing separators scale the value by 1000 each, then .NET formats it.
		int divisor = GetScaleDivisor(formatCode, ',');
		if (divisor > 1)
			value /= divisor;

		return value.ToString(formatCode);
	}

	/// <summary>
	/// Accepts an optional leading sign, at most one '.', and an uppercase 'E' that is followed by
	/// a sign and at least one more character. At least one digit is required.
	/// </summary>
	private static bool IsNumberText(string text)
	{
		if (text == null || text == "")
			return false;

		text = text.Trim();
		if (text.Length == 0)
			return false;

		int dotCount = 0;
		int exponentSigns = 0;
		bool hasDigit = false;
		int lastSeparator = -1;

		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];

			if (ch >= '0' && ch <= '9')
			{
				hasDigit = true;
				continue;
			}

			if (ch == '.')
			{
				dotCount++;
				if (dotCount > 1 || text.Length == 1)
					return false;
				continue;
			}

			if (ch == '+' || ch == '-')
			{
				if (i != 0 || text.Length == 1)
					return false;
				continue;
			}

			if (ch == 'E')
			{
				if (text.Length == 1 || i == 0 || i > text.Length - 3)
					return false;

				if (text[i + 1] != '+' && text[i + 1] != '-')
					return false;

				exponentSigns++;
				if (exponentSigns > 1)
					return false;

				// The sign after 'E' is consumed here, so the leading-sign rule does not reject
				// it.
				i++;
				continue;
			}

			// Any other character must be the current culture's group separator, placed before any
			// dot. Separators must be more than 3 apart and need at least 3 characters after them,
			// so "1,234" passes and "1,23" fails.
			if (dotCount != 0)
				return false;

			if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
				return false;

			if (lastSeparator != -1 && i - lastSeparator <= 3)
				return false;

			lastSeparator = i;
			if (i + 3 >= text.Length)
				return false;
		}

		return hasDigit;
	}

	/// <summary>
	/// Removes double-quoted literals together with their quotes; an unclosed quote drops the rest.
	/// For example, 0" kg" becomes 0.
	/// </summary>
	private static string StripQuotedText(string source)
	{
		int length = source.Length;
		StringBuilder sb = new StringBuilder(length);

		int pos = 0;
		while (pos < length)
		{
			char ch = source[pos];
			if (ch != '"')
			{
				sb.Append(source[pos]);
			}
			else
			{
				pos++;
				while (pos < length && source[pos] != '"')
				{
					pos++;
				}
			}
			pos++;
		}

		return sb.ToString();
	}

	/// <summary>
	/// The first operator tests equality through NearlyEqual or a 1e-16 tolerance. The next two are
	/// strict less-than and greater-than, and fail for nearly equal values. Then come less-or-equal
	/// and greater-or-equal with the same tolerance, and the last is true unless the values differ
	/// by at most double.Epsilon. Unknown or null operators give false.
	/// </summary>
	private static bool SatisfiesCondition(double value, double limit, string condition)
	{
		string op = condition;
		if (op == null)
			return false;

		if (op == PdfNamedAction.b("", 9))
		{
			if (NearlyEqual(value, limit))
				return true;
			return Math.Abs(value - limit) <= 1e-16;
		}

		if (op == PdfNamedAction.b("", 9))
		{
			if (NearlyEqual(value, limit))
				return false;
			return value < limit;
		}

		if (op == PdfNamedAction.b("", 9))
		{
			if (NearlyEqual(value, limit))
				return false;
			return value > limit;
		}

		if (op == PdfNamedAction.b("", 9))
		{
			if (value < limit)
				return true;
			return Math.Abs(value - limit) <= 1e-16;
		}

		if (op == PdfNamedAction.b("", 9))
		{
			if (value > limit)
				return true;
			return Math.Abs(value - limit) <= 1e-16;
		}

		if (op == PdfNamedAction.b("", 9))
			return !(Math.Abs(value - limit) <= double.Epsilon);

		return false;
	}

	/// <summary>
	/// Values past the spreadsheet maximum give DateTime.MaxValue.
	/// </summary>
	private static DateTime ToDateTime(double value, bool use1904)
	{
		if (value > 2.95846599E+6)
			return DateTime.MaxValue;

		// The 1904 date system counts from 1462 days later, so that offset is added first, before
		// the shift below 60.
		if (use1904)
			value += 1462d;

		// The same leap-day shift as FromSerialDate. FromOADate counts from 1899-12-30, so serial
		// 1 becomes 2, which is 1900-01-01.
		if (value < 60d)
			value++;

		return DateTime.FromOADate(value);
	}

	/// <summary>
	/// Trailing separators scale by 1000 each and are removed. For #,##0, with 1234567, the scan
	/// from the end counts one ',' and stops at '0'. The value becomes 1234.567 and the code #,##0.
	/// </summary>
	private static string FormatDigits(string formatCode, double value)
	{
		if (formatCode.EndsWith(PdfNamedAction.b("", 11)) || formatCode.EndsWith(PdfNamedAction.b("", 11)))
		{
			int count = 0;
			int last = formatCode.Length - 1;
			// When the code ends with one of the two tokens, a final ')' is stepped over before
			// counting separators.
			if (formatCode[last] == ')')
				last--;

			int pos = last;
			while (pos >= 0 && formatCode[pos] == ',')
			{
				count++;
				pos--;
			}

			value /= Math.Pow(1000d, count);
			formatCode = formatCode.Remove(last - count + 1, count);
		}
		else
		{
			int count = 0;
			int pos = formatCode.Length - 1;
			while (pos >= 0)
			{
				char ch = formatCode[pos];
				if (char.IsDigit(ch) || ch == '#' || ch == '.')
					break;

				if (ch == ',')
					count++;

				pos--;
			}

			if (count > 0)
			{
				value /= Math.Pow(1000d, count);
				if (pos >= 0)
					formatCode = formatCode.Remove(pos + 1, count);
				else
					formatCode = formatCode.Substring(count);
			}
		}

		// Fraction tokens go to FormatFraction, and codes with quotes or an exponent go to .NET
		// directly.
		if (formatCode.IndexOf(PdfNamedAction.b("", 11)) != -1 || formatCode.IndexOf(PdfNamedAction.b("", 11)) != -1)
			return FormatFraction(formatCode, value);

		if (formatCode.IndexOf('"') != -1)
			return value.ToString(formatCode);

		if (formatCode.IndexOf('E') != -1 || formatCode.IndexOf('e') != -1)
			return value.ToString(formatCode);

		if (formatCode.StartsWith(PdfNamedAction.b("", 11)))
			formatCode = formatCode.Replace(PdfNamedAction.b("", 11), null);

		// The regex splits the code into a literal prefix, a number part and a literal suffix.
		// Only the number part is formatted, with a token removed from it.
		Regex regex = new Regex(PdfNamedAction.b("", 11));
		Match match = regex.Match(formatCode);
		if (!match.Success)
			return value.ToString(formatCode);

		return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(PdfNamedAction.b("", 11), null)) + match.Groups[3].Value;
	}

	/// <summary>
	/// Scans from the right, skipping quoted literals. A '#' or '0' reached before any separator
	/// returns 1. A run of separators right after a placeholder gives 1000 per separator, so
	/// #,##0,, returns 1000000 and 0," K" returns 1000.
	/// </summary>
	private static int GetScaleDivisor(string source, char separator)
	{
		int length = source.Length;
		int divisor = 1;
		int pos = length - 1;

		while (pos >= 0)
		{
			char ch = source[pos];

			if (ch == '"')
			{
				pos--;
				while (pos >= 0 && source[pos] != '"')
				{
					pos--;
				}
			}
			else if (ch == '#' || ch == '0')
			{
				return 1;
			}
			else if (ch == separator)
			{
				divisor = 1000;
				pos--;
				while (pos >= 0)
				{
					char next = source[pos];
					if (next == '#' || next == '0')
						return divisor;

					if (next != separator)
						break;

					divisor *= 1000;
					pos--;
				}

				// A run that reaches the start of the text keeps its divisor.
				if (pos < 0)
					return divisor;

				// A run followed by anything other than a placeholder is discarded. continue
				// re-examines that character without stepping past it.
				divisor = 1;
				continue;
			}

			pos--;
		}

		return divisor;
	}

	private static bool NearlyEqual(double v1, double v2)
	{
		double difference = Math.Abs(v1 - v2);
		if (difference < double.Epsilon)
			return true;

		// Differences under 0.0001 are compared after conversion to decimal, which keeps at most
		// 15 significant digits. The magnitude check keeps v1 inside decimal's range.
		if (difference < 0.0001 && Math.Abs(v1) < 7.9228162514264338E+28)
			return (decimal)v1 == (decimal)v2;

		return v1 == v2;
	}

	/// <summary>
	/// Text before the first space is the integer format. Math.Floor sets the integer part, so
	/// -1.25 gives -2 and a fraction of 0.75.
	/// </summary>
	private static string FormatFraction(string source, double value)
	{
		int space = source.IndexOf(' ');
		string fmt = null;
		double integerPart = Math.Floor(value);
		double fracDecimal = value - integerPart;

		if (space != -1)
		{
			fmt = source.Substring(0, space);
			source = source.Substring(space + 1);
		}

		StringBuilder sb = new StringBuilder();

		// Whole values are formatted with the integer format or a fixed fallback, and no fraction
		// is written.
		if (integerPart == value)
		{
			if (fmt == null)
				return value.ToString(PdfNamedAction.b("", 1));
			return value.ToString(fmt);
		}

		// Only when an integer format exists is the whole part written and removed from value.
		// Without it, the numerator also holds the whole part.
		if (fmt != null)
		{
			sb.Append(integerPart.ToString(fmt));
			sb.Append(' ');
			value -= integerPart;
		}

		string[] parts = source.Split(new char[] { '/' });
		if (parts.Length == 1)
			return sb.ToString();

		int numerator;
		int denominator;

		// Every denominator from 2 up to 10^digits - 1 is tried; the one whose multiple lies
		// closest to a whole number wins, and ties keep the smaller. For # ?/? with 2.75, n = 4
		// gives exactly 3, so the text is 2 3, the separator, then 4. With ?/? alone, the
		// numerator becomes 11.
		if (parts[1].IndexOf('?') != -1)
		{
			int limit = (int)Math.Pow(10d, parts[1].Length);
			double best = 1d;
			denominator = 2;

			for (int n = 2; n < limit; n++)
			{
				double rest = fracDecimal * n;
				rest -= (int)rest;
				if (!(rest < 0.5))
					rest = 1d - rest;

				if (rest < best)
				{
					best = rest;
					denominator = n;
				}
			}

			numerator = (int)(value * denominator + 0.5);
			if (numerator == 0)
				return PdfNamedAction.b("", 1);

			sb.Append(numerator);
			sb.Append(PdfNamedAction.b("", 1));
			sb.Append(denominator);
			return sb.ToString();
		}

		// A fixed denominator is parsed as an integer; a non-integer makes int.Parse throw into
		// the caller's catch.
		denominator = int.Parse(parts[1]);
		numerator = (int)(value * denominator + 0.5);

		// A fraction that rounds up to a full unit is shown as the next integer, formatted with
		// the integer format.
		if (numerator == denominator)
		{
			double rounded = integerPart + 1d;
			return rounded.ToString(fmt);
		}

		if (numerator == 0)
			return sb.ToString();

		sb.Append(numerator);
		sb.Append(PdfNamedAction.b("", 1));
		sb.Append(parts[1]);
		return sb.ToString();
	}

	/// <summary>
	/// Rewrites a spreadsheet date/time code character by character into a .NET custom date
	/// pattern. Quoted literals pass through unchanged, and localeId 39 and 49 pick alternate
	/// letters. FormatPattern passes 1, so those variants do not apply on that path.
	/// </summary>
	private static string ConvertDateFormat(string formatCode, int localeId)
	{
		int length = formatCode.Length;
		StringBuilder sb = new StringBuilder(length);
		int pos = 0;

		while (pos < length)
		{
			char ch = formatCode[pos];

			switch (ch)
			{
				case '"':
					sb.Append(formatCode[pos]);
					pos++;
					while (pos < length)
					{
						sb.Append(formatCode[pos]);
						if (formatCode[pos] == '"')
							break;
						pos++;
					}
					break;

				// A run of single quotes is wrapped: each quote emits one quote, and a backslash
				// emits the character after it. The first other character closes the run with '"'
				// and is then read again.
				case '\'':
					sb.Append(PdfNamedAction.b("", 10));
					while (true)
					{
						pos++;
						if (pos >= length)
						{
							sb.Append('"');
							break;
						}

						if (formatCode[pos] == '\'')
						{
							sb.Append('\'');
						}
						else if (formatCode[pos] == '\\')
						{
							sb.Append(formatCode[pos + 1]);
							pos++;
						}
						else
						{
							sb.Append('"');
							pos--;
							break;
						}
					}
					break;

				// The fill marker '*' is dropped, and the character after it is handled normally.
				case '*':
					break;

				case 'A':
				case 'a':
					if (formatCode.Length - pos >= 3)
					{
						// Counts every later lowercase 'a', not only adjacent ones, and skips that
						// many characters when there are 3 or more.
						int count = 1;
						for (int k = pos + 1; k < formatCode.Length; k++)
						{
							if (formatCode[k] == 'a')
								count++;
						}

						if (count >= 3)
						{
							if (count != 3)
								sb.Append(PdfNamedAction.b("", 10));
							else
								sb.Append(PdfNamedAction.b("", 10));

							pos += count - 1;
							break;
						}
					}

					// AM/PM emits a designator and lowers every 'H' already written, turning
					// earlier hours into 12-hour form. For h:mm AM/PM the result is h:mm followed
					// by the designator.
					if (formatCode.Length > pos + 4 &&
						formatCode[pos + 1] == 'M' &&
						formatCode[pos + 2] == '/' &&
						formatCode[pos + 3] == 'P' &&
						formatCode[pos + 4] == 'M')
					{
						if (localeId != 49)
						{
							sb.Append(PdfNamedAction.b("", 10));
							sb.Replace('H', 'h');
						}
						else if (!formatCode.StartsWith(PdfNamedAction.b("", 10)))
						{
							sb.Append(PdfNamedAction.b("", 10));
							sb.Replace('H', 'h');
						}

						pos += 4;
						break;
					}

					if (localeId != 39)
						sb.Append(formatCode[pos]);
					else
						sb.Append('y');
					break;

				case 'D':
				case 'd':
					sb.Append('d');
					break;

				case 'G':
				case 'g':
					if (localeId != 39)
						sb.Append(formatCode[pos]);
					else
						sb.Append('d');
					break;

				case 'H':
				case 'h':
					// An 'h' right after another 'h' is dropped unless ':' follows it. So hh:mm
					// becomes HH:mm, and a trailing hh becomes H.
					if (pos == 0 || formatCode[pos - 1] != 'h' ||
						(pos < formatCode.Length - 1 && formatCode[pos + 1] == ':'))
						sb.Append('H');
					break;

				case 'J':
					if (localeId != 49)
						sb.Append('J');
					else
						sb.Append('y');
					break;

				case 'T':
					if (localeId != 49)
						sb.Append('T');
					else
						sb.Append('d');
					break;

				case 'Y':
				case 'y':
					sb.Append('y');
					break;

				// A backslash is kept unless it precedes a space, a quote, '-' or '/'; a final
				// backslash is dropped.
				case '\\':
					if (pos + 1 < length)
					{
						char next = formatCode[pos + 1];
						if (next != ' ' && next != '\'' && next != '-' && next != '/')
							sb.Append(formatCode[pos]);
					}
					break;

				// '_' and the padding character after it are both dropped; a final '_' is simply
				// dropped.
				case '_':
					if (pos != length - 1)
						pos++;
					break;

				case 'M':
				case 'm':
					{
						// Takes the run of lowercase 'm' after this letter. The run means minutes
						// when the source character before or after it is h, s or ':'. So
						// yyyy-mm-dd gives MM, while h:mm gives mm.
						int end = pos + 1;
						while (end < length && formatCode[end] == 'm')
						{
							end++;
						}

						bool minutes = (pos > 0 && IsTimeChar(formatCode[pos - 1])) ||
							(end < length && IsTimeChar(formatCode[end]));

						sb.Append(minutes ? 'm' : 'M', end - pos);
						pos = end;
						// pos already points past the run, so the shared increment is skipped.
						continue;
					}

				default:
					sb.Append(formatCode[pos]);
					break;
			}

			pos++;
		}

		string result = sb.ToString();
		if (localeId == 49 && result.StartsWith(PdfNamedAction.b("", 10)))
			result = result.Replace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));

		return result;
	}

	/// <summary>
	/// Checks the source character, so uppercase 'H' and 'S' do not mark minutes.
	/// </summary>
	private static bool IsTimeChar(char ch)
	{
		if (ch == 'h' || ch == 's')
			return true;

		return ch == ':';
	}
	#endregion

	/// <summary>
	/// Runs once before first use; all five regexes are compiled, and svalue and sinteger are built
	/// from the same pattern text.
	/// </summary>
	static NumberFormatter()
	{
		duration = CDs.u8750;
		svalue = new Regex(CDs.u2bab, RegexOptions.Compiled);
		sinteger = new Regex(CDs.u2bab, RegexOptions.Compiled);
		sreal = new Regex(CDs.u2bc1, RegexOptions.Compiled);
		time = new Regex(CDs.u3374, RegexOptions.Compiled);
		absTime = new Regex(CDs.u3393, RegexOptions.Compiled);
	}
}
