/*
 * A flow element that stores a location, a style and a table from ElementKey to int index. It
 * reports zero height, empty font and value, and an invalid state. Its bounds come from a
 * rectangle that starts empty, and only the Location setter changes it, so its size stays zero.
 * Enumerating it yields the table's entries, while its own IEnumerator members throw.
 */
using System;
using System.Collections;

class SimpleWM : FlowElement, IEnumerable, IEnumerator
{
    System.Drawing.RectangleF _r;
    ElementStyle _style;
    /// <summary>
    /// Keyed by ElementKey with index values, and filled only through AddEntry.
    /// </summary>
    Hashtable _entries;

    internal SimpleWM()
    {
        _entries = new Hashtable();
        _style = new ElementStyle();
        _r = System.Drawing.RectangleF.Empty;
    }

    internal override System.Drawing.PointF Location
    {
        get 
        {
            return _r.Location;
        }
        set 
        {
            // Changes only the position; the width and height of _r are left as they are.
            _r.Location = value;
        }
    }

    internal override System.Drawing.RectangleF Bounds
    {
        get 
        {
            return _r;
        }
    }

    internal override string ElementFontName
    {
        get 
        {
            return string.Empty;
        }
    }

    internal override float ElementWordCenterWidth
    {
        get 
        {
            return 0F;
        }
    }

    internal override System.Drawing.PointF Center
    {
        get
        {
            // Midpoint of Bounds. With the empty size set in the constructor, this equals
            // Location.
            System.Drawing.RectangleF area = Bounds;
            return new System.Drawing.PointF(area.Width / 2F + Bounds.X, Bounds.Height / 2F + Bounds.Y);
        }
    }

    internal override float Height
    {
        get 
        {
            return 0F;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ElementFontStype
    {
        get 
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override string ElementValue
    {
        get 
        {
            return string.Empty;
        }
    }

    internal override float Scale
    {
        get
        {
            return 1F;
        }
    }

    public override IEnumerator GetEnumerator()
    {
        // Yields DictionaryEntry items from the Hashtable, in no defined order.
        return Entries.GetEnumerator();
    }

    public override bool MoveNext()
    {
        // The element cannot act as its own enumerator; callers must use GetEnumerator.
        throw new InvalidOperationException("没有实现该方法");
    }

    public override void Reset()
    {
        throw new InvalidOperationException("没有实现该方法");
    }

    /// <summary>
    /// Nothing is drawn for this element.
    /// </summary>
    internal override void Render(RenderContext context)
    {
    }

    internal void AddEntry(ElementKey key, int index)
    {
        // Hashtable.Add throws on a duplicate or null key.
        Entries.Add(key, index);
    }

    internal ElementStyle Style
    {
        get
        {
            return _style;
        }
        set
        {
            _style = value;
        }
    }

    internal override bool ElementIsValid
    {get { return false; }}

    /// <summary>
    /// 由枚举实现
    /// </summary>
    public override object Current
    {
        get { throw new InvalidOperationException("没有实现该方法"); }
    }

    internal override float MaxHeight
    {
        get { return 0F; }
    }

    internal override bool IsWhitespace
    {
        get { return false; }
    }

    internal Hashtable Entries
    {
        get
        {
            return _entries;
        }
    }
}
