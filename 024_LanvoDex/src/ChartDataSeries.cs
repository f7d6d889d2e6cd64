/*
 * Resolves chart series styling from a ColorMapEntry that holds line, fill and effect style
 * references. A series index picks colors and color modifiers by cycling through the style arrays
 * with a modulo. A ThemeFormat built from those style references seeds a lazily created Shape2.
 * That single Shape2 is reused and mutated by each BuildFillResult and CreateShapeFill call, so
 * what it holds depends on the order of calls. Options must be assigned before any member that
 * reads it.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal abstract class ChartDataSeries : IFillSource
{

    private readonly RenderContext3 context;

    private Transformer transformer;

    private Shape2 shape;

    private ThemeFormat format;

    private ColorMapEntry options;

    internal ChartDataSeries(RenderContext3 renderContext)
    {
        context = renderContext;
    }

    /// <summary>
    /// Created once on first read and initialised with Apply(1.0) and ApplyScale(1.0); later calls
    /// keep applying modifiers to this same instance.
    /// </summary>
    internal Shape2 Scaling
    {
        get
        {
            if (shape == null)
            {
                shape = new Shape2(this, context.GetDocument(), Format);
                shape.Apply(1.0);
                shape.ApplyScale(1.0);
            }
            return shape;
        }
    }

    private ThemeFormat Format
    {
        get
        {
            if (format == null)
            {
                format = CreateFormat();
            }
            return format;
        }
    }

    internal ColorMapEntry Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    private Transformer ColorTransformer
    {
        get
        {
            if (transformer == null)
            {
                transformer = new Transformer();
            }
            return transformer;
        }
    }

    ISeriesItem IFillSource.GetSeriesItem()
    {
        return null;
    }

    /// <summary>
    /// Acts only when target is a SeriesList: it copies fill only if the target has none, and width
    /// only if the target's width counts as zero, taking both from a list built for index.
    /// </summary>
    internal void ApplyColorTarget(DmlFontReference target, int index)
    {
        SeriesList targetList = null;
        SeriesList sourceList = null;
        if (target is SeriesList)
        {
            targetList = (SeriesList)target;
            sourceList = GetSeriesList(index);
            if (targetList.GetFill() == null && sourceList != null)
            {
                targetList.Set(sourceList.GetFill());
            }
            if (sourceList != null && AngleMath.IsZero(targetList.GetWidth()))
            {
                targetList.Set(sourceList.GetWidth());
            }
        }
    }

    /// <summary>
    /// Returns null when there is no line style; otherwise the series modifier is applied to
    /// Scaling before the list creates its brush.
    /// </summary>
    internal ColorBrush BuildFillResult(int index)
    {
        if (Options.LineStyle() == null)
        {
            return null;
        }
        SeriesList list = GetSeriesList(index);
        if (list == null)
        {
            return null;
        }
        Scaling.Apply(GetFillItem(index));
        return list.CreateBrush(Scaling);
    }

    /// <summary>
    /// Builds a new SeriesList on each call; the style's width overrides the list's only when it is
    /// positive.
    /// </summary>
    private SeriesList GetSeriesList(int index)
    {
        SeriesList list = null;
        if (Options.LineStyle() == null)
        {
            return null;
        }
        list = context.GetDocument().GetStyleFactory().CreateSeriesList(Options.LineStyle().StyleId());
        if (Options.LineStyle().Width() > 0)
        {
            list.Set(Options.LineStyle().Width());
        }
        list.SetColor(GetLineColor(index));
        return list;
    }

    /// <summary>
    /// Returns null without a fill style; the element's transform is applied to Scaling before the
    /// series modifier.
    /// </summary>
    internal object CreateShapeFill(int index, PdfElement2 element)
    {
        if (Options.FillStyle() == null)
        {
            return null;
        }
        ISeriesItem item = context.GetDocument().GetStyleFactory().CreateSeriesItem(Options.FillStyle().StyleId());
        item.SetColor(GetOptionsColor(index));
        Scaling.Apply(ColorTransformer.Transform(element));
        Scaling.Apply(GetOptionsItem(index));
        return item.CreateStyle(Scaling);
    }

    internal virtual CssTreeNode GetLineColor(int index)
    {
        if (Options.LineStyle().Colors() == null)
        {
            return null;
        }
        // The index wraps around the color array, e.g. three colors and index 4 give position 1.
        int position = index % Options.LineStyle().Colors().Length;
        ThemeColor color = Options.LineStyle().Colors()[position];
        return context.GetDocument().GetStyleFactory().ResolveColor(color);
    }

    internal virtual ColorModifier GetFillItem(int index)
    {
        if (Options.LineStyle().Modifiers() == null)
        {
            return null;
        }
        int position = index % Options.LineStyle().Modifiers().Length;
        return Options.LineStyle().Modifiers()[position];
    }

    internal virtual CssTreeNode GetOptionsColor(int index)
    {
        int position = index % Options.FillStyle().Colors().Length;
        ThemeColor color = Options.FillStyle().Colors()[position];
        return context.GetDocument().GetStyleFactory().ResolveColor(color);
    }

    internal virtual ColorModifier GetOptionsItem(int index)
    {
        if (Options.FillStyle().Modifiers() == null)
        {
            return null;
        }
        int position = index % Options.FillStyle().Modifiers().Length;
        return Options.FillStyle().Modifiers()[position];
    }

    /// <summary>
    /// Returns items[index % length] unchanged when items covers every series; otherwise it adds a
    /// luminance step so that series sharing an item still differ.
    /// </summary>
    internal ColorModifier PickItemByIndex(int index, ColorModifier[] items)
    {
        ColorModifier baseItem = null;
        if (items != null)
        {
            baseItem = items[index % items.Length];
        }
        int count = 0;
        bool varied = false;
        if (items == null || items.Length < context.GetSeriesCount())
        {
            varied = true;
        }
        if (varied)
        {
            count = context.GetSeriesCount();
            if (items != null && items.Length < count)
            {
                // Groups series that reuse the same item, e.g. 5 series and 2 items give count 3,
                // and index 3 becomes group 1 by integer division.
                count = (count + 1) / items.Length;
                index = index / items.Length;
            }
            // Spreads groups evenly over -70..70: with 5 series and no items, index 0 gives -50
            // and then Tint(50), and index 4 gives 30 and then Shade(70). A shift of exactly 0
            // yields no modifier.
            double shift = -70.0 + 140.0 * ((double)(index + 1) / (double)(count + 2));
            ColorModifier modifier = null;
            if (shift > 0.0)
            {
                modifier = LuminanceModifier.Shade(Math.Abs(100 - shift));
            }
            else if (shift < 0.0)
            {
                modifier = LuminanceModifier.Tint(Math.Abs(100 + shift));
            }
            // Wraps the base item and the luminance step together in one GradientFill so both
            // apply.
            if (baseItem != null && modifier != null)
            {
                GradientFill combined = new GradientFill();
                combined.Add(baseItem);
                combined.Add(modifier);
                return combined;
            }
            return modifier;
        }
        return baseItem;
    }

    /// <summary>
    /// Adds line, fill and effect properties only for styles that are present, each carrying its
    /// style id.
    /// </summary>
    private ThemeFormat CreateFormat()
    {
        ThemeFormat result;
        result = new ThemeFormat();
        if (Options.LineStyle() != null)
        {
            result.Style(new GradientProperties());
            result.Style().SetStyleId(Options.LineStyle().StyleId());
        }
        if (Options.FillStyle() != null)
        {
            result.Style(new FillProperties());
            result.FillStyle().SetStyleId(Options.FillStyle().StyleId());
        }
        if (Options.EffectStyle() != null)
        {
            result.Style(new PatternFill());
            result.PatternStyle().SetStyleId(Options.EffectStyle().StyleId());
        }
        return result;
    }
}
