/*
 * Hands the base a two-way table that pairs each code 32–255 with that code plus 61440, e.g. 65
 * with 61505.
 */
using System.Collections;

internal class DummyTableEntry : MappedItemCollector
{
	private static readonly Hashtable codeMap;

	static DummyTableEntry()
	{
		codeMap = new Hashtable();
		for (int value = 32; value <= 255; value++)
		{
			codeMap.Add(value, value + 61440);
			codeMap.Add(value + 61440, value);
		}
	}

	public DummyTableEntry()
		: base(codeMap)
	{
	}
}
