/*
 * Holds one array element as an untyped value, a kind tag and an integer index. Each of the three
 * is read and written through its own pair of same-named methods, one returning the field and one
 * overwriting it.
 */
using System;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
/*
 * The constructed class used to represent the item in the array.
 * */
internal class ArrayItem
{
	/// <summary>
	/// Typed as object and never checked against itemType, so setting one never changes the other.
	/// </summary>
	private object value;
	private ArrayItemTypeEnum itemType;
	private int index;
	
    [System.Runtime.CompilerServices.SpecialName]
    public object Value()
    {
        return value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Value(object newValue)
    {
        value = newValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int newIndex)
    {
        index = newIndex;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayItemTypeEnum ItemType()
    {
        return itemType;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ItemType(ArrayItemTypeEnum newItemType)
    {
        itemType = newItemType;
    }
}
