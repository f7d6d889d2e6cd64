/*
 * Carries a table that maps element keys to integers, plus a property builder that can be
 * replaced. Its element members return neutral values: empty label and text, zero margin, padding
 * and indent, scale 1 and undefined style. Accept does nothing, so visitors pass over it.
 * Enumerating it walks the hashtable, while its own IEnumerator members throw, so callers must go
 * through GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutItemList : IElement, IEnumerable, IEnumerator
{
    internal LayoutItemList()
    {
        hashTable = new Hashtable();
        propertyMap = new ChartElementBuilder();
        // Bounds start empty, and SetLocation moves only the origin, leaving the size unchanged.
        bounds = RectangleF.Empty;
    }

    // Properties
    internal override PointF Location()
    {
        return bounds.Location;
    }
    internal override void SetLocation(PointF A_0)
    {
        bounds.Location = A_0;
    }
    internal override RectangleF Bounds()
    {
        return bounds;
    }
    internal override string Label()
    {
        return "";
    }
    internal override float Padding()
    {
        return 0;
    }
    internal override PointF Center
    {
        get
        {
            RectangleF localRect = Bounds();
            // The center is the rectangle's midpoint. A rectangle at (10,20) sized 40x10 gives
            // (30,25).
            return new PointF(localRect.Width / 2 + Bounds().X,
                Bounds().Height / 2 + Bounds().Y);
        }
    }
    internal override float Margin
    {
        get
        {
            return 0;
        }
    }
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }
    internal override string Text
    {
        get
        {
            return "";
        }
    }
    internal override float Scale
    {
        get
        {
            return 1;
        }
    }
    public override System.Collections.IEnumerator GetEnumerator()
    {
        // Hashtable enumeration yields DictionaryEntry pairs of key and int, in no guaranteed
        // order.
        return Table.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((IElement)this).GetEnumerator();
    }

    public override bool MoveNext()
    {
        // The list is not its own cursor: MoveNext, Reset and Current all throw, and the explicit
        // interface members forward to these overrides.
        throw new InvalidOperationException();
    }
    bool System.Collections.IEnumerator.MoveNext()
    {
        return ((IElement)this).MoveNext();
    }
    public override void Reset()
    {
        throw new InvalidOperationException();
    }
    void System.Collections.IEnumerator.Reset()
    {
        ((IElement)this).Reset();
    }

    /// <summary>
    /// Left empty, so visitors pass over this element and draw nothing.
    /// </summary>
    internal override void Accept(FlowVisitor A_0)
    {
    }

    internal void Register(ElementKey A_0, int A_1)
    {
        // Hashtable.Add throws on a duplicate or null key, so each ElementKey can be registered
        // only once.
        Table.Add(A_0, A_1);
    }

    // Properties
    internal ChartElementBuilder Properties
    {
        get
        {
            // Callers receive the builder held by this list, and SetProperties swaps it for
            // another.
            return propertyMap;
        }
    }
    internal void SetProperties(ChartElementBuilder A_0)
    {
        propertyMap = A_0;
    }

    internal override bool IsDirty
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
            throw new InvalidOperationException();
        }
    }

    internal override float Indent
    {
        get
        {
            return 0;
        }
    }

    internal override bool IsHidden
    {
        get
        {
            return false;
        }
    }

    internal Hashtable Table
    {
        get
        {
            return hashTable;
        }
    }
}
