/*
 * Holds 64 shorts in a fixed array, which the indexer reads and writes directly.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class ShortTable
{
	internal short[] values = new short[64];

	public short this[int index]
	{
		get
		{
			return values[index];
		}
		set
		{
			values[index] = value;
		}
	}
}
