/// <summary>
/// Plain pair of a key string and a value string.
/// </summary>
internal struct NamePair
{
    internal string Key;
    internal string Value;
    internal NamePair(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
