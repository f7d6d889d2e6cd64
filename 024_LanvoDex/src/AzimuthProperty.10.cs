/// <summary>
/// Parses the azimuth property into an AzimuthValue that holds an angle. An explicit angle token
/// returns at once. Otherwise the named position keywords map to fixed degrees, and a behind
/// keyword mirrors that angle into the rear half, while leftwards and rightwards return their own
/// values. CreateInitial supplies the default value, and CreateDefault supplies a bare instance for
/// the base class.
/// </summary>
internal class AzimuthProperty : PropertyBase<AzimuthValue> {
    internal AzimuthProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, nameToken, valueTokens) {
    }

    private AzimuthProperty() {
    }

    internal AzimuthProperty(AzimuthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value) {
    }

    internal override AzimuthValue ParseAzimuth(System.Collections.Generic.IList<CssToken> tokens) {
        CssLength angle = null;
        bool behind = false;
        CssToken keywordToken = null;
        LanvoDex.General.Paper.Css.Model.Azimuth keyword = default;

        foreach (CssToken token in tokens) {
            LanvoDex.General.Paper.Css.Parser.TokenType type = token.GetTokenType();
            switch (type) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
                    // An angle token ends parsing right away with that angle, so a behind flag or
                    // keyword seen earlier is dropped and later tokens are never read.
                    if (new AngleParser().TryParse(token, out angle)) {
                        return new AzimuthValue(token, angle);
                    }
                    throw new CssParseException(token);
                // Importance markers are skipped.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Important:
                    continue;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
                    behind = true;
                    continue;
            }

            // Any other token must name an Azimuth keyword or parsing throws. A later keyword
            // replaces the angle set by an earlier one.
            if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Azimuth>().TryParse(token, out keyword)) {
                throw new CssParseException(token);
            }

            keywordToken = token;
            switch (keyword) {
                // Keywords map clockwise from straight ahead: center is 0, the right positions
                // rise to 90, and the left positions run from 340 down to 270.
                case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
                    angle = new CssLength(270f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
                    angle = new CssLength(300f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
                    angle = new CssLength(320f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
                    angle = new CssLength(340f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
                    angle = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
                    angle = new CssLength(20f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
                    angle = new CssLength(40f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
                    angle = new CssLength(60f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
                    angle = new CssLength(90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
                    break;
                // Leftwards and rightwards return immediately, ignoring any behind flag.
                case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
                    return AzimuthValue.CreateLeftwards();
                case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
                    return AzimuthValue.CreateRightwards();
            }
        }

        // Here the angle can only come from the keyword table, so it is in degrees. Mirroring
        // reflects front to back: a value of 180 or less becomes 180 minus the value (center-right
        // 20 becomes 160), and a larger value becomes 540 minus the value (left 320 becomes 220).
        if (behind) {
            if (angle == null) {
                // Behind with no position keyword means straight behind: 0 mirrors to 180.
                angle = new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            }
            if (angle.GetValue() <= 180f) {
                angle = new CssLength(180f - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            } else if (angle.GetValue() > 180f) {
                angle = new CssLength(540f - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
            }
        }

        // keywordToken is the last keyword token, or null when only behind was given or the list
        // was empty.
        return new AzimuthValue(keywordToken, angle, behind);
    }

    protected override PropertyBase<AzimuthValue> CreateDefault() {
        return new AzimuthProperty();
    }

    public static AzimuthProperty CreateInitial() {
        return new AzimuthProperty(AzimuthValue.CreateDefault());
    }
}
