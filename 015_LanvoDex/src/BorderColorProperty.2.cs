/*
 * Handles the border-color shorthand, which holds one to four colour tokens and stands for four
 * side properties. ExpandSides turns the tokens into top, bottom, left and right declarations.
 * CreateInitialValues gives the four sides their own initial values, and CreateEmpty returns a
 * blank instance.
 */
using System.Collections.Generic;

internal class BorderColorProperty : CompositeProperty
{
    internal BorderColorProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderColor, from, to)
    {
    }

    private BorderColorProperty()
    {
    }

    protected override DeclarationList ExpandSides(IList<CssToken> items, DeclarationList result)
    {
        // The token count picks the side mapping. Each side gets a one-token array taken from
        // items and the token from GetOwner(). The four sides are always added in the order top,
        // bottom, left, right.
        switch (items.Count)
        {
            // Clockwise from the top: "a b c d" gives top=a, right=b, bottom=c, left=d.
            case 4:
                result.Add(new BorderTopColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderBottomColorProperty(GetOwner(), new CssToken[] { items[2] }));
                result.Add(new BorderLeftColorProperty(GetOwner(), new CssToken[] { items[3] }));
                result.Add(new BorderRightColorProperty(GetOwner(), new CssToken[] { items[1] }));
                break;
            // "a b c" gives top=a, left and right=b, bottom=c.
            case 3:
                result.Add(new BorderTopColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderBottomColorProperty(GetOwner(), new CssToken[] { items[2] }));
                result.Add(new BorderLeftColorProperty(GetOwner(), new CssToken[] { items[1] }));
                result.Add(new BorderRightColorProperty(GetOwner(), new CssToken[] { items[1] }));
                break;
            // "a b" gives top and bottom=a, left and right=b.
            case 2:
                result.Add(new BorderTopColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderBottomColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderLeftColorProperty(GetOwner(), new CssToken[] { items[1] }));
                result.Add(new BorderRightColorProperty(GetOwner(), new CssToken[] { items[1] }));
                break;
            case 1:
                result.Add(new BorderTopColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderBottomColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderLeftColorProperty(GetOwner(), new CssToken[] { items[0] }));
                result.Add(new BorderRightColorProperty(GetOwner(), new CssToken[] { items[0] }));
                break;
            // Zero tokens or more than four cannot be spread over the sides, so they throw, with
            // the owner token as the one reported.
            default:
                throw new CssUnexpectedTokenException(GetOwner());
        }
        return result;
    }

    protected override DeclarationList CreateInitialValues()
    {
        // Builds a new list from each side's CreateInitial, in the same side order that
        // ExpandSides uses.
        DeclarationList result = new DeclarationList();
        result.Add(BorderTopColorProperty.CreateInitial());
        result.Add(BorderBottomColorProperty.CreateInitial());
        result.Add(BorderLeftColorProperty.CreateInitial());
        result.Add(BorderRightColorProperty.CreateInitial());
        return result;
    }

    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new BorderColorProperty();
    }
}
