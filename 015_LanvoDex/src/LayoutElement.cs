/*
 * Abstract base for layout elements that serve as both their own collection and their own
 * enumerator, with a parent link. Subclasses supply geometry and style. The base derives the
 * centre and local coordinates from Bounds and passes NotifyParent up the parents until it reaches
 * one with no parent.
 */
using System.Collections;
using System.Drawing;

internal abstract class LayoutElement : IEnumerable, IEnumerator
{
    private LayoutElement parent;

    internal abstract PointF IsActive();

    internal abstract void SetPosition(PointF value);

    internal abstract RectangleF Bounds();

    internal abstract string Name();

    internal abstract void SetRectangle(RectangleF value);

    internal abstract RectangleF ClipBounds();

    internal abstract float Opacity();

    internal abstract PointF Origin();

    internal abstract float Rotation();

    internal abstract LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style();

    internal abstract string Label();

    internal abstract float Scale();

    internal abstract bool IsVisible();

    public abstract IEnumerator GetEnumerator();

    public abstract bool MoveNext();

    public abstract void Reset();

    internal abstract bool IsEnabled();

    public abstract object Current { get; }

    internal abstract float Weight();

    /// <summary>
    /// At the root nothing happens unless a subclass overrides this.
    /// </summary>
    internal virtual void NotifyParent()
    {
        if (parent != null)
        {
            parent.NotifyParent();
        }
    }

    internal PointF Center()
    {
        RectangleF bounds = Bounds();
        // For example, bounds at (10,20) with size 100×40 give a centre of (60,40).
        return new PointF(bounds.Width / 2.0f + Bounds().X, bounds.Height / 2.0f + Bounds().Y);
    }

    internal LayoutElement Parent()
    {
        return parent;
    }

    internal void Parent(LayoutElement value)
    {
        parent = value;
    }

    /// <summary>
    /// Subtracts the top-left of Bounds, so point (15,25) with bounds at (10,20) becomes (5,5).
    /// </summary>
    internal PointF ToLocal(PointF point)
    {
        return new PointF(point.X - GetOffset().Width, point.Y - GetOffset().Height);
    }

    private SizeF GetOffset()
    {
        RectangleF bounds = Bounds();
        return new SizeF(bounds.X, bounds.Y);
    }
}
