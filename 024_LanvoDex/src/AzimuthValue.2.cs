/*
 * Parses an azimuth declaration into an angle, keeping any matched keyword and whether behind was
 * given. An explicit angle token is returned at once, while named positions map to fixed degree
 * angles that behind then mirrors front to back; leftwards and rightwards return their own
 * dedicated values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthValue : PropertyBase<ParsedValue> {
	internal AzimuthValue(ComponentValue token, IList<ComponentValue> values) : base(PropertyType.Azimuth, token, values) { }

	private AzimuthValue() { }

	internal AzimuthValue(ParsedValue value) : base(PropertyType.Azimuth, value) { }

	internal override ParsedValue ParseValues(IList<ComponentValue> values) {
		CssAngle angle = null;
		bool behind = false;
		ComponentValue keyword = null;
		// Important tokens are skipped, and if several keywords appear the last one sets the
		// angle.
		foreach (ComponentValue value in values) {
			TokenType type = value.GetTokenType();
			switch (type) {
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad: {
				// An angle token ends parsing, so behind and any later values are ignored for it.
				if (new AngleParser().TryParse(value, out angle)) {
					return new ParsedValue(value, angle);
				}
				throw new CssParseException(value);
			}
			case TokenType.Important: {
				break;
			}
			case TokenType.KeywordBehind: {
				behind = true;
				break;
			}
			default: {
				Azimuth azimuth;
				if (!new KeywordParser<Azimuth>().TryParse(value, out azimuth)) {
					throw new CssParseException(value);
				}
				keyword = value;
				switch (azimuth) {
				case Azimuth.LeftSide: {
					angle = new CssAngle(270f, CssUnitType.Deg);
					break;
				}
				case Azimuth.FarLeft: {
					angle = new CssAngle(300f, CssUnitType.Deg);
					break;
				}
				case Azimuth.Left: {
					angle = new CssAngle(320f, CssUnitType.Deg);
					break;
				}
				case Azimuth.CenterLeft: {
					angle = new CssAngle(340f, CssUnitType.Deg);
					break;
				}
				case Azimuth.Center: {
					angle = new CssAngle(0f, CssUnitType.Deg);
					break;
				}
				case Azimuth.CenterRight: {
					angle = new CssAngle(20f, CssUnitType.Deg);
					break;
				}
				case Azimuth.Right: {
					angle = new CssAngle(40f, CssUnitType.Deg);
					break;
				}
				case Azimuth.FarRight: {
					angle = new CssAngle(60f, CssUnitType.Deg);
					break;
				}
				case Azimuth.RightSide: {
					angle = new CssAngle(90f, CssUnitType.Deg);
					break;
				}
				case Azimuth.Leftwards: {
					return ParsedValue.CreateLeftwards();
				}
				case Azimuth.Rightwards: {
					return ParsedValue.CreateRightwards();
				}
				}
				break;
			}
			}
		}
		// Only keyword angles, all in degrees, reach here, and behind alone starts from 0 degrees.
		if (behind) {
			if (angle == null) {
				angle = new CssAngle(0f, CssUnitType.Deg);
			}
			// Mirrors across the left-right axis: center-right at 20 becomes 160, left at 320
			// becomes 540 - 320 = 220, and behind alone gives 180.
			if (angle.GetValue() <= 180f) {
				angle = new CssAngle(180f - angle.GetValue(), CssUnitType.Deg);
			}
			else if (angle.GetValue() > 180f) {
				angle = new CssAngle(540f - angle.GetValue(), CssUnitType.Deg);
			}
		}
		return new ParsedValue(keyword, angle, behind);
	}

	protected override PropertyBase<ParsedValue> CreateInstance() {
		return new AzimuthValue();
	}

	/// <summary>
	/// Builds an instance holding the initial azimuth value.
	/// </summary>
	public static AzimuthValue CreateDefault() {
		return new AzimuthValue(ParsedValue.CreateInitial());
	}
}
