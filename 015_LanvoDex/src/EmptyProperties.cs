/*
 * Acts as an inert LayoutElement that takes no space and draws nothing: every geometry query
 * returns a zero point or an empty rectangle, the setters and Render do nothing, and the text
 * queries return empty strings. Its enumeration members fail instead, so code that tries to
 * iterate over it gets an exception rather than an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class EmptyProperties : LayoutElement, IEnumerable, IEnumerator
{
    public override IEnumerator GetEnumerator()
    {
        // Each enumeration member throws InvalidOperationException with the object's ToString()
        // appended to the message, which identifies the failing instance.
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }
    public override bool MoveNext()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }
    public override void Reset()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
        }
    }

    internal override PointF IsEnabled()
    {
        return new PointF();
    }

    internal override void SetPosition(PointF value)
    { 
    }

    internal override RectangleF Bounds()
    {
        return new RectangleF();
    }

    internal override void Render(SizedShape value)
    {
           
    }

    internal override bool IsSelected()
    {
        return false;
    }

    internal override string Label()
    {
        return "";
    }

    internal override RectangleF GetArea()
    {
        return Rectangle.Empty;
    }

    internal override void SetArea(RectangleF value)
    { 
    }

    internal override float Width()
    {
        return 0;
    }

    internal override PointF Anchor()
    {
        return new PointF();
    }

    /// <summary>
    /// Returns 1, not 0, so multiplying a size by this scale leaves the size unchanged.
    /// </summary>
    internal override float Scale()
    {
        return 1;
    }

    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    internal override float Opacity()
    {
        return 0;
    }

    internal override float Weight()
    {
        return 0;
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal override string Caption()
    {
        return  "";
    }
}
