/*
 * Turns azimuth terms into an AzimuthValue holding an angle in degrees. An explicit angle term is
 * parsed and returned at once. Other terms are read as keywords and mapped to fixed angles, and
 * the behind keyword mirrors the final angle to the rear half.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssPropertyBase<AzimuthValue>
{
	internal AzimuthProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Azimuth, term, terms)
    {
	}

	private AzimuthProperty()
	{
	}

    internal AzimuthProperty(AzimuthValue value) : base(PropertyType.Azimuth, value)
    {
    }
	
    internal override AzimuthValue __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
	{
		CssValue angle = null;
		bool behind = false;
		CssTerm keywordTerm = null;
		foreach (CssTerm term in terms)
		{
			TokenType type = term.wjk();
			// An angle returns on the spot, so any behind flag and any later terms are ignored.
			if (type == TokenType.ValueDeg || type == TokenType.ValueRad || type == TokenType.ValueGrad)
			{
				if (!new AngleParser().__n5feceb66ffc86f38d952786c(term, out angle))
					throw new CssParseException(term);
				return new AzimuthValue(term, angle);
			}
			if (type == TokenType.Important)
				continue;
			if (type == TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}
			Azimuth keyword;
			if (!new KeywordParser<Azimuth>().__n5feceb66ffc86f38d952786c(term, out keyword))
				throw new CssParseException(term);
			// A later keyword overwrites the angle and term set by an earlier one. With behind
			// alone, keywordTerm stays null.
			keywordTerm = term;
			switch (keyword)
			{
				case Azimuth.LeftSide:
					angle = new CssValue(270f, CssUnitType.Deg);
					break;
				case Azimuth.FarLeft:
					angle = new CssValue(300f, CssUnitType.Deg);
					break;
				case Azimuth.Left:
					angle = new CssValue(320f, CssUnitType.Deg);
					break;
				case Azimuth.CenterLeft:
					angle = new CssValue(340f, CssUnitType.Deg);
					break;
				case Azimuth.Center:
					angle = new CssValue(0f, CssUnitType.Deg);
					break;
				case Azimuth.CenterRight:
					angle = new CssValue(20f, CssUnitType.Deg);
					break;
				case Azimuth.Right:
					angle = new CssValue(40f, CssUnitType.Deg);
					break;
				case Azimuth.FarRight:
					angle = new CssValue(60f, CssUnitType.Deg);
					break;
				case Azimuth.RightSide:
					angle = new CssValue(90f, CssUnitType.Deg);
					break;
				// These two keywords return their preset values directly and skip the behind
				// handling.
				case Azimuth.Leftwards:
					return AzimuthValue.nqi();
				case Azimuth.Rightwards:
					return AzimuthValue.nqj();
			}
		}
		if (behind)
		{
			// Behind with no angle starts from 0°, which gives 180°.
			if (angle == null)
				angle = new CssValue(0f, CssUnitType.Deg);
			// This mirrors the angle across the left–right axis. For example, right (40°) becomes
			// 140°, and left (320°) becomes 540 − 320 = 220°.
			if (angle.ixk() <= 180f)
				angle = new CssValue(180f - angle.ixk(), CssUnitType.Deg);
			else
				angle = new CssValue(540f - angle.ixk(), CssUnitType.Deg);
		}
		// Empty input gives a null term, a null angle and behind set to false.
		return new AzimuthValue(keywordTerm, angle, behind);
	}

    protected override CssPropertyBase<AzimuthValue> __n5feceb66ffc86f38d952786c()
	{
        return new AzimuthProperty();
	}
	
	[SpecialName]
    public static AzimuthProperty CreateCenteredDefault()
    {
        return new AzimuthProperty(AzimuthValue.nqh());
    }
}
