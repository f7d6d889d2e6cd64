/*
 * Recolors path pens and fills: ProcessNode sends each ColorFill brush through Transform, which
 * returns it unchanged unless a subclass overrides it.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal abstract class EffectProcessorBase : IEffectOrdered
{
    protected readonly ParentContext context;

    /// <summary>
    /// Always reports UnsupportedEffect; being an explicit member, it is reached only through
    /// IEffectOrdered.
    /// </summary>
    DmlEffectOrder IEffectOrdered.Order
    {
        get { return DmlEffectOrder.UnsupportedEffect; }
    }

    public virtual void Write(EffectWriter writer, FileFormat format, IFilter filter)
    {
    }

    public virtual void ProcessNode(PdfPath2 path, IFilter filter)
    {
        // Brushes of other types, and missing pens or fills, are left untouched.
        if (path.Pen != null && path.Pen.Brush is ColorFill)
        {
            path.Pen.Brush = (BrushBase)Transform((ColorFill)path.Pen.Brush, filter);
        }
        if (path.Fill != null && path.Fill is ColorFill)
        {
            path.Fill = (BrushBase)Transform((ColorFill)path.Fill, filter);
        }
    }

    protected virtual ColorFill Transform(ColorFill fill, IFilter filter)
    {
        return fill;
    }

    internal virtual EffectVisitor CreateVisitor(IFilter filter)
    {
        return new EffectVisitor(this, filter);
    }

    protected EffectProcessorBase(ParentContext context)
    {
        this.context = context;
    }
}
