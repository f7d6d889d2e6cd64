/*
 * Represents a DOM entity declaration node owned by a DocumentNode. It holds the entity's name,
 * identifiers, notation and encoding strings, which are fixed at construction and only read
 * afterwards. The node reports NodeType.Entity, returns one stored name for both Name and
 * FullName, and refuses to be cloned.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class EntityNode : DomNode
{
    private string _fullName;
    private string _systemId;
    private string _publicId;
    private string _notationName;
    private string _inputEncoding;
    private string _xmlEncoding;
    private string _xmlVersion;

    internal EntityNode(string name, string publicId, string systemId, string notationName,
                            string inputEncoding, string xmlEncoding, string xmlVersion, DocumentNode ownerDocument)
        : base(ownerDocument)
    {
        // The name goes through the owner document's name table, and the string returned by Add is
        // the one kept, so this call needs a non-null ownerDocument.
        _fullName = ownerDocument.GetNameTable().Add(name);
        _publicId = publicId;
        _systemId = systemId;
        _notationName = notationName;
        _inputEncoding = inputEncoding;
        _xmlEncoding = xmlEncoding;
        _xmlVersion = xmlVersion;
    }

    #region OverrideFromNode

    public override string Name
    {
        get { return _fullName; }
    }

    public override string FullName
    {
        get { return _fullName; }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Entity; }
    }

    #endregion

    public override DomNode Clone(bool deep)
    {
        // Cloning fails for every call, deep or shallow, with InvalidOperationException.
        throw new InvalidOperationException();
    }

    public string PublicId
    {
        get { return _publicId; }
    }

    public string SystemId
    {
        get { return _systemId; }
    }

    public string Notation
    {
        get { return _notationName; }
    }

    public string Encoding
    {
        get { return _inputEncoding; }
    }

    public string Version
    {
        get { return _xmlEncoding; }
    }

    public string Standalone
    {
        get { return _xmlVersion; }
    }
}
