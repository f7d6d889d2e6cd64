/*
 * Stands in for an element with no content. Every geometric and style query returns a fixed
 * neutral value, and drawing and position changes do nothing. Enumeration and tag access throw
 * instead. The shared zero point and zero rectangle are set once in the static constructor, and
 * the position, anchor and bounds getters return them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Collections;

internal partial class EmptyFlowElement : ElementBase, IEnumerable, IEnumerator
{
    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Position()
    {
        
        return EmptyFlowElement.emptyPoint;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetPosition(PointF A_0)
    {
        
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        
        return EmptyFlowElement.emptyBounds;
    }

    /// <summary>
    /// Adds no instructions to the context, so an empty element leaves the drawing output
    /// unchanged.
    /// </summary>
    internal override void Draw(DrawingContext A_0)
    {
        
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Opacity()
    {
        
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Anchor()
    {
        
        return EmptyFlowElement.emptyPoint;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Scale()
    {
        
        // 1 is the identity for multiplication, so a size scaled by this value stays as it is.
        return 1f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
    {
        
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float LineWidth()
    {
        
        return 0f;
    }

    /// <summary>
    /// Enumeration is not supported. This method, MoveNext and Reset each throw an
    /// InvalidOperationException whose message is the base ToString text.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        
        throw new InvalidOperationException("" + base.ToString());
    }

    /// <summary>
    /// The explicit interface members forward to the public overrides, so callers going through
    /// IEnumerable or IEnumerator get the same exception.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public override bool MoveNext()
    {
        
        throw new InvalidOperationException("" + base.ToString());
    }

    bool IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        
        throw new InvalidOperationException("" + base.ToString());
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsHidden()
    {
        
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Tag()
    {
        
        // Unlike the other getters, the tag has no neutral value and throws the same exception.
        throw new InvalidOperationException("" + base.ToString());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Rotation()
    {
        
        return 0f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsSelected()
    {
        
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Label()
    {
        
        return "";
    }

    public EmptyFlowElement()
    {
    }

    /// <summary>
    /// Both fields become the all-zero default, so Position, Anchor and Bounds report the origin
    /// and an empty rectangle.
    /// </summary>
    static EmptyFlowElement()
    {
        
        EmptyFlowElement.emptyPoint = default(PointF);
        EmptyFlowElement.emptyBounds = default(RectangleF);
    }
}
