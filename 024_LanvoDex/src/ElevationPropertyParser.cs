/*
 * Parses the elevation property into an ElevationValue that holds an angle. A token in deg, rad or
 * grad units is parsed directly as an angle. Any other token must resolve to an Elevation keyword:
 * below, level and above map to fixed angles in degrees, and higher and lower return factory
 * values. The single token is fetched again with GetSingle at each use.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationPropertyParser : CssPropertyBase<ElevationValue>
{
    internal ElevationPropertyParser(CssToken2 parent, IList<CssToken2> values) :
        base(PropertyType.Elevation, parent, values)
    {
    }

    private ElevationPropertyParser() { }

    internal ElevationPropertyParser(ElevationValue value) :
        base(PropertyType.Elevation, value)
    {
    }

    internal override ElevationValue ParseValue(IList<CssToken2> values)
    {
        var parser = new CssValueParser(GetOwner(), values);
        CssLength3 value = null;
        var type = parser.GetSingle().TokenType();
        switch (type)
        {
            // Only these three unit types take the angle path. Any other token type falls through
            // to keyword resolution after the switch.
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
            {
                // A failed angle parse throws at once and is not tried as a keyword.
                if (new AngleParser().TryParse(parser.GetSingle(), out value))
                {
                    return new ElevationValue(parser.GetSingle(), value);
                }

                throw new CssSyntaxException(parser.GetSingle());
            }
        }

        Elevation elevation;
        if (!new StructResolver<Elevation>().TryParse(parser.GetSingle(), out elevation))
        {
            throw new CssSyntaxException(parser.GetSingle());
        }

        // Keywords become degree lengths: below gives -90, level gives 0 and above gives 90, and
        // each is paired with the source token at the end.
        switch (elevation)
        {
            case Elevation.Below:
                value = new CssLength3(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                value = new CssLength3(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                value = new CssLength3(90f, CssUnitType.Deg);
                break;
            // Higher and lower get no fixed angle and return factory values that do not carry the
            // source token.
            case Elevation.Higher:
                return ElevationValue.Higher();
            case Elevation.Lower:
                return ElevationValue.Lower();
        }

        return new ElevationValue(parser.GetSingle(), value);
    }

    protected override CssPropertyBase<ElevationValue> CreateParser()
    {
        return new ElevationPropertyParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ElevationPropertyParser DefaultInstance()
    {
        return new ElevationPropertyParser(ElevationValue.CreateDefault());
    }
}
