/*
 * Binds the RubyPosition enum to its property type through EnumProperty. The constructors cover
 * descriptor input, a direct value, and the empty instance that CreateEmpty returns.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : EnumProperty<RubyPosition>
{
	internal RubyPositionProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.RubyPosition, value, s)
	{ }

	internal RubyPositionProperty(RubyPosition value)
		: base(PropertyType.RubyPosition, value)
	{ }

	private RubyPositionProperty() : base(PropertyType.RubyPosition)
	{ }

	protected override Property<EnumValue<RubyPosition>> CreateEmpty()
	{
		return new RubyPositionProperty();
	}

	/// <summary>
	/// Builds a new Before instance on every call.
	/// </summary>
	public static RubyPositionProperty DefaultBefore()
	{
		return new RubyPositionProperty(RubyPosition.Before);
	}
}
