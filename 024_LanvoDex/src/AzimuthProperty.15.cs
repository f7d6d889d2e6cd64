/*
 * Parses the CSS azimuth property from its terms into an AzimuthValue holding an angle, a keyword
 * term and a behind flag. An explicit angle or a rightwards/leftwards keyword ends parsing at
 * once. Otherwise each position keyword overwrites the angle, and a behind keyword mirrors the
 * final angle to the back half of the circle. CreateDefault and CreateInstance build instances
 * without parsing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssPropertyBase<AzimuthValue>
{
	internal AzimuthProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.Azimuth, term, terms)
	{
	}

	private AzimuthProperty()
	{
	}

	internal AzimuthProperty(AzimuthValue value)
		: base(PropertyType.Azimuth, value)
	{
	}

	internal override AzimuthValue ParseValue(IList<CssTerm> terms)
	{
		CssLength value = null;
		bool behind = false;
		CssTerm azimuthTerm = null;
		foreach (CssTerm item in terms)
		{
			TokenType tokenType = item.GetTokenType();
			// An angle in deg, rad or grad returns immediately. Terms after it are never examined,
			// and a behind keyword seen before it is not applied.
			if (tokenType == TokenType.ValueDeg || tokenType == TokenType.ValueRad || tokenType == TokenType.ValueGrad)
			{
				if (new LengthTermParser().TryParse(item, out value))
				{
					return new AzimuthValue(item, value);
				}
				throw new CssParseException(item);
			}
			if (tokenType == TokenType.Important)
			{
				continue;
			}
			if (tokenType == TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}
			Azimuth azimuth;
			if (!new EnumTermParser<Azimuth>().TryParse(item, out azimuth))
			{
				throw new CssParseException(item);
			}
			azimuthTerm = item;
			// Each keyword sets a fixed angle, with right-hand ones below 90 and left-hand ones
			// above 270. A later keyword replaces an earlier keyword's angle.
			switch (azimuth)
			{
			case Azimuth.Right:
				value = new CssLength(40f, CssUnitType.Deg);
				break;
			case Azimuth.FarRight:
				value = new CssLength(60f, CssUnitType.Deg);
				break;
			case Azimuth.RightSide:
				value = new CssLength(90f, CssUnitType.Deg);
				break;
			case Azimuth.Center:
				value = new CssLength(0f, CssUnitType.Deg);
				break;
			case Azimuth.CenterRight:
				value = new CssLength(20f, CssUnitType.Deg);
				break;
			case Azimuth.Rightwards:
				return AzimuthValue.CreateRightwards();
			case Azimuth.Left:
				value = new CssLength(320f, CssUnitType.Deg);
				break;
			case Azimuth.FarLeft:
				value = new CssLength(300f, CssUnitType.Deg);
				break;
			case Azimuth.CenterLeft:
				value = new CssLength(340f, CssUnitType.Deg);
				break;
			case Azimuth.LeftSide:
				value = new CssLength(270f, CssUnitType.Deg);
				break;
			case Azimuth.Leftwards:
				return AzimuthValue.CreateLeftwards();
			}
		}
		// Behind mirrors the angle front to back: right (40) gives 180 - 40 = 140, left (320)
		// gives 540 - 320 = 220, and behind on its own starts from 0 and gives 180.
		if (behind)
		{
			if (value == null)
			{
				value = new CssLength(0f, CssUnitType.Deg);
			}
			if (value.GetValue() <= 180f)
			{
				value = new CssLength(180f - value.GetValue(), CssUnitType.Deg);
			}
			else
			{
				value = new CssLength(540f - value.GetValue(), CssUnitType.Deg);
			}
		}
		return new AzimuthValue(azimuthTerm, value, behind);
	}

	protected override CssPropertyBase<AzimuthValue> CreateInstance()
	{
		return new AzimuthProperty();
	}

	[SpecialName]
	public static AzimuthProperty CreateDefault()
	{
		return new AzimuthProperty(AzimuthValue.CreateDefault());
	}
}
