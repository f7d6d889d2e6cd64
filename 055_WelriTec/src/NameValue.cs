/// <summary>
/// Name and value parsed from a "name:value" text
/// </summary>
internal class NameValue
{
    private readonly string name;
    private readonly string value;

    internal NameValue(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    internal string GetName()
    {
        return name;
    }

    internal string GetValue()
    {
        return value;
    }

    /// <summary>
    /// Splits on every colon but uses only the first two parts, so "a:b:c" gives name "a" and value
    /// "b", and text with no colon gives null. Both parts are trimmed, and null is returned when
    /// Utilities.IsNonEmptyString rejects either one. A null text throws.
    /// </summary>
    internal static NameValue Parse(string text)
    {
        string[] parts = text.Split(new char[] { ':' });
        if (parts.Length < 2)
        {
            return null;
        }

        string name = parts[0].Trim();
        string value = parts[1].Trim();
        if (!Utilities.IsNonEmptyString(name))
        {
            return null;
        }
        if (!Utilities.IsNonEmptyString(value))
        {
            return null;
        }
        return new NameValue(name, value);
    }
}
