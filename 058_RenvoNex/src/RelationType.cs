/// <summary>
/// RELTYPE text property whose value is the given string after FieldCodec.Unquote. Shared Parent,
/// Child and Sibling instances are built once from fixed names, and GetValueText returns the stored
/// text unchanged.
/// </summary>
internal class RelationType : TextProperty2
{
    private const string ParentName = "PARENT";
    private const string ChildName = "CHILD";
    private const string SiblingName = "SIBLING";
    public static readonly RelationType Parent = new RelationType(ParentName);
    public static readonly RelationType Child = new RelationType(ChildName);
    public static readonly RelationType Sibling = new RelationType(SiblingName);
    private string type;
    public RelationType(string str) : base("RELTYPE")
    {
        type = FieldCodec.Unquote(str);
    }

    protected internal override string GetValueText(
    )
    {
        return type;
    }
}
