/*
 * Holds a rectangular cell range with a depth, a tag, lock and hidden flags, and an attribute
 * table.
 */
using System.Collections;

internal class CachedRange
{
	internal int FirstRow;
	internal int FirstColumn;
	internal int LastRow;
	internal int LastColumn;
	internal int Depth;
	internal object Tag;
	internal bool IsLocked;
	internal bool IsHidden;
	internal Hashtable Attributes;
	public CachedRange()
	{
	}
}
