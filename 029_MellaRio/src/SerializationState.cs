/*
 * Holds indices, bounds, a level, a value, flags and an attribute table for serialization.
 */
using System.Collections;

internal class SerializationState
{
	internal int RowIndex;

	internal int ColumnIndex;

	internal int StartRow;

	internal int EndRow;

	internal int Level;

	internal object Value;

	internal bool IsLocked;

	internal bool IsHidden;

	internal Hashtable Attributes;

	public SerializationState()
	{
	}
}
