/*
 * Turns azimuth terms into an AzimuthValue: an angle term returns at once, a position keyword sets
 * a fixed degree angle, and behind mirrors that angle to the rear before the value is built.
 * Leftwards and rightwards return preset values, CreateInitial wraps the preset from nvu(), and
 * CreateDefault gives the base class an empty instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssProperty<AzimuthValue> {

	internal AzimuthProperty(CssTerm orig, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(PropertyType.Azimuth, orig, terms)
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
	/// Terms are read in order: a later keyword overwrites an earlier one's angle, and an angle
	/// term returns before any behind seen so far is applied.
	/// </summary>
	internal override AzimuthValue ParseAzimuth(global::System.Collections.Generic.IList<CssTerm> terms)
	{
		CssLength azimuth = null;
		bool behind = false;
		CssTerm keyword = null;

		foreach (CssTerm token in terms)
		{
			TokenType type = token.wwg();

			if (type == TokenType.ValueDeg || type == TokenType.ValueRad || type == TokenType.ValueGrad)
			{
				if (new AngleValueParser().__n5feceb66ffc86f38d952786c(token, out azimuth))
				{
					return new AzimuthValue(token, azimuth);
				}
				throw new CssParseException(token);
			}

			if (type == TokenType.Important)
			{
				continue;
			}

			if (type == TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}

			Azimuth value;
			// Any term that is not an angle, important, behind or an Azimuth keyword fails the
			// whole parse.
			if (!new TypedValueParser<Azimuth>().__n5feceb66ffc86f38d952786c(token, out value))
			{
				throw new CssParseException(token);
			}

			keyword = token;
			switch (value)
			{
			case Azimuth.LeftSide:
				azimuth = new CssLength(270f, CssUnitType.Deg);
				break;
			case Azimuth.FarLeft:
				azimuth = new CssLength(300f, CssUnitType.Deg);
				break;
			case Azimuth.Left:
				azimuth = new CssLength(320f, CssUnitType.Deg);
				break;
			case Azimuth.CenterLeft:
				azimuth = new CssLength(340f, CssUnitType.Deg);
				break;
			case Azimuth.Center:
				azimuth = new CssLength(0f, CssUnitType.Deg);
				break;
			case Azimuth.CenterRight:
				azimuth = new CssLength(20f, CssUnitType.Deg);
				break;
			case Azimuth.Right:
				azimuth = new CssLength(40f, CssUnitType.Deg);
				break;
			case Azimuth.FarRight:
				azimuth = new CssLength(60f, CssUnitType.Deg);
				break;
			case Azimuth.RightSide:
				azimuth = new CssLength(90f, CssUnitType.Deg);
				break;
			case Azimuth.Leftwards:
				return AzimuthValue.nvv();
			case Azimuth.Rightwards:
				return AzimuthValue.nvw();
			}
		}

		// Behind mirrors the angle to the rear: left, 320, becomes 540 − 320 = 220, center-right,
		// 20, becomes 180 − 20 = 160, and behind alone starts from 0 and gives 180.
		if (behind)
		{
			if (azimuth == null)
			{
				azimuth = new CssLength(0f, CssUnitType.Deg);
			}
			if (azimuth.jda() <= 180f)
			{
				azimuth = new CssLength(180f - azimuth.jda(), CssUnitType.Deg);
			}
			else if (azimuth.jda() > 180f)
			{
				azimuth = new CssLength(540f - azimuth.jda(), CssUnitType.Deg);
			}
		}

		return new AzimuthValue(keyword, azimuth, behind);
	}

	protected override CssProperty<AzimuthValue> CreateDefault()
	{
		return new AzimuthProperty();
	}

	public static AzimuthProperty CreateInitial()
	{
		return new AzimuthProperty(AzimuthValue.nvu());
	}
}
