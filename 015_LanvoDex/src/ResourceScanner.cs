/*
 * Steps through a byte array one byte at a time and collects added integers and doubles in a
 * current list. StartGroup files that list under a key in the table and starts a new empty list,
 * so values added before StartGroup(key) belong to that key.
 */
using System;
using System.Collections;

internal class ResourceScanner
{
	private readonly byte[] data;

	private int position;

	private readonly Hashtable groups = new Hashtable();

	private ArrayList currentGroup = new ArrayList();

	public Hashtable Table()
	{
		return groups;
	}

	public bool IsAtEnd()
	{
		return position >= data.Length;
	}

	public byte ReadByte()
	{
		// Reading past the last byte throws instead of returning a value.
		if (position >= data.Length)
		{
			throw new InvalidOperationException(spr4187.yzab(spr8921.UnexpectedEndOfStream, 12));
		}
		return data[position++];
	}

	public void AddInt32(int value)
	{
		currentGroup.Add(value);
	}

	public void AddDouble(double value)
	{
		currentGroup.Add(value);
	}

	public void StartGroup(int key)
	{
		// Hashtable.Add throws ArgumentException when the key is already present, so each group
		// key can be used only once.
		groups.Add(key, currentGroup);
		currentGroup = new ArrayList();
	}

	public ResourceScanner(byte[] data)
	{
		this.data = data;
	}
}
