/// <summary>
/// Holds a name, a description and an alias through paired get and set methods, and turns them into
/// child nodes for a named action. BuildEntries makes two entries, the first carrying the name and
/// the second the description. BuildAlternates wraps the alias in a single NamedActionItem. Neither
/// method checks its fields for null, so unset values are passed through as they stand.
/// </summary>
internal class NamedActionRecord : PropertyBase
{
    private string name;
    private string description;
    private string alias;

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Description()
    {
        return description;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Description(string value)
    {
        description = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Alias()
    {
        return alias;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Alias(string value)
    {
        alias = value;
    }

    public ChildNode[] BuildEntries()
    {
        // The same value is passed to both PdfNamedAction.b calls below, so both entries get their
        // label from identical arguments.
        int num = 4;

        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", num), name));
        // The second entry uses the four-argument ChildNode constructor, which puts the label in
        // second place and the description in third, unlike the two-argument call above.
        arrayList.Add(new ChildNode("", LanvoDex.Actions.PdfNamedAction.b("", num), description, ""));

        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }

    public NamedActionItem[] BuildAlternates()
    {
        // The result always holds exactly one item, even when alias is null.
        return new NamedActionItem[] { new NamedActionItem("", alias) };
    }
}
