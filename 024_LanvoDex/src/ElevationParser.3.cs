/*
 * Parses the Elevation property from its first declaration into a ParseResult. Tokens in deg, rad
 * or grad units go through AngleParser. Any other token must match an Elevation keyword: three
 * keywords map to fixed angles, and two return dedicated ParseResult factory results. Input that
 * parses neither way throws TokenException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationParser : PropertyBase<ParseResult>
{
    internal ElevationParser(ComponentValue2 token, IList<ComponentValue2> tokens)
        : base(PropertyType.Elevation, token, tokens) { }

    protected override PropertyBase<ParseResult> CreateEmpty()
    {
        return new ElevationParser();
    }

    private ElevationParser() { }

    internal ElevationParser(ParseResult elevation) : base(PropertyType.Elevation, elevation) { }

    internal override ParseResult Parse(IList<ComponentValue2> tokenList)
    {
        // Only the first declaration of this group is examined below, so any later tokens are not
        // read by this method.
        var currentToken = new DeclarationGroup(GetPropertyName(), tokenList);
        CssLength angle = null;
        switch (currentToken.FirstDeclaration().GetTokenType())
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                {
                    // An angle-typed token that AngleParser still rejects falls through to the
                    // exception.
                    if (new AngleParser().TryParse(currentToken.FirstDeclaration(), out angle))
                    {
                        return new ParseResult(currentToken.FirstDeclaration(), angle);
                    }
                    throw new TokenException(currentToken.FirstDeclaration());
                }
            default:
                {
                    Elevation parsedValue;
                    if (!new EnumMatcher<Elevation>().TryParse(currentToken.FirstDeclaration(), out parsedValue))
                    {
                        throw new TokenException(currentToken.FirstDeclaration());
                    }
                    // Keywords map to angles in degrees: below is -90, level is 0 and above is 90.
                    if (parsedValue == Elevation.Below)
                    {
                        angle = new CssLength(-90f, CssUnitType.Deg);
                    }
                    else if (parsedValue == Elevation.Level)
                    {
                        angle = new CssLength(0f, CssUnitType.Deg);
                    }
                    else if (parsedValue == Elevation.Above)
                    {
                        angle = new CssLength(90f, CssUnitType.Deg);
                    }
                    else if (parsedValue == Elevation.Higher)
                    {
                        // Higher and lower get no fixed angle and return special results instead.
                        return ParseResult.CreateElevationHigher();
                    }
                    else if (parsedValue == Elevation.Lower)
                    {
                        return ParseResult.CreateElevationLower();
                    }
                    // A matched keyword that none of the branches handle leaves angle null, and
                    // the result is built with that null.
                    break;
                }
        }
        return new ParseResult(currentToken.FirstDeclaration(), angle);
    }

    public static ElevationParser CreateDefault()
    {
        return new ElevationParser(ParseResult.GetInstance());
    }
}
