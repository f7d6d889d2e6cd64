/*
 * Parses an elevation value into an spr534 from either an angle token in rad, deg or grad, or a
 * keyword from the Elevation enum. Above, Level and Below become fixed degree angles. Higher and
 * Lower return static spr534 presets. CreateDefault uses a third preset, and CreateInstance gives
 * the base a blank instance.
 */
using System.Collections.Generic;

internal class ElevationProperty : PropertyBase<spr534>
{
    internal ElevationProperty(CssTokenStream term, IList<CssTokenStream> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, term, values)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(spr534 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Elevation, value)
    {
    }

    internal override spr534 ParseElevation(IList<CssTokenStream> values)
    {
        TokenReader reader = new TokenReader(this.iza(), values);
        CssLength angle = null;
        // Angle units are checked first, so the keyword lookup runs only when the token is not a
        // rad, deg or grad value.
        switch (reader.addf().yjq())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                // A token with an angle type that still fails conversion is a parse error; it does
                // not fall back to keyword matching.
                if (!new spr3346().__n5feceb66ffc86f38d952786c(reader.addf(), out angle))
                {
                    throw new ParseErrorException(reader.addf());
                }
                return new spr534(reader.addf(), angle);
        }

        LanvoDex.General.Paper.Css.Model.Elevation elevation;
        if (!new EnumMatcher<LanvoDex.General.Paper.Css.Model.Elevation>().__n5feceb66ffc86f38d952786c(reader.addf(), out elevation))
        {
            throw new ParseErrorException(reader.addf());
        }
        // Keyword angles are always stored in degrees: for example, Above becomes 90 deg and Below
        // becomes -90 deg.
        switch (elevation)
        {
            case LanvoDex.General.Paper.Css.Model.Elevation.Above:
                angle = new CssLength(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;

            case LanvoDex.General.Paper.Css.Model.Elevation.Level:
                angle = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;

            case LanvoDex.General.Paper.Css.Model.Elevation.Below:
                angle = new CssLength(-90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                break;

            // Relative keywords skip the angle and the final constructor and return presets
            // directly.
            case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
                return spr534.uod();

            case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
                return spr534.uoc();
        }
        return new spr534(reader.addf(), angle);
    }

    protected override PropertyBase<spr534> CreateInstance()
    {
        return new ElevationProperty();
    }

    public static ElevationProperty CreateDefault()
    {
        return new ElevationProperty(spr534.uob());
    }
}
