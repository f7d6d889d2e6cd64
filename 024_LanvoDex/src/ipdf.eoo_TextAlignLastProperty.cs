using LanvoDex.General.Paper.Css.Model;

internal class TextAlignLastProperty : EnumProperty<TextAlignLast>
{
	internal TextAlignLastProperty(ComponentValue2 value,System.Collections.Generic.IList<ComponentValue2> values) : base(PropertyType.TextAlignLast,value,values)
	{
	}
	internal TextAlignLastProperty(TextAlignLast value) : base(PropertyType.TextAlignLast,value)
	{
	}
	private TextAlignLastProperty()
	{
	}
	protected override CssProperty<CssValue2<TextAlignLast>> __n5feceb66ffc86f38d952786c()
	{
		return new TextAlignLastProperty();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static TextAlignLastProperty ForAuto()
	{
		return new TextAlignLastProperty(TextAlignLast.Auto);
	}
}
