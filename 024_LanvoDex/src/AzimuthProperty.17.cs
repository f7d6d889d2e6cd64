using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// A property that takes into account the specified azimuth angle and produces a <see cref="PropertyValue"/> from it.
/// </summary>
/// <seealso cref="PropertyBase{PropertyValue}" />
internal class AzimuthProperty : PropertyBase<PropertyValue>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AzimuthProperty"/> class.
	/// </summary>
	/// <param name="initial">The initial value.</param>
	/// <param name="tokens">The collection with tokens.</param>
	internal AzimuthProperty(CssToken initial, IList<CssToken> tokens) : base(PropertyType.Azimuth, initial, tokens)
	{
	}

    private AzimuthProperty()
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="AzimuthProperty"/> class.
	/// </summary>
	/// <param name="initial">The initial value.</param>
	internal AzimuthProperty(PropertyValue initial) : base(PropertyType.Azimuth, initial)
	{
	}

	/// <summary>
	/// Parses the specified tokens into an azimuth value.
	/// </summary>
	/// <param name="tokens">The tokens.</param>
	/// <returns>
	/// A parsed <see cref="PropertyValue" /> instance.
	/// </returns>
	internal override PropertyValue ParseValue(IList<CssToken> tokens)
	{
		Angle result = null;
		var behind = false;
		CssToken term = null;

		foreach (var token in tokens)
		{
			switch (token.GetTokenType())
			{
				// An !important marker carries no angle and is skipped.
				case TokenType.Important:
                    continue;
				case TokenType.ValueGrad:
				case TokenType.ValueRad:
				case TokenType.ValueDeg:
					if (!new AngleParser().TryParse(token, out result))
						throw new CssParseException(token);

					// A numeric angle returns at once, so any "behind" after it is ignored and the
					// angle is not mirrored.
					return new PropertyValue(token, result);
				case TokenType.KeywordBehind:
					behind = true;
					continue;
			}

			// Any token not handled above must be an azimuth keyword; anything else throws rather
			// than being skipped.
			var azimuth = default(Azimuth);
			if (!new EnumTokenParser<Azimuth>().TryParse(token, out azimuth))
				throw new CssParseException(token);

			term = token;

			switch (azimuth)
			{
				// Leftwards and rightwards are relative to the current value, so they return a
				// dedicated value instead of a fixed angle and end parsing.
				case Azimuth.Leftwards:
					return PropertyValue.Leftwards();
				case Azimuth.Rightwards:
					return PropertyValue.Rightwards();
				case Azimuth.LeftSide:
					// Keyword angles run clockwise from center at 0, with the left side at 270 and
					// the right side at 90 degrees.
					result = new Angle(270f, CssUnitType.Deg);
					break;
				case Azimuth.FarLeft:
					result = new Angle(300f, CssUnitType.Deg);
					break;
				case Azimuth.Left:
					result = new Angle(320f, CssUnitType.Deg);
					break;
				case Azimuth.CenterLeft:
					result = new Angle(340f, CssUnitType.Deg);
					break;
				case Azimuth.Center:
					result = new Angle(0f, CssUnitType.Deg);
					break;
				case Azimuth.CenterRight:
					result = new Angle(20f, CssUnitType.Deg);
					break;
				case Azimuth.Right:
					result = new Angle(40f, CssUnitType.Deg);
					break;
				case Azimuth.FarRight:
					result = new Angle(60f, CssUnitType.Deg);
					break;
				case Azimuth.RightSide:
					result = new Angle(90f, CssUnitType.Deg);
					break;
			}
		}

		// "Behind" mirrors the angle across the left-right axis. Example: right (40) becomes 180 -
		// 40 = 140, and far-left (300) becomes 540 - 300 = 240. An angle of exactly 180 is taken
		// by the first branch and becomes 0.
		if (behind)
		{
			if (result == null)
				result = new Angle(0f, CssUnitType.Deg);

			if (result.GetValue() <= 180f)
			{
				result = new Angle(180 - result.GetValue(), CssUnitType.Deg);
			}
			else if (result.GetValue() > 180f)
			{
				result = new Angle(540 - result.GetValue(), CssUnitType.Deg);
			}
		}
		
		// An angle, a keyword or "behind" alone all reach here. With "behind" and no angle, the
		// result is the 180 degree mirror of center. With no tokens at all, term and result stay
		// null.
		return new PropertyValue(term, result, behind);
	}

	/// <summary>
	/// Creates an empty instance of the property.
	/// </summary>
	/// <returns>
	/// The new property instance.
	/// </returns>
	protected override PropertyBase<PropertyValue> CreateEmpty()
	{
		return new AzimuthProperty();
	}

	/// <summary>
	/// Creates the azimuth property with its default value.
	/// </summary>
	/// <returns>
	/// The default azimuth property.
	/// </returns>
	public static AzimuthProperty CreateDefault()
	{
		return new AzimuthProperty(PropertyValue.Center());
	}
}
