/*
 * Binds the JustifyContent enum to its property type through EnumProperty, which does the parsing.
 * The constructors cover descriptor input, a direct enum value, and the empty instance that
 * CreateEmpty returns.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class JustifyContentProperty : EnumProperty<JustifyContent>
{
	internal JustifyContentProperty(ValueDescriptor value, IList<ValueDescriptor> s)
		: base(PropertyType.JustifyContent, value, s)
	{ }

	internal JustifyContentProperty(JustifyContent value)
		: base(PropertyType.JustifyContent, value)
	{ }

	private JustifyContentProperty()
		: base(PropertyType.JustifyContent)
	{ }

	protected override Property<EnumValue<JustifyContent>> CreateEmpty()
	{
		return new JustifyContentProperty();
	}

	/// <summary>
	/// Builds a new FlexStart property on every call, not a shared one.
	/// </summary>
	public static JustifyContentProperty DefaultFlexStart()
	{
		return new JustifyContentProperty(JustifyContent.FlexStart);
	}
}
