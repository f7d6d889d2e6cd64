/*
 * DOM declaration node holding a version, an encoding and a name. A null version or encoding is
 * stored as an empty string. SetEncoding throws ArgumentException for any non-empty value that
 * differs from the decoded accepted strings. Clone asks the owner document for a new declaration
 * with the same three values, whatever the deep flag is.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using System;

internal partial class DeclarationNode : DomNode
{
    /// <summary>
    /// Initial values go through the setters, so the null handling and the encoding check also
    /// apply at construction.
    /// </summary>
    protected internal DeclarationNode(string name, string version, string encoding, DomDocument document)
        : base(document)
    {
        this.SetVersion(version);
        this.SetEncoding(encoding);
        this.SetName(name);
    }

    public string GetVersion()
    {
        return this.version;
    }

    public void SetVersion(string value)
    {
        this.version = (value ?? string.Empty);
    }

    public override DomNode Clone(bool deep)
    {
        return this.GetOwnerDocument().CreateDeclaration(this.GetName(), this.GetVersion(), this.GetEncoding());
    }

    public override string GetEncodingName()
    {
        return this.GetNodeName();
    }

    public override string GetNodeName()
    {
        int key = 19;
        return PdfNamedAction.DecodeString("", key);
    }

    public override NodeType GetNodeType()
    {
        return NodeType.Declaration;
    }

    public string GetEncoding()
    {
        return this.encoding;
    }

    public void SetEncoding(string value)
    {
        int key = 7;
        if (value == null)
        {
            this.encoding = string.Empty;
            return;
        }
        if (value.Length != 0 && value != PdfNamedAction.DecodeString("", key) && value != PdfNamedAction.DecodeString("", key))
        {
            throw new ArgumentException();
        }
        this.encoding = value;
    }

    public string GetName()
    {
        return this.name;
    }

    internal void SetName(string value)
    {
        this.name = value;
    }
}
