/*
 * SeriesBase turns one ColorSchemeEntry into per-index drawing objects. It builds strokes and pens
 * from the entry's line style and brushes from its fill style. Theme colors and color modifiers
 * are picked by cycling the index through their arrays, and one lazily built ColorRequest is
 * reused for every call. PenConverter copies pen settings between DrawingPen and
 * System.Drawing.Pen. Prototype is an abstract base with a visitor hook and a shallow copy.
 */
using System;

/// <summary>
/// DataSource must be set before Layout, GetPen, BuildLabel or the color getters are used, because
/// each of them dereferences it without a null check.
/// </summary>
internal abstract class SeriesBase : IFontProvider
{
    private readonly RenderContext context;

    private BoundsVisitor boundsVisitor;

    private ColorRequest request;

    private ResourceContainer resources;

    private ColorSchemeEntry dataSource;

    internal SeriesBase(RenderContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// The request is created once, with the resource container as it stands at that moment.
    /// Changing DataSource afterwards does not rebuild either of them, and every later GetPen and
    /// BuildLabel call applies its modifiers to this same instance.
    /// </summary>
    internal ColorRequest Layout
    {
        get
        {
            if (request == null)
            {
                request = new ColorRequest(this, context.GetDocument(), Resources);
                request.Apply(1d);
                request.ApplySecondary(1d);
            }
            return request;
        }
    }

    private ResourceContainer Resources
    {
        get
        {
            if (resources == null)
            {
                resources = CreateResources();
            }
            return resources;
        }
    }

    internal ColorSchemeEntry DataSource
    {
        get { return dataSource; }
        set { dataSource = value; }
    }

    /// <summary>
    /// A single visitor is created on first use and reused for every BuildLabel call.
    /// </summary>
    private BoundsVisitor Visitor
    {
        get
        {
            if (boundsVisitor == null)
            {
                boundsVisitor = new BoundsVisitor();
            }
            return boundsVisitor;
        }
    }

    /// <summary>
    /// Always returns null, so callers going through IFontProvider never get a font from a series.
    /// </summary>
    FontResource IFontProvider.GetFont()
    {
        return null;
    }

    /// <summary>
    /// Only fills gaps in a StrokeStyle. The template's fill is copied when the path has no fill,
    /// and its width is copied when the path's width is zero. Any other path type, or a null
    /// template, leaves the path unchanged.
    /// </summary>
    internal void ApplyStyle(PathResource path, int index)
    {
        StrokeStyle stroke = path as StrokeStyle;
        if (stroke == null)
        {
            return;
        }
        StrokeStyle template = CreateStroke(index);
        if (stroke.GetFill() == null && template != null)
        {
            stroke.SetFill(template.GetFill());
        }
        if (template != null && MathHelper2.IsZero(stroke.GetWidth()))
        {
            stroke.SetWidth(template.GetWidth());
        }
    }

    /// <summary>
    /// Returns null when the entry has no line style. Otherwise the index's series modifier is
    /// applied to the shared Layout before the pen is built from it.
    /// </summary>
    internal DrawingPen GetPen(int index)
    {
        if (DataSource.GetLineStyle() == null)
        {
            return null;
        }
        StrokeStyle stroke = CreateStroke(index);
        if (stroke == null)
        {
            return null;
        }
        Layout.Apply(GetSeriesFormat(index));
        return stroke.CreatePen(Layout);
    }

    /// <summary>
    /// Each call gets a fresh stroke from the dispatcher for the line style's reference. The
    /// style's own width overrides it only when positive, so zero or negative keeps the
    /// dispatcher's width.
    /// </summary>
    private StrokeStyle CreateStroke(int index)
    {
        if (DataSource.GetLineStyle() == null)
        {
            return null;
        }
        StrokeStyle stroke = context.GetDocument().GetDispatcher().Refresh(DataSource.GetLineStyle().GetReference());
        if (DataSource.GetLineStyle().GetWidth() > 0d)
        {
            stroke.SetWidth(DataSource.GetLineStyle().GetWidth());
        }
        stroke.SetColors(GetFillColor(index));
        return stroke;
    }

    /// <summary>
    /// Returns null without a fill style. The element's measured bounds are applied to Layout
    /// before the index's line format, then the brush is built from the combined request.
    /// </summary>
    internal BrushRecord BuildLabel(int index, IElement element)
    {
        if (DataSource.GetFillStyle() == null)
        {
            return null;
        }
        FontResource font = context.GetDocument().GetDispatcher().Process(DataSource.GetFillStyle().GetReference());
        font.SetColors(GetLineColor(index));
        Layout.Apply(Visitor.MeasureBounds(element));
        Layout.Apply(GetLineFormat(index));
        return font.CreateBrush(Layout);
    }

    internal virtual IItemList GetFillColor(int index)
    {
        if (DataSource.GetLineStyle().GetThemeColors() == null)
        {
            return null;
        }
        // The index wraps around the color array: with 3 theme colors, index 4 uses position 1.
        int position = index % DataSource.GetLineStyle().GetThemeColors().Length;
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = DataSource.GetLineStyle().GetThemeColors()[position];
        return context.GetDocument().GetDispatcher().ResolveColor(color);
    }

    internal virtual ColorModifier GetSeriesFormat(int index)
    {
        if (DataSource.GetLineStyle().GetModifiers() == null)
        {
            return null;
        }
        int position = index % DataSource.GetLineStyle().GetModifiers().Length;
        return DataSource.GetLineStyle().GetModifiers()[position];
    }

    internal virtual IItemList GetLineColor(int index)
    {
        int position = index % DataSource.GetFillStyle().GetThemeColors().Length;
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color = DataSource.GetFillStyle().GetThemeColors()[position];
        return context.GetDocument().GetDispatcher().ResolveColor(color);
    }

    internal virtual ColorModifier GetLineFormat(int index)
    {
        if (DataSource.GetFillStyle().GetModifiers() == null)
        {
            return null;
        }
        int position = index % DataSource.GetFillStyle().GetModifiers().Length;
        return DataSource.GetFillStyle().GetModifiers()[position];
    }

    /// <summary>
    /// When formats cover every item, this simply cycles through them. Otherwise each index gets a
    /// tint or shade spread evenly between -70 and +70, combined with a base format when one
    /// exists.
    /// </summary>
    internal ColorModifier SelectFormat(int index, ColorModifier[] formats)
    {
        bool varied = formats == null || formats.Length < context.GetItemCount();
        if (!varied)
        {
            return formats[index % formats.Length];
        }
        ColorModifier baseFormat = null;
        if (formats != null)
        {
            baseFormat = formats[index % formats.Length];
        }
        int count = context.GetItemCount();
        if (formats != null && formats.Length < count)
        {
            // Items are split into groups of formats.Length. With 5 items and 2 formats, count
            // becomes 3 and index 3 uses formats[1] with group index 1.
            count = (count + 1) / formats.Length;
            index /= formats.Length;
        }
        // With no formats and 3 items, indexes 0, 1 and 2 give shifts of -42, -14 and 14. Those
        // become a shade of 58, a shade of 86 and a tint of 86.
        double shift = -70d + 140d * ((index + 1) / (double)(count + 2));
        ColorModifier adjustment = null;
        if (shift > 0d)
        {
            adjustment = ModifierFactory.CreateTint(Math.Abs(100d - shift));
        }
        if (shift < 0d)
        {
            adjustment = ModifierFactory.CreateShade(Math.Abs(100d + shift));
        }
        // A shift of exactly zero yields no adjustment, and then null is returned even when a base
        // format was found.
        if (baseFormat == null || adjustment == null)
        {
            return adjustment;
        }
        // The base format is added before the tint or shade, so the adjustment comes after it in
        // the composite.
        CompositeModifier composite = new CompositeModifier();
        composite.Add(baseFormat);
        composite.Add(adjustment);
        return composite;
    }

    /// <summary>
    /// Only the styles the entry actually has are registered: line style as paths, fill style as
    /// images, effect style as fonts.
    /// </summary>
    private ResourceContainer CreateResources()
    {
        ResourceContainer container = new ResourceContainer();
        if (DataSource.GetLineStyle() != null)
        {
            container.SetPaths(new ColorScheme());
            container.Paths().Add(DataSource.GetLineStyle().GetReference());
        }
        if (DataSource.GetFillStyle() != null)
        {
            container.SetImages(new FillStyleList());
            container.Images().Add(DataSource.GetFillStyle().GetReference());
        }
        if (DataSource.GetEffectStyle() != null)
        {
            container.SetFonts(new EffectStyleList());
            container.Fonts().Add(DataSource.GetEffectStyle().GetReference());
        }
        return container;
    }
}

internal class PenConverter
{
    private PenConverter() { }

    internal static System.Drawing.Pen ToPen(DrawingPen pen)
    {
        System.Drawing.Pen result;
        // The temporary GDI+ brush is disposed in the finally block once the pen has been
        // configured, whether or not configuration succeeds.
        System.Drawing.Brush brush = BrushFactory.CreateBrush(pen.Brush);
        try
        {
            result = new System.Drawing.Pen(brush);
            result.Width = pen.Width;
            result.StartCap = pen.StartCap;
            result.EndCap = pen.EndCap;
            result.LineJoin = pen.LineJoin;
            result.MiterLimit = pen.MiterLimit;
            result.DashOffset = pen.DashOffset;
            result.DashCap = pen.DashCap;
            result.Alignment = pen.Alignment;
            result.DashStyle = pen.DashStyle;
            // DashPattern is copied only for Custom dashes, because assigning DashPattern on a
            // System.Drawing.Pen switches its DashStyle to Custom.
            if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom)
            {
                result.DashPattern = pen.DashPattern;
            }
            // The compound array is copied only when non-empty and the alignment is not Inset.
            if (pen.CompoundArray.Length > 0 && result.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
            {
                result.CompoundArray = pen.CompoundArray;
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        return result;
    }

    internal static DrawingPen FromPen(System.Drawing.Pen pen)
    {
        // The new pen takes only the source pen's Color. The remaining settings are copied one by
        // one under the same dash and compound rules as ToPen.
        DrawingPen result = new DrawingPen(pen.Color);
        result.Width = pen.Width;
        result.StartCap = pen.StartCap;
        result.EndCap = pen.EndCap;
        result.LineJoin = pen.LineJoin;
        result.MiterLimit = pen.MiterLimit;
        result.DashOffset = pen.DashOffset;
        result.DashCap = pen.DashCap;
        result.Alignment = pen.Alignment;
        result.DashStyle = pen.DashStyle;
        if (result.DashStyle == System.Drawing.Drawing2D.DashStyle.Custom)
        {
            result.DashPattern = pen.DashPattern;
        }
        if (pen.CompoundArray.Length > 0 && result.Alignment != System.Drawing.Drawing2D.PenAlignment.Inset)
        {
            result.CompoundArray = pen.CompoundArray;
        }
        return result;
    }
}

internal abstract class Prototype
{
    public abstract void Visit(Dispatcher dispatcher);

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so reference fields are shared between the original
    /// and the clone.
    /// </summary>
    public virtual Prototype Clone()
    {
        return (Prototype)MemberwiseClone();
    }

    protected Prototype() { }
}
