using LanvoDex.General.Paper.Css.Model;

internal class TextOrientationProperty : EnumProperty<TextOrientation>
{
	internal TextOrientationProperty(ComponentValue2 value,System.Collections.Generic.IList<ComponentValue2> values) : base(PropertyType.TextOrientation,value,values)
	{
	}
	internal TextOrientationProperty(TextOrientation value) : base(PropertyType.TextOrientation,value)
	{
	}
	private TextOrientationProperty()
	{
	}
	protected override CssProperty<CssValue2<TextOrientation>> __n5feceb66ffc86f38d952786c()
	{
		return new TextOrientationProperty();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static TextOrientationProperty ForMixedRight()
	{
		return new TextOrientationProperty(TextOrientation.MixedRight);
	}
}
