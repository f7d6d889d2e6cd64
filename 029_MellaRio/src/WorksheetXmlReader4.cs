/*
 * Reads an XML document of external links with a forward-only XmlTextReader and turns each
 * recognised child of its root into an ExternalReference2 of book, OLE or DDE kind, added to the
 * workbook obtained through the registry's host. ReadDocument checks the root with ReadRoot and
 * then hands each child element to a reader for its kind. Each helper starts on an element,
 * consumes all of it and leaves the reader on the next node, which keeps every enclosing loop in
 * step. Relation ids are resolved to paths through the relations table given to the constructor,
 * and cached cell values are stored in per-sheet blocks of the reference.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetXmlReader4
{
	SheetRegistry registry;
	/// <summary>
	/// Lookup table passed to RecordXmlReader.FindRecordByKey to turn a relation id into a
	/// FileLocation; when it is null, no path is resolved and targets or locations stay null.
	/// </summary>
	Hashtable relations;
	/// <summary>
	/// Name-table entry for the expected root name, set by ReadRoot.
	/// </summary>
	string rootName;

	internal WorksheetXmlReader4(SheetRegistry registry, Hashtable relations) {
		this.registry = registry;
		this.relations = relations;
	}

	internal void ReadDocument(XmlTextReader reader)
	{
		// ReadRoot leaves the reader on the root element without consuming it, so an empty root
		// can still be detected here.
		ReadRoot(reader);
		if (reader.IsEmptyElement) {
			return;
		}
		reader.Read();
		// The loop ends at the root's end tag; each branch must consume its whole element, or the
		// loop would stall or overrun.
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3)) {
				ReadExternalBook(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3)) {
				ReadOleLink(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3)) {
				ReadDdeLink(reader);
			}
			else {
				reader.Skip();
			}
		}
	}

	void ReadRoot(XmlTextReader reader)
	{
		// Whitespace is kept only where significant, so MoveToContent and the NodeType tests below
		// mostly meet elements.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		rootName = nameTable.Add(RecordTableEnumerator.b("", 4));
		reader.MoveToContent();
		// Anything other than the expected root element as the first content node rejects the
		// whole document with an InvalidFormat RecordException.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 4)) {
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 4));
		}
	}

	private string NormalizePath(string path)
	{
		// Null passes through, so a relation without a path yields a null target instead of
		// throwing here.
		if (path == null) return null;
		return path.Replace(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
	}

	void ReadOleLink(XmlTextReader reader)
	{
		string progId = reader.GetAttribute(RecordTableEnumerator.b("", 0));
		string target = null;
		string relationId = reader.GetAttribute(RecordTableEnumerator.b("", 0));
		if (relationId != null && relations != null) {
			FileLocation file = RecordXmlReader.FindRecordByKey(relations, relationId);
			// The target path is known only when a relation id is present and a relations table
			// exists.
			target = NormalizePath(file.path);
		}
		ExternalReference2 reference = new ExternalReference2(CellValueKind3.Ole);
		if (reader.IsEmptyElement) {
			reader.Skip();
		}
		else {
			reader.Read();
			while (XmlHelper.CheckReader(reader)) {
				if (reader.LocalName == RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement) {
					ReadOleItems(reader, reference);
				}
				else {
					reader.Skip();
				}
			}
		}
		// The sub-address is set only when both the program id and the resolved target exist;
		// otherwise the reference keeps none.
		if (progId != null && target != null) {
			reference.SetSubAddress(progId, target);
		}
		// The reference is added after its items are read, and its index in the external reference
		// list becomes the first value of a sheet reference whose other two values are both fixed
		// at 65534.
		int index = registry.Host.GetWorkbook().GetExternalReferences().Add(reference);
		registry.Host.GetWorkbook().GetSheetReferences().Add((ushort)index, (ushort)65534, (ushort)65534);
	}

	ArrayList ReadOleItems(XmlTextReader reader, ExternalReference2 reference)
	{
		// Items are appended straight into the reference's own parts list, and that same list is
		// returned.
		ArrayList items = reference.Parts();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8)) {
				CellRecord3 item = ReadLinkItem(reader, reference);
				if (item != null) {
					items.Add(item);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8)) {
				reader.Read();
				while (XmlHelper.CheckReader(reader)) {
					if (reader.LocalName == RecordTableEnumerator.b("", 8)) {
						reader.Read();
						while (XmlHelper.CheckReader(reader)) {
							if (reader.LocalName == RecordTableEnumerator.b("", 8)) {
								CellRecord3 value = ReadLinkItem(reader, reference);
								if (value != null) {
									items.Add(value);
								}
							}
							else {
								reader.Skip();
							}
						}
					}
					else {
						reader.Skip();
					}
				}
			}
			else {
				reader.Skip();
			}
		}
		// Consumes this element's end tag so the caller's loop resumes on the next sibling.
		reader.ReadEndElement();
		return items;
	}

	void ReadDdeLink(XmlTextReader reader)
	{
		string service = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		string topic = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		ExternalReference2 reference = new ExternalReference2(CellValueKind3.Dde);
		if (reader.IsEmptyElement) {
			reader.Skip();
		}
		else {
			reader.Read();
			while (XmlHelper.CheckReader(reader)) {
				if (reader.LocalName == RecordTableEnumerator.b("", 15) && !reader.IsEmptyElement) {
					ReadDdeItems(reader, reference);
				}
				else {
					reader.Skip();
				}
			}
		}
		// The address is joined only when both the service and the topic attributes are present.
		if (service != null && topic != null) {
			reference.JoinAddress(service, topic);
		}
		// As with OLE links, the reference is registered after parsing, with a sheet reference
		// whose other two values are fixed at 65534.
		int index = registry.Host.GetWorkbook().GetExternalReferences().Add(reference);
		registry.Host.GetWorkbook().GetSheetReferences().Add((ushort)index, (ushort)65534, (ushort)65534);
	}

	void ReadDdeItems(XmlTextReader reader, ExternalReference2 reference)
	{
		// DDE items sit directly under this element, with no nested wrappers as in ReadOleItems.
		ArrayList items = reference.Parts();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 2)) {
				CellRecord3 item = ReadLinkItem(reader, reference);
				if (item != null) {
					items.Add(item);
				}
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	CellRecord3 ReadLinkItem(XmlTextReader reader, ExternalReference2 reference)
	{
		CellRecord3 item = null;
		// An element without attributes gives no item, but it is still skipped below so the
		// caller's loop advances.
		if (reader.HasAttributes) {
			item = new CellRecord3(reference);
			// Bit value 16 is ORed into the new item's flags, keeping any flags already set.
			item.SetFlags((ushort)(item.Flags() | 16));
			while (reader.MoveToNextAttribute()) {
				// Namespaced attributes are ignored, so only unprefixed attribute names are
				// matched.
				if (reader.NamespaceURI != "") {
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
					item.SetText(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
					item.SetAdvise(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
					item.SetOle(CellTokenMapper.MatchesKeyword(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
					item.SetPreferPicture(CellTokenMapper.MatchesKeyword(reader.Value));
				}
			}
			// Returns from the attributes to the element, so that Skip moves past the whole
			// element.
			reader.MoveToElement();
		}
		reader.Skip();
		return item;
	}

	void ReadExternalBook(XmlTextReader reader)
	{
		string location = null;
		ArrayList sheetNames = null;
		string relationId;
		// When the named attribute is missing, the first attribute of the element is used as the
		// relation id instead.
		if (reader.GetAttribute(RecordTableEnumerator.b("", 2)) == null) {
			relationId = reader.GetAttribute(0);
		}
		else {
			relationId = reader.GetAttribute(RecordTableEnumerator.b("", 2));
		}
		if (relationId != null && relations != null) {
			FileLocation file = RecordXmlReader.FindRecordByKey(relations, relationId);
			location = NormalizePath(file.path);
		}
		ExternalReference2 reference = new ExternalReference2(CellValueKind3.ExternalBook);
		// The reference is added before its children are read, because its index is needed for the
		// per-sheet references created below.
		int referenceIndex = registry.Host.GetWorkbook().GetExternalReferences().Add(reference);
		if (reader.IsEmptyElement) {
			reader.Skip();
		}
		else {
			reader.Read();
			while (XmlHelper.CheckReader(reader)) {
				if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement) {
					sheetNames = ReadSheetNames(reader);
					string[] names = new string[sheetNames.Count];
					// One sheet reference is added per sheet name, with the name's position as
					// both first and last value; three names give (index,0,0), (index,1,1) and
					// (index,2,2).
					for (int i = 0; i < sheetNames.Count; i++) {
						names[i] = (string)sheetNames[i];
						registry.Host.GetWorkbook().GetSheetReferences().Add((ushort)referenceIndex, (ushort)i, (ushort)i);
					}
					reference.SheetNames(names);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement) {
					ReadDefinedNames(reader, reference);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement) {
					ReadSheetDataSet(reader, reference);
				}
				else {
					reader.Skip();
				}
			}
		}
		// The location is set last and is null when no relation could be resolved.
		reference.Location(location);
	}

	ArrayList ReadSheetNames(XmlTextReader reader)
	{
		ArrayList names = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4)) {
				// A missing attribute adds a null entry, which keeps later names at their
				// positions.
				string name = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				reader.Skip();
				names.Add(name);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return names;
	}

	void ReadDefinedNames(XmlTextReader reader, ExternalReference2 reference)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11)) {
				CellRecord3 definedName = new CellRecord3(reference);
				definedName.SetText(reader.GetAttribute(RecordTableEnumerator.b("", 11)));
				string formula = reader.GetAttribute(RecordTableEnumerator.b("", 11));
				string sheetId = reader.GetAttribute(RecordTableEnumerator.b("", 11));
				reader.Skip();
				// The sheet id is shifted up by one before it is stored; an id of "0" gives index
				// 1. Without the attribute, SetIndex is not called.
				if (sheetId != null) {
					definedName.SetIndex(CellTokenMapper.ParseInt32(sheetId) + 1);
				}
				// An empty formula string is treated like a missing one and leaves the name
				// without a formula.
				if (formula != null && formula != "") {
					definedName.SetFormula(registry.Host.GetWorkbook(), formula);
				}
				// Each defined name is added to the parts list even when it has no formula or
				// sheet id.
				reference.Parts().Add(definedName);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	void ReadSheetDataSet(XmlTextReader reader, ExternalReference2 reference)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 0)) {
				ReadSheetData(reader, reference);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	void ReadSheetData(XmlTextReader reader, ExternalReference2 reference)
	{
		string sheetId = reader.GetAttribute(RecordTableEnumerator.b("", 8));
		// Blocks are keyed by the parsed sheet id; a repeated id reuses the existing block, so its
		// rows merge.
		SortedEntryList block = reference.GetOrCreateBlock(CellTokenMapper.ParseInt32(sheetId));
		string refreshError = reader.GetAttribute(RecordTableEnumerator.b("", 8));
		if (refreshError != null) {
			// The refresh error text is cached on the block before an empty element returns early,
			// so it is kept even for sheets with no rows.
			block.Cache.SetAttribute(AttributeKind.RefreshError, (object)refreshError);
		}
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement) {
				ReadRow(reader, block);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	void ReadRow(XmlTextReader reader, SortedEntryList block)
	{
		string rowNumber = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		// Row numbers in the document start at 1 and entries start at 0, so a row number of "3"
		// fills entry 2.
		Packet row = block.GetOrAddEntry(CellTokenMapper.ParseInt32(rowNumber) - 1);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement) {
				ReadCell(reader, row);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	void ReadCell(XmlTextReader reader, Packet row)
	{
		string cellReference = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		string type = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 6)) {
				// ReadElementString consumes the child; if several match, the last one's text
				// wins.
				text = reader.ReadElementString();
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		int column = -1;
		int rowIndex = -1;
		object value = null;
		// The column stays -1 when the text or the cell reference is missing, and then no value is
		// stored.
		if (text != null && cellReference != null) {
			DateConverter.ParseCellReference(cellReference, out rowIndex, out column);
			// A missing type is read as a number, the same as the first type compared here.
			if (type == RecordTableEnumerator.b("", 6) || type == null) {
				value = CellTokenMapper.ParseDouble(text);
			}
			else if (type == RecordTableEnumerator.b("", 6)) {
				value = text;
			}
			else if (type == RecordTableEnumerator.b("", 6)) {
				value = CellTokenMapper.MatchesKeyword(text);
			}
			else if (type == RecordTableEnumerator.b("", 6)) {
				bool parsed = true;
				value = ErrorConverter.ParseError(text, out parsed);
				// Text that ErrorConverter cannot parse is kept as the raw string instead of being
				// lost.
				if (!parsed) {
					value = text;
				}
			}
			else {
				// Unrecognised types keep the raw text.
				value = text;
			}
		}
		if (column != -1) {
			row.SetValue(column, value);
		}
	}
}
