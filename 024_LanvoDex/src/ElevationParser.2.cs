/*
 * Parses the elevation property from the current token into an ElevationValue. Deg, rad and grad
 * tokens are parsed as angles by AngleValueParser. Any other token must read as an Elevation
 * keyword, which is mapped to a fixed angle or to the special higher and lower values. A failure
 * on either path throws ParseException2. Unlike the other parsers shown, no DoIgnore or
 * SetPriority call is made.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationParser : PropertyBase<ElevationValue>
{
    internal ElevationParser(CssToken defaultValue, IList<CssToken> terms)
        : base(PropertyType.Elevation, defaultValue, terms)
    {
    }

    private ElevationParser()
    {
    }

    internal ElevationParser(ElevationValue defaultValue)
        : base(PropertyType.Elevation, defaultValue)
    {
    }

    internal override ElevationValue ParseElevation(IList<CssToken> terms)
    {
        var builder = new TokenReader(GetSourceToken(), terms);
        CssLength length = null;
        // Angle units are detected by token type first, so numeric angles never go through the
        // keyword reader.
        switch (builder.Current().GetTokenType())
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (new AngleValueParser().TryParse(builder.Current(), out length))
                {
                    return new ElevationValue(builder.Current(), length);
                }
                // An angle token that AngleValueParser rejects throws here rather than falling
                // through to keyword reading.
                throw new ParseException2(builder.Current());
        }
        Elevation value;
        if (!new StructValueReader<Elevation>().TryParse(builder.Current(), out value))
        {
            throw new ParseException2(builder.Current());
        }
        // For example, below becomes CssLength(-90, Deg), level becomes 0 deg and above becomes 90
        // deg. Higher and lower return their own factory values, with no angle attached to the
        // token.
        switch (value)
        {
            case Elevation.Below:
                length = new CssLength(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                length = new CssLength(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                length = new CssLength(90f, CssUnitType.Deg);
                break;
            case Elevation.Higher:
                return ElevationValue.CreateHigher();
            case Elevation.Lower:
                return ElevationValue.CreateLower();
        }
        return new ElevationValue(builder.Current(), length);
    }

    protected override PropertyBase<ElevationValue> CreateInstance()
    {
        return new ElevationParser();
    }

    public static ElevationParser DefaultInstance
    {
        get
        {
            return new ElevationParser(ElevationValue.CreateDefault());
        }
    }
}
