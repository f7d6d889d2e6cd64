/*
 * Static helpers for chart layout. They work out a label font and its fore and back colors from a
 * plane's styles, build text blocks, brushes and point labels for a stroke entry, total series
 * values, size margin rectangles from layout factors, build title name collections, and rewrite or
 * test format strings with four compiled regexes. Font and color lookups run through the context's
 * LabelStyle: GetFont dereferences the context, while the two color methods fall back to a new
 * LabelStyle when it is null. The only shared state is the read-only regex fields set by the
 * static constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;

internal class ChartLayoutHelper
{
    /// <summary>
    /// Group numbers that LowerCaseMatch reads from PrimaryCaseRegex and SecondaryCaseRegex in that
    /// order.
    /// </summary>
    private const int PrimaryGroupIndex = 5;
    private const int SecondaryGroupIndex = 1;

    private static readonly Regex StripRegex;
    private static readonly Regex PatternRegex;
    private static readonly Regex PrimaryCaseRegex;
    private static readonly Regex SecondaryCaseRegex;

    /// <summary>
    /// The private constructor blocks instances, since every member is static.
    /// </summary>
    private ChartLayoutHelper()
    {
    }

    internal static TextBlock CreateTextBlock(string text, PointF location, ChartContext context, ChartPlaneContext plane, bool useAlternateStyle)
    {
        // The font is resolved first, because FormatAxisLabel and ResolveDisplayText then reapply
        // the ohw style to the same context style that GetFont may have set to ohx.
        FontObject font = GetFont(context, useAlternateStyle, plane);
        ArgbColor foreColor = FormatAxisLabel(context, plane);
        ArgbColor backColor = ResolveDisplayText(context, plane);
        // The block is moved down by the font's xkr value, so the location passed in is shifted by
        // that amount on Y.
        location = new PointF(location.X, location.Y + font.xkr());
        return new TextBlock(font, foreColor, backColor, location, text, 0F);
    }

    internal static float MeasureMinHeight(ChartContext context, ChartPlaneContext plane, bool useAlternateStyle)
    {
        return GetFont(context, useAlternateStyle, plane).xkp();
    }

    internal static float MeasureWidth(ChartContext context, ChartPlaneContext plane, bool useAlternateStyle)
    {
        FontObject font = GetFont(context, useAlternateStyle, plane);
        return font.xks();
    }

    private static FontObject GetFont(ChartContext context, bool useAlternateStyle, ChartPlaneContext plane)
    {
        // The flag picks ohx over ohw, and the chosen style is applied to the context's style
        // before the plane builds the font from it, so a null context throws here.
        LabelStyle style = useAlternateStyle ?
            plane.aety().oix().ohx() :
            plane.aety().oix().ohw();
        context.amqx().aequ(style);
        return plane.aeua().__n5feceb66ffc86f38d952786c(context.amqx());
    }

    internal static ArgbColor FormatAxisLabel(ChartContext context, ChartPlaneContext plane)
    {
        // A null context is tolerated here by applying the ohw style to a new LabelStyle instead.
        LabelStyle style = context == null ?
            new LabelStyle() :
            context.amqx();
        style.aequ(plane.aety().oix().ohw());
        return style.aeqs().__n8527a891e224136950ff32ca(plane.aety().oiy().jch());
    }

    internal static ArgbColor ResolveDisplayText(ChartContext context, ChartPlaneContext plane)
    {
        LabelStyle style = context != null ?
            context.amqx() :
            new LabelStyle();
        style.aequ(plane.aety().oix().ohw());
        // ArgbColor.zgo is kept whenever the style has no aerm or aerm has no vey.
        ArgbColor color = ArgbColor.zgo;
        if (style.aerm() != null && style.aerm().vey() != null)
            color = style.aerm().vey().__n8527a891e224136950ff32ca(plane.aety().oiy().jch());
        return color;
    }

    internal static PointLabel LoadEntry(ChartGridStyle grid, StrokeStyle stroke, int index)
    {
        PointLabel label = stroke.jch(index);
        // When the grid supplies xgc, the stroke is first updated with it and its ahxv is cleared,
        // and the label comes from xgc instead of stroke.jch(index).
        if (grid.xgc() != null)
        {
            stroke.jck(grid.xgc(), index);
            stroke.jch().ahxv((Encoding2)null);
            label = grid.xgc().__n5feceb66ffc86f38d952786c(stroke.jch());
        }
        // A missing label becomes a PointLabel with ArgbColor.zgo and 0, so callers never get
        // null.
        if (label == null)
            label = new PointLabel(ArgbColor.zgo, 0F);
        return label;
    }

    internal static BrushBase RenderEntry(ChartGridStyle grid, StrokeStyle stroke, int index, CanvasElement element)
    {
        BrushBase brush = stroke.jck(index, element);
        if (grid.xgb() != null)
        {
            stroke.jch().ahxv((Encoding2)null);
            brush = grid.xgb().__ne629fa6598d732768f7c726b(stroke.jch());
        }
        // The offset uses the ahxw rectangle of the stroke's jch after any grid override above.
        ApplyOffset(brush, stroke.jch().ahxw());
        return brush;
    }

    private static void ApplyOffset(BrushBase brush, RectangleF bounds)
    {
        // Only texture brushes are changed, and a null brush is passed through.
        if (brush == null || brush.qys() != PsBrushType.Texture)
            return;
        BrushPaint paint = (BrushPaint)brush;
        // When aidk reports the paint's matrix against null, a new TransformMatrix is set first,
        // so aidi always has a matrix to act on.
        if (TransformMatrix.aidk(paint.qyw(), (TransformMatrix)null))
            paint.qyx(new TransformMatrix());
        paint.qyw().aidi(bounds.X, bounds.Y, MatrixOrder.Append);
    }

    internal static void AppendEntries(ChartBuilder builder, ChartGridStyle grid, StrokeStyle stroke, int index)
    {
        // The brush is added before the label, so RenderEntry's ahxv reset on the stroke runs
        // before LoadEntry reads the stroke.
        builder.iwc(RenderEntry(grid, stroke, index, (CanvasElement)builder));
        builder.iwc(LoadEntry(grid, stroke, index));
    }

    internal static float[] SumSeriesValues(Annotation annotation)
    {
        // There is one total per index up to annotation.jbp(); for each ChartBounds the label at
        // each index is added, and null labels are skipped, so values 2 and 3 at index 0 give 5.
        float[] totals = new float[annotation.jbp()];
        foreach (ChartBounds bounds in annotation.jbj())
        {
            for (int i = 0; i < totals.Length; i++)
            {
                ChartLabel label = bounds.ampt().apch(i);
                if (label != null)
                    totals[i] += label.GetFloatValue();
            }
        }
        for (int i = 0; i < totals.Length; i++)
        {
            // Any total that ChannelMath.agvx flags is replaced with 1.
            if (ChannelMath.agvx((double)totals[i]))
                totals[i] = 1f;
        }
        return totals;
    }

    internal static int CountSegments(float segmentWidth, ChartContext context, ChartPlaneContext plane)
    {
        FontObject font = GetFont(context, false, plane);
        // When a segment is at least the font's xkr value wide, one segment is enough; otherwise
        // the result is xkr / width + 1 truncated, so xkr 10 and width 4 give 3.
        if (segmentWidth >= font.xkr())
            return 1;
        return (int)(font.xkr() / segmentWidth + 1f);
    }

    internal static string NormalizeCasing(string format)
    {
        // Every lowercase m becomes M first, so mm/dd turns into MM/dd before the two regex passes
        // run.
        string result = format.Replace('m', 'M');
        result = LowerCaseMatch(result, true);
        result = LowerCaseMatch(result, false);
        return result;
    }

    private static string LowerCaseMatch(string format, bool primary)
    {
        Regex regex = primary ?
            PrimaryCaseRegex :
            SecondaryCaseRegex;
        int groupIndex = primary ? PrimaryGroupIndex : SecondaryGroupIndex;
        Match match = regex.Match(format);
        // When StringHelper.zoy rejects the matched text, the format is returned as it is.
        if (!StringHelper.zoy(match.Value))
            return format;
        string part = match.Groups[groupIndex].Value;
        // Only the chosen group's text is lowercased inside the first match, and every copy of
        // that match in the format is then replaced.
        return format.Replace(match.Value, match.Value.Replace(part, part.ToLower()));
    }

    internal static bool IsNumericString(string format)
    {
        // When StringHelper.zoy rejects the format, the result is false and no regex runs.
        if (!StringHelper.zoy(format))
            return false;
        string stripped = StripRegex.Replace(format, "");
        return PatternRegex.IsMatch(stripped);
    }

    internal static RectangleF ComputeMarginBounds(RectangleF bounds, ChartLayout layout, ChartPlaneContext plane)
    {
        if (layout == null)
            return bounds;
        // Each side is the plane's aeub size times a layout factor; with Width 400, alfh 0.1, alff
        // 0.9 and alfb 0, x is 40 and width is 360 - 40 = 320.
        float x = (float)(plane.aeub().Width * layout.alfh());
        float y = (float)(plane.aeub().Height * layout.alfi());
        float width = (float)(plane.aeub().Width * layout.alff());
        float height = (float)(plane.aeub().Height * layout.alfa());
        if ((int)layout.alfb() == 0)
            width -= x;
        if ((int)layout.alfc() == 0)
            height -= y;
        // A width or height that ends up zero or negative falls back to the rest of the plane
        // after x or y.
        if (width <= 0f)
            width = plane.aeub().Width - x;
        if (height <= 0f)
            height = plane.aeub().Height - y;
        return new RectangleF(x, y, width, height);
    }

    internal static SeriesTitle CreateFromText(string text)
    {
        return BuildNameCollection(new string[] { text });
    }

    internal static SeriesTitle BuildNameCollection(string[] names)
    {
        // Each name gets one CollectionEntry holding one NameItem, and an empty array gives a
        // title with an empty RichText.
        SeriesTitle title = new SeriesTitle();
        title.RichText = new CollectionSettings();
        foreach (string name in names)
        {
            CollectionEntry entry = new CollectionEntry();
            title.RichText.agbt(entry);
            NameItem item = new NameItem();
            entry.quk((EntryBase)item);
            item.izh(name);
        }
        return title;
    }

    internal static string FormatLabelText(ChartLabel label)
    {
        string text = "";
        // A null label, or one whose vhg is 0, gives an empty string.
        if (label == null || (int)label.vhg() == 0)
            return text;
        text = label.GetDisplayText();
        // Text longer than 22 characters is cut to its first 22 and put into a format string, so a
        // 30-character label keeps 22 of them.
        return text.Length > 22 ?
            string.Format(PdfNamedAction.b("", 14), text.Substring(0, 22)) :
            text;
    }

    static ChartLayoutHelper()
    {
        // The regexes are compiled once, when the type is first used.
        StripRegex = new Regex(PdfNamedAction.b("", 12), RegexOptions.Compiled);
        PatternRegex = new Regex(PdfNamedAction.b("", 12), RegexOptions.Compiled);
        PrimaryCaseRegex = new Regex(PdfNamedAction.b("", 12), RegexOptions.Compiled);
        SecondaryCaseRegex = new Regex(PdfNamedAction.b("", 12), RegexOptions.Compiled);
    }
}
