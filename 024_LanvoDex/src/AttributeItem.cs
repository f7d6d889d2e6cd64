/*
 * Represents one attribute node that keeps its qualified name, a string value and two flags, one
 * for inherited and one for specified. Name, Prefix, LocalName and NamespaceUri all read from the
 * stored QualifiedName. The generic node members NodeValue and SetNodeValue pass through Value and
 * SetValue, so every value write follows the same rules.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal sealed class AttributeItem : DomNode
{
    internal AttributeItem(QualifiedName name, DocumentNode ownerDocument)
        : base(ownerDocument)
    {
        node = name;
    }

    public string Name { get { return node.Name; } }

    public bool IsInherited { get { return isInherited; } }

    internal void SetIsInherited(bool value)
    {
        isInherited = value;
    }

    public string Value { get { return m_value; } }

    public void SetValue(string value)
    {
        m_value = value;
        // Any value write marks the attribute as not inherited; only SetIsInherited can set the
        // flag back to true.
        isInherited = false;
    }

    public ElementNode OwnerElement
    {
        get
        {
            // Null when the attribute has no parent or its parent is not an ElementNode.
            return ParentNode as ElementNode;
        }
    }

    public AttributeCollection Attributes
    {
        get
        {
            // Each read wraps this attribute in a new collection, so two reads never return the
            // same object.
            return new AttributeCollection(this);
        }
    }

    public bool IsSpecified { get { return isSpecified; } }

    internal void SetIsSpecified(bool value)
    {
        isSpecified = value;
    }

    public override string QualifiedName
    {
        get
        {
            return Name;
        }
    }

    public override string NodeValue
    {
        get
        {
            return Value;
        }
    }

    public override void SetNodeValue(string value)
    {
        // Goes through SetValue, so writing through the generic node member also clears the
        // inherited flag.
        SetValue(value);
    }

    public override string Prefix
    {
        get
        {
            return node.Prefix;
        }
    }

    public override string LocalName
    {
        get
        {
            return node.LocalName;
        }
    }

    public override string NamespaceUri
    {
        get
        {
            return node.NamespaceUri;
        }
    }

    public override void AddToken(string value)
    {
        // Only the prefix of the stored name changes. The string stored is whatever the document
        // name table's Add returns, not the argument itself.
        node.Prefix = node.Document.NameTable.Add(value);
    }

    public override NodeType NodeType
    {
        get { return NodeType.Attribute; }
    }

    public override DomNode CloneNode(bool deep)
    {
        // The deep flag is not used; the copy is built from namespace, prefix and local name,
        // then takes this attribute's value and specified flag.
        AttributeItem clone = (AttributeItem)OwnerDocument.AttachAttribute(NamespaceUri, NodePrefix, LocalName);
        clone.SetValue(m_value);
        clone.SetIsSpecified(isSpecified);
        return clone;
    }

    #region Fields
    /// <summary>
    /// The source of this node's name parts; AddToken changes its prefix in place.
    /// </summary>
    private QualifiedName node;
    private string m_value;
    private bool isInherited;
    private bool isSpecified;
    #endregion
}
