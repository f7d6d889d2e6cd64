/*
 * Reads an XML part whose root must be an "externalbook" element, copying two root attributes into
 * state reached through registry.Host, keeping each "sheetNames" child as raw outer XML and
 * turning each "sheetData" child into a DefinedName3 with an optional CellLabel. EnsureRootElement
 * must run first: it validates the root and stores the namespace string that ReadRecordList later
 * compares by reference. ReadRecord and ReadLabelAttributes return the reader to the element after
 * scanning attributes, and each leaves the reader past the element it handled.
 */
using System;
using System.Xml;

internal class SheetPartReader
{
	private SheetRegistry registry;

	private string namespaceUri;

	internal SheetPartReader(SheetRegistry registry)
	{
		this.registry = registry;
	}

	internal void ReadRecordList(XmlTextReader reader)
	{
		EnsureRootElement(reader);
		// An empty root passes validation and then yields nothing, and its attributes are not
		// read.
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName;
				if (name == null)
				{
					continue;
				}
				if (name == "DdeItems")
				{
					registry.Host.acym().rfi().aqat = reader.Value;
				}
				else if (name == "OLEItems")
				{
					registry.Host.acym().rfi().aqas = reader.Value;
				}
			}
		}
		// Steps from the root start tag onto its first child node.
		reader.Read();
		try
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == "sheetNames" && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
				{
					registry.Host.acym().rfi().aqar.Add(reader.ReadOuterXml());
				}
				else if (reader.LocalName == "sheetData")
				{
					ReadRecord(reader);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		catch
		{
			return;
		}
	}

	internal void ReadRecord(XmlTextReader reader)
	{
		DefinedName3 definedName = new DefinedName3();
		// The entry is handed to aqau before any of its fields are set.
		registry.Host.acym().rfi().aqau(definedName);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "sheetData")
				{
					definedName.Index = CellTokenMapper.ParseInt32(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.SetName(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.Comment = reader.Value;
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.Prefix = reader.Value;
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.IsExternal = CellTokenMapper.MatchesKeyword(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.IsFunction = CellTokenMapper.MatchesKeyword(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.IsHidden = CellTokenMapper.MatchesKeyword(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.IsStatic = CellTokenMapper.MatchesKeyword(reader.Value);
				}
				else if (reader.LocalName == "sheetData")
				{
					definedName.IsVolatile = CellTokenMapper.MatchesKeyword(reader.Value);
				}
			}
			// After the attribute loop the reader sits on the last attribute, and IsEmptyElement
			// and Read below need it back on the element.
			reader.MoveToElement();
		}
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
			else if (reader.LocalName == "sheetData")
			{
				CellLabel label = new CellLabel();
				definedName.Scope = label;
				ReadLabelAttributes(reader, label);
				// Skip then moves past the whole child element, including any content it has.
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes this record's closing tag so the caller's loop continues at the next sibling.
		reader.ReadEndElement();
	}

	private void ReadLabelAttributes(XmlTextReader reader, CellLabel label)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == "c")
			{
				label.IsHidden = CellTokenMapper.MatchesKeyword(reader.Value);
			}
			else if (reader.LocalName == "c")
			{
				label.Tag = reader.Value;
			}
			else if (reader.LocalName == "c")
			{
				label.Index = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == "c")
			{
				label.Index = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == "r")
			{
				label.Text(reader.Value);
			}
			else
			{
				// Any attribute not matched above ends up here.
				label.Owner = CellTokenMapper.LegendPositionFromName(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	private void EnsureRootElement(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string ns = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(ns))
		{
			throw new RecordException(ErrorCode.InvalidNamespace, "http://schemas.openxmlformats.org/spreadsheetml/2006/main" + ns);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "externalbook")
		{
			throw new ApplicationException("externalbook");
		}
		XmlNameTable nameTable = reader.NameTable;
		// Stores the name-table copy of the namespace, which makes the reference check in
		// ReadRecordList valid.
		namespaceUri = nameTable.Add(ns);
	}
}
