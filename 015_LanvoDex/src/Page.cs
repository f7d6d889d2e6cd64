/*
 * Represents a page as an Element whose content is a Hashtable from ResourceKey to index, filled
 * through Register, plus a replaceable PageLayout and a rectangle holding the position.
 * Enumerating a Page yields the Hashtable's DictionaryEntry pairs, while the IEnumerator members
 * on the page itself throw. The text-related overrides return fixed neutral values, and Draw
 * renders nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class Page : Element, IEnumerable, IEnumerator
{
    private RectangleF rectangle;
    private PageLayout layout;
    private Hashtable lookup;

    internal Page()
    {
        lookup = new Hashtable();
        layout = new PageLayout();
        // The rectangle starts empty, so Bounds has zero size; this class only lets Location move
        // it.
        rectangle = RectangleF.Empty;
    }

    #region 必须重写方法
    public override IEnumerator GetEnumerator()
    {
        // Returns the Hashtable's own enumerator, so iteration never touches the throwing
        // MoveNext, Reset and Current below.
        return Lookup.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // The cast still dispatches to the override above, as does each explicit interface member
        // here.
        return ((Element)this).GetEnumerator();
    }

    public override bool MoveNext()
    {
        // A Page is not its own enumerator; callers must use GetEnumerator instead.
        throw new InvalidOperationException("");
    }

    bool IEnumerator.MoveNext()
    {
        return ((Element)this).MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    void IEnumerator.Reset()
    {
        ((Element)this).Reset();
    }

    internal override void Draw(IRenderContext context)
    {
        return;
    }
    #endregion

    #region 重写属性
    internal override PointF Location
    {
        get
        {
            return rectangle.Location;
        }
        set
        {
            rectangle.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return rectangle;
        }
    }

    internal override string Label
    {
        get
        {
            return "";
        }
    }

    internal override float Rotation
    {
        get
        {
            return 0f;
        }
    }

    internal override PointF Center
    {
        get
        {
            RectangleF b = Bounds;
            // Midpoint of Bounds; with the initial empty rectangle this is just Location.
            return new PointF(b.Width / 2 + Bounds.X, Bounds.Height / 2 + Bounds.Y);
        }
    }

    internal override float Padding
    {
        get
        {
            return 0;
        }
    }

    internal override FontStyle TextStyle
    {
        get
        {
            return FontStyle.Undefined;
        }
    }

    internal override string FontName
    {
        get
        {
            return "";
        }
    }

    internal override float FontSize
    {
        get
        {
            return 1;
        }
    }

    internal override bool IsItalic
    {
        get
        {
            return false;
        }
    }

    public override object Current
    {
        get
        {
            throw new InvalidOperationException("");
        }
    }

    internal override float Weight
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsHidden
    {
        get
        {
            return false;
        }
    }
    #endregion

    internal void Register(ResourceKey key, int index)
    {
        // Hashtable.Add throws on a duplicate or null key, so each key can be registered only
        // once.
        Lookup.Add(key, index);
    }

    internal PageLayout Layout
    {
        get
        {
            return layout;
        }
        set
        {
            layout = value;
        }
    }

    internal Hashtable Lookup
    {
        get
        {
            return lookup;
        }
    }
}
