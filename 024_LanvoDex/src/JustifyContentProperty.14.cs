/*
 * Represents the justify-content CSS property, which can be built from parsed component values or
 * set directly to an enum value, and can hand its base class a blank instance.
 */
using System.Collections.Generic;

internal class JustifyContentProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
	internal JustifyContentProperty(ComponentValue A_0, System.Collections.Generic.IList<ComponentValue> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, A_0, A_1)
	{
	}

	internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, A_0)
	{
	}

	private JustifyContentProperty()
	{
	}

	/// <summary>
	/// Returns an instance made with the private parameterless constructor, which only this class
	/// can call.
	/// </summary>
	protected override PropertyParserBase<CssTypedValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateEmpty()
	{
		return new JustifyContentProperty();
	}

	/// <summary>
	/// Builds a property already set to FlexStart, with no component values to parse.
	/// </summary>
	public static JustifyContentProperty ForFlexStart()
	{
		return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
	}
}
