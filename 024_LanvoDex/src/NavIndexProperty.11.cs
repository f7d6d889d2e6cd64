/*
 * Reads a single number token through CssValueReader and wraps it in a PerspectiveValue. Any value
 * that is not above zero is rejected. Default builds the value from the inherent token and
 * CssDefaults.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class NavIndexProperty : CssProperty<PerspectiveValue>
{

    internal NavIndexProperty(CssTerm Sign, IList<CssTerm> LexicalTokens)
        : base(PropertyType.NavIndex, Sign, LexicalTokens)
    {

    }

    private NavIndexProperty(PerspectiveValue DerivedValue)
        : base(PropertyType.NavIndex, DerivedValue)
    {
    }

    private NavIndexProperty()
    {
    }

    internal override PerspectiveValue CreateValue(IList<CssTerm> LexicalTokens)
    {
        CssValueReader numValue = new CssValueReader(Sign, LexicalTokens);

        PerspectiveValue navigateIndex = new PerspectiveValue(numValue.GetNumValue());
        // Only strictly positive values pass. A value of 1 is accepted, while 0 or -1 throws.
        if (navigateIndex.GetIndexValue().GetFloatValue() <= 0f)
        {
            throw new CssParseException(numValue.GetNumValue());
        }

        return navigateIndex;
    }

    protected override CssProperty<PerspectiveValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty Default()
    {
        return new NavIndexProperty(new PerspectiveValue(CssTerm.GetInherentToken(), CssDefaults.GetTokens()));
    }
}
