using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
<elevation>
--------------------------------------------------------------------------------
Introduction

This property specifies the elevation of a location for aural rendering.


Formal syntax

<angle> | below | level | above | higher | lower


Values

<angle>
Specifies the elevation as an angle.

below
Specifies the elevation as 90 degrees below the standard horizontal line.

level
Specifies the elevation as the standard horizontal line.

above
Specifies the elevation as 90 degrees above the standard horizontal line.
 */

internal class ElevationProperty : CssProperty<ElevationValue>
{
    /* #region Various constructors */

    internal ElevationProperty(CssValue sourceToken, IList<CssValue> tokens) :
        base(PropertyType.Elevation, sourceToken, tokens)
    {
    }

    private ElevationProperty()
    {
    }

    internal ElevationProperty(ElevationValue value) :
        base(PropertyType.Elevation, value)
    {
    }

    /* #endregion Various constructors */

    internal override ElevationValue ParseInto(IList<CssValue> tokens)
    {
        var keyword = default(Elevation);
        var expression = new PerspectiveExpression(GetSourceToken(), tokens);
        var angle = (CssLength2)null;

        switch (expression.GetCurrent().GetTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                if (new AngleParser().TryParse(expression.GetCurrent(), out angle)) {
                    return new ElevationValue(expression.GetCurrent(), angle);
                }
                throw new CssParseException(expression.GetCurrent());
            default:
                if (new EnumParser<Elevation>().TryParse(expression.GetCurrent(), out keyword)) {
                    /* 'below'   */
                    /* 'level'   */
                    /* 'above'   */
                    /* 'higher'  */
                    /* 'lower'   */
                    switch (keyword) {
                        case Elevation.Lower:
                            return ElevationValue.CreateLower();
                        case Elevation.Level:
                            angle = new CssLength2(0.0f, CssUnitType.Deg);
                            break;
                        case Elevation.Below:
                            angle = new CssLength2(-90.0f, CssUnitType.Deg);
                            break;
                        case Elevation.Above:
                            angle = new CssLength2(90.0f, CssUnitType.Deg);
                            break;
                        case Elevation.Higher:
                            return ElevationValue.CreateHigher();
                        default:
                            break;
                    }

                    return new ElevationValue(expression.GetCurrent(), angle);
                }
                break;
        }
        throw new CssParseException(expression.GetCurrent());
    }

    protected override CssProperty<ElevationValue> CreateDefault()
    {
        return new ElevationProperty();
    }

	[global::System.Runtime.CompilerServices.SpecialName]
    public static ElevationProperty CreateDefault2()
    {
        return new ElevationProperty(ElevationValue.CreateInitial());
    }
}
