/*
 * Turns an azimuth declaration's tokens into an AzimuthValue. An explicit deg, rad or grad angle
 * is parsed and returned directly. Position keywords are mapped to fixed degree angles, and an
 * optional behind keyword then rewrites that angle. A parameterless instance is the factory the
 * base class asks for, and Default() builds the property from AzimuthValue.pdu().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents azimuth.
/// </summary>
internal class AzimuthProperty : CssPropertyBase<AzimuthValue>
{
    #region constructors

    internal AzimuthProperty(CssToken2 token, IList<CssToken2> tokens)
        : base(PropertyType.Azimuth, token, tokens)
    {

    }

    private AzimuthProperty()
    {

    }

    internal AzimuthProperty(AzimuthValue azimuth)
        : base(PropertyType.Azimuth, azimuth)
    { }

    #endregion

    #region overrides

    internal override AzimuthValue ParseValues(IList<CssToken2> tokens)
    {
        // angle and preToken stay null until a keyword is seen. An empty list, or one holding only
        // !important, reaches the final constructor with both null and posBehind false.
        CssLength3 angle = null;
        bool posBehind = false;
        CssToken2 preToken = null, token;
        Azimuth preAzimuth;
        using (IEnumerator<CssToken2> enumerator = tokens.GetEnumerator())
        {
            #region check
            while (enumerator.MoveNext())
            {
                token = enumerator.Current;
                TokenType type = token.zdu();
                // An angle token returns at once, so tokens after it are never examined and a
                // behind seen earlier is not applied.
                if (type == TokenType.ValueDeg
                    || type == TokenType.ValueRad
                    || type == TokenType.ValueGrad)
                {
                    if (new AngleParser().__n5feceb66ffc86f38d952786c(token, out angle))
                    {
                        return new AzimuthValue(token, angle);
                    }
                    else
                    {
                        // An angle token that AngleParser rejects is a syntax error; it is not
                        // tried again as a keyword.
                        throw new CssSyntaxException(token);
                    }
                }

                if (type == TokenType.Important)
                {
                    continue;
                }

                if (type == TokenType.KeywordBehind)
                {
                    // behind may come before or after the position keyword; it is only recorded
                    // here and applied after the loop.
                    posBehind = true;
                    continue;
                }

                // Any token that is not an angle, !important, behind or an Azimuth keyword throws
                // below. When several keywords appear, the last one sets angle and preToken.
                if (new StructResolver<Azimuth>().__n5feceb66ffc86f38d952786c(token, out preAzimuth))
                {
                    preToken = token;
                    switch (preAzimuth)
                    {
                        case Azimuth.Left:
                            angle = new CssLength3(320, CssUnitType.Deg);
                            break;
                        case Azimuth.FarLeft:
                            angle = new CssLength3(300, CssUnitType.Deg);
                            break;
                        case Azimuth.Center:
                            angle = new CssLength3(0, CssUnitType.Deg);
                            break;
                        case Azimuth.Right:
                            angle = new CssLength3(40, CssUnitType.Deg);
                            break;
                        case Azimuth.FarRight:
                            angle = new CssLength3(60, CssUnitType.Deg);
                            break;
                        case Azimuth.Rightwards:
                            // rightwards and leftwards return immediately, ignoring behind and any
                            // remaining tokens.
                            return AzimuthValue.pdw();
                        case Azimuth.Leftwards:
                            return AzimuthValue.pdv();
                        case Azimuth.LeftSide:
                            angle = new CssLength3(270, CssUnitType.Deg);
                            break;
                        case Azimuth.RightSide:
                            angle = new CssLength3(90, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterLeft:
                            angle = new CssLength3(340, CssUnitType.Deg);
                            break;
                        case Azimuth.CenterRight:
                            angle = new CssLength3(20, CssUnitType.Deg);
                            break;
                    }
                    continue;
                }
                throw new CssSyntaxException(token);
            }
            #endregion
        }

        // behind with no keyword starts from center's 0deg, which the step below turns into
        // 180deg.
        if (posBehind)
        {
            if (angle == null)
            {
                angle = new CssLength3(0, CssUnitType.Deg);
            }
            // Angles up to 180 become 180 minus the angle, larger ones 540 minus it. For example
            // right (40deg) becomes 140deg and left (320deg) becomes 220deg.
            if (angle.kdt() <= 180)
            {
                angle = new CssLength3(180 - angle.kdt(), CssUnitType.Deg);
            }
            else
            {
                angle = new CssLength3(540 - angle.kdt(), CssUnitType.Deg);
            }
        }
        return new AzimuthValue(preToken, angle, posBehind);
    }

    protected override CssPropertyBase<AzimuthValue> CreateFactory()
    {
        // The parameterless instance is only returned as the factory; it carries no property type
        // or tokens.
        return new AzimuthProperty();
    }

    #endregion

    #region statics

    public static AzimuthProperty Default()
    {
        return new AzimuthProperty(AzimuthValue.pdu());
    }

    #endregion
}
