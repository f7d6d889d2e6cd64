/*
 * Represents a layout node that carries a Hashtable from BrushedPath keys to integers and a
 * replaceable BoxContainer, and otherwise reports fixed neutral values. Its bounds start as
 * RectangleF.Empty, and only Position(PointF) moves them, so the size stays zero. Enumeration goes
 * through GetEnumerator over the hashtable's entries, while the node's own MoveNext, Reset and
 * Current2 throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PathMapNode : LayoutNode, IEnumerable, IEnumerator
{
    private RectangleF bounds;

    private BoxContainer properties;

    private Hashtable map;

    internal PathMapNode()
    {
        this.map = new Hashtable();
        this.properties = new BoxContainer();
        this.bounds = RectangleF.Empty;
    }

    internal override PointF Position()
    {
        return this.bounds.Location;
    }

    internal override void Position(PointF A_0)
    {
        this.bounds.Location = A_0;
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    internal override string Label()
    {
        return "";
    }

    internal override RectangleF ContentBounds()
    {
        return Rectangle.Empty;
    }

    /// <summary>
    /// Ignores the argument, so a size passed here never reaches Bounds().
    /// </summary>
    internal override void Bounds(RectangleF A_0)
    {
    }

    internal override float Weight()
    {
        return 0.0f;
    }

    /// <summary>
    /// Center of the bounds; with the zero size this class keeps, it equals Position().
    /// </summary>
    internal override PointF Anchor()
    {
        RectangleF rectangleF = this.Bounds();
        return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
    }

    internal override float Scale()
    {
        return 0.0f;
    }

    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    internal override string Caption()
    {
        return "";
    }

    internal override float Height()
    {
        return 1f;
    }

    /// <summary>
    /// Each item is a DictionaryEntry holding a BrushedPath key and a boxed int value, in hashtable
    /// order rather than insertion order.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return this.GetMap().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Throws so the node cannot act as its own enumerator; enumerate through GetEnumerator
    /// instead.
    /// </summary>
    public override bool MoveNext()
    {
        int num = 9;
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        int num = 4;
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Attach(spr᷈ A_0)
    {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException when the same path is added twice, and
    /// ArgumentNullException on a null key.
    /// </summary>
    internal void AddEntry(BrushedPath A_0, int A_1)
    {
        this.GetMap().Add(A_0, A_1);
    }

    internal BoxContainer Properties()
    {
        return this.properties;
    }

    internal void Properties(BoxContainer A_0)
    {
        this.properties = A_0;
    }

    internal override bool IsEnabled()
    {
        return false;
    }

    public override object Current2()
    {
        int num = 4;
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", num));
    }

    internal override float Rotation()
    {
        return 0f;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal Hashtable GetMap()
    {
        return this.map;
    }
}
