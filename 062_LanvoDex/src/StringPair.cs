/// <summary>
/// Key and value strings held together in two mutable fields.
/// </summary>
internal struct StringPair
{
	internal StringPair(string key, string value)
	{
		this.Key = key;
		this.Value = value;
	}

	internal string Key;

	internal string Value;
}
