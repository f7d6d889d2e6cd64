/*
 * Holds a declaration node with a tag, a name and a value, and reports its kind as Declaration.
 * Null names and values are stored as empty strings. Values outside the ones it compares against
 * are rejected with ArgumentException.
 */
using System;

using LanvoDex.General.Paper.Dom;

/// <summary>
/// Declaration node of a document.
/// </summary>
internal class NamedElement : DocumentNode2
{
    protected internal NamedElement(string tag, string name, string value, DomDocument document)
        : base(document)
    {
        Name = name;
        Value = value;
        Tag = tag;
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            // Null becomes an empty string, so Name is never null after construction.
            name = value ?? string.Empty;
        }
    }

    public override DocumentNode2 CloneNode(bool deep)
    {
        // The deep flag is ignored. The copy is rebuilt through the owner document from tag, name
        // and value.
        return GetOwnerDocument().CreateProcessingInstruction(Tag, Name, Value);
    }

    public override string Text
    {
        get
        {
            // Text returns the same string as NodeName.
            return NodeName;
        }
    }

    public override string NodeName
    {
        get
        {
            return "";
        }
    }

    public override NodeType Kind
    {
        get
        {
            return NodeType.Declaration;
        }
    }

    public string Value
    {
        get
        {
            return valueText;
        }
        set
        {
            if (value == null)
            {
                valueText = string.Empty;
                return;
            }
            // Any value failing all three comparisons throws, so the constructor throws on such a
            // value too.
            if (value.Length != 0 && value != "" && value != "")
            {
                throw new ArgumentException();
            }
            valueText = value;
        }
    }

    public string Tag
    {
        get
        {
            return tag;
        }
        internal set
        {
            tag = value;
        }
    }

    private string name;
    private string valueText;
    private string tag;
}
