/// <summary>
/// Holds a code, a name and a value, and asks NameComparer whether the name is known.
/// </summary>
internal class ValueDescriptor
{
    public int Code;
    public string Name;
    public object Value;

    public ValueDescriptor(int code, string name, object value)
    {
        Code = code;
        Name = name;
        Value = value;
    }

    public bool IsKnownName()
    {
        return NameComparer.IsKnown(Name);
    }
}
