internal partial class StringUtil
{
    /// <summary>
    /// Returns value unchanged, or an empty string when it is null.
    /// </summary>
    internal static string OrEmpty(string value)
    {
        if (value != null)
        {
            return value;
        }
        return "";
    }

    internal static bool IsNullOrEmptyString(string value)
    {
        if (value != null && !("" == value))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Drops the first header-length-plus-one characters when the header appears, which suits a
    /// header at the very start followed by one separator character, then removes every CRLF pair.
    /// A null value throws.
    /// </summary>
    internal static string StripXmlHeader(string value)
    {
        if (value.IndexOf("<?xml version=\"1.0\" encoding=\"utf-8\"?>") != -1)
        {
            value = value.Substring("<?xml version=\"1.0\" encoding=\"utf-8\"?>".Length + 1);
        }
        value = value.Replace("\r\n", "");
        return value;
    }
}
