/*
 * Expands a margin shorthand into four declarations (top, bottom, left and right). It splits the
 * tokens into groups and picks a group for each side by how many groups there are.
 * CreateDefaultValues supplies the same four sides with their own defaults.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class MarginParser : ShorthandPropertyBase
{
    internal MarginParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.Margin, originalToken, tokens)
    {
    }

    private MarginParser()
    {
    }

    /// <summary>
    /// One to four groups are accepted; an empty token list, zero groups or more than four groups
    /// throw CssParseException. Sides are always appended in top, bottom, left, right order,
    /// whatever the count.
    /// </summary>
    protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(ilz());
        }
        IList<IList<ComponentValue2>> groups = TokenGroups.unt(values);
        if (groups.Count == 1)
        {
            declarations.Add(new MarginTopParser(ilz(), groups[0]));
            declarations.Add(new MarginBottomParser(ilz(), groups[0]));
            declarations.Add(new MarginLeftProperty(ilz(), groups[0]));
            declarations.Add(new MarginRightProperty(ilz(), groups[0]));
        }
        else if (groups.Count == 2)
        {
            // Two groups: the first sets top and bottom, the second sets left and right.
            declarations.Add(new MarginTopParser(ilz(), groups[0]));
            declarations.Add(new MarginBottomParser(ilz(), groups[0]));
            declarations.Add(new MarginLeftProperty(ilz(), groups[1]));
            declarations.Add(new MarginRightProperty(ilz(), groups[1]));
        }
        else if (groups.Count == 3)
        {
            // Three groups, e.g. 1px 2px 3px: top gets 1px, left and right get 2px, bottom gets
            // 3px.
            declarations.Add(new MarginTopParser(ilz(), groups[0]));
            declarations.Add(new MarginBottomParser(ilz(), groups[2]));
            declarations.Add(new MarginLeftProperty(ilz(), groups[1]));
            declarations.Add(new MarginRightProperty(ilz(), groups[1]));
        }
        else if (groups.Count == 4)
        {
            // Four groups go clockwise from the top: groups[1] is right and groups[3] is left, so
            // 1 2 3 4 gives top 1, right 2, bottom 3, left 4.
            declarations.Add(new MarginTopParser(ilz(), groups[0]));
            declarations.Add(new MarginBottomParser(ilz(), groups[2]));
            declarations.Add(new MarginLeftProperty(ilz(), groups[3]));
            declarations.Add(new MarginRightProperty(ilz(), groups[1]));
        }
        else
        {
            throw new CssParseException(ilz());
        }
        return declarations;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList defaults = new DeclarationList();
        defaults.Add(MarginTopParser.svf());
        defaults.Add(MarginBottomParser.Create());
        defaults.Add(MarginLeftProperty.FromDefault());
        defaults.Add(MarginRightProperty.CreateDefault());
        return defaults;
    }

    protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new MarginParser();
    }
}
