/*
 * Stores operand values in a fixed array indexed by ushort key, alongside a CharSet2 of keys.
 * Contains and HasValue both consult that set.
 */
using System.Runtime.CompilerServices;

internal class PropertyMap
{
	private CharSet2 presence;

	internal static PropertyMap Empty = new PropertyMap(false, null);

	/// <summary>
	/// There are fifty slots, so a key of 50 or more throws IndexOutOfRangeException in both the
	/// indexer and the constructor.
	/// </summary>
	private OperandValue[] values = new OperandValue[50];

	internal OperandValue this[ushort key] => values[(int)key];

	[SpecialName]
	internal CharSet2 Presence() => presence;

	internal PropertyMap(bool inverted, Entry[] entries)
	{
		presence = new CharSet2(inverted);
		if (entries != null)
		{
			for (int i = 0; i < entries.Length; i++)
			{
				values[(int)entries[i].Key] = entries[i].Value;
				// When inverted is true the values are still stored, but no key is added to the
				// presence set.
				if (!inverted)
				{
					presence.Add(entries[i].Key);
				}
			}
		}
	}

	internal bool HasValue(ushort key)
	{
		if (presence.DoesNotContain(key))
		{
			return values[(int)key].ndi();
		}
		return false;
	}

	internal bool Contains(ushort key) => presence.DoesNotContain(key);
}
