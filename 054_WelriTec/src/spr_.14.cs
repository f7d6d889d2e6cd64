/*
 * Imports custom XML parts from a folder tree and reads custom document properties from XML,
 * adding both to the current document. ImportCustomXmlPart splits a path into folder and file,
 * loads the file's bytes into a new part, and reads a keyed companion entry to find a second file.
 * ReadCustomXmlStream reads that second file, taking the part's Id and passing one element's
 * subtree through ReadCustomXmlElements and ReadSchemas to collect schema values.
 * ParseDocumentProperties walks a root element and calls ReadDocumentProperty per child, which
 * types each value through ReadPropertyValue and a lazily built shared lookup table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class sprἱ : IDisposable
{
	void ImportCustomXmlPart(DirectoryTree mailMergeObj, String contentJoin)
	{
		String newfieldText = "";
		VirtualFolder mgDataSource = null;
		PackagePart dataSourceField = null;
		CustomXmlPart newPart = null;
		PackagePart2 customerXmlparts = null;
		Dictionary<String, DictionaryEntry> idx = null;
		XmlReader reader = null;
		String tagName = "";
		PackagePart newField = null;

		contentJoin = contentJoin.Replace(BookmarkStart.b("", 0), String.Empty);
		string before_tab = String.Empty;
		string after_tab = contentJoin;
		int tab_pos = contentJoin.LastIndexOf(BookmarkStart.b("", 0));

		if (tab_pos > -1)
		{
			// The split keeps the marker on the folder side: with the marker at index 4 of a
			// 10-character string, before_tab gets 5 characters and after_tab the last 5.
			before_tab = contentJoin.Substring(0, tab_pos + 1);
			after_tab = contentJoin.Substring(tab_pos + 1);
		}
		// Folder, marker, file and a trailing marker form the key of the companion entry read
		// below.
		newfieldText = before_tab + BookmarkStart.b("", 0) + after_tab + BookmarkStart.b("", 0);

		mgDataSource = mailMergeObj.FindFolder(before_tab);
		if (mgDataSource != null)
		{
			dataSourceField = mgDataSource.GetFile(after_tab);
			if (dataSourceField != null)
			{
				newPart = new CustomXmlPart();
				newPart.Data = XmlReaderFactory.ReadBytes(dataSourceField.GetStream());
				customerXmlparts = mgDataSource.GetEntry(newfieldText);
				if (customerXmlparts != null)
				{
					idx = new Dictionary<String, DictionaryEntry>();
					using (reader = XmlReader.Create(customerXmlparts.GetStream()))
						ReadKeyedElements(reader, idx);

					// Only the first entry whose key equals the marker and whose value names an
					// existing file is used; the break stops the search there.
					foreach (KeyValuePair<String, DictionaryEntry> entypair in idx)
					{
						DictionaryEntry ety = entypair.Value;
						if (!((String)ety.Key).Equals(BookmarkStart.b("", 0)))
							continue;
						tagName = (String)ety.Value;
						if (mgDataSource.Files().ContainsKey(tagName))
						{
							newField = mgDataSource.Files()[tagName];
							if (newField != null)
								ReadCustomXmlStream(newField.GetStream(), newPart);
							break;
						}
					}
				}
				// The part is added whenever the data file exists, even if no companion entry or
				// matching file was found.
				document.CustomXmlParts.Add(newPart);
			}
		}
	}

	/// <summary>
	/// Get the xmlpart by xmlreader
	/// </summary>
	void ReadCustomXmlStream(System.IO.Stream stream, CustomXmlPart part)
	{
		XmlReader reader = null;
		bool EOFone = false;
		XmlReader xmlReader = null;
		String tagName = "";

		// An empty stream leaves the part unchanged.
		if (stream.Length != 0)
		{
			reader = XmlReader.Create(stream);
			reader.Read();
			SkipToElement(reader);
			while (!reader.EOF)
			{
				EOFone = false;
				tagName = reader.LocalName;
				if (tagName == BookmarkStart.b("", 2))
				{
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.LocalName == BookmarkStart.b("", 2))
								part.Id = reader.Value;
						}
					}
				}
				else if (tagName == BookmarkStart.b("", 2))
				{
					// The element's subtree is copied into its own stream so ReadCustomXmlElements
					// works on an isolated reader.
					using (MemoryStream uploadstream = XmlReaderFactory.ReadToStream(reader))
					{
						uploadstream.Position = 0;
						using (xmlReader = XmlReader.Create(uploadstream))
							ReadCustomXmlElements(xmlReader, part);
					}
					// Setting the flag skips the extra Read below, so the position ReadToStream
					// leaves is not advanced a second time.
					EOFone = true;
				}
				if (!EOFone)
					reader.Read();
				SkipToElement(reader);
			}
		}
	}

	/// <summary>
	/// Moves to the first element and scans its children until it meets a node with the same local
	/// name, normally its end tag, handing each matching child to ReadSchemas; a null reader or
	/// empty element adds nothing.
	/// </summary>
	void ReadCustomXmlElements(XmlReader CustomXmlReader, CustomXmlPart Part)
	{
		String strName;
		if (CustomXmlReader == null)
			return;
		while (CustomXmlReader.NodeType != XmlNodeType.Element)
		{
			CustomXmlReader.Read();
			SkipToElement(CustomXmlReader);
		}
		if (CustomXmlReader.IsEmptyElement)
			return;
		strName = CustomXmlReader.LocalName;
		CustomXmlReader.Read();
		SkipToElement(CustomXmlReader);
		while (!CustomXmlReader.LocalName.Equals(strName))
		{
			if (CustomXmlReader.LocalName == BookmarkStart.b("", 1))
				ReadSchemas(CustomXmlReader, Part);
			CustomXmlReader.Read();
			SkipToElement(CustomXmlReader);
		}
	}

	/// <summary>
	/// Walks the current element's remaining attributes and appends every matching value, so
	/// repeated attributes or elements can add duplicate schemas.
	/// </summary>
	void ReadSchemas(XmlReader reader, CustomXmlPart part)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == BookmarkStart.b("", 11))
				part.Schemas.Add(reader.Value);
		}
	}

	/// <summary>
	/// Get the XMl Elements and Atributes
	/// </summary>
	void ParseDocumentProperties(XmlReader reader)
	{
		CustomDocumentProperties customDocumentProperties = null;

		// The root element must carry the expected name, or an XmlException naming the actual
		// element is thrown.
		if (reader == null)
			throw new ArgumentNullException(BookmarkStart.b("", 7));
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		if (reader.LocalName != BookmarkStart.b("", 7))
			throw new XmlException(BookmarkStart.b("", 7) + reader.LocalName);
		// An empty root returns before EnterNamespace, so no PopNamespace is owed on that path.
		if (reader.IsEmptyElement)
			return;
		EnterNamespace(reader, BookmarkStart.b("", 7));
		customDocumentProperties = document.CustomDocumentProperties;
		reader.Read();
		while (!reader.EOF)
		{
			// Non-element nodes are skipped; each matching element is parsed into the document's
			// custom properties.
			if (reader.NodeType != XmlNodeType.Element)
				reader.Skip();
			else if (reader.LocalName == BookmarkStart.b("", 7))
				ReadDocumentProperty(reader, customDocumentProperties);
			SkipToElement(reader);
		}
		PopNamespace();
	}

	/// <summary>
	/// Get the Attribute value
	/// </summary>
	void ReadDocumentProperty(XmlReader reader, CustomDocumentProperties customDocumentProperties)
	{
		DocumentProperty property = null;
		object docPropVal = null;
		string propname = null;

		if (reader == null)
			throw new ArgumentNullException(BookmarkStart.b("", 3));
		if (customDocumentProperties == null)
			throw new ArgumentNullException(BookmarkStart.b("", 3));
		if (reader.LocalName != BookmarkStart.b("", 3))
			throw new XmlException(BookmarkStart.b("", 3) + reader.LocalName);
		reader.GetAttribute(BookmarkStart.b("", 3));
		reader.MoveToElement();
		// Parsing starts only on a start tag with the expected name.
		if (reader.NodeType == XmlNodeType.EndElement || reader.LocalName != BookmarkStart.b("", 3))
			return;
		while (true)
		{
			// The property element supplies the name; later non-empty nodes supply the value once
			// a name is known.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 3))
			{
				if (reader.MoveToAttribute(BookmarkStart.b("", 3)))
					propname = reader.Value;
				if (reader.MoveToAttribute(BookmarkStart.b("", 3)))
					int.Parse(reader.Value, CultureInfo.InvariantCulture);
			}
			else if (!reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement && !string.IsNullOrEmpty(propname))
			{
				// A node with a value is text and is name-decoded; otherwise the element name
				// selects a typed reader.
				if (reader.HasValue)
					docPropVal = DecodeElementName(reader.Value);
				else
					docPropVal = ReadPropertyValue(reader);
				property = new DocumentProperty(propname, docPropVal);
				// An existing property name is never replaced, so the first occurrence wins.
				if (!document.CustomDocumentProperties.Contains(property.Name))
					document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
			}
			reader.Read();
			SkipToElement(reader);
			// Reaching EOF or the next node with the property element's name (a sibling or the end
			// tag) ends this property.
			if (reader.EOF || reader.LocalName == BookmarkStart.b("", 3))
				return;
		}
	}

	/// <summary>
	/// Get the Node value
	/// </summary>
	object ReadPropertyValue(XmlReader reader)
	{
		object value = null;
		int index;
		string name = reader.LocalName;
		if (name != null)
		{
			// The name-to-index table is built once and kept in a shared static, so later calls
			// only look it up.
			if (KeywordTables.TokenTable082 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(18);
				table.Add(BookmarkStart.b("", 16), 0);
				table.Add(BookmarkStart.b("", 16), 1);
				table.Add(BookmarkStart.b("", 16), 2);
				table.Add(BookmarkStart.b("", 16), 3);
				table.Add(BookmarkStart.b("", 16), 4);
				table.Add(BookmarkStart.b("", 16), 5);
				table.Add(BookmarkStart.b("", 16), 6);
				table.Add(BookmarkStart.b("", 16), 7);
				table.Add(BookmarkStart.b("", 16), 8);
				table.Add(BookmarkStart.b("", 16), 9);
				table.Add(BookmarkStart.b("", 16), 10);
				table.Add(BookmarkStart.b("", 16), 11);
				table.Add(BookmarkStart.b("", 16), 12);
				table.Add(BookmarkStart.b("", 16), 13);
				table.Add(BookmarkStart.b("", 16), 14);
				table.Add(BookmarkStart.b("", 16), 15);
				table.Add(BookmarkStart.b("", 16), 16);
				table.Add(BookmarkStart.b("", 16), 17);
				KeywordTables.TokenTable082 = table;
			}
		}
		// The index selects a conversion: 0 toggle, 1–2 text, 3–4 DateTime, 5–8 Int32, 9 Int64,
		// 10–13 UInt32, 14 UInt64, 15 Single, 16 Double, 17 Decimal; unknown names fall back to
		// raw text.
		if (name != null && KeywordTables.TokenTable082.TryGetValue(name, out index))
		{
			switch (index)
			{
				case 0:
					value = ReadToggleValue(reader);
					break;
				case 1:
				case 2:
					value = ReadElementText2(reader);
					break;
				case 3:
				case 4:
					// Convert uses the current culture, and an empty element yields an empty
					// string, which these date and numeric conversions reject with
					// FormatException.
					value = Convert.ToDateTime(ReadElementText2(reader));
					break;
				case 5:
				case 6:
				case 7:
				case 8:
					value = Convert.ToInt32(ReadElementText2(reader));
					break;
				case 9:
					value = Convert.ToInt64(ReadElementText2(reader));
					break;
				case 10:
				case 11:
				case 12:
				case 13:
					value = Convert.ToUInt32(ReadElementText2(reader));
					break;
				case 14:
					value = Convert.ToUInt64(ReadElementText2(reader));
					break;
				case 15:
					value = Convert.ToSingle(ReadElementText2(reader));
					break;
				case 16:
					value = Convert.ToDouble(ReadElementText2(reader));
					break;
				case 17:
					value = Convert.ToDecimal(ReadElementText2(reader));
					break;
				default:
					value = ReadElementText2(reader);
					break;
			}
		}
		else
			value = ReadElementText2(reader);
		return value;
	}

	/// <summary>
	/// Get the Node value
	/// </summary>
	string ReadElementText2(XmlReader reader)
	{
		// Null readers and empty elements give an empty string rather than reading past the
		// element.
		return reader == null || reader.IsEmptyElement ? string.Empty : reader.ReadString();
	}

	/// <summary>
	/// Decode Name
	/// </summary>
	string DecodeElementName(string input)
	{
		// Reverses XML name escaping, so "a_x0020_b" becomes "a b".
		input = XmlConvert.DecodeName(input);
		return input;
	}
}
