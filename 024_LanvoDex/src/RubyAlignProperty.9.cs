/*
 * Defines the ruby-align property, built from parsed values or from a given enum value. Here
 * CreateAuto is the static factory holding Auto, and the CreateDefault override returns a blank
 * instance.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : CssProperty<RubyAlign>
{
	[SpecialName]
	public static RubyAlignProperty CreateAuto() => new RubyAlignProperty(RubyAlign.Auto);

	internal RubyAlignProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.RubyAlign, value, values) { }

	internal RubyAlignProperty(RubyAlign value)
		: base(PropertyType.RubyAlign, value) { }

	private RubyAlignProperty() { }

	protected override CssProperty2<ValueBox<RubyAlign>> CreateDefault() => new RubyAlignProperty();
}
