/*
 * Overflow shorthand, registered under PropertyType.OverflowX, that expands into OverflowX and
 * OverflowY longhand declarations appended to the list passed in. One token goes to both axes. Two
 * tokens either share one component or are split by position, and more tokens raise an error.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowProperty : AnimationParserBase
{
    internal OverflowProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.OverflowX, current, tokens)
    {
    }
    private OverflowProperty()
    {
    }
    protected override DeclarationList ExpandShorthand(IList<CssTerm> tokens, DeclarationList declarations)
    {
        switch (tokens.Count)
        {
            case 1:
                declarations.Add(new OverflowXLonghand(izz(), tokens));
                declarations.Add(new OverflowYLonghand(izz(), tokens));
                break;
            case 2:
                var helper = new ComponentValueReader(izz(), tokens);
                // When adef() is true, the single component from adee() goes to both axes.
                // Otherwise tokens[0] goes to X and tokens[1] goes to Y.
                if (helper.adef())
                {
                    declarations.Add(new OverflowXLonghand(izz(), new[] { helper.adee() }));
                    declarations.Add(new OverflowYLonghand(izz(), new[] { helper.adee() }));
                }
                else
                {
                    declarations.Add(new OverflowXLonghand(izz(), new[] { tokens[0] }));
                    declarations.Add(new OverflowYLonghand(izz(), new[] { tokens[1] }));
                }
                break;
            default:
                // The exception points at the third token, the first one beyond the two that are
                // handled.
                throw new CssParseException(tokens[2]);

        }
        return declarations;
    }

    /// <summary>
    /// The initial declarations come from OverflowXLonghand.amsf() and OverflowYLonghand.lnz(),
    /// with X added before Y.
    /// </summary>
    protected override DeclarationList CreateInitialDeclarations()
    {
        var declarations = new DeclarationList();
        declarations.Add(OverflowXLonghand.amsf());
        declarations.Add(OverflowYLonghand.lnz());
        return declarations;
    }
    protected override PropertyBase<IPropertyValue> CreateInstance()
    {
        return new OverflowProperty();
    }
}
