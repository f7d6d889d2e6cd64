/*
 * Reads document metadata from XML into the current document's property collections: custom
 * properties go into CustomDocumentProperties, while core and extended properties set members of
 * BuiltinDocumentProperties. Each top-level reader first moves past non-element nodes, checks the
 * root element name, returns early when that element is empty, and then walks its child elements.
 * Element names become integer codes through dictionaries that are built once on LookupTables, and
 * a switch on the code picks the setter or conversion. ReadCustomProperty and ReadPropertyValue
 * handle a single custom property entry and its typed value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using WelriTec;
using Spire.CompoundFile.Doc.Native;
using System.Globalization;


internal partial class DocumentXmlReader
{
/// <summary>
/// Expects the reader at or before a custom-document-properties element, and any other root name
/// throws XmlException. Nodes that are not elements are skipped and property elements go to
/// ReadCustomProperty. The loop runs until end of file, not until the closing tag.
/// </summary>
void ReadCustomProperties(XmlReader reader)
{
	if (reader == null)
	{
		throw new ArgumentNullException("reader");
	}
	// Moves past leading nodes such as the declaration, comments or whitespace, so the root
	// element's name can be checked.
	while (reader.NodeType != System.Xml.XmlNodeType.Element)
	{
		reader.Read();
	}
	if (reader.LocalName != "custom-document-properties")
	{
		throw new XmlException("custom-document-properties" + reader.LocalName);
	}
	if (reader.IsEmptyElement)
	{
		return;
	}
	// Fetched once and handed to every ReadCustomProperty call.
	CustomDocumentProperties properties = document.CustomDocumentProperties;
	reader.Read();
	while (!reader.EOF)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Skip();
		}
		else if (reader.LocalName == "property")
		{
			ReadCustomProperty(reader, properties);
		}
		SkipToContent(reader);
	}
}
/// <summary>
/// Walks from a property start tag through its content. It keeps the name attribute from the start
/// tag and builds a DocumentProperty from a later node that is not empty and not an end tag,
/// provided a non-empty name was found. When ContainsProperty already reports the name, the new
/// value is not added, so the first value for a name is kept.
/// </summary>
void ReadCustomProperty(XmlReader reader, CustomDocumentProperties properties)
{
	if (reader == null)
	{
		throw new ArgumentNullException("reader");
	}
	if (properties == null)
	{
		throw new ArgumentNullException("properties");
	}
	if (reader.LocalName != "property")
	{
		throw new XmlException("property" + reader.LocalName);
	}
	// Returns the reader from any attribute to the element node, so the LocalName and NodeType
	// checks below look at the element itself.
	reader.MoveToElement();
	System.String name = null;
	object value;
	DocumentProperty property;
	if (reader.NodeType == System.Xml.XmlNodeType.EndElement || reader.LocalName != "property")
	{
		return;
	}
	do
	{
		if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "property")
		{
			// MoveToAttribute leaves the reader on the attribute node. The Read at the bottom of
			// the loop then continues with the element's content.
			if (reader.MoveToAttribute("name"))
			{
				name = reader.Value;
			}
			if (reader.MoveToAttribute("pid"))
			{
				int.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		else if (!reader.IsEmptyElement && reader.NodeType != System.Xml.XmlNodeType.EndElement && !string.IsNullOrEmpty(name))
		{
			// A text node is passed through XmlConvert.DecodeName, so a sequence like _x0020_
			// becomes a space. A nested element, such as a typed value wrapper, goes to
			// ReadPropertyValue instead.
			if (reader.HasValue)
			{
				property = new DocumentProperty(name, DecodeValue(reader.Value));
			}
			else
			{
				value = ReadPropertyValue(reader);
				property = new DocumentProperty(name, value);
			}
			if (!document.CustomDocumentProperties.ContainsProperty(property.Name))
			{
				document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
			}
		}
		// The loop stops at end of file or when the reader lands on a node named property, either
		// the closing tag or the next entry.
		reader.Read();
		SkipToContent(reader);
	}
	while (!reader.EOF && reader.LocalName != "property");
}
/// <summary>
/// Uses the current element's local name as a type tag and looks it up in CustomPropertyTypes. It
/// converts the element text with System.Convert as chosen by the switch, and unknown tags return
/// the raw text from ReadString. For example, "ui4" maps to 9, so the text "42" comes back as the
/// long 42. Text that does not convert throws from Convert.
/// </summary>
object ReadPropertyValue(XmlReader reader)
{
	System.String type;
	int specialDate;
	object value = null;
	type = reader.LocalName;
	if (type == null)
	{
		return reader.ReadString();
	}
	// Created on the first call and reused by every later call.
	if (LookupTables.CustomPropertyTypes == null)
	{
		LookupTables.CustomPropertyTypes = new Dictionary<String, int>(18) {
				{"i1", 0},
				{"i2", 1},
				{"i4", 2},
				{"i8", 3},
				{"int", 4},
				{"r4", 5},
				{"r8", 6},
				{"ui1", 7},
				{"ui2", 8},
				{"ui4", 9},
				{"ui8", 10},
				{"uint", 11},
				{"lpstr", 12},
				{"lpwstr", 13},
				{"filetime", 14},
				{"bool", 15},
				{"decimal", 16},
				{"float", 17}
			};
	}
	if (!LookupTables.CustomPropertyTypes.TryGetValue(type, out specialDate))
	{
		return reader.ReadString();
	}
	// Codes follow the dictionary above, and several codes share one conversion. For example, r4,
	// r8, ui1 and ui2 (5 to 8) all become Int32.
	switch (specialDate)
	{
	case 0: { value = HasChildAttributes(reader);
	break; }
	case 1: case 2: { value = reader.ReadString();
	break; }
	case 3: case 4: { value = System.Convert.ToDateTime(reader.ReadString());
	break; }
	case 5: case 6: case 7: case 8: { value = System.Convert.ToInt32(reader.ReadString());
	break; }
	case 9: { value = System.Convert.ToInt64(reader.ReadString());
	break; }
	case 10: case 11: case 12: case 13: { value = System.Convert.ToUInt32(reader.ReadString());
	break; }
	case 14: { value = System.Convert.ToUInt64(reader.ReadString());
	break; }
	case 15: { value = System.Convert.ToSingle(reader.ReadString());
	break; }
	case 16: { value = System.Convert.ToDouble(reader.ReadString());
	break; }
	case 17: { value = System.Convert.ToDecimal(reader.ReadString());
	break; }
	default: { value = reader.ReadString();
	break; }
	}
	return value;
}
/// <summary>
/// Text with no _xHHHH_ escape sequences comes back unchanged.
/// </summary>
System.String DecodeValue(System.String s)
{
	return System.Xml.XmlConvert.DecodeName(s);
}
/// <summary>
/// Reads the children of coreProperties until the first end tag at that level and maps each known
/// local name to a BuiltinDocumentProperties setter. Unknown names and non-element nodes are
/// skipped. Matching uses LocalName, so namespace prefixes such as dc: or cp: play no part.
/// </summary>
void ReadCoreProperties(XmlReader reader)
{
	if (reader == null)
	{
		throw new ArgumentNullException("reader");
	}
	BuiltinDocumentProperties properties;
	string dataitem;
	int specialDate;
	while (reader.NodeType != System.Xml.XmlNodeType.Element)
	{
		reader.Read();
	}
	if (reader.LocalName != "coreProperties")
	{
		throw new XmlException("coreProperties" + reader.LocalName);
	}
	if (reader.IsEmptyElement)
	{
		return;
	}
	properties = document.BuiltinDocumentProperties;
	reader.Read();
	while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		if ((dataitem = reader.LocalName) == null)
		{
			reader.Skip();
			continue;
		}
		// Built on the first element seen and then shared through LookupTables by later calls.
		if (LookupTables.CorePropertyNames == null)
		{
			LookupTables.CorePropertyNames = new Dictionary<String, int>(11) {
				{"category", 0},
				{"created", 1},
				{"creator", 2},
				{"description", 3},
				{"keywords", 4},
				{"lastModifiedBy", 5},
				{"lastPrinted", 6},
				{"modified", 7},
				{"subject", 8},
				{"title", 9},
				{"revision", 10}
			};
		}
		if (!LookupTables.CorePropertyNames.TryGetValue(dataitem, out specialDate))
		{
			reader.Skip();
			continue;
		}
		switch (specialDate)
		{
		case 0: { properties.Category = ReadElementText2(reader);  break; }
		// Dates go through DateTime.Parse with the current culture. Text it cannot parse throws
		// FormatException and ends the read.
		case 1: { properties.CreateDate = System.DateTime.Parse(ReadElementText2(reader));  break; }
		case 2: { properties.Author = ReadElementText2(reader);  break; }
		case 3: { properties.Comments = ReadElementText2(reader);  break; }
		case 4: { properties.Keywords = ReadElementText2(reader);  break; }
		case 5: { properties.LastAuthor = ReadElementText2(reader);  break; }
		case 6: { properties.LastPrinted = System.DateTime.Parse(ReadElementText2(reader));  break; }
		case 7: { properties.LastSaveDate = System.DateTime.Parse(ReadElementText2(reader));  break; }
		case 8: { properties.Subject = ReadElementText2(reader);  break; }
		case 9: { properties.Title = ReadElementText2(reader);  break; }
		case 10: { properties.RevisionNumber = ReadElementText2(reader);  break; }
		default: { reader.Skip();  break; }
		}
	}
}
/// <summary>
/// Walks the children of the Application root in the same way as ReadCoreProperties. Counts are
/// parsed as invariant-culture integers, so "1,200" throws. They are stored either through named
/// properties or through SetSummaryProperty and SetDocumentSummaryProperty with a property id.
/// </summary>
void ReadExtendedProperties(XmlReader reader)
{
	if (reader == null)
	{
		throw new ArgumentNullException("reader");
	}
	BuiltinDocumentProperties properties;
	string dataitem;
	string value;
	int specialDate;
	while (reader.NodeType != System.Xml.XmlNodeType.Element)
	{
		reader.Read();
	}
	if (reader.LocalName != "Application")
	{
		throw new XmlException("Application" + reader.LocalName);
	}
	if (reader.IsEmptyElement)
	{
		return;
	}
	properties = document.BuiltinDocumentProperties;
	reader.Read();
	while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Skip();
			continue;
		}
		value = null;
		if ((dataitem = reader.LocalName) == null)
		{
			reader.Skip();
			continue;
		}
		if (LookupTables.ExtendedPropertyNames == null)
		{
			LookupTables.ExtendedPropertyNames = new Dictionary<String, int>(12) {
				{"Template", 0},
				{"TotalTime", 1},
				{"Pages", 2},
				{"Words", 3},
				{"Characters", 4},
				{"CharactersWithSpaces", 5},
				{"Application", 6},
				{"DocSecurity", 7},
				{"Lines", 8},
				{"Paragraphs", 9},
				{"Company", 10},
				{"Manager", 11}
			};
		}
		if (!LookupTables.ExtendedPropertyNames.TryGetValue(dataitem, out specialDate))
		{
			reader.Skip();
			continue;
		}
		switch (specialDate)
		{
		case 0: { properties.Template = ReadElementText2(reader);  break; }
		// Every "T" is removed, then the text is read as float minutes and rounded to whole
		// minutes. For example, "12.6" gives 13 minutes. Math.Round rounds halves to even, so
		// "2.5" gives 2.
		case 1: { value = ReadElementText2(reader).Replace("T", string.Empty);
		    properties.TotalEditingTime = System.TimeSpan.FromMinutes(System.Math.Round(System.Xml.XmlConvert.ToSingle(value)));
		    break; }
		case 2: { value = ReadElementText2(reader);
		    // Pages, Words and Characters go into the summary set, while Lines and Paragraphs go
		    // into the document summary set.
		    properties.SetSummaryProperty(PIDSI.Pagecount, int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));  break; }
		case 3: { value = ReadElementText2(reader);
		    properties.SetSummaryProperty(PIDSI.Wordcount, int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));  break; }
		case 4: { value = ReadElementText2(reader);
		    properties.SetSummaryProperty(PIDSI.Charcount, int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));  break; }
		case 5: { value = ReadElementText2(reader);
		    properties.CharCountWithSpace = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);  break; }
		case 6: { properties.ApplicationName = ReadElementText2(reader);  break; }
		case 7: { value = ReadElementText2(reader);
		    properties.DocSecurity = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);  break; }
		case 8: { value = ReadElementText2(reader);
		    properties.SetDocumentSummaryProperty(PIDDSI.LineCount, int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));  break; }
		case 9: { value = ReadElementText2(reader);
		    properties.SetDocumentSummaryProperty(PIDDSI.ParCount, int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));  break; }
		case 10: { properties.Company = ReadElementText2(reader);  break; }
		case 11: { properties.Manager = ReadElementText2(reader);  break; }
		default: { reader.Skip();  break; }
		}
	}
}
}
