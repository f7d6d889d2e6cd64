/// <summary>
/// Parses and holds the azimuth property: ParseValue turns a token list into an AzimuthValue,
/// taking an explicit angle as is and mapping direction keywords to fixed degree angles. The base
/// class presumably calls ParseValue with the declaration's tokens. A "behind" keyword mirrors the
/// resulting angle front-to-back before the value is built. CreateEmpty supplies a bare instance
/// through the private constructor, and FromInitialValue wraps the initial AzimuthValue.
/// </summary>
internal class AzimuthProperty : PropertyBase<AzimuthValue>
{
    internal AzimuthProperty(CssValue3 value, System.Collections.Generic.IList<CssValue3> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value, values)
    {

    }

    private AzimuthProperty()
    {

    }

    internal AzimuthProperty(AzimuthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value)
    {

    }

    /// <summary>
    /// Reads tokens in order; a later direction keyword overwrites the angle and keyword kept from
    /// an earlier one, so only the last one counts.
    /// </summary>
    internal override AzimuthValue ParseValue(System.Collections.Generic.IList<CssValue3> values)
    {
        Angle angle = null;
        bool behind = false;
        CssValue3 keywordValue = null;

        foreach (CssValue3 value in values)
        {
            switch (value.GetTokenType())
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                    // An angle token ends parsing at once with that angle, so any tokens after it
                    // are not read and the behind flag is not used on this path.
                    if (new AngleTryParser().TryParse(value, out angle))
                    {
                        return new AzimuthValue(value, angle);
                    }
                    throw new CssParseException(value);
                // The important marker carries no azimuth meaning and is skipped.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Important:
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
                    behind = true;
                    break;
                // Any other token must name an Azimuth member; otherwise the whole value is
                // rejected with that token.
                default:
                    LanvoDex.General.Paper.Css.Model.Azimuth azimuth;
                    if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Azimuth>().TryParse(value, out azimuth))
                    {
                        throw new CssParseException(value);
                    }
                    keywordValue = value;
                    // Maps a direction keyword to degrees clockwise from straight ahead, e.g.
                    // left-side 270, center 0, right-side 90.
                    switch (azimuth)
                    {
                        case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
                            angle = new Angle(270f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
                            angle = new Angle(300f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
                            angle = new Angle(320f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
                            angle = new Angle(340f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
                            angle = new Angle(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
                            angle = new Angle(20f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
                            angle = new Angle(40f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
                            angle = new Angle(60f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
                            angle = new Angle(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                            break;
                        // Leftwards and rightwards return their own values at once, so a behind
                        // keyword is not applied to them.
                        case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
                            return AzimuthValue.CreateLeftwards();
                        case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
                            return AzimuthValue.CreateRightwards();
                    }
                    break;
            }
        }

        // Mirrors the angle front-to-back while keeping the side: left (320) gives 540 - 320 =
        // 220, right (40) gives 180 - 40 = 140. "behind" alone counts as center, so 0 becomes 180.
        if (behind)
        {
            if (angle == null)
            {
                angle = new Angle(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            }
            angle = new Angle(angle.GetValue() <= 180f ? 180f - angle.GetValue() : 540f - angle.GetValue(),
                LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
        }

        // If no angle or keyword was seen, angle and keywordValue are still null here.
        return new AzimuthValue(keywordValue, angle, behind);
    }

    protected override PropertyBase<AzimuthValue> CreateEmpty()
    {
        return new AzimuthProperty();
    }

    public static AzimuthProperty FromInitialValue()
    {
        return new AzimuthProperty(AzimuthValue.CreateInitial());
    }
}
