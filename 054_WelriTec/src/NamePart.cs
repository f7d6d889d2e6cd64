/// <summary>
/// Holds one name fragment with its scope and separator. Value returns the explicit string if one
/// was assigned, otherwise the label from Source, otherwise null. Assign always clears Source, and
/// IsEmpty looks only at the explicit string.
/// </summary>
internal class NamePart
{
    internal string Scope;

    internal SettingDescriptor Source;

    internal char Separator;

    private string value;

    public void Assign(string scope, string value, char separator)
    {
        Scope = scope;
        this.value = value;
        Separator = separator;
        Source = null;
    }

    public string Value
    {
        get
        {
            if (value != null)
            {
                return value;
            }

            if (Source == null)
            {
                return null;
            }

            return Source.GetLabel();
        }
    }

    public bool IsEmpty
    {
        get
        {
            return value == null;
        }
    }
}
