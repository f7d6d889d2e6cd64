/*
 * Holds a rectangular frame, a replaceable ChartSeriesElement container and a table mapping
 * PathGeometry2 keys to integers. Enumerating it walks that table, while its own IEnumerator
 * members throw. Most layout queries return fixed values rather than deriving them from the frame.
 */
using System;
using System.Collections;
using System.Drawing;

class LayoutBlock : LayoutElement, IEnumerable, IEnumerator
{
    private RectangleF Frame;
    private ChartSeriesElement Container;
    private Hashtable Attributes2;

    internal LayoutBlock()
    {
        Attributes2 = new Hashtable();
        Container = new ChartSeriesElement();
        Frame = RectangleF.Empty;
    }

    internal override PointF IsEnabled()
    {
        return Frame.Location;
    }

    internal override void SetPosition(PointF location)
    {
        // Moves the frame while keeping its size. Only this method changes Frame, so its size
        // stays zero from RectangleF.Empty.
        Frame.Location = location;
    }

    internal override RectangleF Bounds()
    {
        return Frame;
    }

    internal override string Caption()
    {
        return "";
    }

    internal override RectangleF GetArea()
    {
        // Returns an empty area regardless of Frame, and SetArea below ignores its argument.
        return (RectangleF)Rectangle.Empty;
    }

    internal override void SetArea(RectangleF bounds)
    {
    }

    internal override float Width()
    {
        return 0f;
    }

    internal override PointF Anchor()
    {
        RectangleF bounds = Bounds();
        // Centre of the frame: a frame at (10, 20) sized 40 by 30 gives (30, 35).
        return new PointF(bounds.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }

    internal override float Scale()
    {
        return 0f;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override string Label()
    {
        return "";
    }

    internal override float Opacity()
    {
        return 1f;
    }

    public override IEnumerator GetEnumerator()
    {
        // Enumeration yields the table's DictionaryEntry pairs. MoveNext, Reset and Current on the
        // block itself throw.
        return GetAttributes().GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException();
    }

    public override void Reset()
    {
        throw new InvalidOperationException();
    }

    internal override void Render(SizedShape shape)
    {
    }

    internal void Add(PathGeometry2 item, int value)
    {
        // Hashtable.Add throws ArgumentException when the same item is added twice.
        GetAttributes().Add(item, value);
    }

    internal ChartSeriesElement GetContainer()
    {
        return Container;
    }

    internal void SetContainer(ChartSeriesElement container)
    {
        Container = container;
    }

    internal override bool IsSelected()
    {
        return false;
    }

    public override object Current { get {
        throw new InvalidOperationException();
    } }

    internal override float Weight()
    {
        return 0f;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal Hashtable GetAttributes()
    {
        return Attributes2;
    }
}
