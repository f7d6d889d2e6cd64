/*
 * Holds one parsed value as a string, an untyped object and an ObjectTypeEnum tag; plain setters
 * do no checks, so nothing keeps the three consistent.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class Type1ParsedObject
{
    private string ueq;
    private object uer;
    private ObjectTypeEnum ues;

    public string StringValue
    {
        get
        {
            return ueq;
        }
        set
        {
            ueq = value;
        }
    }

    public object ObjectValue
    {
        get
        { return uer; }
        set
        { uer = value; }
    }

    public ObjectTypeEnum ObjectType
    {
        get
        { return ues; }
        set
        { ues = value; }
    }
}
