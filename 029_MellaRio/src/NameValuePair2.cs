/// <summary>
/// Mutable pair of two strings, set by the constructor and read or replaced through Key and Value.
/// Neither value is checked, so either may be null.
/// </summary>
internal class NameValuePair2
{
    private string key;
    private string value;

    internal string Key
    {
        get
        {
            return this.key;
        }
        set
        {
            this.key = value;
        }
    }

    internal string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    internal NameValuePair2(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}
