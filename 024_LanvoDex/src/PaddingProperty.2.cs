/*
 * Expands the padding shorthand into its four sides. The value tokens are grouped into terms, and
 * one to four groups are spread over top, right, bottom and left, always added in that order. Each
 * side becomes its own property built with the same source token. Empty input or more than four
 * groups raises CssParseException. InitialValues gives the four sides' own initial values in the
 * same order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class PaddingProperty : CssPropertyBase
{
    internal PaddingProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.Padding, token, values)
    {
    }

    private PaddingProperty() : base()
    {
    }

    protected override AnimationValueList ExpandValues(IList<CssToken> values, AnimationValueList items)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(GetToken());
        }
        // Each group holds one term's tokens, so a term made of several tokens still counts once
        // when the layout is chosen below.
        IList<IList<CssToken>> bl = TermGrouper.Group(values);
        if (bl.Count == 1)
        {
            // A single term applies to all four sides.
            items.Add(new PaddingTop(GetToken(), bl[0]));
            items.Add(new PaddingRight(GetToken(), bl[0]));
            items.Add(new PaddingBottom(GetToken(), bl[0]));
            items.Add(new PaddingLeft(GetToken(), bl[0]));
        }
        else if (bl.Count == 2)
        {
            // With two terms, the first sets top and bottom and the second sets right and left, so
            // 1px 2px gives top 1px, right 2px, bottom 1px, left 2px.
            items.Add(new PaddingTop(GetToken(), bl[0]));
            items.Add(new PaddingRight(GetToken(), bl[1]));
            items.Add(new PaddingBottom(GetToken(), bl[0]));
            items.Add(new PaddingLeft(GetToken(), bl[1]));
        }
        else if (bl.Count == 3)
        {
            // With three terms, left reuses the right group, so 1px 2px 3px gives left 2px.
            items.Add(new PaddingTop(GetToken(), bl[0]));
            items.Add(new PaddingRight(GetToken(), bl[1]));
            items.Add(new PaddingBottom(GetToken(), bl[2]));
            items.Add(new PaddingLeft(GetToken(), bl[1]));
        }
        else if (bl.Count == 4)
        {
            // With four terms, the groups map one to one onto top, right, bottom and left.
            items.Add(new PaddingTop(GetToken(), bl[0]));
            items.Add(new PaddingRight(GetToken(), bl[1]));
            items.Add(new PaddingBottom(GetToken(), bl[2]));
            items.Add(new PaddingLeft(GetToken(), bl[3]));
        }
        else
        {
            throw new CssParseException(GetToken());
        }
        return items;
    }

    protected override AnimationValueList InitialValues()
    {
        AnimationValueList items = new AnimationValueList();
        items.Add(PaddingTop.InitialValue());
        items.Add(PaddingRight.InitialValue());
        items.Add(PaddingBottom.InitialValue());
        items.Add(PaddingLeft.InitialValue());
        return items;
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new PaddingProperty();
    }
}
