/*
 * CSS text-overflow property whose value is an ItemCollection. It is built from parsed component
 * values or from a ready collection. CreateDefault wraps ItemCollection.CreateDefault().
 */
using System.Collections.Generic;

internal class TextOverflowProperty : CssProperty<ItemCollection>
{
	internal TextOverflowProperty(ComponentValue2 value, IList<ComponentValue2> values)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOverflow, value, values)
	{
	}

	private TextOverflowProperty()
	{
	}

	internal TextOverflowProperty(ItemCollection value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TextOverflow, value)
	{
	}

	internal override ItemCollection __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
	{
		return new ItemCollection(values);
	}

	protected override CssProperty<ItemCollection> __n5feceb66ffc86f38d952786c()
	{
		return new TextOverflowProperty();
	}

	public static TextOverflowProperty CreateDefault()
	{
		return new TextOverflowProperty(ItemCollection.CreateDefault());
	}
}
