/*
 * A declaration node holding a name, a prefix and a value. The Prefix and Value setters turn null
 * into empty, and Value accepts only the empty string or the one string compared against. The
 * constructor assigns through the setters, so a constructed node gets the same checks. CloneNode
 * rebuilds the node through the owner document and ignores deep.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

class XmlDeclarationNode : ContextNode
{
    private string m_prefix;
    private string m_value;
    private string m_name;

    protected internal XmlDeclarationNode(string name, string prefix, string value, Document3 baseElement)
        : base(baseElement)
    {
        Prefix = prefix;
        Value = value;
        Name = name;
    }

    public string Prefix
    {
        get { return m_prefix; }
        set { m_prefix = value ?? string.Empty; }
    }

    public override ContextNode CloneNode(bool deep)
    {
        return OwnerDocument().CreateXmlDeclaration(Name, Prefix, Value);
    }

    /// <summary>
    /// Text returns the fixed local name, not the value.
    /// </summary>
    public override string Text
    {
        get { return LocalName; }
    }

    public override string LocalName
    {
        get { return PdfNamedAction.b("", 14); }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Declaration; }
    }

    public string Value
    {
        get { return m_value; }
        set
        {
            if (value == null)
            {
                m_value = string.Empty;
                return;
            }
            // Any other non-empty value throws ArgumentException and leaves m_value unchanged.
            if (value.Length != 0 && value != PdfNamedAction.b("", 9) && value != PdfNamedAction.b("", 9))
                throw new ArgumentException();
            m_value = value;
        }
    }

    public string Name
    {
        get { return m_name; }
        internal set { m_name = value; }
    }
}
