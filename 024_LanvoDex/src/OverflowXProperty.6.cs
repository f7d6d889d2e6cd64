/*
 * Expands an overflow declaration into separate x and y declarations. With one value both axes
 * receive the same list. With two, each axis gets its own token. Three or more raise a
 * CssParseException that names the third token. CreateInitialDeclarations supplies the start state
 * of visible on both axes.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Linq;


internal class OverflowXProperty : MultiValueCssProperty
{
    internal OverflowXProperty(CssValue2 source, IList<CssValue2> values) : base(PropertyType.OverflowX, source, values)
    {
    }

    private OverflowXProperty() : base()
    {
    }

    protected override CssPropertyList ExpandShorthand(IList<CssValue2> values, CssPropertyList result)
    {
        switch (values.Count)
        {
            case 1:
                // Both declarations get the same values list, so a single keyword applies to x and
                // y alike.
                result.Add(new OverflowXDeclaration(Source, values));
                result.Add(new OverflowYDeclaration(Source, values));
                break;
            case 2:
                // With two values, when the NumberParser reports CanRead, each axis takes what
                // ReadToEnd returns; otherwise values[0] goes to x and values[1] to y.
                NumberParser stackSource3 = new NumberParser(Source, values);
                if (stackSource3.CanRead())
                {
                    result.Add(new OverflowXDeclaration(Source, new CssValue2[] { stackSource3.ReadToEnd() }));
                    result.Add(new OverflowYDeclaration(Source, new CssValue2[] { stackSource3.ReadToEnd() }));
                }
                else
                {
                    result.Add(new OverflowXDeclaration(Source, new CssValue2[] { values[0] }));
                    result.Add(new OverflowYDeclaration(Source, new CssValue2[] { values[1] }));
                }
                break;
            default:
                // Any count other than one or two ends here, and the exception reports values[2].
                throw new CssParseException(values[2]);
        }
        return result;
    }

    protected override CssPropertyList CreateInitialDeclarations()
    {
        CssPropertyList list = new CssPropertyList();
        // Initial state is the same on both axes: x and y are visible.
        list.Add(OverflowXDeclaration.Visible);
        list.Add(OverflowYDeclaration.Visible);
        return list;
    }

    /// <summary>
    /// CreateEmpty returns a blank OverflowXProperty through the private constructor.
    /// </summary>
    protected override CssProperty<CssProperty2> CreateEmpty()
    {
        return new OverflowXProperty();
    }
}
