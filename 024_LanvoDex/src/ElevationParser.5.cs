/*
 * Reads an elevation from the reader's current token, which may be an explicit angle or a keyword.
 * Angle tokens in deg, rad or grad go through AngleParser. Keywords map to fixed angles, except
 * higher and lower, which come from the ElevationValue factories.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationParser : PropertyParserBase<ElevationValue> {
    internal ElevationParser(ComponentValue source, IList<ComponentValue> values) : base(PropertyType.Elevation, source, values) {
    }

    private ElevationParser() {
    }

    internal ElevationParser(ElevationValue value) : base(PropertyType.Elevation, value) {
    }

    internal override ElevationValue ParseElevation(IList<ComponentValue> values) {
        ValueReader reader = new ValueReader(GetPropertyToken(), values);
        CssMeasure angle = null;
        TokenType tokenType = reader.Current().GetTokenType();
        // Only deg, rad and grad tokens are tried as angles. An angle token that AngleParser
        // rejects throws rather than falling through to keyword parsing.
        switch (tokenType) {
        case TokenType.ValueDeg:
        case TokenType.ValueRad:
        case TokenType.ValueGrad:
            if (new AngleParser().TryParse(reader.Current(), out angle)) {
                return new ElevationValue(reader.Current(), angle);
            }
            throw new CssParseException(reader.Current());
        }
        Elevation elevation;
        // A token that is neither an angle nor a known Elevation keyword throws at that token.
        if (!new EnumParser<Elevation>().TryParse(reader.Current(), out elevation)) {
            throw new CssParseException(reader.Current());
        }
        // Below, level and above become -90, 0 and 90 degrees, while higher and lower return early
        // without an angle measure.
        switch (elevation) {
        case Elevation.Below:
            angle = new CssMeasure(-90f, CssUnitType.Deg);
            break;
        case Elevation.Level:
            angle = new CssMeasure(0f, CssUnitType.Deg);
            break;
        case Elevation.Above:
            angle = new CssMeasure(90f, CssUnitType.Deg);
            break;
        case Elevation.Higher:
            return ElevationValue.CreateHigher();
        case Elevation.Lower:
            return ElevationValue.CreateLower();
        }
        return new ElevationValue(reader.Current(), angle);
    }

    protected override PropertyParserBase<ElevationValue> CreateInstance() {
        return new ElevationParser();
    }

    public static ElevationParser CreateDefault() {
        return new ElevationParser(ElevationValue.CreateDefault());
    }
}
