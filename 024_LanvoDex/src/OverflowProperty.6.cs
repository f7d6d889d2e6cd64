/*
 * Expands an overflow shorthand into separate horizontal and vertical declarations, adding X
 * before Y to the supplied list. The number of argument tokens picks the path: one token feeds
 * both axes, two either collapse to one shared value or split one per axis, and three or more
 * raise a parse error. Initial values pair the two declarations' own defaults.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class OverflowProperty : ShorthandPropertyBase
{
    internal OverflowProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.OverflowX, source, args)
    {
    }

    private OverflowProperty()
    {
    }

    protected override ComponentValueList Expand(IList<CssToken> args, ComponentValueList list)
    {
        if (args.Count == 1)
        {
            // With a single token, both declarations receive the same full argument list.
            list.Add(new OverflowXDeclaration(Body, args));
            list.Add(new OverflowYDeclaration(Body, args));
            return list;
        }

        // For three or more tokens, the third token is the one reported in the exception.
        if (args.Count != 2)
            throw new CssParseException(args[2]);

        var source = new CssTokenReader(Body, args);
        // When the reader judges the pair to be a single value, each axis gets what GetRest
        // returns at the time of its call.
        if (source.IsSingleValue())
        {
            list.Add(new OverflowXDeclaration(Body, new[] { source.GetRest() }));
            list.Add(new OverflowYDeclaration(Body, new[] { source.GetRest() }));
        }
        else
        {
            // Otherwise the first token sets the horizontal axis and the second the vertical, so
            // "hidden scroll" gives X hidden and Y scroll.
            list.Add(new OverflowXDeclaration(Body, new[] { args[0] }));
            list.Add(new OverflowYDeclaration(Body, new[] { args[1] }));
        }

        return list;
    }

    protected override ComponentValueList CreateInitialValues()
    {
        var result = new ComponentValueList();
        result.Add(OverflowXDeclaration.DefaultInstance);
        result.Add(OverflowYDeclaration.DefaultInstance);
        return result;
    }

    protected override PropertyBase<IAnimationFactory> CreateEmpty()
    {
        return new OverflowProperty();
    }
}
