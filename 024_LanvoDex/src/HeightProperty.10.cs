/*
 * Defines the Height property, which holds a BottomValue and can be built from parsed tokens or
 * from a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : PropertyBase<BottomValue>
{
	internal HeightProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.Height, nameToken, valueTokens)
	{
	}

	internal HeightProperty(BottomValue value)
		: base(PropertyType.Height, value)
	{
	}

	private HeightProperty()
	{
	}

	protected override PropertyBase<BottomValue> CreateInstance()
	{
		return new HeightProperty();
	}

	/// <summary>
	/// Builds a Height property around the value returned by BottomValue.lez().
	/// </summary>
	public static HeightProperty CreateDefault()
	{
		return new HeightProperty(BottomValue.lez());
	}
}
