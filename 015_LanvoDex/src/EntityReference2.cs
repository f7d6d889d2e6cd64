/*
 * DOM node that records an entity's name together with its public and system identifiers, prefix,
 * suffix, namespace URI and notation; all are fixed at construction and only read afterwards, and
 * the node always reports the Entity node type.
 */
using System; 

class EntityReference2 : DomNode2
{
  private string nodeName;
  private string prefix;
  private string publicId;
  private string systemId;
  private string suffix;
  private string namespaceUri;
  private string notation;

  // Constructor
  internal EntityReference2(string name, string publicId, string systemId, string prefix, string suffix, string namespaceUri, string notation, DomNode ownerDocument) : base(ownerDocument)
  {
    // Stores the string returned by the owner document's name table rather than the argument
    // directly.
    this.nodeName = ownerDocument.GetNameTable().Add(name);
    this.publicId = publicId;
    this.systemId = systemId;
    this.prefix = prefix;
    this.suffix = suffix;
    this.namespaceUri = namespaceUri;
    this.notation = notation;
  }

  public string PublicId()
  {
    return this.publicId;
  }

  public string SystemId()
  {
    return this.systemId;
  }

  public string Prefix()
  {
    return this.prefix;
  }

  public string Suffix()
  {
    return this.suffix;
  }

  public string NamespaceUri()
  {
    return this.namespaceUri;
  }

  public string Notation()
  {
    return this.notation;
  }

  public override string NodeName()
  {
    return this.nodeName;
  }

  public override string NodeValue()
  {
    // The value is the entity name, the same string NodeName returns.
    return this.nodeName;
  }

  public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
  {          
    return LanvoDex.General.Paper.Dom.NodeType.Entity;
  }

  public override DomNode2 CloneNode(bool deep)
  {
    // Copying is not supported: every call throws, deep or not.
    throw new InvalidOperationException();
  }
}
