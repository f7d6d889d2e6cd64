/*
 * Pairs an untyped list of entries with one float value, read and set through accessors.
 */
using System.Collections;

internal class EntryList
{
	private float value;

	private ArrayList entries = new ArrayList();

	public ArrayList Entries()
	{
		return entries;
	}

	public float Value()
	{
		return value;
	}

	public void Value(float newValue)
	{
		value = newValue;
	}
}
