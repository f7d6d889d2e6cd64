/*
 * Keeps an element whose only real state is a position, an AxisFormat and a Hashtable filled
 * through Register with ItemKey to int pairs. Every drawing-related member returns a neutral value
 * or does nothing. Enumerating it walks that Hashtable, so each item is a DictionaryEntry. Its own
 * IEnumerator members throw InvalidOperationException instead of stepping.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection : Element, IEnumerable, IEnumerator
{
    /// <summary>
    /// Starts as RectangleF.Empty and only its location is ever changed, through Location, so its
    /// size stays zero.
    /// </summary>
    private RectangleF bounds;

    private AxisFormat items;

    private Hashtable map;

    internal ElementCollection()
    {
        map = new Hashtable();
        items = new AxisFormat();
        bounds = RectangleF.Empty;
    }

    internal override PointF Location
    {
        get
        {
            return bounds.Location;
        }
        set
        {
            bounds.Location = value;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    internal override string Text
    {
        get
        {
            return "";
        }
    }

    internal override RectangleF ClientBounds
    {
        get
        {
            return Rectangle.Empty;
        }
    }

    /// <summary>
    /// Ignores the value, so the bounds cannot be resized this way; only Location moves them.
    /// </summary>
    internal override void SetBounds(RectangleF value)
    {
    }

    internal override float Opacity
    {
        get
        {
            return 0f;
        }
    }

    /// <summary>
    /// Midpoint of Bounds: bounds at (10, 20) sized 100 by 40 would give (60, 40), but with the
    /// zero size kept here it equals Location.
    /// </summary>
    internal override PointF GetCenter()
    {
        RectangleF rectangleF = Bounds;
        return new PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
    }

    internal override float Padding
    {
        get
        {
            return 0f;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string Name
    {
        get
        {
            return "";
        }
    }

    internal override float ZoomFactor
    {
        get
        {
            return 1f;
        }
    }

    /// <summary>
    /// Hands out the Hashtable's enumerator, so foreach sees DictionaryEntry values with ItemKey
    /// keys and boxed int values, in no set order.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return Map.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// This object cannot be stepped directly; callers must go through GetEnumerator.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException("");
    }

    bool IEnumerator.MoveNext()
    {
        return MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("");
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    internal override void Draw(RenderContext context)
    {
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException if the key is already registered and
    /// ArgumentNullException for a null key.
    /// </summary>
    internal void Register(ItemKey key, int value)
    {
        Map.Add(key, value);
    }

    internal AxisFormat Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    internal override bool IsHidden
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

    internal override float Rotation
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsSelected
    {
        get
        {
            return false;
        }
    }

    internal Hashtable Map
    {
        get
        {
            return map;
        }
    }
}
