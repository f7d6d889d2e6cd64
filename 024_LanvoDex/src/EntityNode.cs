/*
 * Holds an entity declaration as a read-only DOM node: public and system identifiers, notation
 * name, base URI, replacement text and encoding. These are stored as given, with no null checks.
 * The name goes through the owning document's ajli().Add, and both GetNodeName and LocalName
 * return the stored result. The node type is always Entity.
 */
using System;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// DOM node of an entity declaration.
/// </summary>
class EntityNode : DomNode
{
    #region fields

    /// <summary>
    /// Holds the value returned by document.ajli().Add, which the constructor stores in place of
    /// the raw name argument.
    /// </summary>
    private string name;
    private string notationName;
    private string publicId;
    private string systemId;
    private string baseUri;
    private string replacementText;
    private string encoding;

    #endregion

    #region constructors

    internal EntityNode(string name, string publicId, string systemId,
        string notationName, string baseUri, string replacementText, string encoding, DomDocument document)
        : base(document)
    {
        this.name = document.ajli().Add(name);
        this.publicId = publicId;
        this.systemId = systemId;
        this.notationName = notationName;
        this.baseUri = baseUri;
        this.replacementText = replacementText;
        this.encoding = encoding;
    }
    #endregion
    #region properties

    #region public

    /// <summary>
    /// Gets the public identifier of the entity.
    /// </summary>
    public string PublicId
    {
        get { return publicId; }
    }

    /// <summary>
    /// Gets the system identifier of the entity.
    /// </summary>
    public string SystemId
    {
        get { return systemId; }
    }

    /// <summary>
    /// Gets the notation name of the entity.
    /// </summary>
    public string NotationName
    {
        get { return notationName; }
    }

    public string BaseUri
    {
        get { return baseUri; }
    }

    public string ReplacementText
    {
        get { return replacementText; }
    }

    public string Encoding
    {
        get { return encoding; }
    }

    public override string GetNodeName()
    {
        return name;
    }

    public override string LocalName
    {
        get { return name; }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Entity; }
    }

    /// <summary>
    /// Any call, deep or shallow, throws InvalidOperationException, so entity nodes cannot be
    /// copied this way.
    /// </summary>
    public override DomNode CloneNode(bool deep)
    {
        throw new InvalidOperationException();
    }

    #endregion

    #endregion
}
