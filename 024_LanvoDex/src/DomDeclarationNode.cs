/*
 * Holds the encoding, version and standalone values of a declaration node. The constructor passes
 * version and standalone through their setters, which turn null into an empty string, while
 * encoding is stored exactly as given.
 */
using System;

internal partial class DomDeclarationNode : DomNodeBase
{
	protected internal DomDeclarationNode(string encoding, string version, string standalone, DocumentNode document)
		: base(document)
	{
		this.Version = version;
		this.Standalone = standalone;
		Encoding = encoding;
	}
	public string Version
	{
		get
		{
			return aswp;
		}
		set
		{
			aswp = value ?? string.Empty;
		}
	}
	/// <summary>
	/// The clone is rebuilt through iyz() from the three current values, so deep has no effect.
	/// </summary>
	public override DomNodeBase CloneNode(bool deep)
	{
		return iyz().CreateDocumentTypeDecl(Encoding, Version, Standalone);
	}
	public override string Name
	{
		get
		{
			return LocalName;
		}
	}
	public override string LocalName
	{
		get
		{
			int nameKey = 4;
			return LanvoDex.Actions.PdfNamedAction.b("", nameKey);
		}
	}
	public override LanvoDex.General.Paper.Dom.NodeType NodeType
	{
		get
		{
			return LanvoDex.General.Paper.Dom.NodeType.Declaration;
		}
	}
	public string Standalone
	{
		get
		{
			return aswq;
		}
		set
		{
			int valueKey = 6;
			if (value == null)
			{
				aswq = string.Empty;
				return;
			}
			// An empty string is accepted. Any other value must equal the string from
			// PdfNamedAction.b, or the setter throws.
			if (value.Length != 0 && value != LanvoDex.Actions.PdfNamedAction.b("", valueKey) && value != LanvoDex.Actions.PdfNamedAction.b("", valueKey))
			{
				throw new System.ArgumentException();
			}
			aswq = value;
		}
	}
	public string Encoding
	{
		get
		{
			return aswr;
		}
		internal set
		{
			aswr = value;
		}
	}
}
