/*
 * Holds an entity declaration as a DOM node: the constructor stores the identifiers, base URI,
 * notation, replacement text and encoding as given and exposes each through its own accessor. The
 * name answers both name accessors, Kind always reports an entity, and the boolean overload of
 * __nb1556dea32e9d0cdbfed038f always throws InvalidOperationException.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class EntityNode : DomNode {
    private string name;
    private string baseUri;
    private string publicId;
    private string systemId;
    private string notation;
    private string replacement;
    private string encoding;

    internal EntityNode(string name, string publicId, string systemId, string baseUri, string notation, string replacement, string encoding, DocumentNode document) : base(document) {
        // Only the name goes through the owning document's name table, and the field keeps
        // whatever Add returns rather than the argument itself.
        this.name = document.NameTable().Add(name);
        this.publicId = publicId;
        this.systemId = systemId;
        this.baseUri = baseUri;
        this.notation = notation;
        this.replacement = replacement;
        this.encoding = encoding;
    }

    public string PublicId2() {
        return this.publicId;
    }
    public string SystemId2() {
        return this.systemId;
    }
    public string BaseUri2() {
        return this.baseUri;
    }
    public string Notation2() {
        return this.notation;
    }
    public string Replacement2() {
        return this.replacement;
    }
    public string Encoding2() {
        return this.encoding;
    }
    public override string __nb1556dea32e9d0cdbfed038f() {
        return this.name;
    }
    public override string FullName() {
        return this.name;
    }
    public override NodeType Kind() {
        return NodeType.Entity;
    }
    public override DomNode __nb1556dea32e9d0cdbfed038f(bool deep) {
        throw new InvalidOperationException();
    }
}
