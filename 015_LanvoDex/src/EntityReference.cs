/*
 * Represents a DOM entity node that holds a name and six further strings, all fixed at
 * construction and exposed through plain getters. The name is stored through the owning document's
 * name table. Both Name and Value return that name, NodeKind reports Entity, and cloning always
 * throws.
 */
using LanvoDex.General.Paper.Dom;

internal class EntityReference : DomNode
{
    private string name;

    private readonly string label;

    private readonly string text;

    private readonly string markup;

    private readonly string prefix;

    private readonly string suffix;

    private readonly string detail;

    internal EntityReference(string name, string text, string markup, string label, string prefix, string suffix, string detail, DomDocument document) : base(document)
    {
        // The name is stored as returned by the document's name table rather than as passed in.
        this.name = document.NameTable().Add(name);
        this.text = text;
        this.markup = markup;
        this.label = label;
        this.prefix = prefix;
        this.suffix = suffix;
        this.detail = detail;
    }

    public string Text()
    {
        return text;
    }

    public string Markup()
    {
        return markup;
    }

    public string Label()
    {
        return label;
    }

    public string Prefix()
    {
        return prefix;
    }

    public string Suffix()
    {
        return suffix;
    }

    public string Detail()
    {
        return detail;
    }

    public override string Name()
    {
        return name;
    }

    public override string Value()
    {
        // Value returns the name too, not the text field.
        return name;
    }

    public override NodeType NodeKind()
    {
        return NodeType.Entity;
    }

    public override DomNode CloneNode(bool deep)
    {
        // Entity nodes cannot be copied: every call throws, whatever deep is.
        throw new System.InvalidOperationException();
    }
}
