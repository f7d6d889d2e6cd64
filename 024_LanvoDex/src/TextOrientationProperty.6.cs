/// <summary>
/// Wraps a CSS text-orientation value as a property tied to PropertyType.TextOrientation, built
/// either from parsed component values or from a ready enum value.
/// </summary>
internal class TextOrientationProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.TextOrientation>
{
	internal TextOrientationProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, value, values)
	{
	}
	internal TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation, value)
	{
	}
	private TextOrientationProperty()
	{
	}
	/// <summary>
	/// Returns a blank instance through the private constructor, which has no other caller here.
	/// </summary>
	protected override PropertyParserBase<CssTypedValue<LanvoDex.General.Paper.Css.Model.TextOrientation>> CreateEmptyValue()
	{
		return new TextOrientationProperty();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static TextOrientationProperty CreateMixedRight()
	{
		// Shortcut that builds the property already set to MixedRight.
		return new TextOrientationProperty(LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight);
	}
}
