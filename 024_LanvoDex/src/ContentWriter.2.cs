/*
 * Layout element with fixed neutral values that carries a table of polygons with their indices and
 * a replaceable graphics state. Enumerating it walks that table through GetEnumerator, which
 * yields DictionaryEntry pairs of polygon and index. Its own MoveNext, Reset and Current members
 * throw instead of iterating. Only the location of its bounds can be changed, and their size stays
 * empty as set in the constructor.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ContentWriter : LayoutElement, IEnumerable, IEnumerator
{
    private Hashtable registry;
    private GraphicsState margins;
    private RectangleF bounds;

    internal ContentWriter()
    {
        registry = new Hashtable();
        margins = new GraphicsState();
        bounds = RectangleF.Empty;
    }

    internal override PointF Location
    {
        get { return bounds.Location; }
        // RectangleF is a struct, so writing the location changes this instance's stored bounds
        // directly.
        set { bounds.Location = value; }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal override string Label
    {
        get { return ""; }
    }

    internal override RectangleF Extent
    {
        get { return Rectangle.Empty; }
        set { }
    }

    internal override float Opacity
    {
        get { return 0f; }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF area = Bounds;
            // With the size left empty, the center is the same point as the location.
            return new PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }

    internal override float Spacing
    {
        get { return 0f; }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get { return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined; }
    }

    internal override string Tag
    {
        get { return ""; }
    }

    internal override float Weight
    {
        get { return 1f; }
    }

    /// <summary>
    /// Enumeration goes through the registry table, so callers must use this enumerator rather than
    /// the object's own cursor members.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return Registry.GetEnumerator();
    }

    /// <summary>
    /// MoveNext, Reset and Current all throw InvalidOperationException.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public override void Reset()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    internal override void Draw(Document2 document)
    {
    }

    /// <summary>
    /// Hashtable.Add throws if the same polygon is registered twice or the polygon is null.
    /// </summary>
    internal void Register(AxisPolygon polygon, int index)
    {
        Registry.Add(polygon, index);
    }

    internal GraphicsState Margins
    {
        get { return margins; }
        set { margins = value; }
    }

    internal override bool IsEmpty
    {
        get { return false; }
    }

    public override object Current
    {
        get { throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3)); }
    }

    internal override float Offset
    {
        get { return 0f; }
    }

    internal override bool IsVisible
    {
        get { return false; }
    }

    internal Hashtable Registry
    {
        get { return registry; }
    }
}
