/*
 * Parses the elevation property into an ElevationValue. It accepts either an explicit angle or a
 * keyword, and each keyword maps to a fixed angle or to a relative step.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : CssPropertyValue<ElevationValue>
{
    internal ElevationProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.Elevation, firstToken, tokenList)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(ElevationValue val): base(PropertyType.Elevation, val)
    {
    }

    internal override ElevationValue ParseValue(IList<Token> tokens)
    {
        Elevation val;
        CssLength cssValue;
        DeclarationValues declarationValues;
        TokenType tokenType;
        declarationValues = new DeclarationValues(Reader(), tokens);
        cssValue = null;
        tokenType = declarationValues.FirstValue.Kind;
        // Tokens lexed as deg, rad or grad go only to AngleParser. An angle it rejects throws here
        // instead of falling through to the keyword lookup below.
        switch (tokenType)
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (new AngleParser().TryParse(declarationValues.FirstValue, out cssValue))
                {
                    return new ElevationValue(declarationValues.FirstValue, cssValue);
                }
                throw new UnexpectedTokenException(declarationValues.FirstValue);
        }
        if (!new ValueReader<Elevation>().TryParse(declarationValues.FirstValue, out val))
        {
            throw new UnexpectedTokenException(declarationValues.FirstValue);
        }
        // The absolute keywords become fixed angles that keep the source token: below is -90deg,
        // level is 0deg and above is 90deg. Higher and lower return from their own factories
        // directly, without the token or an angle.
        switch (val)
        {
            case Elevation.Below:
                cssValue = new CssLength(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                cssValue = new CssLength(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                cssValue = new CssLength(90f, CssUnitType.Deg);
                break;
            case Elevation.Higher:
                return ElevationValue.CreateHigher();
            case Elevation.Lower:
                return ElevationValue.CreateLower();
        }
        // An Elevation member not listed in the switch above reaches this line with cssValue still
        // null.
        return new ElevationValue(declarationValues.FirstValue, cssValue);
    }

    protected override CssPropertyValue<ElevationValue> CreateInstance()
    {
        return new ElevationProperty();
    }

    public static ElevationProperty CreateDefault()
    {
        return new ElevationProperty(ElevationValue.CreateDefault());
    }
}
