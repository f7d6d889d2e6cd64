using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The names some pieces of the package reader call its helpers by: the other pieces hold them under another name.
/// </summary>
internal partial class DocxReader
{
	/// <summary>
	/// The prefix map of the part being read (the pieces of DocxReader.16 keep it in attributeNames).
	/// </summary>
	private Dictionary<string, string> namespaceUris
	{
		get { return attributeNames; }
	}

	/// <summary>
	/// An on/off property: ParseBoolValue (DocxReader.21.2).
	/// </summary>
	private bool ReadToggleValue(XmlReader reader)
	{
		return ParseBoolValue(reader);
	}

	private bool ReadBoolValue(XmlReader reader)
	{
		return ParseBoolValue(reader);
	}

	/// <summary>
	/// Skips the whitespace nodes before the next element: SkipWhitespaceNodes (DocxReader.22.2).
	/// </summary>
	private void SkipWhitespace(XmlReader reader)
	{
		SkipWhitespaceNodes(reader);
	}
}
