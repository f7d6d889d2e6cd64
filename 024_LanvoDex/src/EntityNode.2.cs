/*
 * Represents an entity declaration node in a document tree. It keeps a name stored through the
 * owning document's name table, plus public and system identifiers, encoding, version, standalone
 * and prefix strings that its accessors return exactly as the constructor received them. It
 * reports its node type as Entity and cannot be copied.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class EntityNode : DomNodeBase
{
	private string name;

	private string encoding;

	private string publicId;

	private string systemId;

	private string version;

	private string standalone;

	private string prefix;

	public string PublicId()
	{
		return publicId;
	}

	public string SystemId()
	{
		return systemId;
	}

	public string Encoding()
	{
		return encoding;
	}

	public string Version()
	{
		return version;
	}

	public string Standalone()
	{
		return standalone;
	}

	public string Prefix()
	{
		return prefix;
	}

	internal EntityNode(string name, string publicId, string systemId, string encoding, string version, string standalone, string prefix, DocumentNode document)
		: base(document)
	{
		// The name is kept as the string that the document's name table returns from Add, and both
		// name accessors return that stored value.
		this.name = document.NameTable().Add(name);
		this.publicId = publicId;
		this.systemId = systemId;
		this.encoding = encoding;
		this.version = version;
		this.standalone = standalone;
		this.prefix = prefix;
	}

	public override string __nb1556dea32e9d0cdbfed038f()
	{
		return name;
	}

	public override string LocalName()
	{
		return name;
	}

	public override NodeType NodeKind()
	{
		return NodeType.Entity;
	}

	/// <summary>
	/// This overload always throws, so any caller that tries to copy the node through it fails with
	/// InvalidOperationException.
	/// </summary>
	public override DomNodeBase __nb1556dea32e9d0cdbfed038f(bool deep)
	{
		throw new InvalidOperationException();
	}
}
