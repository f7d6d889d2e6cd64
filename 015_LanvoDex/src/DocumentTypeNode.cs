/*
 * Represents a document type declaration in the DOM. Its name, public and system identifiers and
 * internal subset are set once at construction and exposed read-only. Entity and notation
 * collections are created on first access. The node reports its name as its node name and
 * DocumentType as its type.
 */
using LanvoDex.General.Paper.Dom;

internal class DocumentTypeNode : DomNode2
{
    private string name;
    private string publicId;
    private string systemId;
    private string internalSubset;
    private ChildNodeCollection entities;
    private ChildNodeCollection notations;

    protected internal DocumentTypeNode(string name, string publicId, string systemId, string internalSubset, DomDocument ownerDocument)
    {
        this.name = name;
        this.publicId = publicId;
        this.systemId = systemId;
        this.internalSubset = internalSubset;
    }

    public string Name
    {
        get { return this.name; }
    }

    public ChildNodeCollection Entities
    {
        get
        {
            // Created lazily on first read and owned by this node, so a node whose entities are
            // never read allocates no collection.
            if (this.entities == null)
            {
                this.entities = new ChildNodeCollection(this);
            }
            return this.entities;
        }
    }

    public ChildNodeCollection Notations
    {
        get
        {
            if (this.notations == null)
            {
                this.notations = new ChildNodeCollection(this);
            }
            return this.notations;
        }
    }

    public string PublicId
    {
        get { return this.publicId; }
    }

    public string SystemId
    {
        get { return this.systemId; }
    }

    public string InternalSubset
    {
        get { return this.internalSubset; }
    }

    public override string GetNodeName()
    {
        return this.Name;
    }

    public override NodeType GetNodeType()
    {
        return NodeType.DocumentType;
    }

    public override DomNode2 CloneNode(bool deep)
    {
        // The copy is made through the owner document's factory from the four strings alone, so
        // entity and notation collections are not carried over.
        return this.GetOwnerDocument().CreateDocumentType(this.name, this.publicId, this.systemId, this.internalSubset);
    }
}
