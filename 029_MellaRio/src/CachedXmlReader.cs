/*
 * Reads a streamed XML document of external links and registers each recognized child of the root
 * as a Hyperlink3 in the book reached through the index's context. ReadDocument checks the root
 * and then hands each child element to a reader that builds a link of kind ExternalWorkbook, Ole
 * or Dde. These readers fill the link's entries, sheet names or cached rows from nested elements,
 * then add it to the book's external links and extern sheet references. Relationship ids are
 * resolved to file paths through the shared path table. Nested readers start on their element and
 * leave the reader past its end, so each caller's loop resumes at the next sibling.
 */
using System;
using System.Collections;
using System.Xml;

#pragma warning disable

internal class CachedXmlReader
{
	/// <summary>
	/// Source of the book, reached through Context.GetBook(), that receives links and extern sheet
	/// references.
	/// </summary>
	private RecordIndex index_;
	/// <summary>
	/// May be null; relationship ids are then never resolved and link paths stay null.
	/// </summary>
	private Hashtable pathEntries_;
	private string rootName_;

	internal CachedXmlReader(RecordIndex index, Hashtable pathEntries)
	{
		index_ = index;
		pathEntries_ = pathEntries;
	}

	/// <summary>
	/// Stops at the root's end tag without consuming it; an empty root yields no links.
	/// </summary>
	internal void ReadDocument(XmlTextReader reader)
	{
		ReadRootElement(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips non-content nodes; remaining text nodes are skipped so the loop
			// always advances.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				ReadExternalBook(reader);
			}
			else if (reader.LocalName == "")
			{
				ReadOleLink(reader);
			}
			else if (reader.LocalName == "")
			{
				ReadDdeLink(reader);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Attributes are read first because GetAttribute only works while the reader is still on this
	/// element.
	/// </summary>
	private void ReadOleLink(XmlTextReader reader)
	{
		string address = reader.GetAttribute("");
		string path = null;
		string relationId = reader.GetAttribute("");
		if (relationId != null && pathEntries_ != null)
		{
			FilePathInfo entry = XmlEntryReader.FindEntryByName(pathEntries_, relationId);
			path = NormalizePath(entry.Path);
		}
		Hyperlink3 link = new Hyperlink3(RecordKind2.Ole);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlElementSerializer.ValidateXmlReader(reader))
			{
				if (reader.LocalName == "" && !reader.IsEmptyElement)
				{
					ReadOleItems(reader, link);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// The prefixed address is set only when both the address attribute and a resolved path
		// exist.
		if (address != null && path != null)
		{
			link.SetAddressWithPrefix(address, path);
		}
		// The index returned by Add identifies this link in the extern sheet reference; the same
		// fixed 65534 is passed for both sheet bounds here and for DDE links, while workbook links
		// pass real sheet positions.
		int linkIndex = index_.Context.GetBook().GetExternalLinks().Add(link);
		index_.Context.GetBook().GetExternSheets().AddReference((ushort)linkIndex, (ushort)65534, (ushort)65534);
	}

	/// <summary>
	/// Items are added directly to the link's own entry list, so the returned list is already
	/// attached. Items are accepted as direct children or two levels down; null results from
	/// ReadItem are dropped.
	/// </summary>
	private ArrayList ReadOleItems(XmlTextReader reader, Hyperlink3 link)
	{
		ArrayList items = link.Entries();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				CellRecord3 item = ReadItem(reader, link);
				if (item != null)
				{
					items.Add(item);
				}
			}
			else if (reader.LocalName == "")
			{
				reader.Read();
				while (XmlElementSerializer.ValidateXmlReader(reader))
				{
					if (reader.LocalName == "")
					{
						reader.Read();
						while (XmlElementSerializer.ValidateXmlReader(reader))
						{
							if (reader.LocalName == "")
							{
								CellRecord3 item = ReadItem(reader, link);
								if (item != null)
								{
									items.Add(item);
								}
							}
							else
							{
								reader.Skip();
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes this element's end tag so the caller's loop sees the next sibling.
		reader.ReadEndElement();
		return items;
	}

	/// <summary>
	/// A null path stays null, so a table entry without a path leaves the link unset.
	/// </summary>
	private string NormalizePath(string path)
	{
		if (path == null)
		{
			return null;
		}
		return path.Replace("", "");
	}

	private void ReadDdeLink(XmlTextReader reader)
	{
		string service = reader.GetAttribute("");
		string topic = reader.GetAttribute("");
		Hyperlink3 link = new Hyperlink3(RecordKind2.Dde);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlElementSerializer.ValidateXmlReader(reader))
			{
				if (reader.LocalName == "" && !reader.IsEmptyElement)
				{
					ReadDdeItems(reader, link);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// JoinParts runs only when both attributes are present.
		if (service != null && topic != null)
		{
			link.JoinParts(service, topic);
		}
		int linkIndex = index_.Context.GetBook().GetExternalLinks().Add(link);
		index_.Context.GetBook().GetExternSheets().AddReference((ushort)linkIndex, (ushort)65534, (ushort)65534);
	}

	private void ReadDdeItems(XmlTextReader reader, Hyperlink3 link)
	{
		ArrayList items = link.Entries();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				CellRecord3 item = ReadItem(reader, link);
				if (item != null)
				{
					items.Add(item);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns null for an element without attributes; either way the element is skipped, so the
	/// caller never has to advance the reader.
	/// </summary>
	private CellRecord3 ReadItem(XmlTextReader reader, Hyperlink3 link)
	{
		CellRecord3 item = null;
		if (reader.HasAttributes)
		{
			item = new CellRecord3(link);
			// ORs bit 16 into the existing flags, keeping other bits: flags 3 become 19.
			item.SetFlags((ushort)(item.Flags() | 16));
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == "")
				{
					item.SetText(reader.Value);
				}
				else if (reader.LocalName == "")
				{
					item.SetOle(EnumTextConverter2.IsBooleanText(reader.Value));
				}
				else if (reader.LocalName == "")
				{
					item.SetAdvise(EnumTextConverter2.IsBooleanText(reader.Value));
				}
				else if (reader.LocalName == "")
				{
					item.SetPreferPicture(EnumTextConverter2.IsBooleanText(reader.Value));
				}
			}
			// Returns from the attributes to the element so the following Skip passes over the
			// whole element.
			reader.MoveToElement();
		}
		reader.Skip();
		return item;
	}

	/// <summary>
	/// The link is added before its children are read so its index is known when a reference is
	/// created for each sheet name.
	/// </summary>
	private void ReadExternalBook(XmlTextReader reader)
	{
		string path = null;
		ArrayList names = null;
		string relationId;
		// Without the named attribute, the element's first attribute is taken as the relationship
		// id.
		if (reader.GetAttribute("") == null)
		{
			relationId = reader.GetAttribute(0);
		}
		else
		{
			relationId = reader.GetAttribute("");
		}
		if (relationId != null && pathEntries_ != null)
		{
			FilePathInfo entry = XmlEntryReader.FindEntryByName(pathEntries_, relationId);
			path = NormalizePath(entry.Path);
		}
		Hyperlink3 link = new Hyperlink3(RecordKind2.ExternalWorkbook);
		int linkIndex = index_.Context.GetBook().GetExternalLinks().Add(link);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlElementSerializer.ValidateXmlReader(reader))
			{
				if (reader.LocalName == "" && !reader.IsEmptyElement)
				{
					names = ReadNames(reader);
					string[] sheetNames = new string[names.Count];
					for (int i = 0; i < names.Count; i++)
					{
						sheetNames[i] = (string)names[i];
						// Each sheet position i gets a one-sheet reference (linkIndex, i, i); two
						// names on link 3 give (3,0,0) and (3,1,1).
						index_.Context.GetBook().GetExternSheets().AddReference((ushort)linkIndex, (ushort)i, (ushort)i);
					}
					link.SubAddresses(sheetNames);
				}
				else if (reader.LocalName == "" && !reader.IsEmptyElement)
				{
					ReadDefinedNames(reader, link);
				}
				else if (reader.LocalName == "" && !reader.IsEmptyElement)
				{
					ReadSheetDataSet(reader, link);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Set after all children are read; stays null when no relationship id was resolved.
		link.Location(path);
	}

	private void ReadSheetDataSet(XmlTextReader reader, Hyperlink3 link)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				ReadSheetData(reader, link);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// The sheet id attribute keys the detail list, so repeated ids share one list of rows.
	/// </summary>
	private void ReadSheetData(XmlTextReader reader, Hyperlink3 link)
	{
		string sheetId = reader.GetAttribute("");
		SortedRecordList2 rows = link.GetOrCreateDetail(EnumTextConverter2.ParseInt(sheetId));
		string refreshError = reader.GetAttribute("");
		if (refreshError != null)
		{
			rows.GetStore().SetValue(ContentKind.RefreshError, refreshError);
		}
		// An empty element has no end tag, so it is skipped here instead of reaching
		// ReadEndElement.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "" && !reader.IsEmptyElement)
			{
				ReadRow(reader, rows);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRow(XmlTextReader reader, SortedRecordList2 rows)
	{
		string rowNumber = reader.GetAttribute("");
		// Row numbers are 1-based in the XML and 0-based as record keys: row "5" becomes key 4.
		Packet row = rows.GetOrAddRecord(EnumTextConverter2.ParseInt(rowNumber) - 1);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "" && !reader.IsEmptyElement)
			{
				ReadCell(reader, row);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Called only for non-empty elements, because it reads children and then expects an end tag.
	/// </summary>
	private void ReadCell(XmlTextReader reader, Packet row)
	{
		string address = reader.GetAttribute("");
		string type = reader.GetAttribute("");
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				// ReadElementString also moves past the element; if several match, the last text
				// wins.
				text = reader.ReadElementString();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Column stays -1 unless both text and address exist, so cells without value text are not
		// written.
		int column = -1;
		int rowIndex = -1;
		object value = null;
		if (text != null && address != null)
		{
			FormatDetector.ParseCellAddress(address, out rowIndex, out column);
			// A missing type attribute falls into the numeric branch, so the text is parsed as a
			// double.
			if (type == "" || type == null)
			{
				value = EnumTextConverter2.ParseDouble(text);
			}
			else if (type == "")
			{
				value = text;
			}
			else if (type == "")
			{
				value = EnumTextConverter2.IsBooleanText(text);
			}
			else if (type == "")
			{
				bool parsed;
				value = CodeConverter.ParseToken(text, out parsed);
				// Text that ParseToken cannot convert is kept as the raw string.
				if (!parsed)
				{
					value = text;
				}
			}
			else
			{
				value = text;
			}
		}
		if (column != -1)
		{
			row.WriteField(column, value);
		}
	}

	/// <summary>
	/// Names keep document order, since their positions become sheet indexes; a missing attribute
	/// adds null.
	/// </summary>
	private ArrayList ReadNames(XmlTextReader reader)
	{
		ArrayList names = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				// Read before Skip, which moves the reader off the element.
				string name = reader.GetAttribute("");
				reader.Skip();
				names.Add(name);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return names;
	}

	private void ReadDefinedNames(XmlTextReader reader, Hyperlink3 link)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "")
			{
				CellRecord3 item = new CellRecord3(link);
				item.SetText(reader.GetAttribute(""));
				string formula = reader.GetAttribute("");
				string sheetId = reader.GetAttribute("");
				reader.Skip();
				if (sheetId != null)
				{
					// The sheet id is shifted up by one: "0" becomes 1; without the attribute the
					// index is left unset.
					item.SetCellIndex(EnumTextConverter2.ParseInt(sheetId) + 1);
				}
				// Empty or missing formulas are not parsed; the book is passed so SetFormula can
				// parse against it.
				if (formula != null && formula != "")
				{
					item.SetFormula(index_.Context.GetBook(), formula);
				}
				link.Entries().Add(item);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRootElement(XmlTextReader reader)
	{
		// Significant handling drops insignificant whitespace nodes before the child loops run.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		rootName_ = nameTable.Add("");
		reader.MoveToContent();
		// Throws CriteriaException when the first content node is not the expected element;
		// otherwise the reader stays on the root start tag so ReadDocument can test
		// IsEmptyElement.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "")
		{
			throw new CriteriaException(StatusCode.UnexpectedElement, "");
		}
	}
}
