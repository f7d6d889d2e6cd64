/*
 * Wraps one XpsBlock as a fixed-size layout element that is not a container: the constructors copy
 * the block's location and size into a private bounds rectangle, and after that only the location
 * can move, through SetLocation. Most layout properties return fixed values: zero rotation,
 * padding and indent, a scale of 1, and an empty label and title. GetEnumerator, MoveNext, Reset
 * and Duplicate throw InvalidOperationException. CopyInto adds a new XpsBlock to a RenderContext,
 * built from the source block rather than from the box's own bounds. A visibility flag and an
 * optional index are also kept for callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class ElementBox : LayoutElement, IEnumerable, IEnumerator
{
    /// <summary>
    /// False until SetVisible is called.
    /// </summary>
    private bool visible;
    private XpsBlock sourceElement;
    private RectangleF bounds;
    /// <summary>
    /// Stays -1 unless the two-argument constructor supplies a value.
    /// </summary>
    private int index;

    internal ElementBox( XpsBlock owner)
    {
        this.index = -1;
        this.sourceElement = owner;
        SizeF size = owner.GetSize();
        size.Width /= 1.0f;
        size.Height /= 1.0f;
        bounds = new RectangleF(owner.GetLocation(), size);
    }
    internal ElementBox(XpsBlock owner,int index)
    {
        this.index = -1;
        this.sourceElement = owner;
        SizeF size = owner.GetSize();
        size.Width /= 1.0f;
        size.Height /= 1.0f;
        // Overwrites the -1 set a few lines above, so Index reports the value the caller passed.
        this.index = index;
        bounds = new RectangleF(owner.GetLocation(), size);
    }
    internal override PointF Location
    {
        get { return bounds.Location; }
    }

    internal override void SetLocation(PointF location)
    {
        // Moves the box but keeps its size; CopyInto reads the source block instead, so this
        // change does not reach the copy.
        bounds.Location =location;
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal override string Label
    {
        get { return ""; }
    }

    internal override RectangleF DefaultBounds
    {
        get { return RectangleF.Empty; }
    }

    internal override void SetBounds(RectangleF rect)
    {
    }

    internal override float Rotation
    {
        get { return 0; }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF rec = Bounds;
            // Midpoint of the bounds: for bounds at (10, 20) sized 100 by 50 this gives (60, 45).
            return new PointF(rec.Width / 2 + Bounds.X, Bounds.Height / 2 + Bounds.Y);
        }
    }

    internal override float Padding
    {
        get { return 0; }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle
    {
        get { return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined; }
    }

    internal override string Title
    {
        get { return ""; }
    }

    internal override float Scale
    {
        get { return 1.0f; }
    }


    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("Cannot enumerate over an empty sequence of runs");
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // Delegates to the public override, so this path throws as well.
        return (IEnumerator)GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("Cannot enumerate over an empty sequence of runs");
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("Cannot move the cursor within an empty sequence of items");
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override void CopyInto(RenderContext  rc)
    {
        // Location and size are read again from the source block, so a box moved with SetLocation
        // still copies at the block's own position, along with its data.
        SizeF size = sourceElement.GetSize();
        size.Width /= 1.0f;
        size.Height /= 1.0f;
        rc.addElement(new XpsBlock(sourceElement.GetLocation(), size,sourceElement.Data ));
    }

    internal override bool IsContainer
    {
        get { return false; }
    }

    public override object Duplicate
    {
        get { throw new InvalidOperationException("Cannot enumerate over an empty sequence of runs"); }
    }
    public byte[] SourceData
    {
        get { return sourceElement.Data; }
    }

    internal override float Indent
    {
        get { return 0; }
    }

    internal override bool IsBreakable
    {
        get { return false; }
    }

    internal bool IsVisible
    {
        get { return visible; }
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    public int Index
    {
        get { return index; }
    }
}
