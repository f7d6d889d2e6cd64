/*
 * Enum-valued property tied to PropertyType.RubyAlign, built from parsed tokens or from a
 * RubyAlign member. CreateAuto gives one holding Auto, and CreateEmpty makes blank copies keep the
 * concrete type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : EnumPropertyBase<RubyAlign>
{
	internal RubyAlignProperty(ComponentValue value, IList<ComponentValue> tokens) : base(PropertyType.RubyAlign, value, tokens)
	{
	}

	internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
	{
	}

	private RubyAlignProperty()
	{
	}

	protected override PropertyBase<EnumValue<RubyAlign>> CreateEmpty()
	{
		return new RubyAlignProperty();
	}

	public static RubyAlignProperty CreateAuto()
	{
		return new RubyAlignProperty(RubyAlign.Auto);
	}
}
