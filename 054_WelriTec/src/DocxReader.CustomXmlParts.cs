/*
 * Reads custom XML parts and custom document properties from a package into `document`.
 * ReplaceBookmarkContent finds a part in a container and copies its bytes into a
 * CustomXmlDataPart. It then reads a relations part through ReadCustomProperties and follows one
 * mapped entry to a properties part, which ReadCustomXmlPart parses for an Id and, via
 * ReadPartContent and ReadSchemas, schema URIs. ReadDocumentProperties walks a
 * CustomDocumentProperties element and hands each Property to ReadCustomProperty, which builds
 * DocumentProperty values typed by ReadPropertyValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents.Markup;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Returns without adding anything when the folder or the file is missing; otherwise it adds
	/// exactly one CustomXmlDataPart, even when no relations or properties part is found.
	/// </summary>
	private void ReplaceBookmarkContent(OpcPackage package, string path)
	{
		path = path.Replace("\a", string.Empty);
		string folder = string.Empty;
		string fileName = path;
		int index = path.LastIndexOf("\a");
		if (index > -1)
		{
			// The folder keeps its trailing separator because the substring ends at index + 1.
			folder = path.Substring(0, index + 1);
			fileName = path.Substring(index + 1);
		}
		string relationsPath = folder + "\a" + fileName + "\a";
		PartContainer container = package.GetFolder2(folder);
		if (container == null)
		{
			return;
		}
		DocumentPart part = container.GetFile(fileName);
		if (part == null)
		{
			return;
		}
		CustomXmlDataPart customXmlPart = new CustomXmlDataPart();
		customXmlPart.Data = DocumentIoHelpers.StreamToBytes(part.fbr());
		ContentPart relations = container.GetLink(relationsPath);
		if (relations != null)
		{
			// ReadCustomProperties fills this map; below, each entry's Key is compared as a string
			// and its Value is used as a file id in the container.
			Dictionary<string, DictionaryEntry> mappings = new Dictionary<string, DictionaryEntry>();
			XmlReader reader = XmlReader.Create(relations.fbr());
			try
			{
				ReadCustomProperties(reader, mappings);
			}
			finally
			{
				if (reader != null)
				{
					((IDisposable)reader).Dispose();
				}
			}
			// Entries whose id is not among the container's files are skipped; the first matching
			// entry whose id exists ends the search, even if its part is null.
			foreach (KeyValuePair<string, DictionaryEntry> value in mappings)
			{
				if (((string)value.Value.Key).Equals("\a"))
				{
					DictionaryEntry value2 = value.Value;
					string id = (string)value2.Value;
					if (!container.EnsureFiles().ContainsKey(id))
					{
						continue;
					}
					DocumentPart propertiesPart = container.EnsureFiles()[id];
					if (propertiesPart != null)
					{
						ReadCustomXmlPart(propertiesPart.fbr(), customXmlPart);
					}
					break;
				}
			}
			mappings = null;
		}
		document.CustomXmlParts.Add(customXmlPart);
	}

	private void ReadCustomXmlPart(Stream stream, CustomXmlDataPart part)
	{
		// An empty stream leaves the part unchanged; reading Length needs a seekable stream.
		if (stream.Length == 0L)
		{
			return;
		}
		XmlReader xmlReader = XmlReader.Create(stream);
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		while (!xmlReader.EOF)
		{
			// The flag records that ReadNodeToStream already moved the reader past the Schemas
			// node, so no extra Read is made.
			bool flag = false;
			string localName = xmlReader.LocalName;
			if (localName == "DataStoreItem")
			{
				if (xmlReader.HasAttributes)
				{
					while (xmlReader.MoveToNextAttribute())
					{
						// Attributes are matched by local name only, so a later "Id" in another
						// namespace would overwrite an earlier one.
						if (xmlReader.LocalName == "Id")
						{
							part.Id = xmlReader.Value;
						}
					}
				}
			}
			else if (localName == "Schemas")
			{
				MemoryStream memoryStream = DocumentIoHelpers.ReadNodeToStream(xmlReader);
				// The copied subtree is rewound so the separate reader starts at its beginning.
				memoryStream.Position = 0L;
				XmlReader reader = XmlReader.Create(memoryStream);
				try
				{
					ReadPartContent(reader, part);
				}
				finally
				{
					if (reader != null)
					{
						((IDisposable)reader).Dispose();
					}
				}
				flag = true;
			}
			if (!flag)
			{
				xmlReader.Read();
			}
			SkipWhitespace(xmlReader);
		}
	}

	private void ReadPartContent(XmlReader reader, CustomXmlDataPart part)
	{
		if (reader == null)
		{
			return;
		}
		// Moves to the first element; an empty root has no Schema children and returns at once.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
			SkipWhitespace(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		// Reads until the root's closing tag, matched by local name, passing each Schema element
		// to ReadSchemas.
		while (!reader.LocalName.Equals(elementName))
		{
			if (reader.LocalName == "Schema")
			{
				ReadSchemas(reader, part);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadSchemas(XmlReader reader, CustomXmlDataPart part)
	{
		// Each Uri attribute is appended; the reader is left on an attribute, and the caller's
		// Read continues from there.
		while (reader.MoveToNextAttribute())
		{
			string localName = reader.LocalName;
			if (localName == "Uri")
			{
				part.Schemas.Add(reader.Value);
			}
		}
	}

	private void ReadDocumentProperties(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("reader");
		}
		// Skips leading nodes such as the XML declaration; the first element must be
		// CustomDocumentProperties or an XmlException is thrown.
		while (A_0.NodeType != System.Xml.XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != "CustomDocumentProperties")
		{
			throw new XmlException("Unexpected element: " + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		// Paired with PopNamespace below; the empty-element return above happens before the
		// namespace is entered, so nothing needs popping.
		EnterNamespace(A_0, "CustomDocumentProperties");
		CustomDocumentProperties customDocumentProperties = this.document.CustomDocumentProperties;
		A_0.Read();
		while (!A_0.EOF)
		{
			if (A_0.NodeType != System.Xml.XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == "Property")
			{
				// ReadCustomProperty returns with the reader on the next Property node or at EOF.
				ReadCustomProperty(A_0, customDocumentProperties);
			}
			SkipWhitespace(A_0);
		}
		PopNamespace();
	}

	private void ReadCustomProperty(XmlReader A_0, CustomDocumentProperties A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException("properties");
		}
		if (A_0.LocalName != "Property")
		{
			throw new XmlException("Unexpected element: " + A_0.LocalName);
		}
		A_0.GetAttribute("formatId");
		A_0.MoveToElement();
		DocumentProperty documentProperty = null;
		string text = null;
		if (A_0.NodeType == System.Xml.XmlNodeType.EndElement || !(A_0.LocalName == "Property"))
		{
			return;
		}
		while (true)
		{
			if (A_0.NodeType == System.Xml.XmlNodeType.Element && A_0.LocalName == "Property")
			{
				// The name is kept for the value child that follows.
				if (A_0.MoveToAttribute("name"))
				{
					text = A_0.Value;
				}
				if (A_0.MoveToAttribute("id"))
				{
					// The id is parsed but not stored; a non-numeric id throws FormatException.
					int.Parse(A_0.Value, CultureInfo.InvariantCulture);
				}
			}
			else if (!A_0.IsEmptyElement && A_0.NodeType != System.Xml.XmlNodeType.EndElement && !string.IsNullOrEmpty(text))
			{
				// A value element goes through ReadPropertyValue; a text node is name-decoded. The
				// first property with a given name wins and later duplicates are dropped.
				if (!A_0.HasValue)
				{
					object obj = ReadPropertyValue(A_0);
					documentProperty = new DocumentProperty(text, obj);
				}
				else
				{
					documentProperty = new DocumentProperty(text, DecodeXmlName(A_0.Value));
				}
				if (!this.document.CustomDocumentProperties.Contains(documentProperty.Name))
				{
					this.document.CustomDocumentProperties.CustomHash.Add(documentProperty.Name, documentProperty);
				}
			}
			A_0.Read();
			SkipWhitespace(A_0);
			// Stops at EOF or at any node named Property, start or end tag, leaving the caller to
			// continue from there.
			if (A_0.EOF || A_0.LocalName == "Property")
			{
				return;
			}
		}
	}

	/// <summary>
	/// Example: `&lt;i4&gt;42&lt;/i4&gt;` maps to 7 and Convert.ToInt32 yields the int 42. i1 to
	/// int become Int32, u1 to uint become UInt32, and date and filetime both become DateTime.
	/// Unknown names return the text, and text that fails to convert throws FormatException or
	/// OverflowException.
	/// </summary>
	private object ReadPropertyValue(XmlReader A_0)
	{
		object result = null;
		string localName = A_0.LocalName;
		if (localName == null)
		{
			return ReadElementText2(A_0);
		}
		// The static table is built on first use and reused afterwards.
		if (LookupTables.ahsp == null)
		{
			LookupTables.ahsp = new Dictionary<string, int>(18)
			{
				{ "bool", 0 },
				{ "lpstr", 1 },
				{ "lpwstr", 2 },
				{ "date", 3 },
				{ "filetime", 4 },
				{ "i1", 5 },
				{ "i2", 6 },
				{ "i4", 7 },
				{ "int", 8 },
				{ "i8", 9 },
				{ "u1", 10 },
				{ "u2", 11 },
				{ "u4", 12 },
				{ "uint", 13 },
				{ "u8", 14 },
				{ "r4", 15 },
				{ "r8", 16 },
				{ "decimal", 17 }
			};
		}
		int value;
		if (!LookupTables.ahsp.TryGetValue(localName, out value))
		{
			return ReadElementText2(A_0);
		}
		switch (value)
		{
		case 0:
			result = ParseBoolValue(A_0);
			break;
		case 1:
		case 2:
			result = ReadElementText2(A_0);
			break;
		case 3:
		case 4:
			result = Convert.ToDateTime(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 5:
		case 6:
		case 7:
		case 8:
			result = Convert.ToInt32(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 9:
			result = Convert.ToInt64(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 10:
		case 11:
		case 12:
		case 13:
			result = Convert.ToUInt32(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 14:
			result = Convert.ToUInt64(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 15:
			result = Convert.ToSingle(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 16:
			result = Convert.ToDouble(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		case 17:
			result = Convert.ToDecimal(ReadElementText2(A_0), CultureInfo.InvariantCulture);
			break;
		default:
			result = ReadElementText2(A_0);
			break;
		}
		return result;
	}

	private string ReadElementText2(XmlReader A_0)
	{
		// An empty element yields an empty string, which the numeric conversions above reject with
		// FormatException.
		if (A_0 == null || A_0.IsEmptyElement)
		{
			return string.Empty;
		}
		return A_0.ReadString();
	}

	private string DecodeXmlName(string A_0)
	{
		// XmlConvert.DecodeName turns _xHHHH_ escapes back into characters, e.g. "Tax_x0020_Rate"
		// becomes "Tax Rate".
		A_0 = XmlConvert.DecodeName(A_0);
		return A_0;
	}
}
