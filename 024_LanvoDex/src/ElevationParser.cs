/*
 * Parses the elevation property into an ElevationValue, accepting either an explicit angle token
 * in degrees, radians or grads, or a named keyword. The keywords level, above and below map to
 * fixed angles of 0, 90 and -90 degrees, while higher and lower come from dedicated factory
 * methods instead of an angle.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class ElevationParser : TypedCssProperty<ElevationValue>
{
    #region constructors

    internal ElevationParser(CssTokenReader value, IList<CssTokenReader> otherValues)
        : base(PropertyType.Elevation, value, otherValues)
    { }

    private ElevationParser()
    { }

    internal ElevationParser(ElevationValue initialValue)
        : base(PropertyType.Elevation, initialValue)
    { }

    #endregion

    /// <summary>
    /// Tries the angle branch first and only falls back to keyword resolution when the token is not
    /// an angle unit; anything neither branch accepts throws UrlParseException.
    /// </summary>
    internal override ElevationValue ParseValue8(IList<CssTokenReader> values)
    {
        TokenReader parser = new TokenReader(base.Owner, values);
        ComputedLength angle = null;

        TokenType valueType = parser.Current().Type;
        switch (valueType)
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (!new AngleParser().TryParse(parser.Current(), out angle))
                {
                    throw new UrlParseException(parser.Current());
                }

                return new ElevationValue(parser.Current(), angle);

            default:
                // Fall through when valueType is an identifier.
                break;
        }

        Elevation elevationVal;
        if (new ValueTypeResolver<Elevation>().TryParse(parser.Current(), out elevationVal))
        {
            // For example, the keyword above sets angle to 90 degrees and reaches the shared
            // return below the switch.
            switch (elevationVal)
            {
                case Elevation.Level:
                    angle = new ComputedLength(0f, CssUnitType.Deg);
                    break;
                case Elevation.Above:
                    angle = new ComputedLength(90f, CssUnitType.Deg);
                    break;
                case Elevation.Higher:
                    return ElevationValue.CreateHigher();
                case Elevation.Below:
                    angle = new ComputedLength(-90f, CssUnitType.Deg);
                    break;
                case Elevation.Lower:
                    return ElevationValue.CreateLower();
                // An unmatched keyword leaves angle null, so the returned ElevationValue carries
                // the token without an angle.
                default:
                    break;
            }

            return new ElevationValue(parser.Current(), angle);
        }

        throw new UrlParseException(parser.Current());
    }

    protected override TypedCssProperty<ElevationValue> CreateParser()
    {
        return new ElevationParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ElevationParser DefaultElevationParser()
    { return new ElevationParser(ElevationValue.CreateDefault()); }
}
