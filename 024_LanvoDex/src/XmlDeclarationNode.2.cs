/*
 * DOM node for an XML declaration that holds version, encoding and standalone text. A null
 * encoding or standalone is stored as an empty string. Standalone accepts only empty text or one
 * fixed keyword and throws ArgumentException for anything else. Cloning asks the owner document to
 * build a new declaration from the current values.
 */
using System;
using LanvoDex.Actions;

internal partial class XmlDeclarationNode : DomNode
{
	protected internal XmlDeclarationNode(string version, string encoding, string standalone, DocumentContext document) : base(document)
	{
		this.Encoding = encoding;
		this.Standalone = standalone;
		this.Version = version;
	}

	public string Encoding
	{
		get
		{
			return this.encoding;
		}
		set
		{
			this.encoding = value ?? string.Empty;
		}
	}

	public string Standalone
	{
		get
		{
			return this.standalone;
		}
		set
		{
			if (value == null)
			{
				this.standalone = string.Empty;
				return;
			}
			// A rejected value throws before assignment, so the previous standalone value is kept.
			if (value.Length != 0 && value != PdfNamedAction.DecodeString("", 10) && value != PdfNamedAction.DecodeString("", 10))
			{
				throw new ArgumentException();
			}
			this.standalone = value;
		}
	}

	public string Version
	{
		get
		{
			return this.Version2;
		}
		internal set
		{
			this.Version2 = value;
		}
	}

	public override string Name
	{
		get
		{
			// Name returns the same fixed text as DefaultStandalone.
			return this.DefaultStandalone;
		}
	}

	public override string DefaultStandalone
	{
		get
		{
			return PdfNamedAction.DecodeString("", 4);
		}
	}

	public override LanvoDex.General.Paper.Dom.NodeType NodeType
	{
		get
		{
			return LanvoDex.General.Paper.Dom.NodeType.Declaration;
		}
	}

	public override DomNode Clone(bool deep)
	{
		// The deep flag is not used; both clone kinds are built from the three current strings.
		return this.OwnerDocument.CreateXmlDeclaration(this.Version, this.Encoding, this.Standalone);
	}
}
