/// <summary>
/// Calendar property named CLASS that keeps its value as a plain string, set by a constructor or
/// SetValue and returned unchanged by GetValue. Public, Private and Confidential are shared
/// instances with those values. The parameterless constructor leaves the value null.
/// </summary>
internal class ClassProperty : CalendarProperty
{
    public static readonly ClassProperty Public = new ClassProperty("PUBLIC");
    public static readonly ClassProperty Private = new ClassProperty("PRIVATE");
    public static readonly ClassProperty Confidential = new ClassProperty("CONFIDENTIAL");

    private string @class;

    internal ClassProperty()
        : base("CLASS")
    {
    }

    internal ClassProperty(string @class)
        : base("CLASS")
    {
        this.@class = @class;
    }

    internal ClassProperty(NamedNodeList parameters, string @class)
        : base("CLASS", parameters)
    {
        this.@class = @class;
    }

    protected internal override void SetValue(string value)
    {
        this.@class = value;
    }

    protected internal override string GetValue()
    {
        return this.@class;
    }
}
