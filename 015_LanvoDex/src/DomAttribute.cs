/*
 * Represents one attribute node whose name parts come from a PrefixedName, while its text value
 * and its specified and read-only flags are held locally. The DOM overrides route node name, value
 * and prefix calls to these members, and CloneNode builds a copy through the owner document.
 */
using System;

internal sealed partial class DomAttribute : DomNode2
{
	private PrefixedName owner;

	private string attributeValue;

	private bool isSpecified;

	private bool isReadOnly;

	internal DomAttribute(PrefixedName name, DomDocument context)
		: base(context)
	{
		owner = name;
	}

	public string LocalName()
	{
		return owner.QualifiedName();
	}

	public bool IsSpecified()
	{
		return isSpecified;
	}

	internal void SetSpecified(bool specified)
	{
		isSpecified = specified;
	}

	public string Value()
	{
		return attributeValue;
	}

	public void AssignValue(string newValue)
	{
		attributeValue = newValue;
		// Every value assigned here clears the specified flag, including one arriving through
		// SetNodeValue.
		isSpecified = false;
	}

	public DomElement OwnerElement()
	{
		// Yields null unless the parent node is a DomElement.
		return GetParentNode() as DomElement;
	}

	public XmlNodeAdapter Nodes()
	{
		return new XmlNodeAdapter(this);
	}

	public bool IsReadOnly()
	{
		return isReadOnly;
	}

	internal void SetReadOnly(bool readOnly)
	{
		isReadOnly = readOnly;
	}

	public override string GetNodeName()
	{
		return LocalName();
	}

	public override string GetNodeValue()
	{
		return Value();
	}

	public override void SetNodeValue(string newValue)
	{
		AssignValue(newValue);
	}

	public override string GetNamespaceUri()
	{
		return owner.LocalName();
	}

	public override string GetPrefix()
	{
		return owner.NamespaceUri();
	}

	public override string GetLocalName()
	{
		return owner.Prefix();
	}

	public override void SetPrefix(string token)
	{
		// The new prefix is first added to the document's name table, and the string that table
		// returns is what gets stored.
		owner.Prefix(owner.Context().GetNameTable().Add(token));
	}

	public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Attribute;
	}

	public override DomNode2 CloneNode(bool deep)
	{
		DomAttribute clone = GetOwnerDocument().CreateAttribute(GetLocalName(), GetBaseUri(), GetPrefix());
		clone.AssignValue(attributeValue);
		// This must follow AssignValue, which has just cleared the flag, so that the clone keeps
		// the source's specified state.
		clone.SetSpecified(isSpecified);
		return clone;
	}
}
