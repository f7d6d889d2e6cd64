using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisColorProperty : ColorPropertyBase
{
	internal TextEmphasisColorProperty(ComponentValue2 value,IList<ComponentValue2> values) : base(PropertyType.TextEmphasisColor,value,values)
	{
	}
	private TextEmphasisColorProperty(ColorValue2 value) : base(PropertyType.TextEmphasisColor,value)
	{
	}
	private TextEmphasisColorProperty()
	{
	}
	protected override CssProperty<ColorPropertyValue> __n5feceb66ffc86f38d952786c()
	{
		return new TextEmphasisColorProperty();
	}
	internal static TextEmphasisColorProperty FromColor(Color color)
	{
		return new TextEmphasisColorProperty(new ColorValue2(color));
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal static TextEmphasisColorProperty CreateEmpty()
	{
		return new TextEmphasisColorProperty(new ColorValue2());
	}
}
