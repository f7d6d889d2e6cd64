// Other names of the XML reader wrapper's members, as the readers over it call them (ContentReaderBase is this class).
// DocumentReader, DigitalSignatureReader2, DocFieldReader, StreamDocumentLoader and RelationshipPartBase name the wrapper
// ContentReaderBase; it has the same three constructors (none, stream, string with name table).
global using ContentReaderBase = XmlReaderAdapter;
using WelriTec.Documents.Convertors;
using System.Xml;

internal partial class XmlReaderAdapter
{
	// Short names, in the order the members stand in XmlReaderAdapter.cs: jhl LocalName, jhn Value, jho IntValue,
	// jhs Reader, jht MoveToNextContent / skip, jhm GetAttribute / MoveToNextContent with text handling,
	// jhv MoveToElement, jhw next attribute, jhx ReadString, jhy ReadInt.
	public string jhl()
	{
		return this.LocalName();
	}

	public string jhn()
	{
		return this.Value();
	}

	public int jho()
	{
		return this.IntValue();
	}

	internal XmlReader jhs()
	{
		return this.Reader();
	}

	public bool jht(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	// Skips the current element; DocumentReader overrides it and calls this one from Finish (base.jht()).
	public virtual void jht()
	{
		this.SkipToEndOfElement();
	}

	public string jhm(string A_0, string A_1)
	{
		return this.GetAttribute(A_0, A_1);
	}

	public bool jhm(string A_0, XmlDocumentTextHandling A_1)
	{
		return this.MoveToNextContent(A_0, A_1);
	}

	public bool jhv()
	{
		return this.MoveToElement();
	}

	public bool jhw()
	{
		return this.MoveToFirstNamespaceDeclaration();
	}

	public string jhx()
	{
		return this.ReadString();
	}

	public int jhy()
	{
		return this.ReadInt();
	}

	// The same members as DocFieldReader, SignatureVerifier, ResourceCache and StreamDocumentLoader name them (each name
	// eight letters before the one above: jgd LocalName, jge GetAttribute, jgf Value, jgg IntValue, jgl next child / skip,
	// jgo next attribute, jgp ReadString).
	public string jgd()
	{
		return this.jhl();
	}

	public string jge(string A_0, string A_1)
	{
		return this.jhm(A_0, A_1);
	}

	public string jgf()
	{
		return this.jhn();
	}

	public int jgg()
	{
		return this.jho();
	}

	public bool jgl(string A_0)
	{
		return this.jht(A_0);
	}

	public void jgl()
	{
		this.jht();
	}

	public bool jgo()
	{
		return this.jhw();
	}

	public string jgp()
	{
		return this.jhx();
	}

	// Plain names the VML shape and settings readers use for the same members.
	public string GetLocalName()
	{
		return this.LocalName();
	}

	public string GetName()
	{
		return this.LocalName();
	}

	public string GetValue()
	{
		return this.Value();
	}

	public string GetAttributeValue()
	{
		return this.Value();
	}

	public string GetNamespaceUri()
	{
		return this.NamespaceUri();
	}

	public bool MoveToNextAttribute()
	{
		return this.jhw();
	}

	public bool ReadChild(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool ReadChildElement(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool ReadNextChild(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool ReadToChildElement(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool ReadWithin(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	// The shape importers' names for the same walk (ShapeImporter.WriteShapeOptions/2.3/2.5, ShapeAttributeMapper.2), the current node's
	// local name (ShapeImporter2.3, over the attributes), and the attribute as a number (ShapeImporter.TypedValues; its twin
	// ShapeAttributeMapper.5 calls GetIntValue for the same keys).
	public bool ReadToChild(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool ReadToDescendant(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public bool MoveToChild(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public string ReadName()
	{
		return this.LocalName();
	}

	public int ReadParsedValue()
	{
		return this.IntValue();
	}

	public string ReadElementString()
	{
		return this.ReadString();
	}

	public void SkipElement()
	{
		this.jht();
	}

	public void Skip()
	{
		this.jht();
	}

	public void SkipAttribute()
	{
		this.jht();
	}
}
