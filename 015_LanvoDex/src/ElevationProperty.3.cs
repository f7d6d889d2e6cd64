/*
 * Declares the elevation property, whose value is always turned into an angle. CreateValue first
 * accepts an explicit deg, rad or grad angle. Failing that, it reads an Elevation keyword and maps
 * it to a fixed angle or to a prebuilt value. CreateDefault wraps ElevationValue.stk().
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationProperty : PropertyBase<ElevationValue>
{
	internal ElevationProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.Elevation, owner, tokens)
	{
	}

	private ElevationProperty()
	{
	}

	internal ElevationProperty(ElevationValue value) : base(PropertyType.Elevation, value)
	{
	}

	internal override ElevationValue CreateValue(IList<CssToken> tokens)
	{
		// Only the first value the reader yields is examined. Any further tokens are not looked at
		// here.
		ValueReader reader = new ValueReader(this.GetOwner(), tokens);
		CssLength2 angle = null;
		TokenType tokenType = reader.FirstValue().Type();
		switch (tokenType)
		{
		// A token already typed as an angle must parse as an angle. If it does not, it is an error
		// and is not retried as a keyword.
		case TokenType.ValueDeg:
		case TokenType.ValueRad:
		case TokenType.ValueGrad:
			if (new AngleParser().__n5feceb66ffc86f38d952786c(reader.FirstValue(), out angle))
			{
				return new ElevationValue(reader.FirstValue(), angle);
			}
			throw new CssUnexpectedTokenException(reader.FirstValue());
		}
		Elevation elevation;
		if (!new StructReader<Elevation>().__n5feceb66ffc86f38d952786c(reader.FirstValue(), out elevation))
		{
			throw new CssUnexpectedTokenException(reader.FirstValue());
		}
		switch (elevation)
		{
		// The keywords map to degrees: below gives -90deg, level gives 0deg and above gives 90deg.
		// The original token is kept alongside the angle.
		case Elevation.Below:
			angle = new CssLength2(-90f, CssUnitType.Deg);
			break;
		case Elevation.Level:
			angle = new CssLength2(0f, CssUnitType.Deg);
			break;
		case Elevation.Above:
			angle = new CssLength2(90f, CssUnitType.Deg);
			break;
		// Higher and lower carry no fixed angle, so they return prebuilt values instead of
		// building one.
		case Elevation.Higher:
			return ElevationValue.stm();
		case Elevation.Lower:
			return ElevationValue.stl();
		}
		return new ElevationValue(reader.FirstValue(), angle);
	}

	protected override PropertyBase<ElevationValue> CreateInstance()
	{
		return new ElevationProperty();
	}

	public static ElevationProperty CreateDefault()
	{
		return new ElevationProperty(ElevationValue.stk());
	}
}
