/*
 * Resolves per-index theme styling for chart shapes from a ChartReferences theme: line pens come
 * from AxisRef and fill brushes from SeriesRef. Each picks its color and shade by the index modulo
 * the length of the theme's arrays. The item layout, sheet and bounds calculator are created on
 * first use and then reused. As a result, the layout's Cache and Bounds are overwritten on each
 * call. Theme must be set before any method that reads it.
 */
using System;

internal abstract class ShapeStyleBase : IProviderSource
{
    private readonly ChartRenderContext context;
    private BoundsCalculator3 calculator;
    private ChartElementLayout itemStyle;
    private ChartSheet sheet;
    private ChartReferences theme;

    internal ShapeStyleBase(ChartRenderContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Built once, so its sheet holds the theme refs present at the first call; later Theme changes
    /// do not rebuild it.
    /// </summary>
    internal ChartElementLayout ItemStyle()
    {
        if (this.itemStyle == null)
        {
            this.itemStyle = new ChartElementLayout(this, this.context.DataSet(), this.Sheet());
            this.itemStyle.OffsetY = 1d;
            this.itemStyle.Margin = 1d;
        }

        return this.itemStyle;
    }

    private ChartSheet Sheet()
    {
        if (this.sheet == null)
        {
            this.sheet = this.CreateSheet();
        }

        return this.sheet;
    }

    internal ChartReferences Theme()
    {
        return this.theme;
    }

    internal void Theme(ChartReferences theme)
    {
        this.theme = theme;
    }

    private BoundsCalculator3 Calculator()
    {
        if (this.calculator == null)
        {
            this.calculator = new BoundsCalculator3();
        }

        return this.calculator;
    }

    internal EffectBase GetEffect()
    {
        return null;
    }

    /// <summary>
    /// Only OutlineStyle2 values are touched: a missing stroke fill and a near-zero width are taken
    /// from the themed outline for this index.
    /// </summary>
    internal void ApplyColors(ActionValue style, int index)
    {
        if (!(style is OutlineStyle2))
        {
            return;
        }

        OutlineStyle2 outline = (OutlineStyle2)style;
        OutlineStyle2 defaults = this.GetOutline(index);
        if (outline.StrokeFill == null && defaults != null)
        {
            outline.StrokeFill = defaults.StrokeFill;
        }

        if (defaults == null)
        {
            return;
        }

        if (MathUtil.IsNearZero(outline.Width))
        {
            outline.Width = defaults.Width;
        }
    }

    /// <summary>
    /// Returns null when there is no AxisRef or no outline. Otherwise the index's shade is stored
    /// on the shared item layout before the pen reads it.
    /// </summary>
    internal PenSettings GetPen(int index)
    {
        if (this.Theme().AxisRef == null)
        {
            return null;
        }

        OutlineStyle2 outline = this.GetOutline(index);
        if (outline == null)
        {
            return null;
        }

        this.ItemStyle().Cache = this.GetShade(index);
        return outline.CreatePen(this.ItemStyle());
    }

    private OutlineStyle2 GetOutline(int index)
    {
        if (this.Theme().AxisRef == null)
        {
            return null;
        }

        // The resolved outline is changed in place: a positive Scale replaces its width, and the
        // index's color is applied to it.
        OutlineStyle2 outline = this.context.DataSet().ThemeResolver.GetEffectStyle(this.Theme().AxisRef.Id());
        if (this.Theme().AxisRef.Scale() > 0d)
        {
            outline.Width = this.Theme().AxisRef.Scale();
        }

        outline.Apply(this.GetColor(index));
        return outline;
    }

    /// <summary>
    /// Returns null without a SeriesRef. Otherwise the path's measured bounds and the alternate
    /// shade are stored on the shared layout before GetDefault reads it.
    /// </summary>
    internal PsBrush CreateShape(int index, PathElement2 path)
    {
        if (this.Theme().SeriesRef == null)
        {
            return null;
        }

        EffectBase fill = this.context.DataSet().ThemeResolver.GetFillStyle(this.Theme().SeriesRef.Id());
        fill.Apply(this.GetAltColor(index));
        this.ItemStyle().Bounds = this.Calculator().Measure(path);
        this.ItemStyle().Cache = this.GetAltShade(index);
        return fill.GetDefault(this.ItemStyle());
    }

    /// <summary>
    /// GetOutline checks AxisRef before calling this.
    /// </summary>
    internal virtual IColorScheme GetColor(int index)
    {
        if (this.Theme().AxisRef.Colors() == null)
        {
            return null;
        }

        // Colors cycle by index: with 4 colors, index 5 picks entry 1. An empty array makes the
        // modulo divide by zero.
        int position = index % this.Theme().AxisRef.Colors().Length;
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = this.Theme().AxisRef.Colors()[position];

        return this.context.DataSet().ThemeResolver.ResolveColor(color);
    }

    internal virtual ColorModifier GetShade(int index)
    {
        if (this.Theme().AxisRef.Styles() == null)
        {
            return null;
        }

        int position = index % this.Theme().AxisRef.Styles().Length;
        return this.Theme().AxisRef.Styles()[position];
    }

    /// <summary>
    /// CreateShape checks SeriesRef before calling this; colors cycle the same way as in GetColor.
    /// </summary>
    internal virtual IColorScheme GetAltColor(int index)
    {
        if (this.Theme().SeriesRef.Colors() == null)
        {
            return null;
        }

        int position = index % this.Theme().SeriesRef.Colors().Length;
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = this.Theme().SeriesRef.Colors()[position];

        return this.context.DataSet().ThemeResolver.ResolveColor(color);
    }

    internal virtual ColorModifier GetAltShade(int index)
    {
        if (this.Theme().SeriesRef.Styles() == null)
        {
            return null;
        }

        int position = index % this.Theme().SeriesRef.Styles().Length;
        return this.Theme().SeriesRef.Styles()[position];
    }

    /// <summary>
    /// Uses the given modifiers cyclically when present. Otherwise it spreads indexes over six
    /// steps from darker to lighter.
    /// </summary>
    internal static ColorModifier PickShade(int index, ColorModifier[] modifiers)
    {
        if (modifiers != null)
        {
            int position = index % modifiers.Length;
            return modifiers[position];
        }

        // The (index + 1) / 6 term is a double division: index 0 gives -46.67, so darker(53.33);
        // index 2 gives exactly 0, so null; index 5 gives 70, so lighter(30).
        double shift = -70d + 140d * ((index + 1) / 6d);
        if (shift < 0d)
        {
            return ThemeColorPalette.CreateDarkerColor(Math.Abs(100d + shift));
        }

        if (shift > 0d)
        {
            return ThemeColorPalette.CreateLighterColor(Math.Abs(100d - shift));
        }

        return null;
    }

    /// <summary>
    /// Fills only the slots whose theme ref exists: the AxisRef id goes into Quaternary, the
    /// SeriesRef id into Secondary, and the TitleRef id into Primary's level.
    /// </summary>
    private ChartSheet CreateSheet()
    {
        ChartSheet result = new ChartSheet();
        if (this.Theme().AxisRef != null)
        {
            result.Quaternary = new IndexedResolver();
            result.Quaternary.Index = this.Theme().AxisRef.Id();
        }

        if (this.Theme().SeriesRef != null)
        {
            result.Secondary = new SpanNode();
            result.Secondary.CurrentIndex = this.Theme().SeriesRef.Id();
        }

        if (this.Theme().TitleRef != null)
        {
            result.Primary = new FillStyle();
            result.Primary.set_Level(this.Theme().TitleRef.Id());
        }

        return result;
    }
}
