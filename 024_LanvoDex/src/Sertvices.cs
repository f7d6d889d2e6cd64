using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Groups spr᫉ elements in jrd and acts as its own enumerator; its geometry and text metrics are
/// cached and rebuilt lazily whenever jrc is set.
/// </summary>
internal class TextElementGroup : eo, IEnumerator, sprᵜ, IEnumerable
{
    internal TextElementGroup()
    {
        jrd = new sprᨁ();
    }

    internal TextElementGroup(spr᫉ A_0) : this()
    {
        ᜀ(A_0);
    }

    internal virtual void ᜀ(TextElementGroup A_0)
    {
        foreach (spr᫉ line2 in A_0)
        {
            ᜀ(line2);
        }
    }

    internal new void ᜀ(spr᫉ A_0)
    {
        // The element is added only when jrd.ᜀ returns false for it, and adding it sets jrc so the
        // cached values are rebuilt on the next read.
        if (!jrd.ᜀ(A_0))
        {
            jrd.ᜄ(A_0);
            __n8e460346e8391531988bbcb9();
        }
    }

    internal override void ᜀ(sprṢ A_0)
    {
    }

    internal override void __n8e460346e8391531988bbcb9()
    {
        // Sets the stale flag before the base call, so every getter below recomputes before
        // returning.
        jrc = true;
        base.__n8e460346e8391531988bbcb9();
    }

    public override void Reset()
    {
        jrk = jrd.GetEnumerator();
    }

    void IEnumerator.Reset()
    {
        ((eo)this).Reset();
    }

    public override bool MoveNext()
    {
        return jrk.MoveNext();
    }

    bool IEnumerator.MoveNext()
    {
        return ((eo)this).MoveNext();
    }

    public override IEnumerator GetEnumerator()
    {
        // Returns this same object after Reset rather than a new enumerator, so every foreach over
        // the group shares jrk and nested loops would disturb each other.
        IEnumerator result = this;
        result.Reset();
        return result;
    }

    void sprᵜ.ᜀ()
    {
        // The sprᵜ walk uses its own iterator, jrl, taken from jrd.ᜏ(), so it is independent of
        // the jrk enumeration.
        jrl = jrd.ᜏ();
        jrl.ᜀ();
    }

    bool sprᵜ.ᜁ()
    {
        return jrl.ᜁ();
    }

    bool sprᵜ.ᜂ()
    {
        return jrl.ᜂ();
    }

    private void Recalculate()
    {
        // Cleared first because the ᜇ() call below checks jrc; without this, that call would enter
        // Recalculate again.
        jrc = false;
        jrd.ᜀ(PageElementSortDimensionEnum.Default, false);
        jre = CalculateBounds();
        TextElementGroup sprᤦ2 = this;
        TextElementGroup sprᤦ3 = this;
        var rectangleF = ᜇ();
        sprᤦ2.jrj = sprᴈ.ᜀ(sprᤦ3, rectangleF.Width, rectangleF.Height);
        jrg = sprᴈ.ᜀ(this);
        jri = sprᴈ.ᜁ(this);
        jrh = sprᴈ.ᜂ(this);
        // After sorting, jrf takes the first element's position; an empty group leaves it at
        // (0,0).
        jrf = default(PointF);
        foreach (spr᫉ obj in this)
        {
            jrf = obj.ᜇ().ᜂ();
            break;
        }
    }

    private RectangleF CalculateBounds()
    {
        var rectangleF = default(RectangleF);
        foreach (spr᫉ obj in jrd)
        {
            // An empty accumulator is replaced rather than unioned. For example, (0,0,10,5) and
            // then (20,0,5,5) give (0,0,25,5). An empty group returns the default rectangle.
            if (rectangleF.IsEmpty)
            {
                rectangleF = obj.ᜇ().ᜇ();
            }
            else
            {
                rectangleF = RectangleF.Union(rectangleF, obj.ᜇ().ᜇ());
            }
        }
        return rectangleF;
    }

    private string BuildText()
    {
        var stringBuilder = new System.Text.StringBuilder();
        // Sorts before concatenating, so the text follows the default sort order, with no
        // separators between the pieces.
        jrd.ᜀ(PageElementSortDimensionEnum.Default, false);
        foreach (spr᫉ obj in jrd)
        {
            stringBuilder.Append(obj.ᜇ().ᜌ());
        }
        return stringBuilder.ToString();
    }

    internal override PointF ᜂ()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jrf;
    }

    internal override void ᜀ(PointF A_0)
    {
        // A group's position comes only from its elements and cannot be set.
        throw new InvalidOperationException("");
    }

    internal override RectangleF ᜇ()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jre;
    }

    internal override string ᜌ()
    {
        return BuildText();
    }

    internal override RectangleF ᜃ()
    {
        return Rectangle.Empty;
    }

    internal override void ᜀ(RectangleF A_0)
    {
    }

    internal override PointF __n01485efd6a05ab365aec7ee8()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jri;
    }

    internal override float ᜎ()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jrg;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜉ()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jrh;
    }

    internal override float ᜑ()
    {
        if (jrc)
        {
            Recalculate();
        }
        return jrj;
    }

    internal override float ᜊ()
    {
        var num = 0.0f;
        foreach (spr᫉ obj in this)
        {
            num += obj.ᜇ().ᜊ();
        }
        // The count check comes after the sum to avoid dividing by zero. For example, element
        // values 10 and 14 give 24 / 2 = 12.
        if (ElementCount() == 0)
        {
            return 0f;
        }
        return num / ElementCount();
    }

    public override object __ndaa8f60f065c43639695d66b()
    {
        // Reads the current element of the enumeration started by Reset or GetEnumerator.
        return jrk.Current;
    }

    spr᫉ sprᵜ.ᜃ()
    {
        return jrl.ᜃ();
    }

    internal int ElementCount()
    {
        return jrd.ᜐ();
    }

    internal override bool ᜏ()
    {
        return true;
    }

    internal override bool ᜋ()
    {
        throw new InvalidOperationException("");
    }
}
internal class FourthChannelScaleTransform : TransformBase
{
    public override ColorRgb ᜀ(ColorRgb A_0)
    {
        // Keeps the first three channels and replaces the fourth with its value times ᜂ().ᜀ(),
        // passed through sprἔ.ᜂ.
        return new ColorRgb(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprἔ.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
    }

    protected override TransformBase ᜀ()
    {
        // Returns a fresh instance of the same transform type.
        return new FourthChannelScaleTransform();
    }
}
internal class FirstChannelScaleTransform : TransformBase
{
    public override ColorRgb ᜀ(ColorRgb A_0)
    {
        // Only the first channel is scaled; the other channels are taken from A_0 by this
        // constructor overload.
        return new ColorRgb(sprἔ.ᜂ(A_0.ᜁ() * ᜂ().ᜀ()), A_0);
    }

    protected override TransformBase ᜀ()
    {
        return new FirstChannelScaleTransform();
    }
}
internal class BasicJobTicketXmpSchema : LanvoDex.Xmp.XmpSchema
{
    protected internal BasicJobTicketXmpSchema(LanvoDex.Xmp.XmpMetadata A_0) : base(A_0)
    {
    }

    public new sprᤇ ᜀ()
    {
        // Requests a bag-type array property under this fixed name from the base schema.
        sprᤇ result = ᜀ("SchemasAdditionalPagesLocale", LanvoDex.Xmp.XmpArrayType.Bag);
        return result;
    }

    public override LanvoDex.Xmp.XmpSchemaType ᜃ()
    {
        // Identifies this schema as the basic job ticket type, and the two string overrides below
        // supply its fixed identifiers to the base class.
        return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
    }

    protected override string ᜁ()
    {
        return "PantoneColors";
    }

    protected override string ᜂ()
    {
        return "https://ns.adobe.com/xap/1.0/t/pg/";
    }
}
