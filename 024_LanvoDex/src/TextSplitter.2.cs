/// <summary>
/// Turns Text into child nodes: one node carrying the text, preceded by an extra node when the text
/// starts or ends with a space. It reports no entries.
/// </summary>
internal class TextSplitter : ElementBase {
    private string text = "";

    public string Text {
        get { return text; }
        set { text = value; }
    }

    public ChildNode[] CreateNodes() {
        System.Collections.ArrayList nodes = new System.Collections.ArrayList();
        // The length test comes first so an empty string skips the index checks; setting Text to
        // null makes this line throw.
        if (text.Length > 0 && (text[0] == ' ' || text[text.Length - 1] == ' ')) {
            ChildNode node = new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", (byte)15), LanvoDex.Actions.PdfNamedAction.b("", (byte)15));
            node.__ne7f6c011776e8db7cd330b54(LanvoDex.Actions.PdfNamedAction.b("", (byte)15));
            nodes.Add((object)node);
        }
        nodes.Add((object)new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", (byte)15), text));
        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }

    public ActionItem[] GetEntries() {
        return new ActionItem[0];
    }
}
