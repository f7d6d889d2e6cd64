/*
 * Expands a margin shorthand into top, bottom, left and right components. It splits the tokens
 * into value groups and assigns them to sides by how many groups there are, following the
 * one-to-four-value pattern. CreateItems supplies the four initial components in the same order
 * that ParseValues adds them.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginProperty : MultiValueProperty
{
    internal MarginProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.Margin, declaration, tokens)
    {
    }

    private MarginProperty()
    {
    }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList resultHashtable)
    {
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        // Each group is passed whole to a side's constructor, which parses it.
        IList<IList<Token>> args = CssParsingHelper.SplitTokenGroups(tokens);

        switch (args.Count)
        {
            // One group: all four sides share it.
            case 1:
                resultHashtable.Add(new MarginTopProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginBottomProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginLeftProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginRightProperty(Reader(), args[0]));
                break;
            // Two groups: the first is vertical and the second horizontal, so "1px 2px" gives
            // top=bottom=1px and left=right=2px.
            case 2:
                resultHashtable.Add(new MarginTopProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginBottomProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginLeftProperty(Reader(), args[1]));
                resultHashtable.Add(new MarginRightProperty(Reader(), args[1]));
                break;
            // Three groups: the first is top, the second is both left and right, the third is
            // bottom.
            case 3:
                resultHashtable.Add(new MarginTopProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginBottomProperty(Reader(), args[2]));
                resultHashtable.Add(new MarginLeftProperty(Reader(), args[1]));
                resultHashtable.Add(new MarginRightProperty(Reader(), args[1]));
                break;
            // Four groups run clockwise top, right, bottom, left, so args[1] is right and args[3]
            // is left.
            case 4:
                resultHashtable.Add(new MarginTopProperty(Reader(), args[0]));
                resultHashtable.Add(new MarginBottomProperty(Reader(), args[2]));
                resultHashtable.Add(new MarginLeftProperty(Reader(), args[3]));
                resultHashtable.Add(new MarginRightProperty(Reader(), args[1]));
                break;
            // Zero groups, or more than four, are rejected.
            default:
                throw new UnexpectedTokenException(Reader());
        }

        return resultHashtable;
    }

    protected override ComponentList CreateItems()
    {
        ComponentList resultHashtable = new ComponentList();

        // The four sides use differently named factories, and MarginRightProperty.Initial is read
        // as a member without a call.
        resultHashtable.Add(MarginTopProperty.CreateDefault());
        resultHashtable.Add(MarginBottomProperty.CreateInitial());
        resultHashtable.Add(MarginLeftProperty.Initial());
        resultHashtable.Add(MarginRightProperty.Initial);

        return resultHashtable;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new MarginProperty();
    }
}
