using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class EmptyProperties : LayoutElement, IEnumerable, IEnumerator
{
    public override IEnumerator GetEnumerator()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }
    public override bool MoveNext()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }
    public override void Reset5()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }

    public override object Current3()
    {
        throw new InvalidOperationException("该对象不支持所请求的操作：" + ToString());
    }

    internal override PointF IsActive()
    {
        return new PointF();
    }

    internal override void IsActive(PointF value)
    { 
    }

    internal override RectangleF Bounds()
    {
        return new RectangleF();
    }

    internal override void Shape(SizedShape value)
    {
           
    }

    internal override bool IsEnabled()
    {
        return false;
    }

    internal override string Name()
    {
        return "";
    }

    internal override RectangleF Extent()
    {
        return Rectangle.Empty;
    }

    internal override void Extent(RectangleF value)
    { 
    }

    internal override float Opacity()
    {
        return 0;
    }

    internal override PointF Origin()
    {
        return new PointF();
    }

    internal override float Rotation()
    {
        return 1;
    }

    internal override FontStyle Style()
    {
        return FontStyle.Undefined;
    }

    internal override float Scale()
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

    internal override string Label()
    {
        return  "";
    }
}
