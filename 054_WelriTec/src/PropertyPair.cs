/*
 * Parses colon-separated text into an immutable key and value, returning null when a colon or
 * either trimmed half is missing.
 */
using System;

internal class PropertyPair
{
private readonly string key;

private readonly string value;

internal PropertyPair(string key, string value)
{
    this.key = key;
    this.value = value;
}


internal static PropertyPair Parse(string text)
{
    string[] array = text.Split(':');
    if (array.Length < 2)
    {
        return null;
    }
    string name = array[0].Trim();
    // Pieces after the second are dropped: "a:b:c" gives key a, value b.
    string value = array[1].Trim();
    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
    {
        return new PropertyPair(name, value);
    }
    return null;
}

internal string Key
{
    get
    {
        return this.key;
    }
}

internal string Value
{
    get
    {
        return this.value;
    }
}
}
