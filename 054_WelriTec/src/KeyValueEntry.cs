/// <summary>
/// Splits a "key: value" line on colons and trims the first two pieces, returning null when there
/// is no colon or either piece is blank; anything after a second colon is dropped, so "a:b:c"
/// yields key "a" and value "b".
/// </summary>
internal class KeyValueEntry
{
	private readonly string key;

	private readonly string value;

	internal KeyValueEntry(string A_0, string A_1)
	{
		key = A_0;
		value = A_1;
	}

	internal static KeyValueEntry Parse(string A_0)
	{
		string[] array = A_0.Split(':');
		if (array.Length < 2)
		{
			return null;
		}
		string key = array[0].Trim();
		string value = array[1].Trim();
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		if (string.IsNullOrEmpty(value))
		{
			return null;
		}
		return new KeyValueEntry(key, value);
	}

	internal string Key
	{
		get
		{
			return key;
		}
	}

	internal string Value
	{
		get
		{
			return value;
		}
	}
}
