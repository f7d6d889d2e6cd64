/*
 * Holds shapes in insertion order and paints them one after another. AddNew creates a Shape tied
 * to this collection and appends it, while Add appends an existing one. GetShapeAt casts the
 * stored entry back to Shape, so ArrayList's usual out-of-range exception applies to bad indexes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Reflection;

[DefaultMember("Item")]
internal class ShapeCollection3 : CollectionBase
{
    private object owner;

    internal ShapeCollection3(object owner)
    {
        this.owner = owner;
    }

    [SpecialName]
    public Shape GetShapeAt(int index)
    {
        return (Shape)base.InnerList[index];
    }

    public int Add(Shape shape)
    {
        return base.InnerList.Add(shape);
    }

    public Shape AddNew(ErrorCode6 kind)
    {
        Shape shape = new Shape(this, kind);
        base.InnerList.Add(shape);
        return shape;
    }

    /// <summary>
    /// Each shape is painted in list order with false as its second argument; the enumerator is
    /// disposed when it supports disposal, as foreach would do.
    /// </summary>
    public void RenderAll(Canvas canvas)
    {
        IEnumerator enumerator = base.InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Shape shape = (Shape)enumerator.Current;
                shape.PaintWith(canvas, false);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
