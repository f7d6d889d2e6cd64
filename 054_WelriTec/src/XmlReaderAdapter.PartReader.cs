// The XML reader wrapper's members under the names the part readers use (PartReader is this class: DocumentStreamReader.2, PackageArchive).
// PartReader callers name each member 21 letters before the jh names the ContentReaderBase callers use (jgq LocalName = jhl,
// jgr GetAttribute = jhm, jgs Value = jhn, jgt IntValue = jho, jgy next child / skip = jht, jha MoveToElement = jhv,
// jhb next attribute = jhw, jhc ReadString = jhx, jhd ReadInt = jhy; jhf the element's outer XML, as PackageArchive writes it).
global using PartReader = XmlReaderAdapter;
using WelriTec.Documents.Convertors;

internal partial class XmlReaderAdapter
{
	public string jgq()
	{
		return this.LocalName();
	}

	public string jgr(string A_0, string A_1)
	{
		return this.GetAttribute(A_0, A_1);
	}

	public bool jgr(string A_0, XmlDocumentTextHandling A_1)
	{
		return this.MoveToNextContent(A_0, A_1);
	}

	public string jgs()
	{
		return this.Value();
	}

	public int jgt()
	{
		return this.IntValue();
	}

	public bool jgy(string A_0)
	{
		return this.MoveToNextContent(A_0);
	}

	public void jgy()
	{
		this.jht();
	}

	public bool jha()
	{
		return this.MoveToElement();
	}

	public bool jhb()
	{
		return this.jhw();
	}

	public string jhc()
	{
		return this.ReadString();
	}

	public int jhd()
	{
		return this.ReadInt();
	}

	public string jhf()
	{
		return this.ReadOuterXml();
	}

	// Plain names the list, paragraph and comment readers use: Read/MoveNext walk the attributes (then GetName/GetValue),
	// GetIntValue/ReadIntValue the attribute as a number, ReadValue/ReadElementText the element's text.
	public bool Read()
	{
		return this.jhw();
	}

	public bool MoveNext()
	{
		return this.jhw();
	}

	public int GetIntValue()
	{
		return this.IntValue();
	}

	public int ReadIntValue()
	{
		return this.IntValue();
	}

	public string ReadValue()
	{
		return this.ReadString();
	}

	public string ReadElementText()
	{
		return this.ReadString();
	}
	// BodyWriter's names: the element's prefix, and skipping an element it does not handle.
	public string GetPrefix()
	{
		return this.Prefix();
	}

	public void SkipCurrent()
	{
		this.jht();
	}
}
