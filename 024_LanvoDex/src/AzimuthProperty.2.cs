/*
 * Parses an azimuth declaration's component values into an AzimuthValue. The value comes either
 * from an explicit angle token or from a direction keyword mapped to degrees, and the behind
 * keyword can mirror it front to back. CreateFromValues does the token work, and the other members
 * build a blank instance or a centred default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///             see <see cref="PropertyType.Azimuth"/>
///             </summary>
internal class AzimuthProperty : PropertyBase<AzimuthValue>
{
	internal AzimuthProperty(ComponentValue2 first, IList<ComponentValue2> others)
		: base(PropertyType.Azimuth, first, others)
	{
	}

	private AzimuthProperty()
	{
	}

	internal AzimuthProperty(AzimuthValue value)
		: base(PropertyType.Azimuth, value)
	{
	}

	internal override AzimuthValue CreateFromValues(IList<ComponentValue2> others)
	{
		CssLength angle = null;
		bool behind = false;
		ComponentValue2 keyword = null;
		foreach (ComponentValue2 other in others)
		{
			TokenType tokenType = other.GetTokenType();
			switch (tokenType)
			{
			case TokenType.ValueDeg:
			case TokenType.ValueRad:
			case TokenType.ValueGrad:
				// An angle token ends the scan at once, so a behind keyword in the same list never
				// alters an explicit angle. A token of an angle type that fails to parse throws.
				if (new AngleParser().TryParse(other, out angle))
				{
					return new AzimuthValue(other, angle);
				}
				throw new TokenException(other);
			}
			if (tokenType == TokenType.Important)
			{
				continue;
			}
			// Behind is only recorded here, and the mirroring runs after the loop so it applies
			// whether behind comes before or after the direction keyword.
			if (tokenType == TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}
			Azimuth azimuth;
			if (!new EnumMatcher<Azimuth>().TryParse(other, out azimuth))
			{
				throw new TokenException(other);
			}
			// If several keywords appear, the last one's token and angle win.
			keyword = other;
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
			// Leftwards and rightwards return straight away, ignoring any behind flag.
			case Azimuth.Leftwards:
				return AzimuthValue.OfLeftwards();
			case Azimuth.Rightwards:
				return AzimuthValue.OfRightwards();
			}
		}
		if (behind)
		{
			if (angle == null)
			{
				angle = new CssLength(0f, CssUnitType.Deg);
			}
			// Mirrors front to back: angles up to 180 become 180 minus the angle and larger ones
			// 540 minus it, so keyword angles stay within 0 to 360. For example, left (320) behind
			// gives 220, and center (0) or behind alone gives 180.
			if (angle.GetValue() <= 180f)
			{
				angle = new CssLength(180f - angle.GetValue(), CssUnitType.Deg);
			}
			else if (angle.GetValue() > 180f)
			{
				angle = new CssLength(540f - angle.GetValue(), CssUnitType.Deg);
			}
		}
		return new AzimuthValue(keyword, angle, behind);
	}

	protected override PropertyBase<AzimuthValue> CreateEmpty()
	{
		return new AzimuthProperty();
	}

	/// <summary>
	/// The default is the center direction, an angle of 0 degrees.
	/// </summary>
	public static AzimuthProperty CreateDefault()
	{
		return new AzimuthProperty(AzimuthValue.OfCenter());
	}
}
