/*
 * Static helpers that turn chart settings into drawing objects and turn numeric cell values into
 * display text for a chart renderer. The drawing half resolves run properties from a ChartContext
 * into fonts, colors, pens and brushes, then hands them to LineShape objects. The layout half
 * scales label rectangles and 3D bar widths from the plot size and chart attributes. The text half
 * passes a value through FormatValue, FormatObjectValue, FormatNumber, FormatSections and
 * FormatSection, which use ConvertDateCodes, FormatDigits, FormatFraction and GetScaleDivisor to
 * map spreadsheet-style number codes onto .NET custom format strings. The only shared state is the
 * set of pattern fields built once in the static constructor, though several drawing helpers also
 * write into the caller's workbook Style.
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

/// <summary>
/// Holds only static members; the private constructor stops instances, and every pattern field is
/// filled by the static constructor before first use.
/// </summary>
internal class ChartFormatHelper
{
    /// <summary>
    /// Used two ways: ContainsSkipToken splits it on '|' into plain substrings, while FormatSection
    /// passes the whole string to Regex.IsMatch with IgnoreCase, so it has to stay valid both as a
    /// token list and as a regex alternation.
    /// </summary>
    private static readonly string skipTokens;
    /// <summary>
    /// Removes parts of a format code before numberFormatRegex or dateFormatRegex tests it; shared
    /// by IsCustomNumberFormat and IsDateFormatCode.
    /// </summary>
    private static Regex cleanupRegex;
    private static Regex numberFormatRegex;
    private static Regex dateFormatRegex;
    /// <summary>
    /// Used by LowercaseMinutes when afterHours is true, where capture group 5 holds the minute
    /// text, so the pattern must keep that group numbering.
    /// </summary>
    private static Regex hourMinuteRegex;
    /// <summary>
    /// Used when afterHours is false, with the minute text in capture group 1.
    /// </summary>
    private static Regex minuteSecondRegex;

    private ChartFormatHelper()
    {
    }

    /// <summary>
    /// Resolves the primary or secondary font through ResolveFont and returns its zal() value;
    /// ResolveFont overwrites workbook.Style, so workbook must not be null.
    /// </summary>
    internal static float ComputeAxisMinimum(ChartWorkbook workbook, ChartContext context, bool useSecondary)
    {
        FontDescriptor2 font = ResolveFont(workbook, useSecondary, context);
        return font.zal();
    }

    /// <summary>
    /// Same resolution path as ComputeAxisMinimum but returns zap(); calling both with different
    /// useSecondary values leaves workbook.Style holding whichever properties were copied last.
    /// </summary>
    internal static float ComputeAxisMaximum(ChartWorkbook workbook, ChartContext context, bool useSecondary)
    {
        FontDescriptor2 font = ResolveFont(workbook, useSecondary, context);
        return font.zap();
    }

    /// <summary>
    /// Passes text to the resolved font's zat(), so the result depends on the text as well as on
    /// the run properties chosen by useSecondary.
    /// </summary>
    internal static float ComputeTextAxisValue(string text, ChartWorkbook workbook, ChartContext context, bool useSecondary)
    {
        FontDescriptor2 font = ResolveFont(workbook, useSecondary, context);
        return font.zat(text);
    }

    /// <summary>
    /// Picks ovs() for the secondary case and ovr() otherwise from the style resolver, copies those
    /// properties into workbook.Style and builds the FontDescriptor2 from that style. The copy
    /// mutates the caller's workbook, and every font-based method here goes through this step.
    /// </summary>
    private static FontDescriptor2 ResolveFont(ChartWorkbook workbook, bool useSecondary, ChartContext context)
    {
        RunProperties properties = useSecondary ? context.StyleResolver().owu().ovs() : context.StyleResolver().owu().ovr();
        workbook.Style.CopyFrom(properties);
        return context.Workbook().__n5feceb66ffc86f38d952786c(workbook.Style);
    }

    /// <summary>
    /// Returns a color taken from the fill of the primary run properties. When workbook is given,
    /// its Style receives the copied properties; when it is null a throwaway RunProperties is used
    /// instead, so the call also works without a workbook.
    /// </summary>
    internal static ArgbColor BuildSeriesStyle(ChartWorkbook workbook, ChartContext context)
    {
        RunProperties properties = workbook != null ? workbook.Style : new RunProperties();
        // Copying ovr() over the chosen properties means the resolver's settings win over whatever
        // the workbook style held before.
        properties.CopyFrom(context.StyleResolver().owu().ovr());
        // The fill is dereferenced without a null check here, unlike the outline path in
        // ResolveSeriesStyle, so GetFill must return a fill.
        return properties.GetFill().__n8527a891e224136950ff32ca(context.StyleResolver().owv().jgn());
    }

    /// <summary>
    /// Same property setup as BuildSeriesStyle, but reads the outline's fill instead;
    /// ArgbColor.abhb is returned whenever the outline or its fill format is missing.
    /// </summary>
    internal static ArgbColor ResolveSeriesStyle(ChartWorkbook workbook, ChartContext context)
    {
        RunProperties properties = workbook != null ? workbook.Style : new RunProperties();
        properties.CopyFrom(context.StyleResolver().owu().ovr());
        ArgbColor color = ArgbColor.abhb;
        if (properties.GetOutline() != null && properties.GetOutline().FillFormat() != null)
        {
            color = properties.GetOutline().FillFormat().__n8527a891e224136950ff32ca(context.StyleResolver().owv().jgn());
        }
        return color;
    }

    /// <summary>
    /// Takes the element from lines.yvz() and delegates to BuildPlotElementCore.
    /// </summary>
    internal static Pen2 BuildPlotElement(ChartLines lines, FillStyle style, int index)
    {
        return BuildPlotElementCore(lines.yvz(), style, index);
    }

    /// <summary>
    /// Builds the pen for series index. A LineFormat whose fill is an EmptyBrush short-circuits to
    /// a zero-width abhb pen; otherwise the style's default pen for index is kept unless the
    /// element produces its own. A final null check guarantees that callers always get a Pen2.
    /// </summary>
    internal static Pen2 BuildPlotElementCore(IChainable element, FillStyle style, int index)
    {
        LineFormat line = element as LineFormat;
        if (line != null && line.FillFormat is EmptyBrush)
        {
            return new Pen2(ArgbColor.abhb, 0f);
        }
        Pen2 pen = style.jgn(index);
        if (element != null)
        {
            // The element is registered on the style and the style's axis reference is cleared
            // before the element builds its pen, so the element works against a state with no
            // axis.
            style.jgq(element, index);
            style.jgn().alac((ChartAxis2)null);
            Pen2 custom = element.__n5feceb66ffc86f38d952786c(style.jgn());
            // A null from the element keeps the default pen from style.jgn(index).
            if (custom != null)
            {
                pen = custom;
            }
        }
        if (pen == null)
        {
            pen = new Pen2(ArgbColor.abhb, 0f);
        }
        return pen;
    }

    /// <summary>
    /// Takes the fill definition from lines.yvy() and delegates to BuildSeriesRendererCore with the
    /// owner node.
    /// </summary>
    internal static BrushElement BuildSeriesRenderer(ChartLines lines, FillStyle style, int index, TreeNode owner)
    {
        return BuildSeriesRendererCore(lines.yvy(), style, index, owner);
    }

    /// <summary>
    /// Starts from the style's brush for index and owner; when a definition exists it replaces that
    /// brush outright with whatever the definition builds, even a null. The result goes through
    /// AlignTexture with the bounds from style.jgn().alad() before it is returned.
    /// </summary>
    internal static BrushElement BuildSeriesRendererCore(AxisDefinition definition, FillStyle style, int index, TreeNode owner)
    {
        BrushElement brush = style.jgq(index, owner);
        if (definition != null)
        {
            style.jgn().alac((ChartAxis2)null);
            brush = definition.__ne629fa6598d732768f7c726b(style.jgn());
        }
        AlignTexture(brush, style.jgn().alad());
        return brush;
    }

    /// <summary>
    /// Shifts a texture brush so its tiles start at the top-left of bounds rather than at the
    /// drawing origin. Null brushes, and brushes of any type other than Texture, are left alone.
    /// </summary>
    private static void AlignTexture(BrushElement brush, RectangleF bounds)
    {
        if (brush == null)
        {
            return;
        }
        if (brush.rvy() != PsBrushType.Texture)
        {
            return;
        }
        TextureBrush2 texture = (TextureBrush2)brush;
        // A texture without a transform first gets a fresh identity matrix, so the translation
        // below has something to act on.
        if (TransformMatrix2.alhg(texture.rwc(), (TransformMatrix2)null))
        {
            texture.rwd(new TransformMatrix2());
        }
        // Append order applies the shift after any existing transform, so an existing scale or
        // rotation is kept and then moved by (bounds.X, bounds.Y).
        texture.rwc().alhe(bounds.X, bounds.Y, MatrixOrder.Append);
    }

    /// <summary>
    /// Hands the shape's brush to its pen and sets a bevel join, but only when the pen exists, the
    /// __n7a61b53701befdae0eeeffae check on its yzn() result is true and the shape has a brush; if
    /// any of these is missing the call does nothing.
    /// </summary>
    internal static void ConfigureLineJoin(LineShape shape)
    {
        if (shape.izq() == null)
        {
            return;
        }
        if (!shape.izq().yzn().__n7a61b53701befdae0eeeffae())
        {
            return;
        }
        if (shape.izs() == null)
        {
            return;
        }
        shape.izq().yzf(shape.izs());
        shape.izq().yzf(LineJoin.Bevel);
    }

    /// <summary>
    /// Splits range into its lines (ywn) and picture options (ywo) and forwards both to
    /// RenderChartPart.
    /// </summary>
    internal static void RenderChartElement(LineShape shape, AngleRange range, FillStyle style, int index)
    {
        RenderChartPart(shape, range.ywn(), range.ywo(), style, index);
    }

    /// <summary>
    /// Sets the shape's brush first and its pen second through the two izr overloads. The fill
    /// definition passes through ApplyPictureFormat first, and the shape itself is the owner, so
    /// the brush is built for this shape.
    /// </summary>
    internal static void RenderChartPart(LineShape shape, ChartLines lines, ChartPictureOptions options, FillStyle style, int index)
    {
        shape.izr(BuildSeriesRendererCore(ApplyPictureFormat(lines.yvy(), options), style, index, (TreeNode)shape));
        shape.izr(BuildPlotElementCore(lines.yvz(), style, index));
    }

    /// <summary>
    /// True when the shape's brush passes IsBrushVisible or, failing that, when its pen's brush
    /// does; a shape with neither set reports false.
    /// </summary>
    internal static bool HasRenderableContent(LineShape shape)
    {
        if (IsBrushVisible(shape.izs()))
        {
            return true;
        }
        return IsPenVisible(shape.izq());
    }

    /// <summary>
    /// Null counts as not visible; otherwise visibility is the negation of the brush's own
    /// __n7a61b53701befdae0eeeffae result.
    /// </summary>
    private static bool IsBrushVisible(BrushElement brush)
    {
        if (brush != null)
        {
            return !brush.__n7a61b53701befdae0eeeffae();
        }
        return false;
    }

    /// <summary>
    /// A pen's visibility comes from the brush returned by its yzn(), so a null pen or a pen
    /// without a brush reports false.
    /// </summary>
    private static bool IsPenVisible(Pen2 pen)
    {
        if (pen != null)
        {
            return IsBrushVisible(pen.yzn());
        }
        return false;
    }

    /// <summary>
    /// Replaces the fill effect on a picture fill node according to the options: Stack and
    /// StackScale get a TileFill, and every other PictureFormat value gets a PictureStretchEffect.
    /// With no options, or when the definition's __n8527a891e224136950ff32ca result is not an
    /// ActionNode2, the definition comes back unchanged. definition must be non-null whenever
    /// options is non-null.
    /// </summary>
    private static AxisDefinition ApplyPictureFormat(AxisDefinition definition, ChartPictureOptions options)
    {
        if (options == null)
        {
            return definition;
        }
        ActionNode2 node = definition.__n8527a891e224136950ff32ca() as ActionNode2;
        if (node == null)
        {
            return definition;
        }
        PictureFormat format = options.GetPictureFormat();
        switch (format)
        {
            case PictureFormat.Stack:
            case PictureFormat.StackScale:
                node.aeyu((FillBase)new TileFill());
                // The modified ActionNode2 is returned, not the original definition, so the caller
                // gets the node that now carries the new effect.
                return node;
            default:
                node.aeyu((FillBase)new PictureStretchEffect());
                return node;
        }
    }

    /// <summary>
    /// Returns one total per point index across all series. The array length comes from
    /// GetMaxPointCount, so series with fewer points add nothing at the missing indexes; two series
    /// holding 2 and 3 at index 0 give values[0] = 5.
    /// </summary>
    internal static float[] GetSeriesValues(ChartBase chart)
    {
        float[] values = new float[chart.GetMaxPointCount()];
        foreach (ChartSeries series in chart.GetSeriesList())
        {
            for (int i = 0; i < values.Length; i++)
            {
                // A null point means that series has no data at i, so it adds nothing to that
                // total.
                DataPoint point = series.aqmn().atff(i);
                if (point != null)
                {
                    values[i] += point.__n6b86b273ff34fce19d6b804e();
                }
            }
        }
        // Each total that MathUtil2.ajqv flags is replaced by 1 before return.
        for (int i = 0; i < values.Length; i++)
        {
            if (MathUtil2.ajqv((double)values[i]))
            {
                values[i] = 1f;
            }
        }
        return values;
    }

    /// <summary>
    /// Works from the primary font's zan() value: when spacing is at least that large one tick is
    /// returned, otherwise zan() / spacing + 1 truncated toward zero. With zan() 10 and spacing 3
    /// this gives (int)(3.33 + 1) = 4. Like the other font helpers it overwrites workbook.Style.
    /// </summary>
    internal static int ComputeVisibleTickCount(float spacing, ChartWorkbook workbook, ChartContext context)
    {
        FontDescriptor2 font = ResolveFont(workbook, false, context);
        if (spacing >= font.zan())
        {
            return 1;
        }
        return (int)(font.zan() / spacing + 1f);
    }

    /// <summary>
    /// Uppercases every 'm' first, then lets the two minute patterns lowercase their captured
    /// minute text, the hour pattern before the second pattern. The second pass runs on the output
    /// of the first, so it sees any text the hour pass has already changed.
    /// </summary>
    internal static string NormalizeFormatCode(string format)
    {
        string result = format.Replace('m', 'M');
        result = LowercaseMinutes(result, true);
        result = LowercaseMinutes(result, false);
        return result;
    }

    /// <summary>
    /// Handles only the first match of the chosen pattern, and an empty or failed match returns the
    /// format unchanged. Inside the matched text every occurrence of the captured minute group is
    /// lowercased, and then every occurrence of the whole matched text in format is replaced by
    /// that result.
    /// </summary>
    private static string LowercaseMinutes(string format, bool afterHours)
    {
        Regex regex = afterHours ? hourMinuteRegex : minuteSecondRegex;
        int groupIndex = afterHours ? 5 : 1;
        Match match = regex.Match(format);
        if (!GeneralUtils.HasText(match.Value))
        {
            return format;
        }
        string minutes = match.Groups[groupIndex].Value;
        return format.Replace(match.Value, match.Value.Replace(minutes, minutes.ToLower()));
    }

    internal static bool ContainsSkipToken(string format)
    {
        // The token list is split again on every call; the test is an ordinal, case-sensitive
        // substring check, and the first hit returns true.
        string[] tokens = skipTokens.Split(new char[] { '|' });
        for (int i = 0; i < tokens.Length; i++)
        {
            if (format.Contains(tokens[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A format counts as custom only when it has text, contains at least one skip token and, after
    /// cleanupRegex removes its matches, still matches numberFormatRegex; null or empty input gives
    /// false.
    /// </summary>
    internal static bool IsCustomNumberFormat(string format)
    {
        if (!GeneralUtils.HasText(format))
        {
            return false;
        }
        if (!ContainsSkipToken(format))
        {
            return false;
        }
        string cleaned = cleanupRegex.Replace(format, "");
        return numberFormatRegex.IsMatch(cleaned);
    }

    /// <summary>
    /// Unlike IsCustomNumberFormat there is no skip-token precondition: any non-empty code whose
    /// cleaned form matches dateFormatRegex is treated as a date code.
    /// </summary>
    internal static bool IsDateFormatCode(string format)
    {
        if (!GeneralUtils.HasText(format))
        {
            return false;
        }
        string cleaned = cleanupRegex.Replace(format, "");
        return dateFormatRegex.IsMatch(cleaned);
    }

    /// <summary>
    /// Turns a manual layout given as fractions of the plot size into absolute coordinates; a null
    /// layout, or one whose aozh() is true, keeps bounds as given.
    /// </summary>
    internal static RectangleF ComputeLayoutRectangle(RectangleF bounds, DataLabelLayout layout, ChartContext context)
    {
        if (layout == null)
        {
            return bounds;
        }
        if (layout.aozh())
        {
            return bounds;
        }
        // x, y, width and height are each the plot width or height times a layout fraction; with a
        // 400 x 300 plot and aozf() 0.1, x is 40.
        SizeF size = context.PlotSize();
        float x = (float)(size.Width * layout.aozf());
        size = context.PlotSize();
        float y = (float)(size.Height * layout.aozg());
        size = context.PlotSize();
        float width = (float)(size.Width * layout.aozd());
        size = context.PlotSize();
        float height = (float)(size.Height * layout.aoyy());
        // When aoyz() is 0 the width fraction is read as the position of the right edge, so x is
        // subtracted: aozd() 0.6 on a 400-wide plot gives 240 - 40 = 200. aoza() does the same for
        // the height.
        if (layout.aoyz() == 0)
        {
            width -= x;
        }
        if (layout.aoza() == 0)
        {
            height -= y;
        }
        // A width or height that comes out zero or negative falls back to the whole distance from
        // the start point to the plot edge.
        if (width <= 0f)
        {
            size = context.PlotSize();
            width = size.Width - x;
        }
        if (height <= 0f)
        {
            size = context.PlotSize();
            height = size.Height - y;
        }
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Builds a data source that holds a single text entry.
    /// </summary>
    internal static ChartDataSource CreateStringCollection(string text)
    {
        ChartDataSource source = CreateDataSource();
        AppendText(source, text);
        return source;
    }

    /// <summary>
    /// Adds one entry per element, in order. The foreach casts every element to string, so a
    /// non-string element throws InvalidCastException, while null elements pass through as null
    /// text.
    /// </summary>
    internal static ChartDataSource CopyStringCollection(IEnumerable texts)
    {
        ChartDataSource source = CreateDataSource();
        foreach (string text in texts)
        {
            AppendText(source, text);
        }
        return source;
    }

    /// <summary>
    /// Every source built here starts with a new ITextShape set through alcx before any entry is
    /// added.
    /// </summary>
    private static ChartDataSource CreateDataSource()
    {
        ChartDataSource source = new ChartDataSource();
        source.alcx(new ITextShape());
        return source;
    }

    /// <summary>
    /// Each text gets its own table and ImageResource: the table is added to the source's alda()
    /// list, the resource is attached to the table, and only then is the text set on the resource.
    /// </summary>
    private static void AppendText(ChartDataSource source, string text)
    {
        ChartDataTable table = new ChartDataTable();
        source.alda().AddItem(table);
        ImageResource resource = new ImageResource();
        table.rpx((IContentNode)resource);
        resource.jcx(text);
    }

    /// <summary>
    /// Returns an empty string for a null point or for one whose wtj() is 0. Text of up to
    /// maxLength characters comes back unchanged; longer text is cut to its first maxLength
    /// characters and placed into a fixed format string. A maxLength of 0 or less is raised to 1,
    /// so with the text "Quarter" only "Q" goes into that format.
    /// </summary>
    internal static string TruncateText(DataPoint point, int maxLength)
    {
        if (maxLength <= 0)
        {
            maxLength = 1;
        }
        string text = "";
        if (point == null)
        {
            return text;
        }
        if (point.wtj() == 0)
        {
            return text;
        }
        text = point.__nd4735e3a265e16eee03f5971();
        if (text.Length <= maxLength)
        {
            return text;
        }
        return string.Format(PdfNamedAction.b("", 8), text.Substring(0, maxLength));
    }

    /// <summary>
    /// Only 3D charts get a width here; every other chart returns 0. The available space is divided
    /// among the series slots plus the gap width taken as a fraction of one slot, and the result is
    /// scaled by percent and widened by the gap depth. With 300 available, 2 slots, gap width 150,
    /// percent 50 and gap depth 100: 300 / 3.5 ≈ 85.7, then 85.7 × 0.5 × 2 ≈ 85.7.
    /// </summary>
    internal static float ComputeBarWidth(ChartBase chart, float available, int percent)
    {
        if (!chart.Is3DChart())
        {
            return 0f;
        }
        int slots = GetSeriesSlotCount(chart);
        // The attribute values are unboxed directly to int, so a value stored as another numeric
        // type throws InvalidCastException.
        int gapWidth = (int)chart.GetAttributes().GetValue(DmlChartAttrs.GapWidth);
        int gapDepth = (int)chart.GetAttributes().GetValue(DmlChartAttrs.GapDepth);
        float slotWidth = available / (slots + gapWidth / 100f);
        float width = slotWidth * (percent / 100f) * (1f + gapDepth / 100f);
        return width;
    }

    /// <summary>
    /// Bar3D charts whose grouping is the zero value get one slot per series. Bar3D with Standard
    /// grouping, any Line3D chart, and Area3D charts that are neither stacked nor percent-stacked
    /// get 2 slots; every other chart gets 1.
    /// </summary>
    private static int GetSeriesSlotCount(ChartBase chart)
    {
        Grouping grouping = (Grouping)chart.GetAttributes().GetValue(DmlChartAttrs.Grouping);
        // The zero-grouping test comes first, so for a Bar3D chart that matches it the Standard
        // test below is not reached.
        if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == 0)
        {
            return chart.GetSeriesList().Count;
        }
        bool separate = chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Bar3DChart && grouping == Grouping.Standard;
        separate |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Line3DChart;
        separate |= chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Area3DChart && !IsStackedGrouping(chart);
        if (separate)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// True for both Stacked and PercentStacked; any other grouping, including Standard, gives
    /// false.
    /// </summary>
    internal static bool IsStackedGrouping(ChartBase chart)
    {
        Grouping grouping = (Grouping)chart.GetAttributes().GetValue(DmlChartAttrs.Grouping);
        if (grouping != Grouping.PercentStacked)
        {
            return grouping == Grouping.Stacked;
        }
        return true;
    }

    /// <summary>
    /// Null gives an empty string and a null format gives value.ToString(). When the code contains
    /// a date token, an Int32 or Double is first read as a day serial by SerialToDate and the
    /// resulting DateTime goes to FormatObjectValue; all other values go to FormatObjectValue with
    /// use1904 false. Any exception falls back to value.ToString().
    /// </summary>
    internal static string FormatValue(object value, string format, bool use1904)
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
            if (ContainsFormatToken(format))
            {
                // Only Int32 and Double values are treated as serials; other types with a date
                // code fall through to the general call below.
                if (typeCode == TypeCode.Int32)
                {
                    double serial = (int)value;
                    // SerialToDate takes no 1904 flag; use1904 reaches only FormatObjectValue,
                    // together with the date.
                    DateTime date = SerialToDate(serial);
                    return FormatObjectValue(date, format, use1904);
                }
                if (typeCode == TypeCode.Double)
                {
                    double serial = (double)value;
                    DateTime date = SerialToDate(serial);
                    return FormatObjectValue(date, format, use1904);
                }
            }
            result = FormatObjectValue(value, format, false);
        }
        catch (Exception)
        {
            result = value.ToString();
        }
        return result;
    }

    /// <summary>
    /// Checks each of the 32 fixed tokens against the format as given and again against its
    /// lowercase form, so a lowercase token also matches a code written in uppercase.
    /// IndexOf(string) is culture-sensitive here, and the first hit returns true.
    /// </summary>
    public static bool ContainsFormatToken(string format)
    {
        string[] tokens = new string[]
        {
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4),
            PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4)
        };
        for (int i = 0; i < tokens.Length; i++)
        {
            if (format.IndexOf(tokens[i]) != -1)
            {
                return true;
            }
            if (format.ToLower().IndexOf(tokens[i]) != -1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Converts a spreadsheet day serial with 30 December 1899 plus one second as day zero.
    /// Negative serials clamp to that base, serials above 2958465.99 clamp to the last second of
    /// 9999, and serials below 60 gain one day. So 1 maps to 1 January 1900, 61 to 1 March 1900,
    /// and both 59 and 60 land on 28 February 1900.
    /// </summary>
    private static DateTime SerialToDate(double serial)
    {
        DateTime baseDate = new DateTime(1899, 12, 30, 0, 0, 1);
        if (serial < 0d)
        {
            return baseDate;
        }
        if (serial > 2958465.99)
        {
            return new DateTime(9999, 12, 31, 23, 59, 59);
        }
        if (serial < 60d)
        {
            serial++;
        }
        DateTime result = baseDate + TimeSpan.FromDays(serial);
        return result;
    }

    /// <summary>
    /// Booleans map to one of two fixed strings, strings are returned untouched, and Int32 or
    /// Double values are formatted by FormatNumber; any other type, DateTime included, falls back
    /// to ToString(). Null returns null, unlike FormatValue, which returns an empty string. use1904
    /// is not read here.
    /// </summary>
    internal static string FormatObjectValue(object value, string format, bool use1904)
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
                return PdfNamedAction.b("", 5);
            }
            return PdfNamedAction.b("", 5);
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
    /// Null, empty and one fixed code return the default ToString(). A code that starts with that
    /// fixed text has every occurrence of it removed, and the remainder from index 7 on follows the
    /// value's default text; fewer than 7 remaining characters make Substring throw, which
    /// FormatObjectValue catches. All other codes go to FormatSections with use1904 false.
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
        if (code == PdfNamedAction.b("", 0))
        {
            return value.ToString();
        }
        if (code.StartsWith(PdfNamedAction.b("", 0)))
        {
            code = code.Replace(PdfNamedAction.b("", 0), null);
            return value.ToString() + code.Substring(7);
        }
        return FormatSections(code, value, false);
    }

    /// <summary>
    /// Splits the code into semicolon sections, and a single section is formatted directly. A
    /// leading bracket condition picks section 0 when the value meets it and section 1 otherwise;
    /// without a usable condition the sign decides. Positive values use section 0, negative section
    /// 1, and zero section 2 when present, else section 0, so "0.0;(0.0);-" shows a zero with "-".
    /// </summary>
    private static string FormatSections(string format, double value, bool use1904)
    {
        string[] sections = format.Split(new char[] { ';' });
        if (sections.Length == 1)
        {
            return FormatSection(format, value, use1904);
        }
        if (format.Length > 2 && format[0] == '[')
        {
            string condition = null;
            // The characters after '[' choose the condition text, and its length sets where the
            // numeric operand starts, at condition.Length + 1, running up to the first ']'.
            switch (format[1])
            {
                case '<':
                    switch (format[2])
                    {
                        case '=':
                            condition = PdfNamedAction.b("", 11);
                            break;
                        case '>':
                            condition = PdfNamedAction.b("", 11);
                            break;
                        default:
                            condition = PdfNamedAction.b("", 11);
                            break;
                    }
                    break;
                case '=':
                    condition = PdfNamedAction.b("", 11);
                    break;
                case '>':
                    if (format[2] == '=')
                    {
                        condition = PdfNamedAction.b("", 11);
                    }
                    else
                    {
                        condition = PdfNamedAction.b("", 11);
                    }
                    break;
            }
            if (condition != null)
            {
                int end = format.IndexOf(']');
                string operand = format.Substring(condition.Length + 1, end - (condition.Length + 1));
                if (IsNumeric(operand))
                {
                    // A conversion failure is swallowed here, and the sign-based choice below is
                    // used instead.
                    try
                    {
                        double limit = Convert.ToDouble(operand, CultureInfo.InvariantCulture);
                        if (MatchesCondition(value, limit, condition))
                        {
                            return FormatSection(sections[0], value, use1904);
                        }
                        // Any value that fails the condition uses section 1, even when a third
                        // section exists.
                        return FormatSection(sections[1], value, use1904);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        // In the negative section the value keeps its sign, so that section's own pattern decides
        // how a minus is shown.
        if (value > 0d)
        {
            return FormatSection(sections[0], value, use1904);
        }
        if (value < 0d)
        {
            return FormatSection(sections[1], value, use1904);
        }
        if (sections.Length >= 3)
        {
            return FormatSection(sections[2], value, use1904);
        }
        return FormatSection(sections[0], value, use1904);
    }

    /// <summary>
    /// Formats one section. A code that matches the first fixed pattern goes straight to .NET
    /// custom formatting. Otherwise the code is rewritten by ConvertDateCodes and routed by marker
    /// search: bracketed locale or currency tags, then date codes, then quoted literals and plain
    /// digit codes handled by FormatDigits. Null or empty sections give an empty string.
    /// </summary>
    private static string FormatSection(string format, double value, bool use1904)
    {
        if (format == null)
        {
            return "";
        }
        if (format == "")
        {
            return "";
        }
        Match special = Regex.Match(format, PdfNamedAction.b("", 17));
        if (special.Success)
        {
            // The pattern's group 1 decides between formatting with the section itself and
            // formatting with a fixed replacement code.
            if (!special.Groups[1].Success)
            {
                return value.ToString(format);
            }
            return value.ToString(PdfNamedAction.b("", 17));
        }
        string original = format;
        format = format.Replace(PdfNamedAction.b("", 17), null);
        // ConvertDateCodes always runs with locale code 1 from here.
        format = ConvertDateCodes(format, 1);
        int open = format.IndexOf(PdfNamedAction.b("", 17));
        if (open != -1)
        {
            int close = format.IndexOf(PdfNamedAction.b("", 17));
            // An opening marker with no closing one cannot be parsed, so the value gets default
            // formatting.
            if (close == -1)
            {
                return value.ToString();
            }
            // A '$' right after the opening marker marks a currency tag; when the tag starts the
            // code, the text from open + 2 up to close, cut at the first marker inside it, becomes
            // a literal prefix.
            if (format[open + 1] == '$')
            {
                if (open == 0)
                {
                    string prefix = format.Substring(2, close - 2);
                    int dash = prefix.IndexOf(PdfNamedAction.b("", 17));
                    if (dash != -1)
                    {
                        prefix = prefix.Substring(0, dash);
                    }
                    format = format.Substring(close + 1);
                    if (format.ToLower() == PdfNamedAction.b("", 17))
                    {
                        return value.ToString();
                    }
                    format = format.Replace(PdfNamedAction.b("", 17), "");
                    // GetScaleDivisor's factor of 1000 per trailing separator is applied to value
                    // before the .NET format runs.
                    int divisor = GetScaleDivisor(format, ',');
                    if (divisor > 1)
                    {
                        value /= divisor;
                    }
                    string text = value.ToString(format);
                    return string.Concat(prefix, text);
                }
                // A code wrapped in parentheses is taken apart with a pattern. Each captured part
                // is a currency tag, a literal kept as is, or a sub-code formatted with the value,
                // and the pieces are joined and wrapped in fixed text.
                if (format[0] == '(' && format[format.Length - 1] == ')')
                {
                    string pattern = PdfNamedAction.b("", 17);
                    Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
                    Match parts = regex.Match(format);
                    GroupCollection groups = parts.Groups;
                    if (groups.Count == 1)
                    {
                        return string.Concat(PdfNamedAction.b("", 17), value.ToString(format.Substring(1, format.Length - 2)), PdfNamedAction.b("", 17));
                    }
                    string text = "";
                    for (int index = 1; index < groups.Count; index++)
                    {
                        string part = groups[index].Value;
                        // For the first part, a '$' at index 1 with '-' at index 3 contributes
                        // only the single character at index 2.
                        if (index == 1 && part[1] == '$')
                        {
                            if (part.Length > 3 && part[3] == '-')
                            {
                                text = string.Concat(text, part[2]);
                            }
                        }
                        else if (part.Replace(PdfNamedAction.b("", 17), null) == "")
                        {
                            text += part;
                        }
                        else
                        {
                            text += value.ToString(part);
                        }
                    }
                    return string.Concat(PdfNamedAction.b("", 17), text, PdfNamedAction.b("", 17));
                }
                // Other currency-tag codes are rebuilt: each locale tag match is replaced by its
                // text from two characters past the match start up to the first '-', and the text
                // after the last tag is appended, skipping a '*' fill marker. The rebuilt string
                // becomes the .NET format.
                StringBuilder builder = new StringBuilder();
                int position = 0;
                string localePattern = PdfNamedAction.b("", 17);
                MatchCollection matches = Regex.Matches(format, localePattern, RegexOptions.IgnoreCase);
                foreach (Match match in matches)
                {
                    if (!match.Success)
                    {
                        continue;
                    }
                    open = match.Index;
                    int end = match.Length + open;
                    builder.Append(format.Substring(position, open));
                    for (int k = open + 2; k < end; k++)
                    {
                        if (format[k] == '-')
                        {
                            break;
                        }
                        builder.Append(format[k]);
                    }
                    position = end;
                }
                if (position != 0)
                {
                    if (position < format.Length - 1 && format[position] == '*')
                    {
                        position++;
                    }
                    int length = format.Length - position;
                    if (format.EndsWith(PdfNamedAction.b("", 17)))
                    {
                        length -= 2;
                    }
                    builder.Append(format.Substring(position, length));
                }
                // When nothing was rebuilt, the text before the marker is used as the number
                // format and the tag's inner text is appended as a literal suffix.
                if (builder.Length == 0)
                {
                    return string.Concat(value.ToString(format.Substring(0, open)), format.Substring(open + 2, close - open - 2));
                }
                return value.ToString(builder.ToString());
            }
            // A bracket that is not a currency tag is removed whole, then the markers are searched
            // again in the shortened code.
            format = format.Remove(open, close - open + 1).Trim();
            open = format.IndexOf(PdfNamedAction.b("", 17));
            close = format.IndexOf(PdfNamedAction.b("", 17));
            if (open != -1 && format[open + 1] == '$')
            {
                if (open == 0)
                {
                    string symbol = format.Substring(2, close - 2);
                    int symbolEnd = symbol.IndexOf(PdfNamedAction.b("", 17));
                    if (symbolEnd != -1)
                    {
                        symbol = symbol.Substring(0, symbolEnd);
                    }
                    format = format.Substring(close + 1);
                    // A '*' fill marker directly after the tag is dropped, together with
                    // surrounding whitespace.
                    if (format[0] == '*')
                    {
                        format = format.Substring(1).Trim();
                    }
                    if (format.EndsWith(PdfNamedAction.b("", 17)))
                    {
                        format = format.Substring(0, format.Length - 1);
                    }
                    // When what remains equals a fixed month code, ignoring case, the value is
                    // read as a date through ToDateTime with use1904. If the original code starts
                    // with a certain fixed text, the month becomes one of twelve fixed strings;
                    // otherwise it becomes the month number.
                    if (string.Compare(PdfNamedAction.b("", 17), format, true) == 0)
                    {
                        DateTime monthDate = ToDateTime(value, use1904);
                        int month = monthDate.Month;
                        if (original.StartsWith(PdfNamedAction.b("", 17)))
                        {
                            switch (month)
                            {
                                case 1:
                                    return PdfNamedAction.b("", 17);
                                case 2:
                                    return PdfNamedAction.b("", 17);
                                case 3:
                                    return PdfNamedAction.b("", 17);
                                case 4:
                                    return PdfNamedAction.b("", 17);
                                case 5:
                                    return PdfNamedAction.b("", 17);
                                case 6:
                                    return PdfNamedAction.b("", 17);
                                case 7:
                                    return PdfNamedAction.b("", 17);
                                case 8:
                                    return PdfNamedAction.b("", 17);
                                case 9:
                                    return PdfNamedAction.b("", 17);
                                case 10:
                                    return PdfNamedAction.b("", 17);
                                case 11:
                                    return PdfNamedAction.b("", 17);
                                case 12:
                                    return PdfNamedAction.b("", 17);
                            }
                        }
                        return month.ToString();
                    }
                    // Otherwise the number is formatted, two characters are cut when it ends with
                    // a fixed text, and the currency symbol is put in front.
                    string amount = value.ToString(format);
                    if (amount.EndsWith(PdfNamedAction.b("", 17)))
                    {
                        amount = amount.Substring(0, amount.Length - 2);
                    }
                    return string.Concat(symbol, amount);
                }
                if (format[0] == '(' && format[format.Length - 1] == ')')
                {
                    string sectionPattern = PdfNamedAction.b("", 17);
                    Regex sectionRegex = new Regex(sectionPattern, RegexOptions.IgnoreCase);
                    Match sectionMatch = sectionRegex.Match(format);
                    GroupCollection sectionGroups = sectionMatch.Groups;
                    if (sectionGroups.Count == 1)
                    {
                        return string.Concat(PdfNamedAction.b("", 17), value.ToString(format.Substring(1, format.Length - 2)), PdfNamedAction.b("", 17));
                    }
                    string combined = "";
                    for (int slot = 1; slot < sectionGroups.Count; slot++)
                    {
                        string piece = sectionGroups[slot].Value;
                        // Parts that contain a fixed marker are tag pieces: a three-character
                        // part, or one with '-' at index 2, adds fixed text, and any other part
                        // adds its character at index 2.
                        if (piece.IndexOf(PdfNamedAction.b("", 17)) != -1)
                        {
                            if (piece.Length == 3 || piece[2] == '-')
                            {
                                combined += PdfNamedAction.b("", 17);
                            }
                            else
                            {
                                combined = string.Concat(combined, piece[2]);
                            }
                        }
                        else if (piece.Replace(PdfNamedAction.b("", 17), null) == "")
                        {
                            combined += piece;
                        }
                        else
                        {
                            combined += value.ToString(piece);
                        }
                    }
                    return string.Concat(PdfNamedAction.b("", 17), combined, PdfNamedAction.b("", 17));
                }
                // A tag without parentheses gives the number formatted with the text before the
                // tag, followed by the tag's inner text.
                return string.Concat(value.ToString(format.Substring(0, open)), format.Substring(open + 2, close - open - 2));
            }
            // No currency tag is left, so only thousands scaling applies before the .NET format.
            int scale = GetScaleDivisor(format, ',');
            if (scale > 1)
            {
                value /= scale;
            }
            return value.ToString(format);
        }
        // For zero a fixed piece is removed from the code before it is used.
        if (value == 0d)
        {
            format = format.Replace(PdfNamedAction.b("", 17), null);
        }
        // Date detection ignores quoted literals: the quote-free copy is tested against skipTokens
        // as a case-insensitive regex, but DateTime.ToString receives the full code with its
        // quotes.
        string plain = StripQuotes(format);
        if (Regex.IsMatch(plain, skipTokens, RegexOptions.IgnoreCase))
        {
            DateTime date = ToDateTime(value, use1904);
            return date.ToString(format);
        }
        if (format.ToUpper() == PdfNamedAction.b("", 17))
        {
            return value.ToString();
        }
        if (format == PdfNamedAction.b("", 17))
        {
            return value.ToString();
        }
        if (format.IndexOf(PdfNamedAction.b("", 17)) != -1)
        {
            return value.ToString(format);
        }
        // Without the quote marker the code is purely numeric, and FormatDigits handles it whole.
        int quote = format.IndexOf(PdfNamedAction.b("", 17));
        if (quote == -1)
        {
            return FormatDigits(format, value);
        }
        // Walks the code, splitting at double quotes: unquoted runs are formatted with the value
        // by FormatDigits, and quoted text is copied without its quotes. For the code 0 "pcs" and
        // the value 5, "0 " gives "5 " and the literal adds "pcs", giving "5 pcs".
        StringBuilder segments = new StringBuilder();
        int start = 0;
        for (int i = 0; i < format.Length; i++)
        {
            if (format[i] != '"')
            {
                continue;
            }
            if (start < i)
            {
                segments.Append(FormatDigits(format.Substring(start, i - start), value));
            }
            for (i++; i < format.Length; i++)
            {
                if (format[i] == '"')
                {
                    start = i + 1;
                    break;
                }
                segments.Append(format[i]);
            }
        }
        // The last unquoted run is formatted with the absolute value, and a '-' is inserted at the
        // very start of the output, so the sign comes before any leading literal; earlier runs
        // still received the signed value.
        if (start < format.Length)
        {
            if (value < 0d)
            {
                segments.Insert(0, '-');
                segments.Append(FormatDigits(format.Substring(start), -value));
            }
            else
            {
                segments.Append(FormatDigits(format.Substring(start), value));
            }
        }
        return segments.ToString();
    }

    /// <summary>
    /// Accepts an optional leading sign, digits, at most one '.', one exponent written as 'E'
    /// followed by a sign, and current-culture group separators. Separators may appear only before
    /// any '.', each needs at least three characters after it and must be at least four positions
    /// from the previous one, and at least one digit is required. "1,234" passes with ',' as the
    /// separator, "12,34" fails because only two characters follow it, and "1e+5" fails because
    /// lowercase 'e' is tested as a separator.
    /// </summary>
    private static bool IsNumeric(string text)
    {
        if (text == null)
        {
            return false;
        }
        if (text == "")
        {
            return false;
        }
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
            if (text[i] >= '0' && text[i] <= '9')
            {
                hasDigit = true;
                continue;
            }
            if (text[i] == '.')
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
            char ch = text[i];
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
                // The exponent needs room for a sign and at least one more character, and the i++
                // below skips past the sign.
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
                i++;
                continue;
            }
            if (dots != 0)
            {
                return false;
            }
            // Any other character must equal the first character of the culture's group separator;
            // only that first character is compared.
            if (text[i] != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
            {
                return false;
            }
            // Separators closer than four positions apart are rejected, so "1,,234" fails.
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
    /// Removes every double-quoted section together with its quotes, and an unclosed quote removes
    /// everything after it; 0 "kg" becomes "0 ".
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
            for (i++; i < length; i++)
            {
                if (text[i] == '"')
                {
                    break;
                }
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Compares value with limit according to which fixed condition text matches. One form tests
    /// approximate equality, two test strict order while treating close values as not ordered, two
    /// accept order or a difference within 1e-16, and one tests for a difference beyond
    /// double.Epsilon. A null or unknown condition gives false.
    /// </summary>
    private static bool MatchesCondition(double value, double limit, string condition)
    {
        if (condition == null)
        {
            return false;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            return AreClose(value, limit) || Math.Abs(value - limit) <= 1e-16;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            if (AreClose(value, limit))
            {
                return false;
            }
            return value < limit;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            if (AreClose(value, limit))
            {
                return false;
            }
            return value > limit;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            return value < limit || Math.Abs(value - limit) <= 1e-16;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            return value > limit || Math.Abs(value - limit) <= 1e-16;
        }
        if (condition == PdfNamedAction.b("", 0))
        {
            return !(Math.Abs(value - limit) <= double.Epsilon);
        }
        return false;
    }

    /// <summary>
    /// Reads a serial as an OLE Automation date, clamping anything above 2958465.99 to
    /// DateTime.MaxValue. The 1904 system adds 1462 days, so serial 0 becomes 1 January 1904. The
    /// extra day for serials below 60 is applied after that shift.
    /// </summary>
    private static DateTime ToDateTime(double serial, bool use1904)
    {
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (use1904)
        {
            serial += 1462d;
        }
        if (serial < 60d)
        {
            serial++;
        }
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Strips scaling commas from the code and divides value by 1000 for each one. It then sends
    /// fractions to FormatFraction, codes with quotes or exponents straight to .NET, and the rest
    /// through a three-group pattern whose middle group alone is used as the number format. With
    /// "#,##0,," the two trailing commas turn 2500000 into 2.5 and the code into "#,##0".
    /// </summary>
    private static string FormatDigits(string format, double value)
    {
        if (format.EndsWith(PdfNamedAction.b("", 11)) || format.EndsWith(PdfNamedAction.b("", 11)))
        {
            int trailing = 0;
            int end = format.Length - 1;
            // A closing parenthesis after the commas is kept; only the commas in front of it are
            // counted and removed.
            if (format[end] == ')')
            {
                end--;
            }
            for (int i = end; i >= 0 && format[i] == ','; i--)
            {
                trailing++;
            }
            value /= Math.Pow(1000d, trailing);
            format = format.Remove(end - trailing + 1, trailing);
        }
        else
        {
            // Counts the commas met while walking back from the end to the first digit, '#' or
            // '.'; other characters in between are passed over but not counted.
            int commas = 0;
            int i = format.Length - 1;
            for (; i >= 0; i--)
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
            }
            if (commas > 0)
            {
                value /= Math.Pow(1000d, commas);
                // The removal takes as many characters as commas were counted, starting right
                // after the placeholder that was found, so the commas are expected to sit directly
                // after it.
                if (i >= 0)
                {
                    format = format.Remove(i + 1, commas);
                }
                else
                {
                    // With no placeholder at all, the count is removed from the front instead.
                    format = format.Substring(commas);
                }
            }
        }
        if (format.IndexOf(PdfNamedAction.b("", 11)) != -1)
        {
            return FormatFraction(format, value);
        }
        if (format.IndexOf(PdfNamedAction.b("", 11)) != -1)
        {
            return FormatFraction(format, value);
        }
        if (format.IndexOf('"') != -1)
        {
            return value.ToString(format);
        }
        if (format.IndexOf('E') != -1)
        {
            return value.ToString(format);
        }
        if (format.IndexOf('e') != -1)
        {
            return value.ToString(format);
        }
        if (format.StartsWith(PdfNamedAction.b("", 11)))
        {
            format = format.Replace(PdfNamedAction.b("", 11), null);
        }
        Regex regex = new Regex(PdfNamedAction.b("", 11));
        Match match = regex.Match(format);
        if (!match.Success)
        {
            return value.ToString(format);
        }
        // The prefix and suffix groups are copied as text; only the middle group, with a fixed
        // piece removed, is used as a .NET format.
        return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(PdfNamedAction.b("", 11), null)) + match.Groups[3].Value;
    }

    /// <summary>
    /// Returns 1000 for each group separator that sits directly after the last '#' or '0'
    /// placeholder, reading from the end and skipping double-quoted text. "0.0,," gives 1000000,
    /// 0,"k" gives 1000 because the quoted k is skipped, and "#,##0" gives 1 because a placeholder
    /// is met first.
    /// </summary>
    private static int GetScaleDivisor(string format, char separator)
    {
        int length = format.Length;
        int divisor = 1;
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
                i--;
                continue;
            }
            if (ch == '#' || ch == '0')
            {
                return 1;
            }
            if (ch == separator)
            {
                divisor = 1000;
                i--;
                while (i >= 0)
                {
                    char previous = format[i];
                    if (previous == '#' || previous == '0')
                    {
                        return divisor;
                    }
                    if (previous == separator)
                    {
                        divisor *= 1000;
                        i--;
                        continue;
                    }
                    // A separator run that no placeholder precedes does not count: the divisor
                    // resets, and the loop re-reads the character that ended the run.
                    i++;
                    divisor = 1;
                    break;
                }
            }
            i--;
        }
        // Reached only when no placeholder is found, so a code made only of separators keeps its
        // accumulated factor.
        return divisor;
    }

    /// <summary>
    /// A difference below double.Epsilon counts as close. Differences of 0.0001 or more, and
    /// magnitudes at or beyond the decimal range, fall back to exact equality. In between, both
    /// values are converted to decimal, which keeps at most 15 significant digits, so 0.1 + 0.2 and
    /// 0.3 compare as close.
    /// </summary>
    private static bool AreClose(double first, double second)
    {
        double difference = Math.Abs(first - second);
        if (difference < double.Epsilon)
        {
            return true;
        }
        if (!(difference < 0.0001))
        {
            return first == second;
        }
        if (!(Math.Abs(first) < 7.922816251426434E+28))
        {
            return first == second;
        }
        return (decimal)first == (decimal)second;
    }

    /// <summary>
    /// Splits an optional whole-number code off at the first space, then writes the fraction part.
    /// A '?' denominator tries every denominator from 2 up to one below 10 to the power of its
    /// width and keeps the one that brings the numerator closest to a whole number; a digit
    /// denominator is used as given. For 2.75 with "# ?/?" the search picks 4, giving whole part 2
    /// and numerator 3.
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
        // Integral values skip the fraction and use the whole-number code, or a fixed code when
        // there is none.
        if (whole == value)
        {
            if (wholeFormat == null)
            {
                return value.ToString(PdfNamedAction.b("", 1));
            }
            return value.ToString(wholeFormat);
        }
        // Only when a whole-number code exists is the whole part taken out of value; without one,
        // the numerator comes from the full value, so 2.75 with "?/?" gives 11 over 4.
        if (wholeFormat != null)
        {
            builder.Append(whole.ToString(wholeFormat));
            builder.Append(' ');
            value -= whole;
        }
        string[] parts = format.Split(new char[] { '/' });
        // A code without '/' ends after the whole part.
        if (parts.Length == 1)
        {
            return builder.ToString();
        }
        int numerator = 0;
        int denominator = 2;
        if (parts[1].IndexOf('?') != -1)
        {
            int limit = (int)Math.Pow(10d, parts[1].Length);
            double best = 1d;
            double error = best;
            for (int candidate = 2; candidate < limit; candidate++)
            {
                error = fraction * candidate;
                error -= (int)error;
                if (!(error < 0.5))
                {
                    error = 1d - error;
                }
                // The strict '<' keeps the smallest denominator among equally good ones.
                if (error < best)
                {
                    best = error;
                    denominator = candidate;
                }
            }
            numerator = (int)(value * denominator + 0.5);
            // A fraction that rounds to zero returns a fixed string and drops any whole part
            // already written to builder.
            if (numerator == 0)
            {
                return PdfNamedAction.b("", 1);
            }
            builder.Append(numerator);
            builder.Append(PdfNamedAction.b("", 1));
            builder.Append(denominator);
            return builder.ToString();
        }
        // A fixed denominator must parse as an integer; a parse failure throws to the caller.
        denominator = int.Parse(parts[1]);
        numerator = (int)(value * denominator + 0.5);
        // A fraction that rounds up to a whole unit is shown as the next whole number with the
        // whole-number code, so 2.99 with "# ?/4" gives 3.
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
        builder.Append(PdfNamedAction.b("", 1));
        builder.Append(parts[1]);
        return builder.ToString();
    }

    /// <summary>
    /// Rewrites a spreadsheet date and time code into .NET custom format letters, one character at
    /// a time. Double-quoted literals are copied unchanged, '*' is dropped, '_' drops the character
    /// after it, and day and year letters become 'd' and 'y'. Hour letters become 'H' unless an
    /// AM/PM marker later turns the ones already written into 'h', and 'm' runs become month or
    /// minute codes by their neighbours. The G, J, T and a branches also depend on localeCode.
    /// </summary>
    private static string ConvertDateCodes(string format, int localeCode)
    {
        int length = format.Length;
        StringBuilder builder = new StringBuilder(length);
        int i = 0;
        while (i < length)
        {
            char ch = format[i];
            switch (ch)
            {
                case '"':
                    builder.Append(format[i]);
                    i++;
                    while (i < length)
                    {
                        builder.Append(format[i]);
                        if (format[i] == '"')
                        {
                            break;
                        }
                        i++;
                    }
                    break;
                // A single quote starts fixed text. Repeated single quotes are copied, a backslash
                // copies the character after it, and the first other character closes the run with
                // '"' and is read again by the main loop because of i--.
                case '\'':
                    builder.Append(PdfNamedAction.b("", 7));
                    while (true)
                    {
                        i++;
                        if (i >= length)
                        {
                            builder.Append('"');
                            break;
                        }
                        if (format[i] == '\'')
                        {
                            builder.Append('\'');
                            continue;
                        }
                        if (format[i] == '\\')
                        {
                            builder.Append(format[i + 1]);
                            i++;
                            continue;
                        }
                        builder.Append('"');
                        i--;
                        break;
                    }
                    break;
                case '*':
                    break;
                case 'D':
                case 'd':
                    builder.Append('d');
                    break;
                case 'Y':
                case 'y':
                    builder.Append('y');
                    break;
                case 'G':
                case 'g':
                    if (localeCode == 39)
                    {
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                case 'J':
                    if (localeCode == 49)
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append('J');
                    }
                    break;
                case 'T':
                    if (localeCode == 49)
                    {
                        builder.Append('d');
                    }
                    else
                    {
                        builder.Append('T');
                    }
                    break;
                // In a run of lowercase 'h' only the first becomes 'H' unless the next one comes
                // before ':', so "hh:mm" keeps "HH" while "hh" alone becomes "H".
                case 'H':
                case 'h':
                    if (i == 0 || format[i - 1] != 'h')
                    {
                        builder.Append('H');
                    }
                    else if (i < format.Length - 1 && format[i + 1] == ':')
                    {
                        builder.Append('H');
                    }
                    break;
                case 'A':
                case 'a':
                    // The 'a' count covers every later 'a' in the whole code, not only adjacent
                    // ones, and count - 1 characters are skipped when three or more are found.
                    if (format.Length - i >= 3)
                    {
                        int count = 1;
                        for (int j = i + 1; j < format.Length; j++)
                        {
                            if (format[j] == 'a')
                            {
                                count++;
                            }
                        }
                        if (count >= 3)
                        {
                            if (count == 3)
                            {
                                builder.Append(PdfNamedAction.b("", 7));
                            }
                            else
                            {
                                builder.Append(PdfNamedAction.b("", 7));
                            }
                            i += count - 1;
                            break;
                        }
                    }
                    // An "AM/PM" marker appends fixed text and switches the hours already written
                    // to 12-hour 'h'; hours after the marker stay 'H'.
                    if (format.Length > i + 4 && format[i + 1] == 'M' && format[i + 2] == '/' && format[i + 3] == 'P' && format[i + 4] == 'M')
                    {
                        if (localeCode != 49)
                        {
                            builder.Append(PdfNamedAction.b("", 7));
                            builder.Replace('H', 'h');
                        }
                        else if (!format.StartsWith(PdfNamedAction.b("", 7)))
                        {
                            builder.Append(PdfNamedAction.b("", 7));
                            builder.Replace('H', 'h');
                        }
                        i += 4;
                        break;
                    }
                    if (localeCode == 39)
                    {
                        builder.Append('y');
                    }
                    else
                    {
                        builder.Append(format[i]);
                    }
                    break;
                // The character after '_' is skipped as padding, except when '_' is the last
                // character.
                case '_':
                    if (i != length - 1)
                    {
                        i++;
                    }
                    break;
                // The backslash itself is kept only when the next character is not a space, single
                // quote, '-' or '/'; that next character is then processed normally.
                case '\\':
                    if (i + 1 < length)
                    {
                        char next = format[i + 1];
                        if (next != ' ' && next != '\'' && next != '-' && next != '/')
                        {
                            builder.Append(format[i]);
                        }
                    }
                    break;
                case 'M':
                case 'm':
                    {
                        // Only the lowercase 'm' that follow join the run. The run becomes minutes
                        // when the character before it or right after it is 'h', 's' or ':', so
                        // "h:mm" keeps "mm" and "mm/dd" becomes "MM".
                        int end = i + 1;
                        while (end < length && format[end] == 'm')
                        {
                            end++;
                        }
                        bool minutes = (i > 0 && IsTimeChar(format[i - 1])) || (end < length && IsTimeChar(format[end]));
                        builder.Append(minutes ? 'm' : 'M', end - i);
                        i = end;
                        // continue skips the shared i++, because i already points past the run.
                        continue;
                    }
                default:
                    builder.Append(format[i]);
                    break;
            }
            i++;
        }
        string result = builder.ToString();
        // For locale code 49, a result that starts with a fixed prefix has every occurrence of one
        // fixed text replaced by another.
        if (localeCode == 49 && result.StartsWith(PdfNamedAction.b("", 7)))
        {
            result = result.Replace(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        }
        return result;
    }

    /// <summary>
    /// Only lowercase 'h', 's' and ':' count, so an uppercase 'H' or 'S' next to an 'm' run does
    /// not make it minutes.
    /// </summary>
    private static bool IsTimeChar(char ch)
    {
        if (ch == 'h' || ch == 's')
        {
            return true;
        }
        return ch == ':';
    }

    /// <summary>
    /// Runs once before any static member is used, so every helper can rely on the token list and
    /// the five compiled patterns existing. RegexOptions.Compiled makes the first build slower in
    /// exchange for faster matching on later calls.
    /// </summary>
    static ChartFormatHelper()
    {
        skipTokens = PdfNamedAction.b("", 15);
        cleanupRegex = new Regex(PdfNamedAction.b("", 15), RegexOptions.Compiled);
        numberFormatRegex = new Regex(PdfNamedAction.b("", 15), RegexOptions.Compiled);
        dateFormatRegex = new Regex(PdfNamedAction.b("", 15), RegexOptions.Compiled);
        hourMinuteRegex = new Regex(PdfNamedAction.b("", 15), RegexOptions.Compiled);
        minuteSecondRegex = new Regex(PdfNamedAction.b("", 15), RegexOptions.Compiled);
    }
}
