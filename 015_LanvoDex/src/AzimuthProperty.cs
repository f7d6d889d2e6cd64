/*
 * Parses the tokens of the azimuth property into an AzimuthValue holding a direction angle in
 * degrees. An angle token is returned at once. A position keyword is turned into a fixed angle. A
 * behind keyword mirrors the final angle front to back. The constructors pass their data to the
 * base class, CreateInstance supplies a blank instance, and CreateDefaultAzimuth wraps
 * AzimuthValue's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssPropertyValue<AzimuthValue>
{
    internal AzimuthProperty(Token caller, IList<Token> param) : base(PropertyType.Azimuth, caller, param)
    { }

    private AzimuthProperty() { }

    internal AzimuthProperty(AzimuthValue param) : base(PropertyType.Azimuth, param)
    { }

    internal override AzimuthValue ParseValue(IList<Token> param)
    {
        CssLength angle = null;
        bool behind = false;
        Token stored = null;

        foreach (var token in param)
        {
            var type = token.Kind;
            switch (type)
            {
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    {
                        // A deg, rad or grad token ends parsing at once with that angle, so tokens
                        // after it are never read and no behind adjustment is applied; an angle
                        // that AngleParser rejects raises UnexpectedTokenException.
                        if (new AngleParser().TryParse(token, out angle)) return new AzimuthValue(token, angle);
                        else throw new UnexpectedTokenException(token);
                    }

                // The important marker is skipped so it neither sets an angle nor fails the
                // keyword parse below.
                case TokenType.Important:
                    break;

                case TokenType.KeywordBehind:
                    behind = true;
                    break;

                default:
                    {
                        Azimuth position;
                        // Every other token must read as an Azimuth keyword; anything else aborts
                        // the parse with that token.
                        if (!new ValueReader<Azimuth>().TryParse(token, out position))
                        {
                            throw new UnexpectedTokenException(token);
                        }
                        // The last keyword token seen becomes the source token of the result, and
                        // a later keyword overwrites the angle of an earlier one.
                        stored = token;

                        switch (position)
                        {
                            // Each position keyword maps to a fixed clockwise angle: for example
                            // Left gives 320 degrees, CenterRight gives 20 degrees and RightSide
                            // gives 90 degrees.
                            case Azimuth.LeftSide: angle = new CssLength(270, CssUnitType.Deg); break;
                            case Azimuth.FarLeft: angle = new CssLength(300, CssUnitType.Deg); break;
                            case Azimuth.Left: angle = new CssLength(320, CssUnitType.Deg); break;
                            case Azimuth.CenterLeft: angle = new CssLength(340, CssUnitType.Deg); break;
                            case Azimuth.Center: angle = new CssLength(0, CssUnitType.Deg); break;
                            case Azimuth.CenterRight: angle = new CssLength(20, CssUnitType.Deg); break;
                            case Azimuth.Right: angle = new CssLength(40, CssUnitType.Deg); break;
                            case Azimuth.FarRight: angle = new CssLength(60, CssUnitType.Deg); break;
                            case Azimuth.RightSide: angle = new CssLength(90, CssUnitType.Deg); break;
                            // Leftwards and Rightwards are relative moves rather than angles, so
                            // they return their own factory values immediately.
                            case Azimuth.Leftwards: return AzimuthValue.CreateLeftward();
                            case Azimuth.Rightwards: return AzimuthValue.CreateRightward();

                            default:
                                break;
                        }
                    }
                    break;
            }
        }

        if (behind)
        {
            // Behind with no position keyword starts from 0 degrees, so it ends as 180 degrees,
            // straight back.
            if (angle == null) angle = new CssLength(0, CssUnitType.Deg);
            // Behind mirrors front to back: Right at 40 becomes 180 - 40 = 140 degrees, and Left
            // at 320 becomes 540 - 320 = 220 degrees.
            if (angle.Value <= 180) angle = new CssLength(180 - angle.Value, CssUnitType.Deg);
            else if (angle.Value > 180) angle = new CssLength(540 - angle.Value, CssUnitType.Deg);
        }

        // stored stays null when only behind or important tokens were given.
        return new AzimuthValue(stored, angle, behind);
    }



    protected override CssPropertyValue<AzimuthValue> CreateInstance() { return new AzimuthProperty() { }; }

    public static AzimuthProperty CreateDefaultAzimuth() { return new AzimuthProperty(AzimuthValue.CreateDefault()); }

}
