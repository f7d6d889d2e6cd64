/*
 * Holds six link properties and exposes some of them as node and value arrays; Summary, Comment
 * and Tag can be reached only through their properties.
 */
using System.Collections;

internal class LinkRecord : PropertyBase
{
    private string _name;
    private string _caption;
    private string _summary;
    private string _comment;
    private string _tag;
    private LabeledText _target;

    #region Properties
    public LabeledText Target
    {
        get { return this._target; }
        set { this._target = value; }
    }
    public string Name
    {
        get { return this._name; }
        set { this._name = value; }
    }
    public string Caption
    {
        get { return this._caption; }
        set { this._caption = value; }
    }
    public string Summary
    {
        get { return this._summary; }
        set { this._summary = value; }
    }
    public string Comment
    {
        get { return this._comment; }
        set { this._comment = value; }
    }
    public string Tag
    {
        get { return this._tag; }
        set { this._tag = value; }
    }
    #endregion

    public ChildNode[] GetNodes()
    {
        ArrayList arrayList = new ArrayList();
        // Nodes come in a fixed order: name, caption, then a node whose four fields are all empty
        // strings, so the array always has three entries.
        arrayList.Add(new ChildNode(string.Empty, string.Empty, this._name, string.Empty));
        arrayList.Add(new ChildNode(string.Empty, string.Empty, this._caption, string.Empty));
        arrayList.Add(new ChildNode(string.Empty, string.Empty, string.Empty, string.Empty));
        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }

    public NamedActionItem[] GetValues()
    {
        // The only value is the target, passed as the third argument with empty strings on either
        // side.
        return new NamedActionItem[] { new NamedActionItem(string.Empty, string.Empty, this._target, string.Empty) };
    }
}
