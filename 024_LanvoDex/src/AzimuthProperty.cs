/*
 * Turns the tokens of an azimuth declaration into an AzimuthValue. Header walks the tokens once.
 * Angle tokens are parsed directly. Keywords map to fixed degree values, and a behind keyword sets
 * a flag that mirrors the angle once the loop ends. The constructors build a parsed, an empty or
 * an initial property, and CreateEmpty and CreateInitial expose the last two.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AzimuthProperty : TypedProperty<AzimuthValue>
{
    /// <summary>
    /// Passes the tokens to the base type together with PropertyType.Azimuth; the token list is
    /// then expected to reach Header.
    /// </summary>
    internal AzimuthProperty(TokenReader current, IList<TokenReader> tokens)
        : base(PropertyType.Azimuth, current, tokens)
    {
    }

    #region Constructors ==================

    private AzimuthProperty()
    {
    }

    internal AzimuthProperty(AzimuthValue value)
        : base(PropertyType.Azimuth, value)
    {
    }

    /// <summary>
    /// Builds the value from the whole token list; any token that is neither an angle, an important
    /// marker, the behind keyword nor a recognised keyword raises CssParseException.
    /// </summary>
    internal override AzimuthValue Header(IList<TokenReader> tokens)
    {
        // Stays null unless a keyword was recognised, so an empty list returns a value with a null
        // token and a null angle.
        TokenReader current = null;
        IEnumerator<TokenReader> enumerator = tokens.GetEnumerator();
        sprể angle = null;
        bool behind = false;

        Azimuth azimuth;
        try
        {
            while (enumerator.MoveNext())
            {
                TokenReader token = enumerator.Current;
                TokenType type = token.ᜅ();
                switch (type)
                {
                    // An angle token returns at once, so a behind keyword seen earlier is never
                    // applied and later tokens are not read.
                    case TokenType.ValueDeg:
                    case TokenType.ValueRad:
                    case TokenType.ValueGrad:
                        if (new AngleParser().TryParse(token, out angle))
                        {
                            return new AzimuthValue(token, angle);
                        }
                        throw new CssParseException(token);
                    // Skipped so an important marker does not fall into the keyword branch and
                    // throw.
                    case TokenType.Important:
                        break;
                    case TokenType.KeywordBehind:
                        behind = true;
                        break;
                    default:
                        // Any token not handled above must be read as an Azimuth keyword by sprᩗ;
                        // otherwise parsing fails on that token.
                        if (!new sprᩗ<Azimuth>().ᜀ(token, out azimuth))
                        {
                            throw new CssParseException(token);
                        }
                        current = token;
                        // Each later keyword overwrites both the angle and current, so the last
                        // keyword wins.
                        switch (azimuth)
                        {
                            case Azimuth.LeftSide:
                                angle = new sprể(270, CssUnitType.Deg);
                                break;
                            case Azimuth.FarLeft:
                                angle = new sprể(300, CssUnitType.Deg);
                                break;
                            case Azimuth.Left:
                                angle = new sprể(320, CssUnitType.Deg);
                                break;
                            case Azimuth.CenterLeft:
                                angle = new sprể(340, CssUnitType.Deg);
                                break;
                            case Azimuth.Center:
                                angle = new sprể(0, CssUnitType.Deg);
                                break;
                            case Azimuth.CenterRight:
                                angle = new sprể(20, CssUnitType.Deg);
                                break;
                            case Azimuth.Right:
                                angle = new sprể(40, CssUnitType.Deg);
                                break;
                            case Azimuth.FarRight:
                                angle = new sprể(60, CssUnitType.Deg);
                                break;
                            case Azimuth.RightSide:
                                angle = new sprể(90, CssUnitType.Deg);
                                break;
                            // These two keywords leave the loop through their own factory methods
                            // and skip the behind handling below.
                            case Azimuth.Leftwards:
                                return AzimuthValue.CreateReversed();
                            case Azimuth.Rightwards:
                                return AzimuthValue.CreateBehind();
                        }
                        break;
                }
            }
        }
        finally
        {
            // Disposes the enumerator on every exit, including the early returns and thrown
            // exceptions.
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }

        if (behind)
        {
            // A lone behind keyword is treated as 0 degrees before mirroring, giving 180.
            if (angle == null)
            {
                angle = new sprể(0, CssUnitType.Deg);
            }
            // Mirrors front to back: 40 becomes 180 - 40 = 140, and 0 becomes 180.
            if (angle.ᜇ() <= 180)
            {
                angle = new sprể(180 - angle.ᜇ(), CssUnitType.Deg);
            }
            else
            {
                // Keeps the result in range for left-side values: 270 becomes 540 - 270 = 270, and
                // 320 becomes 220.
                angle = new sprể(540 - angle.ᜇ(), CssUnitType.Deg);
            }
        }

        return new AzimuthValue(current, angle, behind);
    }

    /// <summary>
    /// Supplies a blank instance through the private constructor, which sets no property type or
    /// value.
    /// </summary>
    protected override TypedProperty<AzimuthValue> CreateEmpty()
    {
        return new AzimuthProperty();
    }

    /// <summary>
    /// The initial value comes from AzimuthValue.CreateDefault.
    /// </summary>
    public static AzimuthProperty CreateInitial()
    {
        return new AzimuthProperty(AzimuthValue.CreateDefault());
    }

    #endregion
}
