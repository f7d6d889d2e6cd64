/*
 * Holds StyleValue items in an ArrayList and adds typed get and set by index. The params
 * constructor presizes the list to the array length and then adds the items in order.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class ItemList2 : ArrayList
{
	internal ItemList2()
	{
	}

	internal ItemList2(int capacity)	
		: base(capacity)	
	{
	}

	internal ItemList2(ArrayList list)	
		: base(list)	
	{
	}

	internal ItemList2(params StyleValue[] items)	
		: base(items.Length)	
	{
		foreach (StyleValue item in items)
		{
			base.Add(item);
		}
	}

    [System.Runtime.CompilerServices.SpecialName]
    public StyleValue GetItemAt(int index)
    {
        // Any other element type, which the inherited Add accepts, makes this cast throw.
        return (StyleValue)base[index];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetItemAt(int index, StyleValue value)
    {
        base[index] = value;
    }
}
