using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class StringSetProperty : CssProperty<ContentList>
{
	internal StringSetProperty(ComponentValue2 value,IList<ComponentValue2> values) : base(PropertyType.StringSet,value,values)
	{
	}
	internal StringSetProperty(ContentList value) : base(PropertyType.StringSet,value)
	{
	}
	private StringSetProperty()
	{
	}
	internal override ContentList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
	{
		return new ContentList(values);
	}
	protected override CssProperty<ContentList> __n5feceb66ffc86f38d952786c()
	{
		return new StringSetProperty();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static StringSetProperty CreateEmpty()
	{
		return new StringSetProperty(ContentList.CreateEmpty());
	}
}
