/*
 * Provides a document element with no content or geometry that can fill any slot needing a
 * DocumentElement. Every property returns a fixed value, setters discard their input, and Accept
 * never calls the visitor. The enumeration members all throw InvalidOperationException with a
 * message ending in ToString(). The explicit IEnumerable and IEnumerator members forward to them,
 * so iterating through either interface also throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class PlaceholderElement : DocumentElement, IEnumerable, IEnumerator
{
    protected static readonly PointF DefaultPosition;

    protected static readonly RectangleF DefaultBounds;

    /// <summary>
    /// The setter discards its value, so Location always reads back as (0, 0) whatever was
    /// assigned.
    /// </summary>
    internal override PointF Location
    {
        get { return DefaultPosition; }
        set { }
    }

    internal override RectangleF Bounds
    { get { return DefaultBounds; } }

    internal override void Accept(ElementVisitor visitor)
    {
    }

    internal override string Name
    { get { return ""; } }

    internal override RectangleF ClipBounds
    {
        // Rectangle.Empty converts implicitly to a RectangleF of all zeros, and the setter ignores
        // any assignment.
        get { return Rectangle.Empty; }
        set { }
    }

    internal override float Opacity
    { get { return 0f; } }

    internal override PointF Origin
    { get { return DefaultPosition; } }

    internal override float Scale
    { get { return 1f; } }

    internal override FontStyle FontStyleValue
    { get { return FontStyle.Undefined; } }

    internal override float Spacing
    { get { return 0f; } }

    public override System.Collections.IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 19) + ToString());
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 4) + ToString());
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException(PdfNamedAction.b("", 7) + ToString());
    }

    void System.Collections.IEnumerator.Reset()
    {
        Reset();
    }

    /// <summary>
    /// This returns false, so checking IsEmpty alone does not stop a caller from reaching the
    /// enumeration members that throw.
    /// </summary>
    internal override bool IsEmpty
    { get { return false; } }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 4) + ToString());
        }
    }

    internal override float Rotation
    { get { return 0f; } }

    internal override bool IsHidden
    { get { return false; } }

    internal override string Tag
    { get { return ""; } }

    /// <summary>
    /// Both defaults are zero values: point (0, 0) and a zero-sized rectangle at the origin.
    /// Location, Origin and Bounds share them.
    /// </summary>
    static PlaceholderElement()
    {
        DefaultPosition = default(PointF);
        DefaultBounds = default(RectangleF);
    }
}
