/*
 * Parses the azimuth property into an AzimuthValue that holds an angle in degrees and a behind
 * flag. An explicit angle token is normalised and returned at once. A keyword maps either to a
 * fixed degree value or, for leftwards and rightwards, to a ready-made value. The behind keyword
 * then mirrors the resulting angle, and a term that is not recognised raises a parse exception at
 * that term.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssPropertyBase<AzimuthValue>
{
    internal AzimuthProperty(CssTerm error, IList<CssTerm> values)
        : base(PropertyType.Azimuth, error, values)
    {
    }

    private AzimuthProperty()
    {
    }

    internal AzimuthProperty(AzimuthValue value)
        : base(PropertyType.Azimuth, value)
    {
    }

    /// <summary>
    /// Reads the terms left to right. Each position keyword overwrites angle and error, so when
    /// there are several, the last one wins.
    /// </summary>
    internal override AzimuthValue ParseAzimuth(IList<CssTerm> values)
    {
        CssLength angle = null;
        bool behind = false;
        CssTerm error = null;
        Azimuth location;
        foreach (CssTerm token in values)
        {
            TokenType type = token.GetTokenType();
            switch (type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    {
                        // An angle term returns immediately, so a behind that came earlier is not
                        // applied and any later terms are never examined.
                        LengthTokenParser factory = new LengthTokenParser();
                        if (factory.NormalizeType(token, out angle))
                        {
                            return new AzimuthValue(token, angle);
                        }
                        else
                        {
                            throw new CssParseException(token);
                        }
                    }
                case TokenType.KeywordBehind:
                    // behind only sets the flag. The mirroring happens after the loop, so the
                    // keyword works either before or after the position keyword.
                    behind = true;
                    break;
                case TokenType.Important:
                    break;
                default:
                    {
                        // Any term that is not a recognised azimuth keyword fails here with that
                        // term.
                        CssEnumReader<Azimuth> factory = new CssEnumReader<Azimuth>();
                        if (factory.NormalizeType(token, out location))
                        {
                            error = token;
                            switch (location)
                            {
                                case Azimuth.FarRight:
                                    angle = new CssLength(60, CssUnitType.Deg);
                                    break;
                                case Azimuth.Right:
                                    angle = new CssLength(40, CssUnitType.Deg);
                                    break;
                                case Azimuth.Center:
                                    angle = new CssLength(0, CssUnitType.Deg);
                                    break;
                                case Azimuth.Leftwards:
                                    // Leftwards and rightwards return their fixed values at once
                                    // and ignore behind.
                                    return AzimuthValue.ValueLeftwards();
                                case Azimuth.FarLeft:
                                    angle = new CssLength(300, CssUnitType.Deg);
                                    break;
                                case Azimuth.CenterRight:
                                    angle = new CssLength(20, CssUnitType.Deg);
                                    break;
                                case Azimuth.Rightwards:
                                    return AzimuthValue.ValueRightwards();
                                case Azimuth.Left:
                                    angle = new CssLength(320, CssUnitType.Deg);
                                    break;
                                case Azimuth.CenterLeft:
                                    angle = new CssLength(340, CssUnitType.Deg);
                                    break;
                                case Azimuth.LeftSide:
                                    angle = new CssLength(270, CssUnitType.Deg);
                                    break;
                                case Azimuth.RightSide:
                                    angle = new CssLength(90, CssUnitType.Deg);
                                    break;
                            }
                        }
                        else
                        {
                            throw new CssParseException(token);
                        }
                    }
                    break;
            }
        }

        // behind mirrors the angle: an angle up to 180 becomes 180 minus the angle, and a larger
        // one becomes 540 minus it. Examples: right (40) becomes 140, left (320) becomes 220, and
        // center (0) becomes 180.
        if (behind && angle != null)
        {
            if (angle.Value() <= 180)
            {
                angle = new CssLength(180 - angle.Value(), CssUnitType.Deg);
            }
            else if (angle.Value() > 180)
            {
                angle = new CssLength(540 - angle.Value(), CssUnitType.Deg);
            }
        }

        // If only behind or !important was given, both angle and error are still null here.
        return new AzimuthValue(error, angle, behind);
    }

    protected override CssPropertyBase<AzimuthValue> CreateNew()
    {
        return new AzimuthProperty();
    }

    /// <summary>
    /// The default azimuth is inherit.
    /// </summary>
    public static AzimuthProperty CreateDefault()
    {
        return new AzimuthProperty(AzimuthValue.ValueInherit());
    }
}
