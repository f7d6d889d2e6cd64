/*
 * Wraps an IDictionary in a DictionaryWrapper and replaces null with one shared sentinel object,
 * which the static constructor creates once.
 */
using System.Collections;

internal class ValueHelper
{
	private static readonly object Sentinel;

	private ValueHelper()
	{
	}

	public static IDictionaryView WrapDictionary(IDictionary dictionary)
	{
		return new DictionaryWrapper(dictionary);
	}

	internal static object NullToSentinel(object value)
	{
		if (value != null)
		{
			return value;
		}
		return Sentinel;
	}

	static ValueHelper()
	{
		Sentinel = new object();
	}
}
