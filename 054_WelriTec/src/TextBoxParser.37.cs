/*
 * Reads structured document tag content (drop-down lists, combo boxes, date controls) and custom
 * XML data-binding properties from XML readers into document model objects. The three
 * Read…Items/ReadDateControl methods share one scan pattern. They advance to the first element,
 * remember its local name, and read node by node until a node with that same name or EOF.
 * Attribute lookups go through namespaceUris, which EnterNamespace sets and ExitNamespace restores
 * from nameStack, so calls must be paired. ReadCustomParts runs every package part through
 * ReadCustomXmlMappings, picks containers for the document, and imports the element names
 * collected in StringList.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using WelriTec.Documents;
using System.Collections.Generic;

internal partial class TextBoxParser : System.IDisposable
{
	/// <summary>
	/// An empty start element yields no items. Each listItem element adds one SdtListItem built
	/// from its displayText and value attributes, which may be null when absent.
	/// </summary>
	private void ReadDropDownItems(XmlReader reader, SdtDropDownList ddlst)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipWhitespace(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string text = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != text && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "listItem")
			{
				string value = reader.GetAttribute("displayText", namespaceUris["displayText"]);
				string value2 = reader.GetAttribute("value", namespaceUris["value"]);
				SdtListItem item = new SdtListItem(value, value2);
				ddlst.ListItems.Add(item);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Uses the same scan as ReadDropDownItems, filling the combo box's list instead.
	/// </summary>
	private void ReadComboBoxItems(XmlReader reader, SdtComboBox cb)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipWhitespace(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string text = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != text && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "listItem")
			{
				string value = reader.GetAttribute("displayText", namespaceUris["displayText"]);
				string value2 = reader.GetAttribute("value", namespaceUris["value"]);
				SdtListItem item = new SdtListItem(value, value2);
				cb.ListItems.Add(item);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Uses the same scan. A date element sets Lid only when its val is non-empty and IsLocaleId
	/// accepts it. A dateFormat value is copied unchanged, even if null. A calendar name goes
	/// through ParseCalendarType.
	/// </summary>
	private void ReadDateControl(XmlReader reader, SdtDate date)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
			SkipWhitespace(reader);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string text = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != text && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string value = reader.LocalName;
				if (value == "date")
				{
					string lid = reader.GetAttribute("val", namespaceUris["val"]);
					if (!string.IsNullOrEmpty(lid) && IsLocaleId(lid))
					{
						date.Lid = GetLocaleId(lid);
					}
				}
				else if (value == "dateFormat")
				{
					date.DateFormat = reader.GetAttribute("val", namespaceUris["val"]);
				}
				else if (value == "calendar")
				{
					date.CalendarType = ParseCalendarType(reader.GetAttribute("val", namespaceUris["val"]));
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Null or unrecognised names return CalendarType.None. The name-to-index table is built once
	/// into LookupTables.CalendarTypeIndex and reused afterwards. The switch then turns the index
	/// into the enum; for example, "hebrew" gives 6, which returns CalendarType.Hebrew.
	/// </summary>
	private CalendarType ParseCalendarType(string text)
	{
		if (text == null)
		{
			return CalendarType.None;
		}
		int value;
		if (LookupTables.CalendarTypeIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
			dictionary.Add("gregorian", 0);
			dictionary.Add("gregorianEnglish", 1);
			dictionary.Add("gregorianArabic", 2);
			dictionary.Add("gregorianMiddleEastFrench", 3);
			dictionary.Add("gregorianTransliteratedEnglish", 4);
			dictionary.Add("gregorianTransliteratedFrench", 5);
			dictionary.Add("hebrew", 6);
			dictionary.Add("hijri", 7);
			dictionary.Add("hijriArabic", 8);
			dictionary.Add("japan", 9);
			dictionary.Add("taiwan", 10);
			dictionary.Add("korea", 11);
			dictionary.Add("thai", 12);
			LookupTables.CalendarTypeIndex = dictionary;
		}
		if (!LookupTables.CalendarTypeIndex.TryGetValue(text, out value))
		{
			return CalendarType.None;
		}
		switch (value)
		{
		case 0:
			return CalendarType.Default;
		case 1:
			return CalendarType.GregorianArabic;
		case 2:
			return CalendarType.GregorianMiddleEastFrench;
		case 3:
			return CalendarType.GregorianEnglish;
		case 4:
			return CalendarType.GregorianTransliteratedEnglish;
		case 5:
			return CalendarType.GregorianTransliteratedFrench;
		case 6:
			return CalendarType.Hebrew;
		case 7:
			return CalendarType.Hijri;
		case 8:
			return CalendarType.Japan;
		case 9:
			return CalendarType.Korean;
		case 10:
			return CalendarType.Saka;
		case 11:
			return CalendarType.Taiwan;
		case 12:
			return CalendarType.Thai;
		default:
			return CalendarType.None;
		}
	}

	/// <summary>
	/// Results go into the shared map from EntryMap rather than a fresh dictionary.
	/// </summary>
	private void ReadMappingsFromStream(Stream stream)
	{
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		ReadCustomXmlMappings(reader, EntryMap());
	}

	/// <summary>
	/// If the root element is not customXmlPr, its inner XML is consumed and nothing is added. An
	/// empty customXmlPr adds nothing either.
	/// </summary>
	private void ReadCustomXmlMappings(XmlReader reader, Dictionary<string, DictionaryEntry> mappings)
	{
		EnterNamespace(reader, "props");
		if (reader.LocalName != "customXmlPr")
		{
			reader.ReadInnerXml();
			return;
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string uri = null;
		string element = null;
		string itemId = null;
		string type = null;
		// A continue inside this do-while still evaluates the loop condition, so a node missing
		// uri, element or itemID is skipped. Reaching the customXmlPr end tag ends the loop.
		do
		{
			reader.Read();
			SkipWhitespace(reader);
			uri = reader.GetAttribute("uri");
			element = reader.GetAttribute("element");
			itemId = reader.GetAttribute("itemID");
			if (uri == null || element == null || itemId == null)
			{
				continue;
			}
			if (element.StartsWith("root"))
			{
				element = element.Remove(0, 1);
			}
			DictionaryEntry dictionaryEntry = new DictionaryEntry(itemId, element);
			// Dictionary.Add throws ArgumentException if two nodes share a uri.
			mappings.Add(uri, dictionaryEntry);
			// StringList keeps each element name only once. ReadCustomParts later imports one
			// custom XML part per name.
			if (itemId.Equals("customXmlPr") && !StringList().Contains(element))
			{
				StringList().Add(element);
			}
			// Only a val of "block" records a flag, and only the first one for each uri is kept.
			type = reader.GetAttribute("val");
			bool flag = type == "block";
			if (flag && !FlagMap().ContainsKey(uri))
			{
				FlagMap().Add(uri, flag);
			}
		}
		while (reader.LocalName != "customXmlPr");
		ExitNamespace();
	}

	/// <summary>
	/// MoveToContent is called both before and after registering namespaces so the reader sits on
	/// the content element. The URI map is then loaded for the new namespace name.
	/// </summary>
	private void EnterNamespace(XmlReader reader, string name)
	{
		reader.MoveToContent();
		nameStack.Push(currentNamespace);
		currentNamespace = name;
		RegisterNamespaces(reader);
		reader.MoveToContent();
		namespaceUris = document.DocxNameSpace.GetNamespaceMap()[currentNamespace];
	}

	/// <summary>
	/// A null or empty previous name leaves namespaceUris null, so attribute lookups need another
	/// EnterNamespace first.
	/// </summary>
	private void ExitNamespace()
	{
		currentNamespace = nameStack.Pop();
		namespaceUris = ((!string.IsNullOrEmpty(currentNamespace)) ? document.DocxNameSpace.GetNamespaceMap()[currentNamespace] : null);
	}

	/// <summary>
	/// The container is stored only when both the name check and the non-empty relations check
	/// pass.
	/// </summary>
	private void ReadGlossaryDocument(OpcPackage package)
	{
		PartContainer container = package.GetContainer("dataBinding");
		if (container.GetName().ToLower(CultureInfo.InvariantCulture).Equals("customXml") && container.GetRelations().Count > 0)
		{
			document.GlossaryContainer = container;
		}
	}

	private void ReadCustomParts(OpcPackage package)
	{
		foreach (KeyValuePair<string, ContentPart> item in package.GetParts())
		{
			Dictionary<string, DictionaryEntry> mappings = new Dictionary<string, DictionaryEntry>();
			// The mappings from each part go into a local dictionary that is discarded. StringList
			// and FlagMap still receive their entries.
			XmlReader reader = XmlReader.Create(item.Value.GetStream());
			ReadCustomXmlMappings(reader, mappings);
			// Rewinds the part stream to zero so the part can be read again from its start.
			item.Value.GetStream().Position = 0L;
		}
		PartContainer container = package.GetContainer("dataBinding");
		if (container.GetRelations().ContainsKey("propertiesPath"))
		{
			document.CustomUIPartContainer = container;
		}
		container = package.GetContainer("dataBinding");
		// Falls back to the "picture" container only when the dataBinding container has no child
		// containers, relations or content parts.
		if (container.GetChildContainers().Count == 0 && container.GetRelations().Count == 0 && container.GetContentParts().Count == 0)
		{
			container = package.GetContainer("picture");
		}
		if (container.GetName().ToLower(CultureInfo.InvariantCulture).Equals("customXml"))
		{
			document.CustomXMLContainer = container;
		}
		foreach (string item2 in StringList())
		{
			ImportCustomXmlParts(package, item2);
		}
	}
}
