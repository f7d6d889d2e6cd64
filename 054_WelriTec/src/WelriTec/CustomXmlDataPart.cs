// Written from its callers (DocxReader.PackageParts LoadCustomXmlParts; twins WordXmlImporter.5, XmlOpc, 055 CustomXmlReader):
// the OOXML custom XML data part (customXml/itemN.xml, ECMA-376 Part 1 15.2.5) kept as its bytes, and the document's list of
// them. The twins name it CustomXmlPart, a name the other files use for the custom XML node (BookmarkSource) as well.
// Id and Schemas written from their callers (DocxReader.ReadCustomXmlPart/ReadSchemas in DocxReader.CustomXmlParts: itemProps).
using System.Collections.Generic;

/// <summary>
/// A custom XML data part of a package, kept as read.
/// </summary>
internal class CustomXmlDataPart
{
	private byte[] m_data;
	private string m_id;
	private readonly List<string> m_schemas = new List<string>();

	internal CustomXmlDataPart()
	{
	}

	/// <summary>
	/// The part's XML as its bytes.
	/// </summary>
	internal byte[] Data
	{
		get { return m_data; }
		set { m_data = value; }
	}

	/// <summary>
	/// The data store item id its properties part (itemProps) gives.
	/// </summary>
	internal string Id
	{
		get { return m_id; }
		set { m_id = value; }
	}

	/// <summary>
	/// The schema references (uri) its properties part lists.
	/// </summary>
	internal List<string> Schemas
	{
		get { return m_schemas; }
	}
}

namespace WelriTec
{
	public partial class Document
	{
		private readonly List<CustomXmlDataPart> m_customXmlParts = new List<CustomXmlDataPart>();

		/// <summary>
		/// The custom XML data parts the package held, in the order read.
		/// </summary>
		internal List<CustomXmlDataPart> CustomXmlParts
		{
			get { return m_customXmlParts; }
		}
	}
}
