/// <summary>
/// Pairs a key string with a value string, both set by the constructor.
/// </summary>
internal class NamePair
{
	internal string Key;

	internal string Value;

	internal NamePair(string A_0, string A_1)
	{
		Key = A_0;
		Value = A_1;
	}
}
