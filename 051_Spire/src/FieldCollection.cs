/*
 * Keeps PropertyHolder items in insertion order and looks them up by a depth value and a label
 * compared without regard to case.
 */
using System.Collections;

internal class FieldCollection: System.Collections.IEnumerable
{
	public IEnumerator GetEnumerator()
	{
		return arr.GetEnumerator();
	}
	private ArrayList arr = new ArrayList();
	public int Add(PropertyHolder value)
	{
		return arr.Add(value);
	}
	/// <summary>
	/// Returns Target.Count of the first item with a non-null Target, Depth equal to offset and a
	/// matching label, or 15 when none matches.
	/// </summary>
	public int GetFieldLength(int offset, string identifier)
	{
		
		for ( int i = 0; i < Count; i++ )
		{
			if ( this[i].Target == null )
			{
				continue;
			}
			if ( this[i].Depth != offset )
			{
				continue;
			}
			if ( string.Compare ( this[i].Label, identifier, true ) != 0 )
			{
				continue;
			}
			return this[i].Target.Count;
		}
		return 15;
	}
	/// <summary>
	/// Uses the same match rules and returns the item's position, or -1.
	/// </summary>
	public int FindFieldIndex(int offset, string enumVariants)
	{
		for ( int i = 0; i < Count; i ++ )
		{
			if ( this[i].Target == null )
			{
				continue;
			}
			if ( this[i].Depth != offset )
			{
				continue;
			}
			if ( string.Compare ( this[i].Label, enumVariants, true ) != 0 )
			{
				continue;
			}
			return i;
		}
		return -1;
	}

	public PropertyHolder this[int identProp]
	{
		get
		{
			return arr[identProp] as PropertyHolder;
		}
		set
		{
			arr[identProp] = (PropertyHolder) value;
		}
	}

	public int Count
	{
		get
		{
			return arr.Count;
		}
	}
}
