/*
 * Expands the margin shorthand into four per-side declarations. ParseInto splits the tokens into
 * value groups with HigherStyleValueLists.Parse. How many groups there are decides which group
 * feeds top, bottom, left and right, and each side's declaration is appended to the target list
 * and parses its own group. DefaultValues gives the four defaults in the same top, bottom, left,
 * right order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the margin property.
/// </summary>
internal class MarginProperty : ListPropertyBase
{
    internal MarginProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.Margin, owner, values)
    {
    }
    private MarginProperty()
    {
    }
    protected override DeclarationList ParseInto(IList<TokenReader> values, DeclarationList target)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(Owner());
        }
        IList<IList<TokenReader>> lists = HigherStyleValueLists.Parse(values);
        // One group applies to all four sides, so '5px' sets every side to 5px.
        if (lists.Count == 1)
        {
            target.Add(new MarginTopProperty(Owner(), lists[0]));
            target.Add(new MarginBottomProperty(Owner(), lists[0]));
            target.Add(new MarginLeftProperty(Owner(), lists[0]));
            target.Add(new MarginRightProperty(Owner(), lists[0]));
        }
        else if (lists.Count == 2)
        {
            // Two groups: the first sets top and bottom, the second left and right, so '1px 2px'
            // gives top=bottom=1px and left=right=2px.
            target.Add(new MarginTopProperty(Owner(), lists[0]));
            target.Add(new MarginBottomProperty(Owner(), lists[0]));
            target.Add(new MarginLeftProperty(Owner(), lists[1]));
            target.Add(new MarginRightProperty(Owner(), lists[1]));
        }
        else if (lists.Count == 3)
        {
            // Three groups: the first is top, the second both left and right, the third bottom;
            // '1px 2px 3px' gives top 1px, left and right 2px, bottom 3px.
            target.Add(new MarginTopProperty(Owner(), lists[0]));
            target.Add(new MarginBottomProperty(Owner(), lists[2]));
            target.Add(new MarginLeftProperty(Owner(), lists[1]));
            target.Add(new MarginRightProperty(Owner(), lists[1]));
        }
        else if (lists.Count == 4)
        {
            // Four groups run clockwise from the top: '1px 2px 3px 4px' gives top 1px, right 2px,
            // bottom 3px, left 4px.
            target.Add(new MarginTopProperty(Owner(), lists[0]));
            target.Add(new MarginBottomProperty(Owner(), lists[2]));
            target.Add(new MarginLeftProperty(Owner(), lists[3]));
            target.Add(new MarginRightProperty(Owner(), lists[1]));
        }
        else
        {
            // No groups, or five or more, cannot map onto four sides and are rejected against the
            // owning token.
            throw new CssParseException(Owner());
        }
        return target;
    }
    protected override DeclarationList DefaultValues()
    {
        DeclarationList list = new DeclarationList();
        // Top comes from MarginTopProperty.Initial while the other three sides use CreateDefault.
        list.Add(MarginTopProperty.Initial());
        list.Add(MarginBottomProperty.CreateDefault());
        list.Add(MarginLeftProperty.CreateDefault());
        list.Add(MarginRightProperty.CreateDefault());
        return list;
    }
    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        return new MarginProperty();
    }
}
