/*
 * Formats chart values and measures chart text. The measuring helpers build metrics from a box's
 * text style, and the pen and brush helpers take a series' default stroke or fill, let a resource
 * override it, and shift texture brushes into layout coordinates. Number formatting runs from
 * FormatValue to FormatObject and FormatNumber, then FormatConditional picks one ';' section, and
 * FormatSection converts its date codes and ends in a date string, FormatScaled, FormatFraction or
 * double.ToString. The patterns and regexes are set once in the static constructor and only read
 * afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using DmlChartAttrs = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs;
using DmlChartType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType;
using Grouping = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping;
using PictureFormat = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.PictureFormat;
using PsBrushType = LanvoDex.General.Paper.Drawing.PsBrushType;

/// <summary>
/// Static-only helper: the private constructor blocks instances, and every member is static.
/// </summary>
internal class FormatHelper
{
    /// <summary>
    /// Capture group that LowerMinutes lowercases in a HourMinuteRegex match; MinuteSecondGroup
    /// does the same for MinuteSecondRegex.
    /// </summary>
    private const int HourMinuteGroup = 5;
    private const int MinuteSecondGroup = 1;
    /// <summary>
    /// Used two ways: ContainsExcludedToken splits it on '|' into literal tokens, and FormatSection
    /// runs it whole as a case-insensitive regex to decide whether a section formats the value as a
    /// date.
    /// </summary>
    private static readonly string DateTokenPattern;
    /// <summary>
    /// Its matches are removed from the input before ValidFormatRegex or NumericFormatRegex tests
    /// what is left.
    /// </summary>
    private static Regex StripRegex;
    private static Regex ValidFormatRegex;
    private static Regex NumericFormatRegex;
    private static Regex HourMinuteRegex;
    private static Regex MinuteSecondRegex;

    private FormatHelper()
    {
    }

    static FormatHelper()
    {
        // The pattern text and all five regexes come from PdfNamedAction.b. The regexes are built
        // once with RegexOptions.Compiled and reused by every later call.
        DateTokenPattern = PdfNamedAction.b("", 3);
        StripRegex = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled);
        ValidFormatRegex = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled);
        NumericFormatRegex = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled);
        HourMinuteRegex = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled);
        MinuteSecondRegex = new Regex(PdfNamedAction.b("", 3), RegexOptions.Compiled);
    }

    /// <summary>
    /// Builds metrics for the box and returns their yir() value. The alternate flag chooses which
    /// of the context's two text styles is passed to the box style first.
    /// </summary>
    internal static float MeasureLength(MeasureBox box, RenderContext context, bool alternate)
    {
        BorderFlags metrics = CreateMetrics(box, alternate, context);
        return metrics.yir();
    }

    internal static float MeasureLengthValue(MeasureBox box, RenderContext context, bool alternate)
    {
        BorderFlags metrics = CreateMetrics(box, alternate, context);
        return metrics.yiv();
    }

    /// <summary>
    /// Measures text against metrics built the same way as MeasureLength. CreateMetrics runs again
    /// on every call, so the box style gets the chosen context style each time.
    /// </summary>
    internal static float MeasureText(string text, MeasureBox box, RenderContext context, bool alternate)
    {
        BorderFlags metrics = CreateMetrics(box, alternate, context);
        return metrics.yii(text);
    }

    /// <summary>
    /// Passes oen() when alternate is set and oem() otherwise to the box style's agpi. The metrics
    /// are then built from that same box style object, so the style chosen here is the one
    /// measured.
    /// </summary>
    private static BorderFlags CreateMetrics(MeasureBox box, bool alternate, RenderContext context)
    {
        ChartTextStyle style;
        if (alternate)
        {
            style = context.agtw().ofq().oen();
        }
        else
        {
            style = context.agtw().ofq().oem();
        }

        box.apvz().agpi(style);
        return context.agty().__n5feceb66ffc86f38d952786c(box.apvz());
    }

    /// <summary>
    /// Uses the box's own style, or a new ChartTextStyle when box is null, so a null box still
    /// works. It applies the context's oem() style, then converts agqd() using ofr().ipb().
    /// </summary>
    internal static ColorValue BuildStyle(MeasureBox box, RenderContext context)
    {
        ChartTextStyle style;
        if (box != null)
        {
            style = box.apvz();
        }
        else
        {
            style = new ChartTextStyle();
        }

        style.agpi(context.agtw().ofq().oem());
        return style.agqd().__n8527a891e224136950ff32ca(context.agtw().ofr().ipb());
    }

    /// <summary>
    /// Works like BuildStyle but reads agqe().vzf(). When either link in that chain is null it
    /// returns ColorValue.aapi instead of throwing.
    /// </summary>
    internal static ColorValue ApplyStyle(MeasureBox box, RenderContext context)
    {
        ChartTextStyle style;
        if (box != null)
        {
            style = box.apvz();
        }
        else
        {
            style = new ChartTextStyle();
        }

        style.agpi(context.agtw().ofq().oem());
        ColorValue result = ColorValue.aapi;
        if (style.agqe() != null && style.agqe().vzf() != null)
        {
            result = style.agqe().vzf().__n8527a891e224136950ff32ca(context.agtw().ofr().ipb());
        }

        return result;
    }

    /// <summary>
    /// Resolves the pen for one point from the line's yed() resource.
    /// </summary>
    internal static DrawingPen RenderItem(AxisLine line, SeriesBase series, int index)
    {
        return RenderItemCore(line.yed(), series, index);
    }

    /// <summary>
    /// Picks the pen in this order. An spr4915 resource whose vzf() is an EmptyStateHandler gives a
    /// zero-width pen at once. Otherwise the series' default pen for index is used, replaced by the
    /// resource's pen when that is non-null. A remaining null becomes a zero-width pen, so no
    /// return path gives null.
    /// </summary>
    internal static DrawingPen RenderItemCore(PathResource resource, SeriesBase series, int index)
    {
        // The 'as' cast gives null both for other resource types and for a null resource, and
        // either case skips the early return.
        spr4915 shape = (object)resource as spr4915;
        if (shape != null && shape.vzf() is EmptyStateHandler)
        {
            return new DrawingPen(ColorValue.aapi, 0f);
        }

        DrawingPen pen = series.__n4e07408562bedb8b60ce05c1(index);
        if (resource != null)
        {
            // The series is styled for this resource and its layout's akim is set to null before
            // the resource builds its pen from that layout.
            series.ApplyStyle(resource, index);
            series.Layout().akim((ColorModifier)null);
            DrawingPen custom = resource.__n5feceb66ffc86f38d952786c(series.Layout());
            if (custom != null)
            {
                pen = custom;
            }
        }

        if (pen == null)
        {
            pen = new DrawingPen(ColorValue.aapi, 0f);
        }

        return pen;
    }

    internal static BrushRecord ResolveValue(AxisLine line, SeriesBase series, int index, IElement element)
    {
        return ResolveValueCore(line.yec(), series, index, element);
    }

    /// <summary>
    /// Starts from the series' label brush. A non-null resource replaces that brush outright, even
    /// when the resource itself returns null. The result is then offset by the layout's akim()
    /// rectangle.
    /// </summary>
    internal static BrushRecord ResolveValueCore(FontResource resource, SeriesBase series, int index, IElement element)
    {
        BrushRecord brush = series.BuildLabel(index, element);
        if (resource != null)
        {
            // akim is set to null before the resource reads the layout, matching the order used in
            // RenderItemCore.
            series.Layout().akim((ColorModifier)null);
            brush = resource.__ne629fa6598d732768f7c726b(series.Layout());
        }

        // This reads akim() after the resource has run, so the offset uses whatever rectangle the
        // layout holds at that point.
        OffsetTexture(brush, series.Layout().akim());
        return brush;
    }

    /// <summary>
    /// Only texture brushes change: null and other brush types return untouched. A texture gets a
    /// translation by the bounds' corner appended to its transform. For example, bounds at (40, 25)
    /// append a translate of 40, 25 after any existing transform.
    /// </summary>
    private static void OffsetTexture(BrushRecord brush, RectangleF bounds)
    {
        if (brush == null)
        {
            return;
        }

        if (brush.rea() != PsBrushType.Texture)
        {
            return;
        }

        PsBrush texture = (PsBrush)(object)brush;
        // When akpq reports the texture's transform equals null, an identity TransformMatrix is
        // set first, so the translation has a matrix to append to.
        if (TransformMatrix.akpq(texture.reg(), (TransformMatrix)null))
        {
            texture.reh(new TransformMatrix());
        }

        texture.reg().akpo(bounds.X, bounds.Y, MatrixOrder.Append);
    }

    /// <summary>
    /// Acts only when the element has a pen and that pen's yhr() brush gives true on the test that
    /// HasFill negates. Then, if the element also has a fill brush, it passes that brush and
    /// LineJoin.Bevel to the pen's yhk.
    /// </summary>
    internal static void ApplyLineJoin(TextElement element)
    {
        if (element.ihx() == null)
        {
            return;
        }

        if (!element.ihx().yhr().__n7a61b53701befdae0eeeffae())
        {
            return;
        }

        if (element.ihy() != null)
        {
            element.ihx().yhk(element.ihy());
            element.ihx().yhk(LineJoin.Bevel);
        }
    }

    /// <summary>
    /// Unpacks the record into its line and pen style and forwards to UpdateSeriesValues.
    /// </summary>
    internal static void UpdateSeries(TextElement element, Record record, SeriesBase series, int index)
    {
        UpdateSeriesValues(element, record.yer(), record.yes(), series, index);
    }

    /// <summary>
    /// Passes the resolved brush and then the resolved pen to the element's ihx overloads. The
    /// brush resource is first replaced through AdjustFill when a pen style is given.
    /// </summary>
    internal static void UpdateSeriesValues(TextElement element, AxisLine line, PenStyle penStyle, SeriesBase series, int index)
    {
        element.ihx(ResolveValueCore(AdjustFill(line.yec(), penStyle), series, index, (IElement)element));
        element.ihx(RenderItemCore(line.yed(), series, index));
    }

    /// <summary>
    /// True when the element's fill brush passes HasFill, or else when its pen's brush does. A null
    /// brush or a null pen counts as no content.
    /// </summary>
    internal static bool HasContent(TextElement element)
    {
        if (!HasFill(element.ihy()))
        {
            return HasStroke(element.ihx());
        }

        return true;
    }

    /// <summary>
    /// A brush counts as fill when it is non-null and __n7a61b53701befdae0eeeffae() returns false.
    /// </summary>
    private static bool HasFill(BrushRecord brush)
    {
        if (brush != null)
        {
            return !brush.__n7a61b53701befdae0eeeffae();
        }

        return false;
    }

    /// <summary>
    /// A pen counts only through its yhr() brush, using the same test as HasFill.
    /// </summary>
    private static bool HasStroke(DrawingPen pen)
    {
        if (pen != null)
        {
            return HasFill(pen.yhr());
        }

        return false;
    }

    /// <summary>
    /// Returns resource unchanged when there is no pen style, or when __n8527a891e224136950ff32ca()
    /// does not give an spr5550. Otherwise that returned object gets a tile fill chosen by the
    /// picture format and is returned instead of resource.
    /// </summary>
    private static FontResource AdjustFill(FontResource resource, PenStyle penStyle)
    {
        if (penStyle == null)
        {
            return resource;
        }

        spr5550 copy = (object)resource.__n8527a891e224136950ff32ca() as spr5550;
        if (copy == null)
        {
            return resource;
        }

        switch (penStyle.agws())
        {
            // Stack and StackScale get a TileFill. Stretch and every other value fall through to
            // spr504.
            case PictureFormat.Stack:
            case PictureFormat.StackScale:
                copy.aehf((TileFillBase)new TileFill());
                break;
            case PictureFormat.Stretch:
            default:
                copy.aehf((TileFillBase)new spr504());
                break;
        }

        return copy;
    }

    /// <summary>
    /// Sums, per category index, the wbs() value of every series' point. The array is sized by
    /// chart.ioi(), so points beyond that count are ignored. For example, two series holding 3 and
    /// 5 at index 0 give a total of 8.
    /// </summary>
    internal static float[] ComputeSeriesTotals(ChartContext chart)
    {
        float[] totals = new float[chart.ioi()];
        foreach (ActionBuilder series in chart.ioc())
        {
            for (int i = 0; i < totals.Length; i++)
            {
                // asni(i) can return null where a series has no point; such an index adds nothing.
                DataPoint point = series.aput().asni(i);
                if (point != null)
                {
                    totals[i] += point.wbs();
                }
            }
        }

        // Any total for which MathHelper2.aiza returns true is replaced by 1.
        for (int i = 0; i < totals.Length; i++)
        {
            if (MathHelper2.aiza((double)totals[i]))
            {
                totals[i] = 1f;
            }
        }

        return totals;
    }

    /// <summary>
    /// Counts how many step-sized intervals cover the yis() extent, both ends included. For
    /// example, extent 100 with step 30 gives (int)(100 / 30 + 1) = (int)4.33 = 4. A step at least
    /// as large as the extent gives 1. Step must be positive for the division to be meaningful.
    /// </summary>
    internal static int CountSteps(float step, MeasureBox box, RenderContext context)
    {
        BorderFlags metrics = CreateMetrics(box, false, context);
        if (step >= metrics.yis())
        {
            return 1;
        }

        return (int)(metrics.yis() / step + 1f);
    }

    /// <summary>
    /// First turns every 'm' into 'M'. It then lowercases the captured group of the first
    /// HourMinuteRegex match, and after that of the first MinuteSecondRegex match, so only those
    /// letters end up lowercase.
    /// </summary>
    internal static string NormalizeDateCode(string code)
    {
        string result = code.Replace('m', 'M');
        result = LowerMinutes(result, true);
        result = LowerMinutes(result, false);
        return result;
    }

    /// <summary>
    /// Returns format unchanged when StringUtil.aaxq rejects the matched text. Otherwise every
    /// occurrence of the matched text in format is replaced by a copy in which every occurrence of
    /// the captured group is lowercased.
    /// </summary>
    private static string LowerMinutes(string format, bool afterHours)
    {
        Regex regex;
        int group;
        if (afterHours)
        {
            regex = HourMinuteRegex;
            group = HourMinuteGroup;
        }
        else
        {
            regex = MinuteSecondRegex;
            group = MinuteSecondGroup;
        }

        Match match = regex.Match(format);
        if (!StringUtil.aaxq(match.Value))
        {
            return format;
        }

        string minutes = match.Groups[group].Value;
        return format.Replace(match.Value, match.Value.Replace(minutes, minutes.ToLower()));
    }

    /// <summary>
    /// Reports whether text contains any '|'-separated piece of DateTokenPattern. The test is a
    /// plain, case-sensitive substring search, so regex syntax inside a piece is compared
    /// literally.
    /// </summary>
    internal static bool ContainsExcludedToken(string text)
    {
        // The token array is rebuilt on every call.
        string[] tokens = DateTokenPattern.Split(new char[] { '|' });
        for (int i = 0; i < tokens.Length; i++)
        {
            if (text.Contains(tokens[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes only when three checks all hold, in order. StringUtil.aaxq must accept the format, it
    /// must contain a DateTokenPattern token, and ValidFormatRegex must match what is left after
    /// StripRegex removes its matches.
    /// </summary>
    internal static bool IsValidFormat(string format)
    {
        if (!StringUtil.aaxq(format))
        {
            return false;
        }

        if (!ContainsExcludedToken(format))
        {
            return false;
        }

        string stripped = StripRegex.Replace(format, "");
        return ValidFormatRegex.IsMatch(stripped);
    }

    /// <summary>
    /// Same strip-then-match shape as IsValidFormat, but with no token requirement and
    /// NumericFormatRegex as the final test.
    /// </summary>
    internal static bool IsNumericString(string text)
    {
        if (!StringUtil.aaxq(text))
        {
            return false;
        }

        string stripped = StripRegex.Replace(text, "");
        return NumericFormatRegex.IsMatch(stripped);
    }

    /// <summary>
    /// Turns fractional layout values into a rectangle in the context's agtz() size. A null layout,
    /// or aohg() being true, keeps bounds. Each fraction is multiplied by the width or height.
    /// </summary>
    internal static RectangleF OffsetRect(RectangleF bounds, LayoutInfo layout, RenderContext context)
    {
        if (layout == null)
        {
            return bounds;
        }

        if (layout.aohg())
        {
            return bounds;
        }

        float x = (float)(context.agtz().Width * layout.aohm());
        float y = (float)(context.agtz().Height * layout.aoho());
        float width = (float)(context.agtz().Width * layout.aohj());
        float height = (float)(context.agtz().Height * layout.aohf());

        // When aohl() is 0 the width fraction is treated as a right edge, so x is subtracted. For
        // example, width 400, x fraction 0.1 and width fraction 0.6 give x = 40 and width 240 - 40
        // = 200. Height works the same way with aohh().
        if ((int)layout.aohl() == 0)
        {
            width -= x;
        }

        if ((int)layout.aohh() == 0)
        {
            height -= y;
        }

        // A width or height that ends up zero or negative is stretched to the far edge. For
        // example, x = 40 in a width of 400 gives 360.
        if (width <= 0f)
        {
            width = context.agtz().Width - x;
        }

        if (height <= 0f)
        {
            height = context.agtz().Height - y;
        }

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Builds a chart with a TextShape and one series whose value text is the given string.
    /// </summary>
    internal static ChartContext2 BuildFromString(string text)
    {
        ChartContext2 chart = CreateChart();
        AddSeries(chart, text);
        return chart;
    }

    /// <summary>
    /// Adds one series per item in order. Each item is cast to string by the foreach, so a
    /// non-string element throws InvalidCastException.
    /// </summary>
    internal static ChartContext2 BuildFromStrings(IEnumerable values)
    {
        ChartContext2 chart = CreateChart();
        foreach (string text in values)
        {
            AddSeries(chart, text);
        }

        return chart;
    }

    /// <summary>
    /// Every chart built here gets a new TextShape through akli before any series is added.
    /// </summary>
    private static ChartContext2 CreateChart()
    {
        ChartContext2 chart = new ChartContext2();
        chart.akli(new TextShape());
        return chart;
    }

    /// <summary>
    /// The item joins the chart's aklk() collection first. The spr2551 value is attached to it and
    /// only then receives the text through ile.
    /// </summary>
    private static void AddSeries(ChartContext2 chart, string text)
    {
        SeriesItem item = new SeriesItem();
        chart.aklk().aieh(item);
        spr2551 value = new spr2551();
        item.qyb((spr2722)value);
        value.ile(text);
    }

    /// <summary>
    /// Returns "" for a null point or for one whose wbq() is 0. Otherwise it returns the point's
    /// text, or, when that is longer than maxLength, '#' followed by the first maxLength
    /// characters. For example, "Quarterly" with maxLength 4 gives "#Quar".
    /// </summary>
    internal static string TruncateText(DataPoint point, int maxLength)
    {
        // A zero or negative limit is raised to 1, so Substring always keeps at least one
        // character.
        if (maxLength <= 0)
        {
            maxLength = 1;
        }

        string text = "";
        if (point == null)
        {
            return text;
        }

        if ((int)point.wbq() == 0)
        {
            return text;
        }

        text = point.__n6b86b273ff34fce19d6b804e();
        if (text.Length <= maxLength)
        {
            return text;
        }

        return string.Format("#{0}", (object)text.Substring(0, maxLength));
    }

    /// <summary>
    /// Returns 0 when iok() is false. Otherwise the available space is split into the slot count
    /// plus one gap, where the gap is measured in slots. The result is then scaled by percent and
    /// by the depth gap. For example, available 300, one slot and gap width 150 give a slot of 300
    /// / 2.5 = 120; percent 50 and gap depth 0 then give 60.
    /// </summary>
    internal static float ComputeBarWidth(ChartContext chart, float available, int percent)
    {
        if (!chart.iok())
        {
            return 0f;
        }

        int count = GetSlotCount(chart);
        // Both attributes are whole percentages; dividing by 100f keeps the arithmetic in float,
        // so 150 becomes 1.5 rather than 1.
        int gapWidth = (int)chart.iog().amqi(DmlChartAttrs.GapWidth);
        int gapDepth = (int)chart.iog().amqi(DmlChartAttrs.GapDepth);
        float slot = available / (count + gapWidth / 100f);
        float width = slot * (percent / 100f) * (1f + gapDepth / 100f);
        return width;
    }

    /// <summary>
    /// The checks run in order. A 3-D bar chart whose grouping value is 0 uses one slot per series.
    /// A 3-D bar chart with Standard grouping, any 3-D line chart, or a 3-D area chart that
    /// IsStacked rejects uses 2. Every other chart uses 1.
    /// </summary>
    private static int GetSlotCount(ChartContext chart)
    {
        Grouping grouping = (Grouping)chart.iog().amqi(DmlChartAttrs.Grouping);
        if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && (int)grouping == 0)
        {
            return chart.ioc().Count;
        }

        bool deep = chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == Grouping.Standard;
        deep |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Line3DChart;
        deep |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Area3DChart && !IsStacked(chart);
        if (deep)
        {
            return 2;
        }

        return 1;
    }

    /// <summary>
    /// True for the Stacked and PercentStacked groupings only.
    /// </summary>
    internal static bool IsStacked(ChartContext chart)
    {
        Grouping grouping = (Grouping)chart.iog().amqi(DmlChartAttrs.Grouping);
        if (grouping != Grouping.PercentStacked)
        {
            return grouping == Grouping.Stacked;
        }

        return true;
    }

    /// <summary>
    /// A null value gives "" and a null format gives value.ToString(). When the format holds a
    /// keyword, int and double values are read as day serials, turned into a DateTime by ToDate and
    /// handed to FormatObject. Every other case goes to FormatObject with date1904 false. Any
    /// exception falls back to value.ToString().
    /// </summary>
    internal static string FormatValue(object value, string format, bool date1904)
    {
        if (value == null)
        {
            return "";
        }

        if (format == null)
        {
            return value.ToString();
        }

        string result = "";
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        try
        {
            if (ContainsFormatKeyword(format))
            {
                // The TypeCode checks come before the unboxing casts, so (int)value and
                // (double)value match the boxed type and cannot throw.
                if (typeCode == TypeCode.Int32)
                {
                    DateTime date = ToDate((int)value);
                    return FormatObject((object)date, format, date1904);
                }

                if (typeCode == TypeCode.Double)
                {
                    DateTime date = ToDate((double)value);
                    return FormatObject((object)date, format, date1904);
                }
            }

            result = FormatObject(value, format, false);
        }
        catch (Exception)
        {
            result = value.ToString();
        }

        return result;
    }

    /// <summary>
    /// Checks each of the 32 keywords against format as written, then against its lowercase form,
    /// so a lowercase keyword also matches uppercase or mixed-case text. The array is rebuilt on
    /// every call, and IndexOf(string) uses a culture-sensitive comparison.
    /// </summary>
    public static bool ContainsFormatKeyword(string format)
    {
        string[] keywords = new string[]
        {
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16)
        };

        for (int i = 0; i < keywords.Length; i++)
        {
            if (format.IndexOf(keywords[i]) != -1)
            {
                return true;
            }

            if (format.ToLower().IndexOf(keywords[i]) != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds serial days to 1899-12-30 00:00:01, so every result carries that extra second. A
    /// negative serial returns the base date itself. A serial above the bound returns 9999-12-31
    /// 23:59:59.
    /// </summary>
    private static DateTime ToDate(double serial)
    {
        DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0d)
        {
            return baseDate;
        }

        if (serial > 2.95846599e+06)
        {
            return new DateTime(9999, 12, 31, 23, 59, 59);
        }

        // Serials below 60 gain one day. So serial 1 gives 1900-01-01, serials 59 and 60 both give
        // 1900-02-28, and 61 gives 1900-03-01.
        if (serial < 60d)
        {
            serial++;
        }

        DateTime result = baseDate + TimeSpan.FromDays(serial);
        return result;
    }

    /// <summary>
    /// Null gives null here, unlike FormatValue's "". A boolean returns the fixed string of its
    /// branch and a string passes through unchanged. Int and double values go through FormatNumber
    /// as double, and any other type or any exception gives ToString().
    /// </summary>
    internal static string FormatObject(object value, string format, bool date1904)
    {
        if (value == null)
        {
            return null;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return PdfNamedAction.b("", 12);
            }

            return PdfNamedAction.b("", 12);
        }

        if (typeCode == TypeCode.String)
        {
            return (string)value;
        }

        string result;
        try
        {
            if (typeCode == TypeCode.Int32)
            {
                result = FormatNumber(format, (double)(int)value);
            }
            else if (typeCode == TypeCode.Double)
            {
                result = FormatNumber(format, (double)value);
            }
            else
            {
                result = value.ToString();
            }
        }
        catch (Exception)
        {
            result = value.ToString();
        }

        return result;
    }

    /// <summary>
    /// A null or empty format, or a lone "$", gives plain ToString(). A format not starting with
    /// "$" goes to FormatConditional with date1904 false.
    /// </summary>
    private static string FormatNumber(string format, double value)
    {
        string code = format;
        if (code == null)
        {
            return value.ToString();
        }

        if (code == "")
        {
            return value.ToString();
        }

        if (code == "$")
        {
            return value.ToString();
        }

        if (!code.StartsWith("$"))
        {
            return FormatConditional(code, value, false);
        }

        // Every "$" is removed, and the remainder from index 7 on is appended to the number. A
        // remainder shorter than 7 characters makes Substring throw, and FormatObject's catch then
        // returns ToString().
        code = code.Replace("$", null);
        return value.ToString() + code.Substring(7);
    }

    /// <summary>
    /// Splits the format on ';' into sections, and a single section is formatted directly. With
    /// more sections, a leading bracketed condition picks section 0 when it holds and section 1
    /// otherwise. Without a usable condition, the sign decides.
    /// </summary>
    private static string FormatConditional(string format, double value, bool date1904)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length == 1)
        {
            return FormatSection(format, value, date1904);
        }

        // The length check guarantees index 2 exists before format[1] and format[2] are read.
        if (format.Length > 2 && format[0] == '[')
        {
            string op = null;
            switch (format[1])
            {
                case '<':
                    switch (format[2])
                    {
                        case '=':
                            op = PdfNamedAction.b("", 4);
                            break;
                        case '>':
                            op = PdfNamedAction.b("", 4);
                            break;
                        default:
                            op = PdfNamedAction.b("", 4);
                            break;
                    }
                    break;
                case '=':
                    op = PdfNamedAction.b("", 4);
                    break;
                case '>':
                    if (format[2] != '=')
                    {
                        op = PdfNamedAction.b("", 4);
                    }
                    else
                    {
                        op = PdfNamedAction.b("", 4);
                    }
                    break;
            }

            if (op != null)
            {
                // The operand starts after '[' plus the operator's length and ends before the
                // first ']'. For example, a one-character operator in "[>5]" leaves "5".
                int end = format.IndexOf(']');
                string operand = format.Substring(op.Length + 1, end - (op.Length + 1));
                // IsNumber screens the operand, and the conversion uses the invariant culture. A
                // conversion exception is swallowed, so the sign rule below decides instead.
                if (IsNumber(operand))
                {
                    try
                    {
                        double limit = Convert.ToDouble(operand, (IFormatProvider)CultureInfo.InvariantCulture);
                        if (MatchesCondition(value, limit, op))
                        {
                            return FormatSection(sections[0], value, date1904);
                        }

                        return FormatSection(sections[1], value, date1904);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // With no usable condition: positive values use section 0 and negative values section 1.
        // Zero uses section 2 when it exists, else section 0. For example, "0;(0);-" with 0 picks
        // "-".
        if (value > 0d)
        {
            return FormatSection(sections[0], value, date1904);
        }

        if (value < 0d)
        {
            return FormatSection(sections[1], value, date1904);
        }

        if (sections.Length >= 3)
        {
            return FormatSection(sections[2], value, date1904);
        }

        return FormatSection(sections[0], value, date1904);
    }

    /// <summary>
    /// Formats value with one section. It returns "" for a null or empty section. Next it tries the
    /// first pattern, then removes a marker and converts date codes. It then branches on whether a
    /// bracket marker is present, and the last fallback is comma scaling plus double.ToString.
    /// </summary>
    private static string FormatSection(string format, double value, bool date1904)
    {
        if (format == null)
        {
            return "";
        }

        if (format == "")
        {
            return "";
        }

        // A match settles the result at once. If group 1 did not take part, the section itself is
        // used as the .NET format string; otherwise a fixed format string is used.
        Match general = Regex.Match(format, PdfNamedAction.b("", 6));
        if (general.Success)
        {
            if (!general.Groups[1].Success)
            {
                return value.ToString(format);
            }

            return value.ToString(PdfNamedAction.b("", 6));
        }

        // Kept before conversion for the StartsWith check in the month branch.
        string original = format;
        format = format.Replace(PdfNamedAction.b("", 6), null);
        // Mode 1 matches neither 39 nor 49, so 'a', 'A', 'g', 'G', 'J' and 'T' are copied as
        // written.
        format = ConvertDateCodes(format, 1);
        // start == -1 selects the branch with no bracket marker. Otherwise the bracket handling
        // below runs.
        int start = format.IndexOf(PdfNamedAction.b("", 6));
        if (start == -1)
        {
            if (value == 0d)
            {
                format = format.Replace(PdfNamedAction.b("", 6), null);
            }

            // Quoted runs are removed before the date test, so letters inside quotes cannot make a
            // number section look like a date.
            string unquoted = StripQuotes(format);
            if (Regex.IsMatch(unquoted, DateTokenPattern, RegexOptions.IgnoreCase))
            {
                // Date sections format the DateTime from FromSerial, so date1904 shifts the serial
                // here.
                DateTime date = FromSerial(value, date1904);
                return date.ToString(format);
            }

            if (format.ToUpper() == PdfNamedAction.b("", 6) || format == PdfNamedAction.b("", 6))
            {
                return value.ToString();
            }

            if (format.IndexOf(PdfNamedAction.b("", 6)) != -1)
            {
                return value.ToString(format);
            }

            int quote = format.IndexOf(PdfNamedAction.b("", 6));
            if (quote == -1)
            {
                // With no such marker, the whole section goes to FormatScaled for comma scaling,
                // fractions and literal splitting.
                return FormatScaled(format, value);
            }

            // Sends each run outside double quotes through FormatScaled and copies quoted
            // characters literally. For example, with 2.5, 0.0"kg" yields FormatScaled("0.0", 2.5)
            // followed by kg; segmentStart then equals the length, so the builder is returned as
            // it is.
            StringBuilder builder = new StringBuilder();
            int segmentStart = 0;
            int i = 0;
            while (i < format.Length)
            {
                if (format[i] == '"')
                {
                    if (segmentStart < i)
                    {
                        builder.Append(FormatScaled(format.Substring(segmentStart, i - segmentStart), value));
                    }

                    i++;
                    while (i < format.Length)
                    {
                        if (format[i] == '"')
                        {
                            segmentStart = i + 1;
                            break;
                        }

                        builder.Append(format[i]);
                        i++;
                    }
                }

                i++;
            }

            if (segmentStart >= format.Length)
            {
                return builder.ToString();
            }

            // For a tail after the last quote, a negative value puts '-' at the very front and
            // formats the tail with the absolute value.
            if (value < 0d)
            {
                builder.Insert(0, '-');
                builder.Append(FormatScaled(format.Substring(segmentStart), -value));
            }
            else
            {
                builder.Append(FormatScaled(format.Substring(segmentStart), value));
            }

            return builder.ToString();
        }

        // Without a closing marker the value falls back to plain ToString().
        int end = format.IndexOf(PdfNamedAction.b("", 6));
        if (end == -1)
        {
            return value.ToString();
        }

        // A '$' right after the opening marker selects this branch. start == 0 means the bracket
        // opens the section.
        if (format[start + 1] == '$')
        {
            if (start == 0)
            {
                // The prefix is the bracket content after its first two characters, up to end, and
                // it is cut at the first occurrence of a further marker.
                string prefix = format.Substring(2, end - 2);
                int dash = prefix.IndexOf(PdfNamedAction.b("", 6));
                if (dash != -1)
                {
                    prefix = prefix.Substring(0, dash);
                }

                format = format.Substring(end + 1);
                if (format.ToLower() == PdfNamedAction.b("", 6))
                {
                    return value.ToString();
                }

                format = format.Replace(PdfNamedAction.b("", 6), "");
                // CountScale turns trailing commas after a digit placeholder into a divisor. For
                // example, "0," gives 1000, and 2500 becomes 2.5 before formatting.
                int scale = CountScale(format, ',');
                if (scale > 1)
                {
                    value /= scale;
                }

                string number = value.ToString(format);
                return string.Concat(prefix, number);
            }

            // A section wrapped in parentheses is matched by a regex. groups.Count is 1 only when
            // that pattern defines no capture groups; the inside is then formatted and wrapped in
            // two fixed strings. Otherwise each group is appended in turn.
            if (format[0] == '(' && format[format.Length - 1] == ')')
            {
                Regex pattern = new Regex(PdfNamedAction.b("", 6), RegexOptions.IgnoreCase);
                GroupCollection groups = pattern.Match(format).Groups;
                if (groups.Count == 1)
                {
                    return string.Concat(PdfNamedAction.b("", 6), value.ToString(format.Substring(1, format.Length - 2)), PdfNamedAction.b("", 6));
                }

                string inner = "";
                for (int k = 1; k < groups.Count; k++)
                {
                    string part = groups[k].Value;
                    // In the first group a '$' at index 1 drops the group, but the character at
                    // index 2 is kept when index 3 holds '-'.
                    if (k == 1 && part[1] == '$')
                    {
                        if (part.Length > 3 && part[3] == '-')
                        {
                            inner = inner + part[2];
                        }

                        continue;
                    }

                    // A group that is empty once the marker is removed is copied literally; any
                    // other group is used as a .NET format for the value.
                    if (part.Replace(PdfNamedAction.b("", 6), null) == "")
                    {
                        inner += part;
                    }
                    else
                    {
                        inner += value.ToString(part);
                    }
                }

                return string.Concat(PdfNamedAction.b("", 6), inner, PdfNamedAction.b("", 6));
            }

            // Each case-insensitive match adds the text before it plus its own characters from
            // index 2 up to the first '-'. The text after the last match is appended without a
            // leading '*' and without a two-character ending marker. The whole built string then
            // becomes the .NET format.
            StringBuilder text = new StringBuilder();
            int position = 0;
            foreach (Match token in Regex.Matches(format, PdfNamedAction.b("", 6), RegexOptions.IgnoreCase))
            {
                if (!token.Success)
                {
                    continue;
                }

                start = token.Index;
                int tokenEnd = token.Length + start;
                text.Append(format.Substring(position, start));
                for (int k = start + 2; k < tokenEnd; k++)
                {
                    if (format[k] == '-')
                    {
                        break;
                    }

                    text.Append(format[k]);
                }

                position = tokenEnd;
            }

            if (position != 0)
            {
                if (position < format.Length - 1 && format[position] == '*')
                {
                    position++;
                }

                int length = format.Length - position;
                if (format.EndsWith(PdfNamedAction.b("", 6)))
                {
                    length -= 2;
                }

                text.Append(format.Substring(position, length));
            }

            // When nothing was built, the number is formatted with the text before the marker, and
            // the bracket content after its first two characters is appended.
            if (text.Length == 0)
            {
                return string.Concat(value.ToString(format.Substring(0, start)), format.Substring(start + 2, end - start - 2));
            }

            return value.ToString(text.ToString());
        }

        // Without '$', the bracket is cut out and the section trimmed, and the marker pair is
        // searched again in what remains.
        format = format.Remove(start, end - start + 1).Trim();
        start = format.IndexOf(PdfNamedAction.b("", 6));
        end = format.IndexOf(PdfNamedAction.b("", 6));
        if (start != -1 && format[start + 1] == '$')
        {
            if (start == 0)
            {
                string prefix = format.Substring(2, end - 2);
                int dash = prefix.IndexOf(PdfNamedAction.b("", 6));
                if (dash != -1)
                {
                    prefix = prefix.Substring(0, dash);
                }

                format = format.Substring(end + 1);
                // A '*' directly after the bracket is dropped together with the spaces that
                // follow.
                if (format[0] == '*')
                {
                    format = format.Substring(1).Trim();
                }

                if (format.EndsWith(PdfNamedAction.b("", 6)))
                {
                    format = format.Substring(0, format.Length - 1);
                }

                // When the remaining text equals this fixed code, ignoring case, the value is read
                // as a date and only its month is shown. That is one of twelve fixed strings when
                // the original section starts with a certain marker, and otherwise the month
                // number 1 to 12.
                if (string.Compare(PdfNamedAction.b("", 6), format, true) == 0)
                {
                    DateTime date = FromSerial(value, date1904);
                    int month = date.Month;
                    if (original.StartsWith(PdfNamedAction.b("", 6)))
                    {
                        switch (month)
                        {
                            case 1:
                                return PdfNamedAction.b("", 6);
                            case 2:
                                return PdfNamedAction.b("", 6);
                            case 3:
                                return PdfNamedAction.b("", 6);
                            case 4:
                                return PdfNamedAction.b("", 6);
                            case 5:
                                return PdfNamedAction.b("", 6);
                            case 6:
                                return PdfNamedAction.b("", 6);
                            case 7:
                                return PdfNamedAction.b("", 6);
                            case 8:
                                return PdfNamedAction.b("", 6);
                            case 9:
                                return PdfNamedAction.b("", 6);
                            case 10:
                                return PdfNamedAction.b("", 6);
                            case 11:
                                return PdfNamedAction.b("", 6);
                            case 12:
                                return PdfNamedAction.b("", 6);
                        }
                    }

                    return month.ToString();
                }

                // A two-character ending on the formatted number is cut before the prefix is put
                // in front.
                string number = value.ToString(format);
                if (number.EndsWith(PdfNamedAction.b("", 6)))
                {
                    number = number.Substring(0, number.Length - 2);
                }

                return string.Concat(prefix, number);
            }

            if (format[0] == '(' && format[format.Length - 1] == ')')
            {
                Regex pattern = new Regex(PdfNamedAction.b("", 6), RegexOptions.IgnoreCase);
                GroupCollection groups = pattern.Match(format).Groups;
                if (groups.Count == 1)
                {
                    return string.Concat(PdfNamedAction.b("", 6), value.ToString(format.Substring(1, format.Length - 2)), PdfNamedAction.b("", 6));
                }

                string inner = "";
                for (int k = 1; k < groups.Count; k++)
                {
                    string part = groups[k].Value;
                    // A group containing the marker adds one fixed string when it is three
                    // characters long or has '-' at index 2; otherwise it adds its character at
                    // index 2.
                    if (part.IndexOf(PdfNamedAction.b("", 6)) != -1)
                    {
                        if (part.Length == 3 || part[2] == '-')
                        {
                            inner += PdfNamedAction.b("", 6);
                        }
                        else
                        {
                            inner = inner + part[2];
                        }
                    }
                    else if (part.Replace(PdfNamedAction.b("", 6), null) == "")
                    {
                        inner += part;
                    }
                    else
                    {
                        inner += value.ToString(part);
                    }
                }

                return string.Concat(PdfNamedAction.b("", 6), inner, PdfNamedAction.b("", 6));
            }

            // A '$' bracket that is neither at the start nor inside parentheses: the number is
            // formatted with the text before it, and the bracket content after two characters is
            // appended.
            return string.Concat(value.ToString(format.Substring(0, start)), format.Substring(start + 2, end - start - 2));
        }

        // Final fallback: trailing commas after a placeholder scale the value, then .NET formats
        // it.
        int divisor = CountScale(format, ',');
        if (divisor > 1)
        {
            value /= divisor;
        }

        return value.ToString(format);
    }

    /// <summary>
    /// Accepts digits with at most one '.', a sign only at index 0, and at most one 'E' that must
    /// be followed by a sign and at least one more character. Group separators of the current
    /// culture are allowed only before any '.', at least four positions apart, and with at least
    /// three characters after them. At least one digit is required. Under a ',' culture "1,000" and
    /// "-2.5E+3" pass, while "1,00" and "1E5" fail.
    /// </summary>
    private static bool IsNumber(string text)
    {
        if (text == null)
        {
            return false;
        }

        if (text == "")
        {
            return false;
        }

        // Only surrounding whitespace is forgiven; a string of spaces trims to nothing and fails.
        text = text.Trim();
        if (text.Length == 0)
        {
            return false;
        }

        int dots = 0;
        int exponents = 0;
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
                dots++;
                if (dots > 1)
                {
                    return false;
                }

                if (text.Length == 1)
                {
                    return false;
                }

                continue;
            }

            if (ch == '+' || ch == '-')
            {
                if (i != 0)
                {
                    return false;
                }

                if (text.Length == 1)
                {
                    return false;
                }

                continue;
            }

            if (ch == 'E')
            {
                if (text.Length == 1)
                {
                    return false;
                }

                if (i == 0)
                {
                    return false;
                }

                if (i > text.Length - 3)
                {
                    return false;
                }

                if (text[i + 1] != '+' && text[i + 1] != '-')
                {
                    return false;
                }

                exponents++;
                if (exponents > 1)
                {
                    return false;
                }

                // Skipping the sign after 'E' keeps the sign rule, which allows a sign only at
                // index 0, from rejecting it.
                i++;
                continue;
            }

            // Any character other than digits, '.', signs and 'E' fails once a '.' has appeared,
            // so separators are allowed only in the integer part.
            if (dots != 0)
            {
                return false;
            }

            if (ch != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                return false;
            }

            if (lastSeparator != -1 && i - lastSeparator <= 3)
            {
                return false;
            }

            lastSeparator = i;
            if (i + 3 >= text.Length)
            {
                return false;
            }
        }

        return hasDigit;
    }

    /// <summary>
    /// Drops every double-quoted run together with its quotes; an unclosed quote drops the rest of
    /// the text. For example, 0.0"kg" gives 0.0.
    /// </summary>
    private static string StripQuotes(string text)
    {
        int length = text.Length;
        StringBuilder builder = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            if (text[i] != '"')
            {
                builder.Append(text[i]);
                continue;
            }

            i++;
            while (i < length && text[i] != '"')
            {
                i++;
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Compares the operator against each fixed string in turn. The first branch accepts
    /// NearlyEqual values or values within 1e-16. The two strict branches reject nearly equal
    /// values before comparing. The two inclusive branches also accept values within 1e-16. The
    /// last branch is true unless the values differ by no more than double.Epsilon. A null or
    /// unknown operator gives false.
    /// </summary>
    private static bool MatchesCondition(double value, double limit, string op)
    {
        if (op == null)
        {
            return false;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            if (NearlyEqual(value, limit))
            {
                return true;
            }

            return Math.Abs(value - limit) <= 1e-16;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            if (NearlyEqual(value, limit))
            {
                return false;
            }

            return value < limit;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            if (NearlyEqual(value, limit))
            {
                return false;
            }

            return value > limit;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            if (value < limit)
            {
                return true;
            }

            return Math.Abs(value - limit) <= 1e-16;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            if (value > limit)
            {
                return true;
            }

            return Math.Abs(value - limit) <= 1e-16;
        }

        if (op == PdfNamedAction.b("", 15))
        {
            return !(Math.Abs(value - limit) <= double.Epsilon);
        }

        return false;
    }

    /// <summary>
    /// Unlike ToDate there is no extra second and no lower clamp, and serials above the bound give
    /// DateTime.MaxValue. For example, serial 0 with date1904 false becomes 1, and FromOADate(1) is
    /// 1899-12-31.
    /// </summary>
    private static DateTime FromSerial(double serial, bool date1904)
    {
        if (serial > 2.95846599e+06)
        {
            return DateTime.MaxValue;
        }

        if (date1904)
        {
            // The 1462-day shift comes before the below-60 step, so any non-negative serial with
            // date1904 set skips that step.
            serial += 1462d;
        }

        if (serial < 60d)
        {
            serial++;
        }

        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Strips trailing commas from the number part and divides by 1000 per comma, then picks a
    /// formatter. Fraction patterns go to FormatFraction, quoted text or exponent letters go
    /// straight to .NET, and otherwise a regex splits a literal prefix and suffix around the
    /// numeric middle.
    /// </summary>
    private static string FormatScaled(string format, double value)
    {
        if (format.EndsWith(PdfNamedAction.b("", 4)) || format.EndsWith(PdfNamedAction.b("", 4)))
        {
            int commas = 0;
            int last = format.Length - 1;
            // A trailing ')' is stepped over, so commas directly before it still count.
            if (format[last] == ')')
            {
                last--;
            }

            int i = last;
            while (i >= 0 && format[i] == ',')
            {
                commas++;
                i--;
            }

            value /= Math.Pow(1000d, (double)commas);
            format = format.Remove(last - commas + 1, commas);
        }
        else
        {
            // Scans back from the end to the last digit, '#' or '.', counting commas on the way.
            // For example, "#,##0,," stops at '0' with two commas, so 2,500,000 becomes 2.5 and
            // the format becomes "#,##0".
            int commas = 0;
            int i = format.Length - 1;
            while (i >= 0)
            {
                char ch = format[i];
                if (char.IsDigit(ch) || ch == '#' || ch == '.')
                {
                    break;
                }

                if (ch == ',')
                {
                    commas++;
                }

                i--;
            }

            if (commas > 0)
            {
                value /= Math.Pow(1000d, (double)commas);
                if (i >= 0)
                {
                    format = format.Remove(i + 1, commas);
                }
                else
                {
                    // With no placeholder anywhere, the leading characters are cut instead.
                    format = format.Substring(commas);
                }
            }
        }

        if (format.IndexOf(PdfNamedAction.b("", 4)) != -1 || format.IndexOf("??") != -1)
        {
            return FormatFraction(format, value);
        }

        if (format.IndexOf('"') != -1)
        {
            return value.ToString(format);
        }

        if (format.IndexOf('E') != -1 || format.IndexOf('e') != -1)
        {
            return value.ToString(format);
        }

        if (format.StartsWith(PdfNamedAction.b("", 4)))
        {
            // Replace removes every occurrence of this string, not only the leading one.
            format = format.Replace(PdfNamedAction.b("", 4), null);
        }

        // The regex is built on every call. Group 1 and group 3 are copied as text around the
        // number formatted with group 2.
        Regex pattern = new Regex(PdfNamedAction.b("", 4));
        Match match = pattern.Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }

        return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(PdfNamedAction.b("", 4), null)) + match.Groups[3].Value;
    }

    /// <summary>
    /// Scans from the end and skips quoted runs. A '#' or '0' reached before any comma means no
    /// scaling, so it returns 1. A comma run directly after a placeholder gives 1000 per comma:
    /// "0,," returns 1,000,000. A comma run after any other character resets to 1 and the scan goes
    /// on leftward from that character.
    /// </summary>
    private static int CountScale(string format, char separator)
    {
        int length = format.Length;
        int scale = 1;
        int i = length - 1;
        while (i >= 0)
        {
            char ch = format[i];
            if (ch == '"')
            {
                i--;
                while (i >= 0 && format[i] != '"')
                {
                    i--;
                }
            }
            else if (ch == '#' || ch == '0')
            {
                return 1;
            }
            else if (ch == separator)
            {
                scale = 1000;
                i--;
                while (i >= 0)
                {
                    char previous = format[i];
                    if (previous == '#' || previous == '0')
                    {
                        return scale;
                    }

                    if (previous != separator)
                    {
                        i++;
                        scale = 1;
                        break;
                    }

                    scale *= 1000;
                    i--;
                }
            }

            i--;
        }

        return scale;
    }

    /// <summary>
    /// Differences below double.Epsilon are equal. Differences below 0.0001 compare both values
    /// converted to decimal, which keeps about 15 significant digits, so 0.1 + 0.2 equals 0.3. The
    /// magnitude check keeps left inside decimal's range of about 7.9e28 so the cast cannot
    /// overflow. Larger differences use exact ==.
    /// </summary>
    private static bool NearlyEqual(double left, double right)
    {
        double difference = Math.Abs(left - right);
        if (difference < double.Epsilon)
        {
            return true;
        }

        if (difference < 0.0001 && Math.Abs(left) < 7.922816251426434e+28)
        {
            return (decimal)left == (decimal)right;
        }

        return left == right;
    }

    /// <summary>
    /// Text before the first space formats the whole part; the rest is the fraction pattern. A
    /// whole value prints with that whole format, or with "0.#####" when there is none. A whole
    /// format also reduces value to its fractional part; without one the fraction is improper.
    /// </summary>
    private static string FormatFraction(string format, double value)
    {
        int space = format.IndexOf(' ');
        string wholeFormat = null;
        double whole = Math.Floor(value);
        double fraction = value - whole;
        if (space != -1)
        {
            wholeFormat = format.Substring(0, space);
            format = format.Substring(space + 1);
        }

        StringBuilder builder = new StringBuilder();
        if (whole == value)
        {
            if (wholeFormat == null)
            {
                return value.ToString("0.#####");
            }

            return value.ToString(wholeFormat);
        }

        if (wholeFormat != null)
        {
            builder.Append(whole.ToString(wholeFormat));
            builder.Append(' ');
            value -= whole;
        }

        string[] parts = format.Split(new char[] { '/' });
        if (parts.Length == 1)
        {
            return builder.ToString();
        }

        int numerator = 0;
        int denominator = 2;
        // With a fixed denominator, value × denominator is rounded to the nearest integer. For
        // example, 2.3 with "0 #/4" gives "2 ", then (int)(0.3 × 4 + 0.5) = 1, and 1 joins "4"
        // through a fixed separator. A denominator that is not a number makes int.Parse throw,
        // which FormatObject's catch turns into ToString().
        if (parts[1].IndexOf('?') == -1)
        {
            denominator = int.Parse(parts[1]);
            numerator = (int)(value * denominator + 0.5);
            // Rounding up to a full unit returns whole + 1 alone; for example, 2.9 with "/4"
            // rounds to 4 of 4 and returns 3 through wholeFormat.
            if (numerator == denominator)
            {
                double next = whole + 1d;
                return next.ToString(wholeFormat);
            }

            if (numerator == 0)
            {
                return builder.ToString();
            }

            builder.Append(numerator);
            builder.Append(PdfNamedAction.b("", 12));
            builder.Append(parts[1]);
            return builder.ToString();
        }

        // '?' denominators try every value from 2 below 10^(pattern length) and keep the one where
        // fraction × d is closest to an integer; the first best wins ties. For example, 0.75 with
        // "?/?" tests 2 to 9: d = 2 leaves an error of 0.5, d = 3 leaves 0.25, and d = 4 leaves 0,
        // so the answer is 3 over 4.
        int limit = (int)Math.Pow(10d, (double)parts[1].Length);
        double bestError = 1d;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = fraction * candidate;
            error -= (int)error;
            if (!(error < 0.5))
            {
                error = 1d - error;
            }

            if (error < bestError)
            {
                bestError = error;
                denominator = candidate;
            }
        }

        numerator = (int)(value * denominator + 0.5);
        if (numerator == 0)
        {
            return PdfNamedAction.b("", 12);
        }

        builder.Append(numerator);
        builder.Append(PdfNamedAction.b("", 12));
        builder.Append(denominator);
        return builder.ToString();
    }

    /// <summary>
    /// Rewrites date and time codes into .NET custom format letters and copies every other
    /// character. 'y' and 'd' are lowercased, 'h' becomes 'H', and each 'm' run becomes 'm' or 'M'
    /// depending on its neighbours. Mode 39 maps 'a' and 'g' to 'y' and 'd', and mode 49 maps 'J'
    /// and 'T' to 'y' and 'd'.
    /// </summary>
    private static string ConvertDateCodes(string format, int mode)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int index = 0;
        while (index < length)
        {
            char ch = format[index];
            switch (ch)
            {
                // A double-quoted run is copied unchanged up to and including its closing quote;
                // an unclosed run copies the rest of the format.
                case '"':
                    builder.Append(format[index]);
                    index++;
                    while (index < length)
                    {
                        builder.Append(format[index]);
                        if (format[index] == '"')
                        {
                            break;
                        }

                        index++;
                    }
                    break;
                // An apostrophe writes a fixed string, then one apostrophe for each further
                // apostrophe and the escaped character for each backslash. The next other
                // character ends the run with '"', and index-- makes the outer loop process that
                // character normally.
                case '\'':
                    builder.Append(PdfNamedAction.b("", 6));
                    while (true)
                    {
                        index++;
                        if (index >= length)
                        {
                            builder.Append('"');
                            break;
                        }

                        if (format[index] == '\'')
                        {
                            builder.Append('\'');
                            continue;
                        }

                        if (format[index] == '\\')
                        {
                            builder.Append(format[index + 1]);
                            index++;
                            continue;
                        }

                        builder.Append('"');
                        index--;
                        break;
                    }
                    break;
                case '*':
                    break;
                // A backslash is kept unless it is followed by a space, apostrophe, '-' or '/'.
                // The following character is processed on the next pass either way, and a trailing
                // backslash is dropped.
                case '\\':
                    if (index + 1 < length)
                    {
                        char next = format[index + 1];
                        if (next != ' ' && next != '\'' && next != '-' && next != '/')
                        {
                            builder.Append(format[index]);
                        }
                    }
                    break;
                // '_' drops itself and the character after it, unless it is the last character.
                case '_':
                    if (index != length - 1)
                    {
                        index++;
                    }
                    break;
                case 'a':
                case 'A':
                    // Counts every lowercase 'a' after this point, not only adjacent ones. A count
                    // of at least 3 writes one of two fixed strings, one for exactly 3 and one for
                    // more, and skips count - 1 characters.
                    if (format.Length - index >= 3)
                    {
                        int count = 1;
                        for (int k = index + 1; k < format.Length; k++)
                        {
                            if (format[k] == 'a')
                            {
                                count++;
                            }
                        }

                        if (count >= 3)
                        {
                            if (count != 3)
                            {
                                builder.Append(PdfNamedAction.b("", 6));
                            }
                            else
                            {
                                builder.Append(PdfNamedAction.b("", 6));
                            }

                            index += count - 1;
                            break;
                        }
                    }

                    // An "AM/PM"-shaped run writes a fixed string and turns every 'H' already
                    // written into 'h'; an 'H' written later stays uppercase. In mode 49 nothing
                    // is written when the format starts with a certain fixed string, but the five
                    // characters are still skipped.
                    if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M')
                    {
                        if (mode != 49)
                        {
                            builder.Append(PdfNamedAction.b("", 6));
                            builder.Replace('H', 'h');
                        }
                        else if (!format.StartsWith(PdfNamedAction.b("", 6)))
                        {
                            builder.Append(PdfNamedAction.b("", 6));
                            builder.Replace('H', 'h');
                        }

                        index += 4;
                        break;
                    }

                    if (mode != 39)
                    {
                        builder.Append(format[index]);
                    }
                    else
                    {
                        builder.Append('y');
                    }
                    break;
                case 'y':
                case 'Y':
                    builder.Append('y');
                    break;
                case 'd':
                case 'D':
                    builder.Append('d');
                    break;
                case 'g':
                case 'G':
                    if (mode != 39)
                    {
                        builder.Append(format[index]);
                    }
                    else
                    {
                        builder.Append('d');
                    }
                    break;
                case 'J':
                    if (mode != 49)
                    {
                        builder.Append('J');
                    }
                    else
                    {
                        builder.Append('y');
                    }
                    break;
                case 'T':
                    if (mode != 49)
                    {
                        builder.Append('T');
                    }
                    else
                    {
                        builder.Append('d');
                    }
                    break;
                case 'h':
                case 'H':
                    // A second 'h' is dropped unless a ':' follows it. So "hh:mm" keeps "HH",
                    // while "hh" at the end becomes "H".
                    if (index != 0 && format[index - 1] == 'h' && (index >= length - 1 || format[index + 1] != ':'))
                    {
                        break;
                    }

                    builder.Append('H');
                    break;
                case 'm':
                case 'M':
                    {
                        // The run takes only lowercase 'm' after its first letter. It becomes 'm'
                        // when an 'h', 's' or ':' sits directly before or after it, and 'M'
                        // otherwise. For example, "h:mm" gives "mm" and "mm/dd" gives "MM";
                        // continue skips the shared index++.
                        int end = index + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }

                        char code;
                        if (index > 0 && IsTimeChar(format[index - 1]))
                        {
                            code = 'm';
                        }
                        else if (end < length && IsTimeChar(format[end]))
                        {
                            code = 'm';
                        }
                        else
                        {
                            code = 'M';
                        }

                        builder.Append(code, end - index);
                        index = end;
                        continue;
                    }
                default:
                    builder.Append(format[index]);
                    break;
            }

            index++;
        }

        string result = builder.ToString();
        // Only in mode 49, and only when the result starts with a certain fixed string, every
        // occurrence of one fixed string is replaced by another.
        if (mode == 49 && result.StartsWith(PdfNamedAction.b("", 6)))
        {
            result = result.Replace(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        }

        return result;
    }

    /// <summary>
    /// Only lowercase 'h', lowercase 's' and ':' count, so an 'm' run next to 'H' or 'S' becomes
    /// 'M'.
    /// </summary>
    private static bool IsTimeChar(char ch)
    {
        if (ch == 'h')
        {
            return true;
        }

        if (ch == 's')
        {
            return true;
        }

        return ch == ':';
    }
}
