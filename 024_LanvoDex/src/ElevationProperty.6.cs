/*
 * Parses the elevation property into an ElevationValue. ParseValue reads a token from a
 * ValueReader. An angle in degrees, radians or grads is parsed directly as an angle. Anything else
 * must be an Elevation keyword, which becomes either a fixed angle or one of the static
 * ElevationValue instances.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class ElevationProperty : PropertyBase<ElevationValue>
{
    internal ElevationProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, name, values)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(ElevationValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, value)
    {
    }

    internal override ElevationValue ParseValue(IList<CssValue3> values)
    {
        ValueReader reader = new ValueReader(ivg(), values);
        Angle angle = null;
        // Only the token type chooses the branch, so an angle-typed token that AngleTryParser
        // still rejects throws instead of falling through to keyword parsing.
        TokenType tokenType = reader.acdd().xog();
        switch (tokenType)
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (new AngleTryParser().__n5feceb66ffc86f38d952786c(reader.acdd(), out angle))
                {
                    return new ElevationValue(reader.acdd(), angle);
                }
                throw new CssParseException(reader.acdd());
        }

        Elevation elevation;
        if (!new EnumParser<Elevation>().__n5feceb66ffc86f38d952786c(reader.acdd(), out elevation))
        {
            throw new CssParseException(reader.acdd());
        }
        // Below, level and above become -90, 0 and 90 degrees, so above builds an ElevationValue
        // from Angle(90, Deg). Higher and lower return ElevationValue.ttw and ElevationValue.ttv
        // directly.
        switch (elevation)
        {
            case Elevation.Below:
                angle = new Angle(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                angle = new Angle(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                angle = new Angle(90f, CssUnitType.Deg);
                break;
            case Elevation.Higher:
                return ElevationValue.ttw();
            case Elevation.Lower:
                return ElevationValue.ttv();
        }
        return new ElevationValue(reader.acdd(), angle);
    }

    protected override PropertyBase<ElevationValue> CreateInstance()
    {
        return new ElevationProperty();
    }

    [SpecialName]
    public static ElevationProperty Default()
    {
        return new ElevationProperty(ElevationValue.ttu());
    }
}
