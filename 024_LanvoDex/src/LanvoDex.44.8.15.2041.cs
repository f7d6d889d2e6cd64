using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

// C: this ShapeGroup is a third copy of the element box (sorted item buffer, cached bounds/centre/style/measures), in another naming
// (PageElementBase/IStateMachine/IPageElement.GetElement); the box is built once as 015 ElementBox (ShapeGroup = ElementBox in RenamedTypes.Css.cs).
#if LANVODEX_024_SHAPEGROUP_COPY
internal class ShapeGroup : PageElementBase, System.Collections.IEnumerator, IStateMachine, System.Collections.IEnumerable
{
    protected internal System.Drawing.PointF cachedLocation = new System.Drawing.PointF();

    protected internal PageElementList elements = new PageElementList();

    protected internal bool isDirty = false;

    protected internal float cachedMinWidth = 0;

    protected internal LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle cachedFontStyle;

    protected internal System.Drawing.RectangleF cachedBounds = new System.Drawing.RectangleF();

    protected internal System.Drawing.PointF cachedCenter = new System.Drawing.PointF();

    protected internal float cachedDepth;

    protected internal IStateMachine elementCursor;

    protected internal System.Collections.IEnumerator currentEnumerator;

    internal ShapeGroup() : base() { }

    internal ShapeGroup(IPageElement element) : this()
    {
        AddElement(element);
    }

    internal virtual void AddGroup(ShapeGroup group)
    {
        foreach (IPageElement element in group)
        {
            AddElement(element);
        }
    }

    internal void AddElement(IPageElement element)
    {
        if (!elements.Contains(element))
        {
            elements.Add(element);
            Invalidate();
        }
    }

    internal override void Visit(RenderContext context)
    {
    }

    internal override void Invalidate()
    {
        isDirty = true;
        base.Invalidate();
    }

    public override void Reset()
    {
        currentEnumerator = elements.GetEnumerator();
    }

    void System.Collections.IEnumerator.Reset()
    {
        ((PageElementBase)this).Reset();
    }

    public override bool MoveNext()
    {
        return currentEnumerator.MoveNext();
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return ((PageElementBase)this).MoveNext();
    }

    public override System.Collections.IEnumerator GetEnumerator2()
    {
        System.Collections.IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    void IStateMachine.Start()
    {
        elementCursor = elements.Start2();
        elementCursor.Start();
    }

    bool IStateMachine.CanMove()
    {
        return elementCursor.CanMove();
    }

    bool IStateMachine.IsFinished()
    {
        return elementCursor.IsFinished();
    }

    private void Recalculate()
    {
        isDirty = false;
        elements.SetSortOrder(PageElementSortDimensionEnum.Default, false);
        cachedBounds = ComputeBounds();
        cachedDepth = ElementGroup.ComputeFillRatio(this, Bounds().Width, Bounds().Height);
        cachedMinWidth = ElementGroup.ComputeTotalWidth(this);
        cachedCenter = ElementGroup.ComputeCentroid(this);
        cachedFontStyle = ElementGroup.ComputeFontStyle(this);
        cachedLocation = new System.Drawing.PointF(0, 0);
        foreach (IPageElement element in this)
        {
            cachedLocation = element.GetElement().IsFinished();
        }
    }

    private System.Drawing.RectangleF ComputeBounds()
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
        foreach (IPageElement element in elements)
        {
            if (bounds.IsEmpty)
            {
                bounds = element.GetElement().Bounds();
            }
            else
            {
                bounds = System.Drawing.RectangleF.Union(bounds, element.GetElement().Bounds());
            }
        }

        return bounds;
    }

    private string BuildText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        elements.SetSortOrder(PageElementSortDimensionEnum.Default, false);
        foreach (IPageElement element in elements)
        {
            builder.Append(element.GetElement().Text());
        }

        return builder.ToString();
    }

    internal override System.Drawing.PointF IsFinished()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedLocation;
    }

    internal override void Location(System.Drawing.PointF location)
    {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ⲩⳬ", 12));
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedBounds;
    }

    internal override string Text()
    {
        return BuildText();
    }

    internal override System.Drawing.RectangleF State()
    {
        return System.Drawing.Rectangle.Empty;
    }

    internal override void ClipBounds(System.Drawing.RectangleF bounds)
    {
    }

    internal override System.Drawing.PointF Center()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedCenter;
    }

    internal override float MinWidth()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedMinWidth;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedFontStyle;
    }

    internal override float Depth()
    {
        if (isDirty)
        {
            Recalculate();
        }

        return cachedDepth;
    }

    internal override float AverageWeight()
    {
        float total = 0;
        foreach (IPageElement element in this)
        {
            total = total + element.GetElement().AverageWeight();
        }

        if (Count() == 0)
        {
            return 0;
        }

        return total / Count();
    }

    public override object Current()
    {
        return currentEnumerator.Current;
    }

    IPageElement IStateMachine.State()
    {
        return elementCursor.State();
    }

    internal int Count()
    {
        return elements.Count();
    }

    internal override bool IsLeaf()
    {
        return true;
    }

    internal override bool IsVisible()
    {
        throw new System.InvalidOperationException("");
    }
}
#endif
// D: this InnerShadowEffect (inner shadow over RenderContext2/ShadowBuilder) is named by nothing built but its own family; out with them (LanvoDex.Graphics.props).
#if LANVODEX_024_INNERSHADOW_COPY
internal class InnerShadowEffect : ShapeEffectBase
{
    protected internal CellRow style;

    protected internal double blurRadius;

    protected internal Angle offset;

    protected internal double angle;

    internal InnerShadowEffect(ShapeEffectOwner owner) : this(owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    internal InnerShadowEffect(ShapeEffectOwner owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(owner, units)
    {
        offset = new Angle(0d);
    }

    public override ShapeGroup2 ApplyEffect(ShapeGroup2 shapes)
    {
        RenderContext2 context = new RenderContext2(this, RenderSettings.GetColorContext());
        PathCollector collector = new PathCollector(context);
        System.Collections.ArrayList paths = collector.CollectPaths(shapes);
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate((float)context.GetOffsetX(0), (float)context.GetOffsetY(0));
        System.Drawing.RectangleF bounds = BoundsProvider().GetBounds(shapes);
        System.Drawing.RectangleF shiftedBounds = matrix.TransformRect(bounds);
        bounds = System.Drawing.RectangleF.Union(bounds, shiftedBounds);
        if (RenderSettings.GetOptions().GetEffectsRenderingMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine)
        {
            float blur = (float)BlurRadius();
            bounds = new System.Drawing.RectangleF(bounds.X - blur, bounds.Y - blur, bounds.Width + 2 * blur, bounds.Height + 2 * blur);
        }

        ColorValue2 color = Style().Resolve(RenderSettings.GetColorContext(), null);
        int alpha = color.Alpha;
        color = new ColorValue2(255, color);
        ShapeGroup2 result = new ShapeGroup2();
        foreach (PdfPath2 path in paths)
        {
            PdfPath2 clipPath = TransformPath(path, matrix);
            PathFigure2 outerFigure = PathFigure2.FromRectangle(bounds);
            path.Add(outerFigure);
            path.SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
            ShapeGroup2 shadow;
            if (RenderSettings.GetOptions().GetEffectsRenderingMode() != LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified)
            {
                path.SetBrush(new ColorFill(color));
                ShapeGroup2 source = new ShapeGroup2();
                source.Add(path);
                ShadowBuilder builder = new ShadowBuilder(RenderSettings);
                builder.SetBlurRadius(UnitConverter.EmuToPixelsFloat((int)BlurRadius()));
                builder.SetOffset(new ColorValue2(1, color));
                shadow = builder.ApplyEffect(source);
            }
            else
            {
                shadow = ShapeFactory.RenderScaled(path, BlurRadius(), color, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, true);
            }

            ShapeGroup2 clipped = new ShapeGroup2();
            clipped.SetClipPath(clipPath);
            clipped.Add(shadow);
            result.Add(clipped);
        }

        if (alpha == 255)
        {
            return result;
        }

        return ShapeFactory.ApplyResolution(result, alpha, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
    }

    private PdfPath2 TransformPath(PdfPath2 path, TransformMatrix3 matrix)
    {
        TransformMatrix3 inverse = matrix.Inverted();
        PdfPath2 result = new PdfPath2();
        for (int i = 0; i < path.Count(); i++)
        {
            PathFigure2 figure = (PathFigure2)((ContentCollection)path).GetItem(i).Clone();
            figure.Transform(inverse);
            result.Add(figure);
        }

        return result;
    }

    public override bool IsEnabled()
    {
        return true;
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.InnerShadow;
    }

    internal CellRow Style()
    {
        return style;
    }

    internal void Style(CellRow value)
    {
        style = value;
    }

    internal double BlurRadius()
    {
        return blurRadius;
    }

    internal void BlurRadius(double value)
    {
        blurRadius = value;
    }

    internal Angle Offset()
    {
        return offset;
    }

    internal void Offset(Angle value)
    {
        offset = value;
    }

    internal double Angle()
    {
        return angle;
    }

    internal void Angle(double value)
    {
        angle = value;
    }
}
#endif
