/*
 * Parses the CSS azimuth property from a token list into an AzimuthValue. An angle token ends
 * parsing at once, while keyword tokens map to fixed degree angles. The leftwards and rightwards
 * keywords also return at once, and a behind keyword mirrors the angle from front to back after
 * the loop. PropertyBase gets an empty instance through CreateEmpty and the initial value through
 * CreateInitial.
 */
using System.Collections.Generic;

internal class AzimuthParser : PropertyBase<AzimuthValue> {
    internal AzimuthParser(CssToken token, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, token, tokens) {}
    private AzimuthParser() {}
    internal AzimuthParser(AzimuthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value) {}
    /// <summary>
    /// Tokens are scanned in order, so the first angle token or the first leftwards or rightwards
    /// keyword decides the result and any tokens after it are never read.
    /// </summary>
    internal override AzimuthValue Parse(IList<CssToken> tokens) {
      CssLength angle = null;
      bool behind = false;
      CssToken keywordToken = null;
      IEnumerator<CssToken> enumerator = tokens.GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          CssToken token = enumerator.Current;
          LanvoDex.General.Paper.Css.Parser.TokenType type = token.GetTokenType();
          switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
              // A deg, rad or grad token returns here without the behind adjustment, even if
              // behind came earlier, and an angle that fails to parse throws.
              if (new AngleParser().TryParse(token, out angle)) {
                return new AzimuthValue(token, angle);
              }
              throw new CssParseException(token);
          }
          if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Important) {
            continue;
          }
          if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind) {
            behind = true;
            continue;
          }
          LanvoDex.General.Paper.Css.Model.Azimuth azimuth;
          // Any token that is not an angle, important, behind or a known keyword throws.
          if (!new KeywordParser<LanvoDex.General.Paper.Css.Model.Azimuth>().TryParse(token, out azimuth)) {
            throw new CssParseException(token);
          }
          // If several keywords appear, both the token and the angle come from the last one.
          keywordToken = token;
          switch (azimuth) {
            case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
              // Positions map clockwise in degrees from straight ahead, so left side is 270,
              // center is 0 and right side is 90.
              angle = new CssLength(270.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
              angle = new CssLength(300.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
              angle = new CssLength(320.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
              angle = new CssLength(340.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
              angle = new CssLength(0.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
              angle = new CssLength(20.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
              angle = new CssLength(40.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
              angle = new CssLength(60.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
              angle = new CssLength(90.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
              break;
            case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
              return AzimuthValue.Leftwards();
            case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
              return AzimuthValue.Rightwards();
            // Any other keyword leaves the angle from an earlier keyword unchanged.
            default:
              break;
          }
        }
      }
      finally {
        // This runs on early returns and exceptions as well.
        if (enumerator != null) {
          enumerator.Dispose();
        }
      }
      if (behind) {
        // Behind with no position keyword counts as center, which the mirroring below turns into
        // 180.
        if (angle == null) {
          angle = new CssLength(0.0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
        }
        // The angle is mirrored across the left-right axis. Right at 40 becomes 140, and left at
        // 320 becomes 540 - 320 = 220. Both results stay within 0 to 360.
        if (angle.GetValue() <= 180.0F) {
          angle = new CssLength(180.0F - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
        } else if (angle.GetValue() > 180.0F) {
          angle = new CssLength(540.0F - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
        }
      }
      // The keyword token is null when only behind or important tokens were given.
      return new AzimuthValue(keywordToken, angle, behind);
    }
    /// <summary>
    /// The private constructor provides an instance that has no property type or value set.
    /// </summary>
    protected override PropertyBase<AzimuthValue> CreateEmpty() {
      return new AzimuthParser();
    }

    /// <summary>
    /// Builds a parser that holds the initial azimuth value instead of parsed tokens.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static AzimuthParser CreateInitial() {
      return new AzimuthParser(AzimuthValue.Initial());
    }

  }
