using System.Collections;
using System.Drawing;
using ToFlowPaper = LanvoDex.General.Paper.Word.ToFlowDoucment;

internal abstract class LayoutElement : IEnumerable, IEnumerator
{
    private LayoutElement instCurrArea;

    internal abstract PointF IsEnabled();

    internal abstract void SetPosition(PointF value);

    internal abstract RectangleF Bounds();

    internal abstract string Label();

    internal abstract void SetArea(RectangleF value);

    internal abstract RectangleF GetArea();

    internal abstract float Width();

    internal abstract PointF Anchor();

    internal abstract float Scale();

    internal abstract ToFlowPaper.PageElement.FontStyle Style();

    internal abstract string Caption();

    internal abstract float Opacity();

    internal abstract bool IsVisible();

    public abstract IEnumerator GetEnumerator();

    public abstract bool MoveNext();

    public abstract void Reset();

    internal abstract bool IsSelected();

    public abstract object Current { get; }

    internal abstract float Weight();

    /// <summary>
    /// Draws the element onto the shape it is laid out on; the element group draws each of its
    /// items, an image element adds its picture. Elements with nothing to draw keep this default.
    /// </summary>
    internal virtual void Render(SizedShape shape)
    {
    }

    /// <summary>
    /// Passes the update on to the parent element, if any.
    /// </summary>
    internal virtual void PropagateToParent()
    {
        if (this.instCurrArea != null)
        {
            this.instCurrArea.PropagateToParent();
        }
    }

    /// <summary>
    /// Center of the element's bounds.
    /// </summary>
    internal PointF GetCenter()
    {
        RectangleF sizeF = this.Bounds();
        return new PointF((sizeF.Width / 2) + this.Bounds().X, (sizeF.Height / 2) + this.Bounds().Y);
    }

    internal LayoutElement GetParent()
    {
        return this.instCurrArea;
    }

    internal void SetParent(LayoutElement value)
    {
        this.instCurrArea = value;
    }

    internal PointF Offset(PointF targetPoint)
    {
        return new PointF(targetPoint.X - this.paperMeasure.Width, targetPoint.Y - this.paperMeasure.Height);
    }

    /// <summary>
    /// Offset of the element's bounds from the origin.
    /// </summary>
    private SizeF paperMeasure
    {
        get
        {
            RectangleF sizeF = this.Bounds();
            return new SizeF(sizeF.X, this.Bounds().Y);
        }
    }
}
