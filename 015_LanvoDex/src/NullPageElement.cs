using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Represents empty representation for <see cref="IPageElement"/>
/// </summary>
internal class NullPageElement : IPageElement, IEnumerable, IEnumerator
{
    private static readonly PointF EmptyOrigin = default(PointF);

    private static readonly RectangleF EmptyBounds = default(RectangleF);

    /// <summary>
    /// Gets the empty origin; setting it has no effect.
    /// </summary>
    internal override PointF Origin
    {
        get { return EmptyOrigin; }
        set { }
    }

    /// <summary>
    /// Gets the empty bounds; setting them has no effect.
    /// </summary>
    internal override RectangleF Bounds
    {
        get { return EmptyBounds; }
        set { }
    }

    /// <summary>
    /// Draws nothing.
    /// </summary>
    internal override void Accept(IDrawingContext context)
    {
    }

    internal override string Label
    {
        get { return ""; }
    }

    internal override RectangleF ClipBounds
    {
        get { return RectangleF.Empty; }
    }

    internal override float Spacing
    {
        get { return 0f; }
    }

    internal override PointF Location
    {
        get { return EmptyOrigin; }
    }

    internal override float Zoom
    {
        get { return 1f; }
    }

    internal override FontStyle Style
    {
        get { return FontStyle.Undefined; }
    }

    internal override float Offset
    {
        get { return 0f; }
    }

    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown; an empty element cannot be enumerated.
    /// </exception>
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException($"{ToString()}");
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown; an empty element cannot be enumerated.
    /// </exception>
    public override bool MoveNext()
    {
        throw new InvalidOperationException($"{ToString()}");
    }

    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown; an empty element cannot be enumerated.
    /// </exception>
    public override void Reset()
    {
        throw new InvalidOperationException($"{ToString()}");
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override bool IsEmpty
    {
        get { return false; }
    }

    /// <exception cref="T:System.InvalidOperationException">
    /// Always thrown; an empty element cannot be enumerated.
    /// </exception>
    public override object Current
    {
        get { throw new InvalidOperationException($"{ToString()}"); }
    }

    internal override float Baseline
    {
        get { return 0f; }
    }

    internal override bool IsVisible
    {
        get { return false; }
    }

    internal override string Text
    {
        get { return ""; }
    }
}
