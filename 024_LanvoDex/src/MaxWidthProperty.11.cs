/*
 * Defines the MaxWidth property, which holds a LengthValue and can be built from parsed tokens or
 * from a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : PropertyBase<LengthValue>
{
	internal MaxWidthProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.MaxWidth, nameToken, valueTokens)
	{
	}

	internal MaxWidthProperty(LengthValue value)
		: base(PropertyType.MaxWidth, value)
	{
	}

	private MaxWidthProperty()
	{
	}

	protected override PropertyBase<LengthValue> CreateInstance()
	{
		return new MaxWidthProperty();
	}

	/// <summary>
	/// Builds a MaxWidth property around the value returned by LengthValue.xnh().
	/// </summary>
	public static MaxWidthProperty CreateDefault()
	{
		return new MaxWidthProperty(LengthValue.xnh());
	}
}
