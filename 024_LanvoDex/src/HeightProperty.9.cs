/*
 * Height property built either from parsed tokens or from a ready HeightValue. CreateDefault uses
 * HeightValue.lgh(), and the private constructor lets CreateInstance make blank copies.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class HeightProperty : PropertyBase<HeightValue>
{
	internal HeightProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.Height, token, values)
	{
	}

	internal HeightProperty(HeightValue value)
		: base(PropertyType.Height, value)
	{
	}

	private HeightProperty()
	{
	}

	protected override PropertyBase<HeightValue> CreateInstance()
	{
		return new HeightProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static HeightProperty CreateDefault()
	{
		return new HeightProperty(HeightValue.lgh());
	}
}
