using System.Collections;
using LanvoDex;
using LanvoDex.Actions;

internal class StyleDefinition : PropertyBase
{
    private string _title;
    private string _description;
    private ToggleProperty _style;

    /// <summary>
    /// Gets the title.
    /// </summary>
    public string Title()
    {
        return this._title;
    }

    /// <summary>
    /// Sets the title.
    /// </summary>
    public void Title(string value)
    {
        this._title = value;
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    public string Description()
    {
        return this._description;
    }

    /// <summary>
    /// Sets the description.
    /// </summary>
    public void Description(string value)
    {
        this._description = value;
    }

    /// <summary>
    /// Gets the style.
    /// </summary>
    public ToggleProperty Style()
    {
        return _style;
    }

    /// <summary>
    /// Sets the style.
    /// </summary>
    public void Style(ToggleProperty value)
    {
        _style = value;
    }

    /// <summary>
    /// Gets the children.
    /// </summary>
    /// <value>The children.</value>
    public ChildNode[] GetNodes()
    {
        ArrayList items = new ArrayList();
        int oid = 8;
        ChildNode treeItem = new ChildNode(PdfNamedAction.b("", oid), _title);

        treeItem.__n7902699be42c8a8e46fbbb45(PdfNamedAction.b("", oid));
        treeItem.__ne7f6c011776e8db7cd330b54(PdfNamedAction.b("", oid));
        items.Add(treeItem);
        items.Add(new ChildNode(PdfNamedAction.b("", oid), _description));

        items.Add(new ChildNode(PdfNamedAction.b("", oid), _style));
        return (ChildNode[])items.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Gets the kids.
    /// </summary>
    /// <value>The kids.</value>
    public NamedActionItem[] GetSubEntries()
    {
        return new NamedActionItem[0];
    }
}
