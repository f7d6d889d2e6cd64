/*
 * Combines several page elements into one composite element whose bounds, first point, text and
 * style values are derived from its members. Add marks the group stale through Invalidate by
 * setting jrc. Most getters call UpdateLayout on their next read while jrc is set, which refills
 * every cached field at once. The group acts as its own enumerator, so each foreach over it shares
 * the single cursor jrk. Setting a location throws, and setting bounds does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


internal partial class PageElementGroup : ev, IEnumerator, sprᵡ, IEnumerable
{
    internal PageElementGroup() 
    {
		jrd = new adn();
    }
    /// <summary>
    /// Chains to the parameterless constructor so jrd exists before Add uses it.
    /// </summary>
    internal PageElementGroup(spr᫂ element) : this() 
    {
		Add(element);
    }
    internal virtual void AddRange(PageElementGroup group) 
    {
        foreach (spr᫂ element in group)
        {
            Add(element);
        }
    }
    internal void Add(spr᫂ element) 
    {
        // When jrd.ᜀ returns true for the element, nothing changes; otherwise it is stored and the
        // cached layout is marked stale.
        if (jrd.ᜀ(element))
        {
        }
        else
        {
			jrd.ᜄ(element);
            Invalidate();
        }
    }
    internal override void ᜀ(sprṨ context)
    {
        return;
    }
    internal override void Invalidate()
    {
        jrc = true;
        base.Invalidate();
    }
    public override void Reset()
    {
		jrk = jrd.GetEnumerator();
    }
    void IEnumerator.Reset()
    {
        ((ev)(this)).Reset();
    }
    public override bool MoveNext()
    {
        return jrk.MoveNext();
    }
    bool IEnumerator.MoveNext()
    {
        return ((ev)(this)).MoveNext();
    }
    public override IEnumerator GetEnumerator()
    {
        // Returns this object rather than a new enumerator, so Reset restarts the shared cursor
        // jrk over jrd.
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }
    void sprᵡ.ᜀ()
    {
		// jrl is assigned here, so ᜁ, ᜂ and ᜃ rely on this call having run first.
		jrl = jrd.ᜏ();
        jrl.ᜀ();
    }
    bool sprᵡ.ᜁ()
    {
        return jrl.ᜁ();
    }
    bool sprᵡ.ᜂ()
    {
        return jrl.ᜂ();
    }
    private void UpdateLayout()
    {
		// Clears the flag first, so the loop over this below cannot trigger another layout pass.
		jrc = false;
		// Runs before jrf is taken from the first element, so that point depends on the order this
		// call leaves.
		jrd.ᜀ(PageElementSortDimensionEnum.Default, false);
		jre = CalculateBounds();
		jrj = sprᴉ.ᜀ(this, ᜇ().Width, ᜇ().Height);
		jrg = sprᴉ.ᜀ(this);
		jri = sprᴉ.ᜁ(this);
		jrh = sprᴉ.ᜂ(this);
		jrf = new PointF();
        // The break keeps only the first element's point; an empty group leaves jrf at (0,0).
        foreach (spr᫂ element in this)
        {
			jrf = element.ᜇ().ᜂ();
            break;
        }
    }
    private RectangleF CalculateBounds()
    {
		RectangleF bounds = new RectangleF();
        foreach (spr᫂ element in jrd)
        {
            // IsEmpty is also true for zero width or height, so a zero-size first rectangle is
            // replaced by the next one rather than united with it.
            if (bounds.IsEmpty)
            {
				bounds = element.ᜇ().ᜇ();
                continue;
			}
			// For example, (0,0,10,10) united with (20,0,5,5) gives (0,0,25,10).
			bounds = RectangleF.Union(bounds, element.ᜇ().ᜇ());
        }
        return bounds;
    }
    private string BuildText()
    {
        StringBuilder builder = new StringBuilder();
		jrd.ᜀ(PageElementSortDimensionEnum.Default, false);
        foreach (spr᫂ element in jrd)
        {
            builder.Append(element.ᜇ().ᜌ());
        }
        return builder.ToString();
    }
    internal override PointF ᜂ()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jrf;
    }
    internal override void ᜀ(PointF location)
    {
        throw new System.InvalidOperationException("This element type cannot be modified.");
    }
    internal override RectangleF ᜇ()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jre;
    }
    internal override string ᜌ()
    {
        return BuildText();
    }
    internal override RectangleF ᜃ()
    {
        return System.Drawing.Rectangle.Empty;
    }
    internal override void ᜀ(RectangleF bounds)
    {
        return;
    }
    internal override PointF GetTextStart()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jri;
    }
    internal override float ᜎ()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jrg;
    }
    internal override FontStyle ᜉ()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jrh;
    }
    internal override float ᜑ()
    {
        if (jrc)
        {
            UpdateLayout();
        }
        return jrj;
    }
    internal override float ᜊ()
    {
        float total = 0f;
        foreach (spr᫂ element in this)
        {
            total = total + element.ᜇ().ᜊ();
        }
        // Guards against dividing by zero; two members with 10 and 14 give 12.
        if (GetCount() == 0)
        {
            return 0f;
        }
        return total / GetCount();
    }
    public override System.Object Current
    {
        get
        {
            return jrk.Current;
        }
    }
    spr᫂ sprᵡ.ᜃ()
    {
        return jrl.ᜃ();
    }
    internal int GetCount()
    {
		return jrd.ᜐ();
	}
	internal override bool ᜏ()
	{
		return true ;
	}
	internal override bool ᜋ() {
		throw new System.InvalidOperationException("");
	}
}
