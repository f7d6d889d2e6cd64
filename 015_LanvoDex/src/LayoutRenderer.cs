/// <summary>
/// Base renderer that creates its annotation builder, options (a ThemeOutline), chart sheet layout
/// and canvas element on first access, and replaces them through setters. BuildHost assembles a
/// ChartElementLayout from the context's source and this layout. It sets that layout's bounds,
/// offsets and margin, then wraps it in an ElementScaler with the context size, options, effect and
/// the builder's function context. LayoutChildren takes the parent's bounds when a parent exists,
/// otherwise its own bounds. It asks the transform stack for a coordinate pair, applies the current
/// value to each PathGeometry2 in the series, and stores the previous value as the series data.
/// </summary>
internal abstract class LayoutRenderer : EffectNodeBase
{
    public AnnotationBuilder GetBuilder()
    {
        bool flag = this.builder == null;
        if (flag)
        {
            this.builder = new AnnotationBuilder();
        }
        return this.builder;
    }

    public void SetBuilder(AnnotationBuilder value)
    {
        this.builder = value;
    }

    public ActionValue GetOptions()
    {
        bool flag = this.options == null;
        if (flag)
        {
            this.options = new ThemeOutline();
        }
        return this.options;
    }

    public void SetOptions(ActionValue value)
    {
        this.options = value;
    }

    public ChartSheet GetLayout()
    {
        bool flag = this.layout == null;
        if (flag)
        {
            this.layout = new ChartSheet();
        }
        return this.layout;
    }

    public void SetLayout(ChartSheet value)
    {
        this.layout = value;
    }

    public override Element2 GetCanvas()
    {
        bool flag = this.canvas == null;
        if (flag)
        {
            this.canvas = new Element2();
        }
        return this.canvas;
    }

    public void SetCanvas(Element2 value)
    {
        this.canvas = value;
    }

    protected ElementScaler BuildHost(RenderContext3 context)
    {
        ChartElementLayout elementLayout = new ChartElementLayout(this, context.GetSource(), this.GetLayout());
        elementLayout.Bounds(this.GetContext().Bounds);
        elementLayout.OffsetX(context.GetOffsetX());
        elementLayout.OffsetY(context.GetOffsetY());
        elementLayout.Margin(context.GetMargin());
        return new ElementScaler(this.GetContext().Width, this.GetContext().Height, this.GetOptions(), this.GetEffect(), elementLayout, this.GetBuilder().GetGeometry());
    }

    protected void LayoutChildren(TransformStack stack, ChartSeriesElement series)
    {
        bool flag = this.GetParent() != null;
        System.Drawing.RectangleF rectangleF;
        if (flag)
        {
            rectangleF = this.GetParent().GetContext().Bounds;
        }
        else
        {
            rectangleF = this.GetContext().Bounds;
        }
        CoordinatePair pair = stack.GetRange(rectangleF);
        for (int i = 0; i < series.GetCount(); i++)
        {
            PathElement2 item = series.GetItem(i);
            bool flag2 = item is PathGeometry2;
            if (flag2)
            {
                ((PathGeometry2)item).ApplyEffect(pair.Current);
            }
        }

        series.Data(pair.Previous);
    }

    private AnnotationBuilder builder;

    private ActionValue options;

    private ChartSheet layout;

    private Element2 canvas;
}
