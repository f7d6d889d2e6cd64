/*
 * Holds one array element as an untyped value with its index and an ArrayItemTypeEnum tag, each
 * exposed through paired getter and setter methods.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ArrayItem
{
	private object value;

	private ArrayItemTypeEnum itemType;

	private int index;

	public object Value()
	{
		return value;
	}

	public void Value(object value)
	{
		this.value = value;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	public ArrayItemTypeEnum ItemType()
	{
		return itemType;
	}

	public void ItemType(ArrayItemTypeEnum value)
	{
		itemType = value;
	}
}
