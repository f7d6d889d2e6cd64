/*
 * Reads the root element of an XML part and records its namespace declarations in the document's
 * DocxNameSpace table. ReadRootAttributes picks a part name from the root's namespace URI or local
 * name. It stores each xmlns-prefixed or uri attribute under that name and calls method_2 when
 * xml:space is preserve. Only the part-only constructor runs this, then passes the attribute count
 * and that part's namespace map to method_0.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class DocPropertiesReader : IShapeRegistry
{
	private DocumentPart contextPart;
	private string partName = string.Empty;
	#region Constructors
	internal DocPropertiesReader(DocumentPart part, Document document) : base(part.method_4(), document)
	{
		contextPart = part;
		int attributeCount;
		Dictionary<string, string> namespaces;
		// Must run before method_0, which consumes both out values; namespaces stays null when the
		// table holds no entry for the part name.
		ReadRootAttributes(method_15(), out attributeCount, out namespaces);
		method_0(part.method_4(), attributeCount, namespaces);
	}

	internal DocPropertiesReader(System.IO.Stream stream, DocumentPart part, Document document) : base(stream, document)
	{
		contextPart = part;
	}

	internal DocPropertiesReader(System.Xml.XmlTextReader xmlReader, Document document) : base(xmlReader, document)
	{
	}
	#endregion
	#region Methods
	private void ReadRootAttributes(System.Xml.XmlReader reader, out int attributeCount, out Dictionary<string, string> namespaces)
	{
		string namespaceUri = reader.NamespaceURI;
		// The custom and extended properties namespaces take priority over the element name;
		// otherwise hdr becomes headerfooter and any other root keeps its local name.
		if (namespaceUri != "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties")
		{
			if (namespaceUri != "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties")
			{
				if (reader.LocalName == "hdr")
				{
					partName = "headerfooter";
				}
				else
				{
					partName = reader.LocalName;
				}
			}
			else
			{
				partName = "appProperties";
			}
		}
		else
		{
			partName = "custProperties";
		}
		namespaces = null;
		attributeCount = reader.AttributeCount;
		for (int i = 0; i < attributeCount; i++)
		{
			reader.MoveToAttribute(i);
			if (reader.Prefix == "xmlns" || reader.LocalName == "uri")
			{
				document_0.DocxNameSpace.method_4(partName,
				                                  reader.LocalName, reader.Value);
			}
			if (reader.LocalName == "space" &&
			    reader.Value == "preserve")
			{
				method_2(true);
			}
		}
		if (document_0.DocxNameSpace.method_0().ContainsKey(partName))
		{
			namespaces = document_0.DocxNameSpace.method_0()[partName];
		}
	}

	protected override BorderStyle ReadBorderStyle()
	{
		return BorderStyleConverter.smethod_10(method_8());
	}
	#endregion

	#region Properties
	internal DocumentPart GetContextPart()
	{
		return contextPart;
	}

	internal void SetContextPart(DocumentPart part)
	{
		contextPart = part;
	}
	#endregion
}
