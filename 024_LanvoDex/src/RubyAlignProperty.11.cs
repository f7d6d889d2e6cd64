/*
 * Holds a RubyAlign enum value as a property. It is built from parsed component values or from a
 * given value, with Auto as the default, and CreateInstance returns an empty instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : CssEnumProperty<RubyAlign> {
	internal RubyAlignProperty(ComponentValue value, IList<ComponentValue> values) : base(PropertyType.RubyAlign, value, values) {
	}

	internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value) {
	}


	private RubyAlignProperty() { }

	protected override PropertyBase<CssPropertyValue<RubyAlign>> CreateInstance() {
		return new RubyAlignProperty();
	}

	public static RubyAlignProperty CreateAuto() {
		return new RubyAlignProperty(RubyAlign.Auto);
	}
}
