/*
 * Ruby-position property stored as an enum value through EnumPropertyBase. It is created from
 * tokens or from a RubyPosition and defaults to RubyPosition.Before, and the private constructor
 * lets CreateInstance make blank copies.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class RubyPositionProperty : EnumPropertyBase<RubyPosition>
{
	internal RubyPositionProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.RubyPosition, token, values)
	{
	}

	internal RubyPositionProperty(RubyPosition position)
		: base(PropertyType.RubyPosition, position)
	{
	}

	private RubyPositionProperty()
	{
	}

	protected override PropertyBase<EnumValue<RubyPosition>> CreateInstance()
	{
		return new RubyPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RubyPositionProperty CreateDefault()
	{
		return new RubyPositionProperty(RubyPosition.Before);
	}
}
