/*
 * Turns the tokens of an elevation declaration into an ElevationValue, accepting either an angle
 * in deg, rad or grad or an Elevation keyword. Below, Level and Above become fixed angles of -90,
 * 0 and 90 degrees, while Higher and Lower return dedicated values from ElevationValue. The token
 * reader supplies the token that each step inspects.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : PropertyBase<ElevationValue> {
    internal ElevationProperty(CssToken name, IList<CssToken> values)
        : base(PropertyType.Elevation, name, values) {
    }

    private ElevationProperty() {
    }

    internal ElevationProperty(ElevationValue value)
        : base(PropertyType.Elevation, value) {
    }

    internal override ElevationValue ParseValue(IList<CssToken> values) {
        CssTokenReader reader = new CssTokenReader(GetPropertyToken(), values);
        CssLength angle = null;
        // The token type picks the branch: angle units go to AngleParser, and every other type is
        // tried as an Elevation keyword.
        TokenType type = reader.ReadSingle()
            .GetTokenType();
        switch (type) {
        case TokenType.ValueDeg:
        case TokenType.ValueRad:
        case TokenType.ValueGrad:
            if (new AngleParser().TryParse(reader.ReadSingle(), out angle)) {
                return new ElevationValue(reader.ReadSingle(), angle);
            }

            // An angle-typed token that AngleParser rejects fails here rather than falling through
            // to the keyword path.
            throw new CssParseException(reader.ReadSingle());
        }

        Elevation elevation;
        if (!new KeywordParser<Elevation>().TryParse(reader.ReadSingle(), out elevation)) {
            throw new CssParseException(reader.ReadSingle());
        }

        // For example, Above yields a CssLength of 90 with unit Deg, which is paired with the
        // token below.
        switch (elevation) {
        case Elevation.Below:
            angle = new CssLength(-90f, 
                CssUnitType.Deg);
            break;
        case Elevation.Level:
            angle = new CssLength(0f, 
                CssUnitType.Deg);
            break;
        case Elevation.Above:
            angle = new CssLength(90f, 
                CssUnitType.Deg);
            break;
        case Elevation.Higher:
            return ElevationValue.CreateHigher();
        case Elevation.Lower:
            return ElevationValue.CreateLower();
        }

        return new ElevationValue(
            reader.ReadSingle(), angle);
    }

    protected override PropertyBase<ElevationValue> CreateInstance() {
        return new ElevationProperty();
    }

    public static ElevationProperty CreateDefault() {
        return new ElevationProperty(ElevationValue.CreateDefault());
    }
}
