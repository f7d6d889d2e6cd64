/*
 * Wraps a string-to-string dictionary in which setting a name overwrites any earlier value. It
 * also has separate accessors for the entry stored under the empty-string key.
 */
using System.Collections.Generic;

internal class KeyedValueStore
{
    private Dictionary<string, string> dictionary = new Dictionary<string, string>();
    public void SetValue(string name, string value)
    {
        if (dictionary.ContainsKey(name))
        {
            dictionary[name] = value;
        }
        else
        {
            dictionary.Add(name, value);
        }
    }
    public bool HasKey(string key)
    {
        return dictionary.ContainsKey(key);
    }
    /// <summary>
    /// Reading a key that was never set throws KeyNotFoundException, so call HasKey first;
    /// EmptyKeyValue throws the same way when HasEmptyKey is false.
    /// </summary>
    public string this[string key]
    {
        get
        {
            return dictionary[key];
        }
    }
    public bool HasEmptyKey
    {
        get
        {
            return dictionary.ContainsKey(string.Empty);
        }
    }
    public string EmptyKeyValue
    {
        get
        {
            return dictionary[string.Empty];
        }
    }
}
