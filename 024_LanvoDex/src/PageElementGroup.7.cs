/*
 * Holds page elements in a PageElementList and presents them as one flow element whose bounds,
 * size, anchor, style and location come from its members. Adding or flattening elements calls
 * InvalidateLayout, which sets jld, and each cached getter then rebuilds every value through
 * UpdateLayout on its next call. The group enumerates its list in two ways: as a non-generic
 * IEnumerator that returns itself, and through IPageElementEnumerator, which forwards to a cursor
 * taken from the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

internal partial class PageElementGroup : FlowElement, System.Collections.IEnumerator, IPageElementEnumerator, System.Collections.IEnumerable
{
    internal PageElementGroup()
    {
        jle = new PageElementList();
    }

    internal PageElementGroup(spr᪰ A_0) : this()
    {
        AddElement(A_0);
    }

    internal virtual void Flatten(PageElementGroup A_0)
    {
        foreach (spr᪰ a in A_0)
        {
            AddElement(a);
        }
    }

    /// <summary>
    /// Returns without adding or invalidating when jle.ᜀ reports true for the element; otherwise
    /// appends it and marks the layout stale.
    /// </summary>
    internal void AddElement(spr᪰ A_0)
    {
        if (jle.ᜀ(A_0))
        {
            return;
        }
        jle.ᜄ(A_0);
        InvalidateLayout();
    }

    internal override void OnElementChanged(sprṄ A_0)
    {
    }

    internal override void InvalidateLayout()
    {
        jld = true;
        base.InvalidateLayout();
    }

    /// <summary>
    /// jll is assigned only here, so MoveNext and Current need a prior Reset; the group is its own
    /// enumerator, so two enumerations running at once share one cursor.
    /// </summary>
    public override void Reset()
    {
        jll = jle.GetEnumerator();
    }
    void System.Collections.IEnumerator.Reset()
    {
        ((FlowElement)this).Reset();
    }

    public override bool MoveNext()
    {
        return jll.MoveNext();
    }
    bool System.Collections.IEnumerator.MoveNext()
    {
         return ((FlowElement)this).MoveNext();
    }

    public override System.Collections.IEnumerator GetEnumerator2()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    /// <summary>
    /// Must run before ᜁ, ᜂ or ᜃ, since jlm is created only here.
    /// </summary>
    void IPageElementEnumerator.ᜀ()
    {
        jlm = jle.ᜏ();
        jlm.ᜀ();
    }

    bool IPageElementEnumerator.ᜁ()
    {
        return jlm.ᜁ();
    }

    bool IPageElementEnumerator.ᜂ()
    {
        return jlm.ᜂ();
    }

    /// <summary>
    /// jld is cleared first so the Bounds() calls below return the cached jlf instead of calling
    /// UpdateLayout again; the list is sorted before any value is derived.
    /// </summary>
    private void UpdateLayout()
    {
        jld = false;
        jle.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        jlf = ComputeBounds();
        jlk = spr᳨.ᜀ(this, Bounds().Width, Bounds().Height);
        jlh = spr᳨.ᜀ(this);
        jlj = spr᳨.ᜁ(this);
        jli = spr᳨.ᜂ(this);
        jlg = new System.Drawing.PointF();
        // Each pass overwrites jlg, so it ends as the location of the last element enumerated, or
        // the default origin when the group is empty.
        foreach (spr᪰ a in this)
        {
            jlg = a.ᜇ().Location();
        }
    }

    /// <summary>
    /// Starts from an empty rectangle and unions each element's bounds; for (0,0,10,10) and
    /// (5,5,10,10) the result is (0,0,15,15), and an empty list yields an empty rectangle.
    /// </summary>
    private System.Drawing.RectangleF ComputeBounds()
    {
        System.Drawing.RectangleF result = new System.Drawing.RectangleF();
        foreach (spr᪰ element in jle)
        {
            if (result.IsEmpty)
            {
                result = element.ᜇ().Bounds();
                continue;
            }
            result = System.Drawing.RectangleF.Union(result, element.ᜇ().Bounds());
        }
        return result;
    }
    
    /// <summary>
    /// Not cached: each call sorts the list again and joins member texts in that order.
    /// </summary>
    private string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        jle.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false);
        foreach (spr᪰ element in jle)
        {
            builder.Append(element.ᜇ().Text());
        }
        return builder.ToString();
    }

    internal override System.Drawing.PointF Location()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jlg;
    }

    /// <summary>
    /// A group's location is derived from its members, so setting it directly is rejected.
    /// </summary>
    internal override void ᜀ(System.Drawing.PointF A_0)
    {
        throw new System.InvalidOperationException();
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jlf;
    }

    internal override string Text()
    {
        return BuildText();
    }

    internal override System.Drawing.PointF Anchor()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jlj;
    }

    internal override float Height()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jlh;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jli;
    }

    internal override float Width()
    {
        if (jld)
        {
            UpdateLayout();
        }
        return jlk;
    }

    /// <summary>
    /// Mean of the members' gaps, so gaps 2 and 4 give 3; with no elements the division is skipped
    /// and 0 is returned.
    /// </summary>
    internal override float AverageGap()
    {
        float height = 0f;
        IEnumerator enumerator = GetEnumerator();
        if (ElementCount() != 0)
        {
            while (enumerator.MoveNext())
            {
                spr᪰ a = (spr᪰) enumerator.Current;
                height += a.ᜇ().AverageGap();
            }
            return height / ((float) ElementCount());
        }
        return height;
    }

    public override object Current()
    {
        return jll.Current;
    }

    spr᪰ IPageElementEnumerator.ᜃ()
    {
        return jlm.ᜃ();
    }

    internal int ElementCount()
    {
        return jle.ᜐ();
    }

    internal override bool IsContainer()
    {
        return true;
    }
    
    internal override string Name()
    {
        throw new System.NotSupportedException();
    }

    internal override float Rotation()
    {
        throw new System.NotSupportedException();
    }

    internal override bool CanSelect()
    {
        throw new System.InvalidOperationException("");
    }

}
