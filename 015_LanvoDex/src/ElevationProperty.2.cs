/*
 * Holds a CSS elevation that is either an angle or one of the keywords higher or lower, and turns
 * it back into CSS text. Create makes a zero-degree angle tied to an empty token. CreateLower and
 * CreateHigher start from Create and set one flag, so the stored angle stays 0deg whenever a flag
 * is set.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class ElevationProperty : CssValue2
{
	/// <summary>
	/// Fixed at construction. The two flags below can change only through the factory methods.
	/// </summary>
	private readonly CssLength angle;

	private bool higher;

	private bool lower;

	[SpecialName]
	public CssLength Angle()
	{
		return angle;
	}

	[SpecialName]
	public bool Higher()
	{
		return higher;
	}

	[SpecialName]
	public bool Lower()
	{
		return lower;
	}

	public static ElevationProperty CreateLower()
	{
		ElevationProperty elevationProperty = Create();
		elevationProperty.lower = true;
		return elevationProperty;
	}

	public static ElevationProperty CreateHigher()
	{
		ElevationProperty elevationProperty = Create();
		elevationProperty.higher = true;
		return elevationProperty;
	}

	internal ElevationProperty(TokenReader token, CssLength angleValue)
		: base(token)
	{
		angle = angleValue;
	}

	[SpecialName]
	protected override string Describe()
	{
		// The flags take priority over the angle. Higher is checked before lower, and the angle
		// text is returned only when neither flag is set.
		if (Higher())
		{
			return CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Elevation>().ToCssText(LanvoDex.General.Paper.Css.Model.Elevation.Higher);
		}
		if (Lower())
		{
			return CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Elevation>().ToCssText(LanvoDex.General.Paper.Css.Model.Elevation.Lower);
		}
		return angle.ToString();
	}

	[SpecialName]
	public static ElevationProperty Create()
	{
		return new ElevationProperty(TokenReader.CreateEmpty(), new CssLength(0f, CssUnitType.Deg));
	}
}
