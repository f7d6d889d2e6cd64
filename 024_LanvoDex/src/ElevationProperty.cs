/*
 * Turns the current token of an elevation declaration into an ElevationValue, from an explicit
 * angle or a keyword, and supplies blank and initial instances for the TypedProperty base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : TypedProperty<ElevationValue>
{
    internal ElevationProperty(TokenReader css_root, IList<TokenReader> used)
        : base(PropertyType.Elevation, css_root, used)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(ElevationValue value)
        : base(PropertyType.Elevation, value)
    {
    }

    /// <summary>
    /// Only the current token is examined; one that is neither a parseable angle nor a keyword
    /// EnumParser accepts raises CssParseException.
    /// </summary>
    internal override ElevationValue Header(IList<TokenReader> list)
    {
        ValueParser2 propertyValueTermList = new ValueParser2(CssName(), list);
        AngleValue cssAngleValue = null;
        TokenType id = propertyValueTermList.Current().GetTokenType();

        // Checking the token type first keeps keywords away from AngleParser.
        if (id == TokenType.ValueDeg || id == TokenType.ValueRad || id == TokenType.ValueGrad)
        {
            if (new AngleParser().TryParse(propertyValueTermList.Current(), out cssAngleValue))
            {
                return new ElevationValue(propertyValueTermList.Current(), cssAngleValue);
            }
            throw new CssParseException(propertyValueTermList.Current());
        }

        Elevation level;
        if (!new EnumParser<Elevation>().TryParse(propertyValueTermList.Current(), out level))
        {
            throw new CssParseException(propertyValueTermList.Current());
        }

        // Absolute keywords map to fixed degrees, e.g. Above gives 90 and Below -90; Higher and
        // Lower return their own factory values instead.
        switch (level)
        {
            case Elevation.Below:
                cssAngleValue = new AngleValue(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                cssAngleValue = new AngleValue(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                cssAngleValue = new AngleValue(90f, CssUnitType.Deg);
                break;
            case Elevation.Higher:
                return ElevationValue.CreateHigher();
            case Elevation.Lower:
                return ElevationValue.CreateLower();
        }

        return new ElevationValue(propertyValueTermList.Current(), cssAngleValue);
    }

    /// <summary>
    /// The private constructor gives the base a blank instance to fill.
    /// </summary>
    protected override TypedProperty<ElevationValue> CreateEmpty()
    {
        return new ElevationProperty();
    }

    /// <summary>
    /// Starting value taken from ElevationValue.CreateDefault.
    /// </summary>
    public static ElevationProperty Initial()
    {
        return new ElevationProperty(ElevationValue.CreateDefault());
    }
}
