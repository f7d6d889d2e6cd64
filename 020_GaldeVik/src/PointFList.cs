/*
 * A List<PointF> with indexer-style GetItem/SetItem accessors and a conversion to a PointF array.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class PointFList : List<PointF>
{
	internal PointFList()
	{
	}

	internal PointFList(int capacity)
		: base(capacity)
	{
	}

	/// <summary>
	/// ToArray returns a new array, so later changes to the list do not affect it.
	/// </summary>
	internal PointF[] ToPointArray()
	{
		return ToArray();
	}

	[SpecialName]
	internal PointF GetItem(int index)
	{
		return base[index];
	}

	[SpecialName]
	internal void SetItem(int index, PointF value)
	{
		base[index] = value;
	}
}
