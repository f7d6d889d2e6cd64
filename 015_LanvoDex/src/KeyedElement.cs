/*
 * Holds a table that maps ElementKey values to integers, together with a ChartTextElement and a
 * rectangle, behind the shared element interface. Its text and size properties return fixed
 * neutral values, and EmitTo draws nothing. Enumerating the element walks the entry table, while
 * its own MoveNext, Reset and Current throw, so it can be used in foreach but not as an enumerator
 * itself.
 */
using System;
using System.Collections;
using System.Drawing;

internal class KeyedElement : IElementVisitor, IEnumerable, IEnumerator
{
    private RectangleF bounds;

    private ChartTextElement metrics;

    private Hashtable entryTable;

    internal KeyedElement()
    {
        entryTable = new Hashtable();
        metrics = new ChartTextElement();
        // Bounds starts empty, and only Location can change it, so the size stays zero.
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
            // The rectangle is a struct field, so this sets the field's own position.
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

    internal override float AverageDimension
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
            RectangleF area = Bounds;
            // This is the rectangle's midpoint. With the default zero size it is equal to
            // Location.
            return new PointF(area.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }

    internal override float Spacing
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

    internal override string Label
    {
        get
        {
            return "";
        }
    }

    internal override float Ratio
    {
        get
        {
            return 1f;
        }
    }

    public override IEnumerator GetEnumerator()
    {
        // Enumerating the Hashtable yields DictionaryEntry items, in no set order.
        return Entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // The explicit interface members forward to the overrides, so both paths behave the same.
        return ((IElementVisitor)this).GetEnumerator();
    }

    public override bool MoveNext()
    {
        throw new InvalidOperationException("Operation is not valid for this element.");
    }

    bool IEnumerator.MoveNext()
    {
        return ((IElementVisitor)this).MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException("Operation is not valid for this element.");
    }

    void IEnumerator.Reset()
    {
        ((IElementVisitor)this).Reset();
    }

    internal override void EmitTo(RenderContext context)
    {
    }

    internal void Register(ElementKey key, int value)
    {
        // Hashtable.Add throws ArgumentException if the key is already registered.
        Entries.Add(key, value);
    }

    internal ChartTextElement Metrics
    {
        get
        {
            return metrics;
        }
        set
        {
            metrics = value;
        }
    }

    internal override bool IsContainer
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
            throw new InvalidOperationException("Operation is not valid for this element.");
        }
    }

    internal override float MaxDimension
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsValid
    {
        get
        {
            // The element always reports itself as invalid.
            return false;
        }
    }

    internal Hashtable Entries
    {
        get
        {
            return entryTable;
        }
    }
}
