/// <summary>
/// Exposes its three fields as ChildNode entries, each labelled by a string from PdfNamedAction.b,
/// gathered in an ArrayList and returned as a typed array. GetEmptyItems returns a new zero-length
/// FormField array.
/// </summary>
internal class NamedActionProvider : ActionBase4
{
    private ActionSource source;
    private TwipMeasure measure;
    private SignedTwips twips;
    public ChildNode[] GetChildNodes()
    {
        var nodes = new System.Collections.ArrayList();
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 18), source));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 18), measure));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 18), twips));
        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }
    public FormField[] GetEmptyItems()
    {
        return new FormField[0];
    }
}
