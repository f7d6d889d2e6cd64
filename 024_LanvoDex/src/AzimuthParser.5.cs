/*
 * Converts azimuth terms into an AzimuthValue. An angle in deg, rad or grad returns at once. A
 * keyword is mapped to a degree angle and remembered as the keyword term, and behind mirrors the
 * angle front to back. Important tokens are skipped, and leftwards or rightwards return values
 * from AzimuthValue factories directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthParser: CssValue<AzimuthValue>
{
	internal AzimuthParser(CssTerm propertyTerm, IList<CssTerm> terms)
		: base(PropertyType.Azimuth, propertyTerm, terms)
	{
	}

	private AzimuthParser()
	{
	}

	internal AzimuthParser(AzimuthValue value)
		: base(PropertyType.Azimuth, value)
	{
	}

	internal override AzimuthValue __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
	{
		CssLength angle = null;
		bool behind = false;
		CssTerm keywordTerm = null;
		foreach (CssTerm term in terms)
		{
			TokenType tokenType = term.wiq();
			switch (tokenType)
			{
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad:
				if (!new LengthParser().__n5feceb66ffc86f38d952786c(term, out angle))
				{
					throw new CssParseException(term);
				}
				// Returning here ends the loop, so a behind seen earlier is not applied to an
				// explicit angle.
				return new AzimuthValue(term, angle);
			case TokenType.Important:
				break;
			case TokenType.KeywordBehind:
				behind = true;
				break;
			default:
			{
				Azimuth azimuth;
				if (!new EnumParser<Azimuth>().__n5feceb66ffc86f38d952786c(term, out azimuth))
				{
					throw new CssParseException(term);
				}
				keywordTerm = term;
				// A later keyword overwrites the angle and keyword term set by an earlier one.
				switch (azimuth)
				{
				case Azimuth.LeftSide:
					angle = new CssLength(270f, CssUnitType.Deg);
					break;
				case Azimuth.FarLeft:
					angle = new CssLength(300f, CssUnitType.Deg);
					break;
				case Azimuth.Left:
					angle = new CssLength(320f, CssUnitType.Deg);
					break;
				case Azimuth.CenterLeft:
					angle = new CssLength(340f, CssUnitType.Deg);
					break;
				case Azimuth.Center:
					angle = new CssLength(0f, CssUnitType.Deg);
					break;
				case Azimuth.CenterRight:
					angle = new CssLength(20f, CssUnitType.Deg);
					break;
				case Azimuth.Right:
					angle = new CssLength(40f, CssUnitType.Deg);
					break;
				case Azimuth.FarRight:
					angle = new CssLength(60f, CssUnitType.Deg);
					break;
				case Azimuth.RightSide:
					angle = new CssLength(90f, CssUnitType.Deg);
					break;
				case Azimuth.Leftwards:
					return AzimuthValue.nqr();
				case Azimuth.Rightwards:
					return AzimuthValue.nqs();
				}
				break;
			}
			}
		}
		if (behind)
		{
			if (angle == null)
			{
				angle = new CssLength(0f, CssUnitType.Deg);
			}
			// Mirroring keeps the left or right side but swaps front and back: left at 320 becomes
			// 540 - 320 = 220, right at 40 becomes 180 - 40 = 140, and behind alone gives 180 - 0
			// = 180.
			if (angle.ixu() <= 180f)
			{
				angle = new CssLength(180f - angle.ixu(), CssUnitType.Deg);
			}
			else
			{
				angle = new CssLength(540f - angle.ixu(), CssUnitType.Deg);
			}
		}
		return new AzimuthValue(keywordTerm, angle, behind);
	}

	protected override CssValue<AzimuthValue> __n5feceb66ffc86f38d952786c()
	{
		return new AzimuthParser();
	}

	public static AzimuthParser CreateDefault()
	{
		return new AzimuthParser(AzimuthValue.nqq());
	}
}
