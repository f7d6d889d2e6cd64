/*
 * Static helpers for chart rendering. They measure and place text from the style's run properties,
 * resolve text fill and outline colours, and build pens and brushes for series shapes. They also
 * total values per category, turn a manual layout into a rectangle, wrap strings as text sources
 * and format labels and date codes. The text helpers share GetFontMetrics, which writes into the
 * document's metadata before measuring.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class TextLayoutHelper
{
	private const int FirstMinuteGroup = 5;

	private const int SecondMinuteGroup = 1;

	private static readonly Regex IgnoredPartsPattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0), RegexOptions.Compiled);

	private static readonly Regex DateFormatPattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0), RegexOptions.Compiled);

	private static readonly Regex FirstMinutePattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0), RegexOptions.Compiled);

	private static readonly Regex SecondMinutePattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0), RegexOptions.Compiled);

	private TextLayoutHelper()
	{
	}

	/// <summary>
	/// Y is moved down by the font ascent before the item is built, so a point at y 10 with ascent
	/// 8 ends at 18.
	/// </summary>
	internal static TextElement5 BuildLayoutItem(string text, PointF location, ChartDocument2 document, ChartRenderContext context, bool alternate)
	{
		ScaledFont metrics = GetFontMetrics(document, alternate, context);
		ArgbColor oasisFont = CreateStyledOutput(document, context);
		ArgbColor asianFont = ResolveStyle(document, context);
		location = new PointF(location.X, location.Y + metrics.Ascent);
		return new TextElement5(metrics, oasisFont, asianFont, location, text, 0f);
	}

	internal static float GetMinHeight(ChartDocument2 document, ChartRenderContext context, bool alternate)
	{
		ScaledFont metrics = GetFontMetrics(document, alternate, context);
		return metrics.Size;
	}

	internal static float GetWidth(ChartDocument2 document, ChartRenderContext context, bool alternate)
	{
		ScaledFont metrics = GetFontMetrics(document, alternate, context);
		return metrics.Height;
	}

	private static ScaledFont GetFontMetrics(ChartDocument2 document, bool alternate, ChartRenderContext context)
	{
		// The alternate flag picks the second run-property set. It is copied into the document's
		// metadata before the workbook measures it, so the measured font follows the style.
		RunProperties properties = ((!alternate) ? context.StyleResolver().nip().nho() : context.StyleResolver().nip().nhp());
		document.Metadata().CopyFrom(properties);
		return context.Workbook().GetMetrics(document.Metadata());
	}

	internal static ArgbColor CreateStyledOutput(ChartDocument2 document, ChartRenderContext context)
	{
		// A null document gets a fresh RunProperties. The style's properties are copied onto it
		// before the fill colour is produced, and an absent outline in ResolveStyle gives
		// ArgbZero.
		RunProperties properties = (document == null) ? new RunProperties() : document.Metadata();
		properties.CopyFrom(context.StyleResolver().nip().nho());
		return properties.Fill.CreateFor(context.StyleResolver().niq().ibz());
	}

	internal static ArgbColor ResolveStyle(ChartDocument2 document, ChartRenderContext context)
	{
		RunProperties properties = (document == null) ? new RunProperties() : document.Metadata();
		properties.CopyFrom(context.StyleResolver().nip().nho());
		ArgbColor result = ArgbColor.ArgbZero;
		if (properties.Outline != null && properties.Outline.StrokeFill != null)
		{
			result = properties.Outline.StrokeFill.CreateFor(context.StyleResolver().niq().ibz());
		}
		return result;
	}

	internal static PenSettings GetOrCreateItem(ElementConfig config, ShapeStyleBase style, int index)
	{
		// The style's own pen is the default. A config context replaces it after colours are
		// applied for this index and the cached item style is cleared, so the new pen is built
		// from current values.
		PenSettings pen = style.GetPen(index);
		if (config.Context() != null)
		{
			style.ApplyColors(config.Context(), index);
			style.ItemStyle().Cache = null;
			pen = config.Context().CreatePen(style.ItemStyle());
		}
		// A missing pen becomes a zero-width pen in ArgbZero, so callers always get a pen.
		if (pen == null)
		{
			pen = new PenSettings(ArgbColor.ArgbZero, 0f);
		}
		return pen;
	}

	internal static PsBrush GetOrCreateSeries(ElementConfig config, ShapeStyleBase style, int index, PathElement2 element)
	{
		// Follows the same order as GetOrCreateItem for the fill: config settings, when present,
		// replace the style's brush once the cache is cleared. The result may still be null.
		PsBrush brush = style.CreateShape(index, element);
		if (config.Settings() != null)
		{
			style.ItemStyle().Cache = null;
			brush = config.Settings().GetDefault(style.ItemStyle());
		}
		OffsetTexture(brush, style.ItemStyle().Bounds);
		return brush;
	}

	private static void OffsetTexture(PsBrush brush, RectangleF bounds)
	{
		// Only texture brushes change. A transform is created if missing, then given the bounds
		// origin in Append order.
		if (brush != null && brush.BrushType() == PsBrushType.Texture)
		{
			PsTextureBrush textureBrush = (PsTextureBrush)brush;
			if (textureBrush.Transform() == null)
			{
				textureBrush.SetTransform(new TransformMatrix());
			}
			textureBrush.Transform().ahbe(bounds.X, bounds.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
		}
	}

	internal static void AddSeriesItems(PathGeometry2 path, ElementConfig config, ShapeStyleBase style, int index)
	{
		path.Style(GetOrCreateSeries(config, style, index, path));
		path.Matrix(GetOrCreateItem(config, style, index));
	}

	internal static float[] GetNormalizedValues(DmlChartBase chart)
	{
		// Keeps one total per category up to the largest point count. A series with fewer points,
		// or a null point, adds nothing there.
		float[] totals = new float[chart.GetMaxPointCount()];
		foreach (DataPoint series in chart.GetSeriesList())
		{
			for (int i = 0; i < totals.Length; i++)
			{
				DataPoint2 point = series.GetCategories().aoaf(i);
				if (point != null)
				{
					totals[i] += point.Value;
				}
			}
		}
		for (int j = 0; j < totals.Length; j++)
		{
			// Near-zero totals become 1, so no entry is a near-zero divisor. Series values 2 and 3
			// give 5, and values 0 and 0 give 1.
			if (MathUtil.IsNearZero(totals[j]))
			{
				totals[j] = 1f;
			}
		}
		return totals;
	}

	internal static int CalculatePageCount(float lineHeight, ChartDocument2 document, ChartRenderContext context)
	{
		ScaledFont metrics = GetFontMetrics(document, false, context);
		// Returns one page when a line covers the ascent, otherwise the truncated ascent over line
		// height plus one: ascent 10 and line height 4 give 3.
		return (lineHeight >= metrics.Ascent) ? 1 : ((int)(metrics.Ascent / lineHeight + 1f));
	}

	internal static string NormalizeUnits(string format)
	{
		// In .NET custom formats M means month and m means minute. Every m becomes M, then the two
		// patterns pick the groups to turn back to lowercase.
		string text = format.Replace('m', 'M');
		text = LowerCaseGroup(text, true);
		return LowerCaseGroup(text, false);
	}

	private static string LowerCaseGroup(string format, bool first)
	{
		Regex regex = ((!first) ? SecondMinutePattern : FirstMinutePattern);
		int value = ((!first) ? 1 : 5);
		Match match = regex.Match(format);
		// Only the first match is used, but Replace changes every occurrence of the matched text
		// in the format. No match leaves the format unchanged.
		if (DataUtilities.IsNonEmpty(match.Value))
		{
			string value2 = match.Groups[value].Value;
			return format.Replace(match.Value, match.Value.Replace(value2, value2.ToLower()));
		}
		return format;
	}

	internal static bool IsValidNumber(string format)
	{
		if (!DataUtilities.IsNonEmpty(format))
		{
			return false;
		}
		// Empty formats never count as dates. Otherwise the ignored parts are stripped before the
		// date-pattern test.
		return DateFormatPattern.IsMatch(IgnoredPartsPattern.Replace(format, ""));
	}

	internal static RectangleF ComputeBounds(RectangleF bounds, PlotLayout layout, ChartRenderContext context)
	{
		if (layout == null)
		{
			return bounds;
		}
		float x = (float)((double)context.PlotSize().Width * layout.X);
		float y = (float)((double)context.PlotSize().Height * layout.Y);
		float width = (float)((double)context.PlotSize().Width * layout.Width);
		float height = (float)((double)context.PlotSize().Height * layout.Height);
		// Layout values are fractions of the plot size. In Edge mode the width is the far edge, so
		// the origin is subtracted: plot width 200, X 0.1 and Width 0.6 give x 20 and width 120 -
		// 20 = 100.
		if (layout.WidthMode == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode.Edge)
		{
			width -= x;
		}
		if (layout.HeightMode == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutMode.Edge)
		{
			height -= y;
		}
		// A size of zero or less falls back to the space left up to the plot's right or bottom
		// edge.
		if (width <= 0f)
		{
			width = context.PlotSize().Width - x;
		}
		if (height <= 0f)
		{
			height = context.PlotSize().Height - y;
		}
		return new RectangleF(x, y, width, height);
	}

	internal static SeriesTextSource CreateTextContainer(string text)
	{
		return CreateFromLines(new string[1] { text });
	}

	internal static SeriesTextSource CreateFromLines(string[] lines)
	{
		// Each line becomes its own section, holding one titled element with that text, in input
		// order.
		SeriesTextSource source = new SeriesTextSource();
		source.SourceRef(new ElementContainer());
		string[] array = lines;
		foreach (string text in array)
		{
			ChartSection section = new ChartSection();
			source.SourceRefValue().AddElement(section);
			TitledReportController title = new TitledReportController();
			section.AddElement(title);
			title.SetTitle(text);
		}
		return source;
	}

	internal static string FormatValue(DataPoint2 value)
	{
		string text = "";
		if (value != null && value.ValueType != DmlChartValueType.None)
		{
			text = value.GetLabel();
		}
		// Labels longer than 22 characters are cut to their first 22 and passed through a format
		// string. A null point or a point of type None gives an empty string.
		if (text.Length > 22)
		{
			return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 5), text.Substring(0, 22));
		}
		return text;
	}
}
