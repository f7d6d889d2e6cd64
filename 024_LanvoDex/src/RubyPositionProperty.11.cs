/*
 * Defines the RubyPosition property as an enum-valued property; CreateInstance returns
 * PropertyBase<EnumValue<RubyPosition>>, so the enum is held wrapped in EnumValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : CssProperty<RubyPosition>
{
	internal RubyPositionProperty(CssToken nameToken, IList<CssToken> valueTokens)
		: base(PropertyType.RubyPosition, nameToken, valueTokens)
	{
	}

	internal RubyPositionProperty(RubyPosition value)
		: base(PropertyType.RubyPosition, value)
	{
	}

	private RubyPositionProperty()
	{
	}

	protected override PropertyBase<EnumValue<RubyPosition>> CreateInstance()
	{
		return new RubyPositionProperty();
	}

	/// <summary>
	/// Builds a property whose value is RubyPosition.Before.
	/// </summary>
	public static RubyPositionProperty CreateBefore()
	{
		return new RubyPositionProperty(RubyPosition.Before);
	}
}
