/*
 * Turns an azimuth declaration's value terms into an AzimuthValue. An explicit deg, rad or grad
 * angle is returned as it is, while keywords map to fixed degree angles that the behind keyword
 * can mirror, and leftwards and rightwards return their own static values. The constructors and
 * CreateFactory let the base class build parsed, preset or blank instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssPropertyBase<AzimuthValue>
{
	internal AzimuthProperty(CssTerm nameTerm, IList<CssTerm> valueTerms)
		: base(PropertyType.Azimuth, nameTerm, valueTerms)
	{
	}

	private AzimuthProperty()
	{
	}

	internal AzimuthProperty(AzimuthValue value)
		: base(PropertyType.Azimuth, value)
	{
	}
	
	internal override AzimuthValue ParseAzimuth(IList<CssTerm> terms)
	{

		CssLength angle = null;
		bool behind = false;
		CssTerm keywordTerm = null;
		Azimuth azi = default(Azimuth);

		// Terms are read in order, so a later keyword overwrites the angle and keyword term set by
		// an earlier one, and behind may come before or after the keyword.
		foreach (CssTerm item in terms)
		{
			TokenType tokenType = item.xnz();
			switch (tokenType)
			{
				case TokenType.ValueDeg:
				case TokenType.ValueRad:
				case TokenType.ValueGrad:
					// An angle term returns at once, which drops any behind flag seen so far; an
					// angle that fails to parse throws.
					if (new AngleParser().__n5feceb66ffc86f38d952786c(item, out angle))
						return new AzimuthValue(item, angle);
					throw new CssParseException(item);
			}

			if (tokenType == TokenType.Important)
				continue;
			if (tokenType == TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}

			// Every other term must name an Azimuth member, or parsing throws.
			if (!new EnumParser<Azimuth>().__n5feceb66ffc86f38d952786c(item, out azi))
				throw new CssParseException(item);

			keywordTerm = item;
			switch (azi)
			{
				case Azimuth.LeftSide:
					angle = new CssLength(270, CssUnitType.Deg);
					break;
				case Azimuth.FarLeft:
					angle = new CssLength(300, CssUnitType.Deg);
					break;
				case Azimuth.Left:
					angle = new CssLength(320, CssUnitType.Deg);
					break;
				case Azimuth.CenterLeft:
					angle = new CssLength(340, CssUnitType.Deg);
					break;
				case Azimuth.Center:
					angle = new CssLength(0, CssUnitType.Deg);
					break;
				case Azimuth.CenterRight:
					angle = new CssLength(20, CssUnitType.Deg);
					break;
				case Azimuth.Right:
					angle = new CssLength(40, CssUnitType.Deg);
					break;
				case Azimuth.FarRight:
					angle = new CssLength(60, CssUnitType.Deg);
					break;
				case Azimuth.RightSide:
					angle = new CssLength(90, CssUnitType.Deg);
					break;
				case Azimuth.Leftwards:
					return AzimuthValue.oag();
				case Azimuth.Rightwards:
					return AzimuthValue.oah();
			}
		}

		// Behind mirrors the angle front to back: with no keyword it starts at 0 and becomes 180,
		// a reading above 180 becomes 540 minus it (320 gives 220), otherwise 180 minus it (40
		// gives 140).
		if (behind)
		{
			if (angle == null)
				angle = new CssLength(0, CssUnitType.Deg);
			if (angle.jft() > 180)
				angle = new CssLength(540 - angle.jft(), CssUnitType.Deg);
			else
				angle = new CssLength(180 - angle.jft(), CssUnitType.Deg);
		}
		return new AzimuthValue(keywordTerm, angle, behind);
	}
	protected override CssPropertyBase<AzimuthValue> CreateFactory()
	{
		return new AzimuthProperty();
	}
	public static AzimuthProperty CreateDefault()
	{
		return new AzimuthProperty(AzimuthValue.oaf());
	}
}
