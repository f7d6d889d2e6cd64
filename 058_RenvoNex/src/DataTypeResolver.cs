/// <summary>
/// Holds a name, an alias and a format string, and maps the format onto an AlertKind value. Only
/// the format takes part in the mapping, and the match ignores case.
/// </summary>
internal class DataTypeResolver
{
    private string name;

    private string alias;

    private string format;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    
    public string Alias
    {
        get { return alias; }
        set { alias = value; }
    }
    
    public string Format
    {
        get { return format; }
        set { format = value; }
    }
    
    public AlertKind GetDataType()
    {
        // Format must be set before this call, because ToLower runs on it directly and a null
        // format throws NullReferenceException. "R8" and "r8" both give Double, and any format not
        // listed, such as "uuid", falls to String.
        switch (format.ToLower())
        {
            case "i1":
            case "i2":
            case "ui1":
                return AlertKind.Int16;
            case "ui2":
            case "i4":
            case "int":
                return AlertKind.Int32;
            case "ui4":
            case "i8":
                return AlertKind.Int64;
            case "r4":
                return AlertKind.Single;
            case "r8":
            case "float":
                return AlertKind.Double;
            case "datetime.rfc1123":
            case "date":
            case "datetime":
            case "datetime.tz":
                return AlertKind.FileTime;
            case "fixed.14.4":
                return AlertKind.Currency;
            case "boolean":
                return AlertKind.Boolean;
            default:
                return AlertKind.String;
        }
    }
}
