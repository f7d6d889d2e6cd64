/*
 * A page element with its own bounds, an AxisTicks style and a Hashtable of attributes keyed by
 * ElementKey; most of its spr⃛ overrides return fixed values. Enumerating it walks the attribute
 * table's entries. Its IEnumerator members throw, so it must be consumed through GetEnumerator,
 * for example with foreach.
 */
using System;
using System.Drawing;
using System.Collections;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementList : spr⃛, IEnumerable, IEnumerator
{
    private RectangleF bounds;

    private AxisTicks style;

    private Hashtable attributes;

    internal ElementList()
    {
        attributes = new Hashtable();
        style = new AxisTicks();
        bounds = RectangleF.Empty;
    }

    internal override PointF Location()
    {
        return bounds.Location;
    }

    /// <summary>
    /// Only the position moves and the size stays as it is. Since bounds starts Empty, this is the
    /// only way the rectangle changes.
    /// </summary>
    internal override void Location(PointF A_0)
    {
        bounds.Location = A_0;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    internal override string Label()
    {
        return "";
    }

    internal override RectangleF DefaultBounds()
    {
        return RectangleF.Empty;
    }

    /// <summary>
    /// The value is ignored, so DefaultBounds stays Empty.
    /// </summary>
    internal override void DefaultBounds(RectangleF A_0)
    {
    }

    internal override float Rotation()
    {
        return 0f;
    }

    internal override PointF Center()
    {
        // Midpoint of bounds: X 10, Y 20, width 100 and height 40 give (60, 40).
        return new PointF(Bounds().Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Margin()
    {
        return 0f;
    }

    internal override PageFontStyle FontStyle()
    {
        return PageFontStyle.Undefined;
    }

    internal override string Tooltip()
    {
        return "";
    }

    internal override float Scale()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator()
    {
        return Attributes().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((spr⃛)this).GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    bool IEnumerator.MoveNext()
    {
        return ((spr⃛)this).MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    void IEnumerator.Reset()
    {
        ((spr⃛)this).Reset();
    }

    internal override void Render(RenderContext A_0)
    {
    }

    internal void SetAttribute(ElementKey A_0, int A_1)
    {
        // Hashtable.Add throws ArgumentException when the key is already present, so each
        // ElementKey can be set only once.
        Attributes().Add(A_0, A_1);
    }

    internal AxisTicks Style()
    {
        return style;
    }

    internal void Style(AxisTicks A_0)
    {
        style = A_0;
    }

    internal override bool IsEmpty()
    {
        return false;
    }

    public override object Current()
    {
        throw new InvalidOperationException("");
    }

    internal override float Weight()
    {
        return 0f;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal Hashtable Attributes()
    {
        return attributes;
    }
}
