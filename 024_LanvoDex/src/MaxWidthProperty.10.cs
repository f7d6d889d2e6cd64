/*
 * Max-width property built from parsed tokens or from a ready MaxWidthValue. CreateDefault wraps
 * MaxWidthValue.xwk(), and the private constructor lets CreateInstance produce blank copies.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class MaxWidthProperty : PropertyBase<MaxWidthValue>
{
	internal MaxWidthProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.MaxWidth, token, values)
	{
	}

	internal MaxWidthProperty(MaxWidthValue value)
		: base(PropertyType.MaxWidth, value)
	{
	}

	private MaxWidthProperty()
	{
	}

	protected override PropertyBase<MaxWidthValue> CreateInstance()
	{
		return new MaxWidthProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MaxWidthProperty CreateDefault()
	{
		return new MaxWidthProperty(MaxWidthValue.xwk());
	}
}
