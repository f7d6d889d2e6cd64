/*
 * Holds a layout element's bounding rectangle, a replaceable LayoutModel and a Hashtable of
 * registered color operators, and answers most other LayoutElement queries with fixed values.
 * Position and Anchor read the shared bounds field. Enumeration is handed to the Hashtable's own
 * enumerator, while the object's own IEnumerator members throw, so callers iterate it with foreach
 * through GetEnumerator and never drive it directly.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Runtime.CompilerServices;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementBase : LayoutElement, IEnumerable, IEnumerator
{
    private RectangleF bounds;

    private LayoutModel layoutModel;

    private Hashtable lookup;

    /// <summary>
    /// All three fields are set here, so Lookup, Layout and Bounds return usable objects on a fresh
    /// instance; bounds starts empty, at the origin with zero size.
    /// </summary>
    internal ElementBase()
    {
        lookup = new Hashtable();

        layoutModel = new LayoutModel();

        bounds = RectangleF.Empty;
    }

    [SpecialName]
    internal override PointF IsEnabled()
    {
        return bounds.Location;
    }

    [SpecialName]
    internal override void SetPosition(PointF location)
    {
        bounds.Location = location;
    }

    [SpecialName]
    internal override RectangleF Bounds()
    {
        return bounds;
    }

    [SpecialName]
    internal override string Label()
    {
        return "";
    }

    /// <summary>
    /// GetArea and SetArea do not touch bounds: the getter returns an empty rectangle and the
    /// setter discards its value.
    /// </summary>
    internal override System.Drawing.RectangleF GetArea()
    {
        return System.Drawing.RectangleF.Empty;
    }

    internal override void SetArea(System.Drawing.RectangleF value)
    {
    }

    [SpecialName]
    internal override float Width()
    {
        return 0;
    }

    [SpecialName]
    internal override PointF Anchor()
    {
        return new PointF(Bounds().Width / 2 + Bounds().X, Bounds().Height / 2 + Bounds().Y);
    }

    [SpecialName]
    internal override float Scale()
    {
        return 0;
    }

    [SpecialName]
    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    [SpecialName]
    internal override string Caption()
    {
        return "";
    }

    [SpecialName]
    internal override float Opacity()
    {
        return 1;
    }

    /// <summary>
    /// Yields the Hashtable's DictionaryEntry items, which Register fills.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return Lookup().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// MoveNext, Reset and Current all throw InvalidOperationException, so the element itself
    /// cannot act as a cursor.
    /// </summary>
    public override bool MoveNext()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 18));
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 2));
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override void Render(SizedShape shape)
    {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException when the same color operator is registered twice.
    /// </summary>
    internal void Register(ColorOperator colorOperator, int value)
    {
        Lookup().Add(colorOperator, value);
    }

    [SpecialName]
    internal LayoutModel Layout()
    {
        return layoutModel;
    }

    [SpecialName]
    internal void SetLayout(LayoutModel model)
    {
        layoutModel = model;
    }

    [SpecialName]
    internal override bool IsSelected()
    {
        return false;
    }

    [SpecialName]
    public override object Current { get {
        throw new System.InvalidOperationException(PdfNamedAction.b("", 12));
    } }

    [SpecialName]
    internal override float Weight()
    {
        return 0f;
    }

    [SpecialName]
    internal override bool IsVisible()
    {
        return false;
    }

    [SpecialName]
    internal Hashtable Lookup()
    {
        return lookup;
    }
}
