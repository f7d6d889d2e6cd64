/*
 * Defines the hyphens property, which is built from parsed values or from a given enum value and
 * defaults to Manual. The private empty constructor is used only by CreateInstance, which returns
 * a blank instance to the base class.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : CssProperty<LanvoDex.General.Paper.Css.Model.Hyphens>
{
	internal HyphensProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.Hyphens, value, values) { }

	internal HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens value)
		: base(PropertyType.Hyphens, value) { }

	private HyphensProperty() { }

	protected override CssProperty2<ValueBox<LanvoDex.General.Paper.Css.Model.Hyphens>> CreateInstance() => new HyphensProperty();

	[SpecialName]
	public static HyphensProperty CreateDefault() => new HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens.Manual);
}
