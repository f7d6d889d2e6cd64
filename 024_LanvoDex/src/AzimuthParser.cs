/*
 * Turns the tokens of a CSS azimuth property into an AzimuthValue, from either an explicit angle
 * token or a position keyword mapped to a fixed degree angle. The behind keyword can flip that
 * angle from front to back. Parse reads the tokens in order. An angle token, leftwards or
 * rightwards ends parsing at once, while behind is only flagged and important is skipped. The
 * constructors tag the base with PropertyType.Azimuth.
 */
using System.Collections.Generic;

internal class AzimuthParser : PropertyBase2<AzimuthValue>
{
	private AzimuthParser()
	{
	}

	internal AzimuthParser(AzimuthValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value)
	{
	}

	internal AzimuthParser(CssToken token, IList<CssToken> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, token, tokens)
	{
	}

	internal override AzimuthValue Parse(IList<CssToken> tokens)
	{
		CssToken token = null;
		CssLength angle = null;
		// Behind may come before or after the position keyword, because it is only applied after
		// the loop.
		bool behind = false;
		CssToken keywordToken = null;
		foreach (CssToken item in tokens)
		{
			token = item;
			switch (token.GetTokenType())
			{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
				behind = true;
				continue;
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
			{
				CssLength parsedAngle;
				// An angle token returns at once, so a behind flag or keyword seen earlier has no
				// effect on the result.
				if (new AngleParser().TryParse(token, out parsedAngle))
				{
					return new AzimuthValue(token, parsedAngle);
				}
				throw new CssParseException(token);
			}
			case LanvoDex.General.Paper.Css.Parser.TokenType.Important:
				continue;
			}
			LanvoDex.General.Paper.Css.Model.Azimuth keyword;
			// Any other token must parse as an Azimuth keyword, or the throw below rejects it.
			if (new EnumParser<LanvoDex.General.Paper.Css.Model.Azimuth>().TryParse(token, out keyword))
			{
				keywordToken = token;
				// Keywords map clockwise from center at 0deg, from left-side at 270 to right-side
				// at 90. A later keyword overwrites an earlier keyword's angle and token.
				switch (keyword)
				{
				case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
					angle = new CssLength(270.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
					angle = new CssLength(300.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
					angle = new CssLength(320.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
					angle = new CssLength(340.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
					angle = new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
					angle = new CssLength(20.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
					angle = new CssLength(40.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
					angle = new CssLength(60.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
					angle = new CssLength(90.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
					return AzimuthValue.CreateLeftwards();
				case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
					return AzimuthValue.CreateRightwards();
				}
				continue;
			}
			throw new CssParseException(token);
		}
		// Mirrors the angle front to back. Left (320) becomes 540-320 = 220, center-right (20)
		// becomes 180-20 = 160, and behind alone (0) becomes 180.
		if (behind)
		{
			if (angle == null)
			{
				angle = new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
			if (angle.GetValue() > 180.0f)
			{
				angle = new CssLength(540.0f - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
			else if (angle.GetValue() <= 180.0f)
			{
				angle = new CssLength(180.0f - angle.GetValue(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
		}
		// keywordToken stays null when only behind was given.
		return new AzimuthValue(keywordToken, angle, behind);
	}

	protected override PropertyBase2<AzimuthValue> CreateEmpty()
	{
		// Uses the private constructor, which sets no property type or value here.
		return new AzimuthParser();
	}

	public static AzimuthParser CreateDefault()
	{
		return new AzimuthParser(AzimuthValue.CreateDefault());
	}
}
