/*
 * Keeps ShapeElement entries in a list; GetAt, GetItem and ItemAt read by index, the indexer reads
 * and writes the base list, and ToShapeArray returns a new array.
 */
using System.Collections.Generic;

internal class ShapeList2 : System.Collections.Generic.List<ShapeElement>
{
    internal ShapeElement GetAt(int index) { return this[index]; }
    internal ShapeElement GetItem(int index) { return this[index]; }
    internal ShapeElement ItemAt(int index) { return this[index]; }

	internal ShapeList2()
	{
	}

	internal ShapeList2(int capacity)
		: base(capacity)
	{
	}

	internal new ShapeElement this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = value;
		}
	}

	internal ShapeElement[] ToShapeArray()
	{
		return ToArray();
	}
}
