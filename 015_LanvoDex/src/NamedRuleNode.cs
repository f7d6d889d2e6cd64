/// <summary>
/// Records the token's value as a rule name together with an ordered collection of entries.
/// ToString writes the name, then every entry through a format string, then closing text.
/// </summary>
internal class NamedRuleNode : ContentNode {
    private string name;
    private OrderedStyleCollection entries;
    public NamedRuleNode(Token token) {
        name = token.Value();
        entries = new OrderedStyleCollection();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Name() {
        return name;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public OrderedStyleCollection Entries() {
        return entries;
    }
    public override string ToString() {
        System.Text.StringBuilder a = new System.Text.StringBuilder();
        a.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), Name());
        // Entries are written in the collection's own order, each one passed through its own
        // format call.
        foreach (ISeriesInfo entry in Entries()) {
            a.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), entry);
        }
        // The closing text comes after the last entry, and it is written even when there are no
        // entries.
        a.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
        return a.ToString();
    }
}
