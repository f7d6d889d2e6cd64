/*
 * Reads one XML element that defines a table within a sheet and builds a CellContext from it.
 * ReadSheetData is the entry point: ReadRoot checks the namespace and the element name, and
 * ReadArea parses the area attribute into a new CellContext, which it appends to the sheet
 * context's collection and stores in currentSheet. ReadSheetData then dispatches each child
 * element to an autofilter reader, to ReadRows for the columns, to ReadOptions for style flags, or
 * to a sort reader. Every later step writes into currentSheet, so ReadArea must run and succeed
 * before any of them.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	/// <summary>
	/// Cast from the reader context in the constructor; only its Host is used here, to build each
	/// new GridSorter.
	/// </summary>
	private SheetRegistry registry;

	private ReaderContext context;

	/// <summary>
	/// Set by ReadRoot to the instance the reader's name table returns for the root namespace, so
	/// it is the same string object the reader reports.
	/// </summary>
	private string namespaceUri;

	private SheetContext sheetContext;

	/// <summary>
	/// Stays at its prior value, null for a new reader, when ReadArea finds no area attribute;
	/// ReadSheetData skips the whole element in that case.
	/// </summary>
	private CellContext currentSheet;

	public CellContext CurrentSheet
	{
		get
		{
			return currentSheet;
		}
		set
		{
			currentSheet = value;
		}
	}

	internal WorksheetReader(ReaderContext _0027)
	{
		registry = (SheetRegistry)_0027.gkd;
		context = _0027;
		sheetContext = context.gjt;
	}

	/// <summary>
	/// Returns without creating anything when the element has no attributes or lacks the area
	/// attribute.
	/// </summary>
	private void ReadArea(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		string area = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		if (area == null)
		{
			reader.MoveToElement();
			return;
		}
		CellRange7 range = CellTokenMapper.ParseArea(area);
		// The new context is appended to the collection before its attributes are parsed, so an
		// exception in the loop below leaves a partly filled entry there.
		currentSheet = new CellContext(sheetContext.jtp());
		currentSheet.SetFirstRow(range.StartRow);
		currentSheet.SetFirstColumn(range.EndRow);
		currentSheet.SetLastRow(range.StartColumn);
		currentSheet.SetLastColumn(range.EndColumn);
		sheetContext.jtp().Append(currentSheet);
		// Held until all attributes are read so that the totals count and its show flag are set
		// together; if this stays null, neither is touched.
		string pendingCount = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetId(CellTokenMapper.ParseInt32(reader.Value));
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetName(reader.Value);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetDisplayName(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetComment(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetInsertRow(CellTokenMapper.MatchesKeyword(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetHeaderRowCount(CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				pendingCount = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				// Recognised attribute whose value is not used.
				string ignored = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetPublished(CellTokenMapper.MatchesKeyword(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				// Six separate attributes fill DxfIds[0] to DxfIds[5], so the array must have at
				// least six entries.
				currentSheet.DxfIds[0] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.DxfIds[1] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.DxfIds[2] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.DxfIds[3] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.DxfIds[4] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.DxfIds[5] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetConnectionId(CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				currentSheet.SetTableType(CellTokenMapper.ParseDataKind(reader.Value));
			}
		}
		// Returns the reader from the last attribute to the element node, so that the caller's
		// IsEmptyElement check and Read act on the element.
		reader.MoveToElement();
		if (pendingCount == null)
		{
			return;
		}
		currentSheet.SetTotalsRowCount(CellTokenMapper.ParseInt32(pendingCount));
		// A count of "2" gives TotalsRowCount 2 and ShowTotalsRow true; "0" gives false.
		currentSheet.SetShowTotalsRow(currentSheet.TotalsRowCount() != 0);
	}

	/// <summary>
	/// A missing area attribute or an empty element skips the element whole. Otherwise the loop
	/// stops on the closing tag and does not consume it.
	/// </summary>
	internal void ReadSheetData(XmlTextReader _0027)
	{
		ReadRoot(_0027);
		ReadArea(_0027);
		if (currentSheet == null || _0027.IsEmptyElement)
		{
			_0027.Skip();
			return;
		}
		_0027.Read();
		while (_0027.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over comments and processing instructions; any remaining
			// non-element node, such as text, is skipped so that the loop keeps advancing.
			_0027.MoveToContent();
			if (_0027.NodeType != XmlNodeType.Element)
			{
				_0027.Skip();
				continue;
			}
			if (_0027.LocalName == RecordTableEnumerator.b("", 13))
			{
				SheetReader3.ReadGroup(_0027, currentSheet.AutoFilter());
			}
			else if (_0027.LocalName == RecordTableEnumerator.b("", 13))
			{
				ReadRows(_0027);
			}
			else if (_0027.LocalName == RecordTableEnumerator.b("", 13))
			{
				ReadOptions(_0027);
			}
			else if (_0027.LocalName == RecordTableEnumerator.b("", 13))
			{
				// A new GridSorter is created each time, so a repeated element replaces the
				// earlier sort state.
				currentSheet.SortState = new GridSorter(registry.Host);
				SheetReader3.ReadSection(_0027, currentSheet.SortState);
			}
			else
			{
				_0027.Skip();
			}
		}
	}

	/// <summary>
	/// With no attributes, the element is skipped and the style name keeps its earlier value.
	/// </summary>
	private void ReadOptions(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		// Reset to a fixed string before the loop, so an element without the style attribute still
		// ends up with this value.
		currentSheet.SetStyleName(RecordTableEnumerator.b("", 14));
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				currentSheet.SetStyleName(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				currentSheet.SetShowFirstColumn(CellTokenMapper.MatchesKeyword(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				currentSheet.SetShowLastColumn(CellTokenMapper.MatchesKeyword(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				currentSheet.SetShowRowStripes(CellTokenMapper.MatchesKeyword(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				currentSheet.SetShowColumnStripes(CellTokenMapper.MatchesKeyword(reader.Value));
			}
		}
		reader.MoveToElement();
		// Skip consumes the element together with any child content, which this method does not
		// read.
		reader.Skip();
	}

	/// <summary>
	/// The columns collection is replaced even when the element is empty. The index counts only
	/// matching child elements, so children A, a comment and B get indices 0 and 1.
	/// </summary>
	private void ReadRows(XmlTextReader reader)
	{
		currentSheet.SetColumns(new TableColumns(currentSheet));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		int index = 0;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				ReadRow(reader, index++);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag; the loop has already stopped with the reader on it.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Attributes that match no name are ignored. The method ends on the element node, so ReadRow's
	/// IsEmptyElement check applies to the element.
	/// </summary>
	private void ReadRecordAttributes(XmlTextReader reader, CellRecord7 record)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.slots[1] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.SetNote(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.SetLevel(CellTokenMapper.ParseInt32(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.ReplaceKind(CellTokenMapper.ParseCellKind2(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.SetTitle(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.slots[0] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.slots[2] = CellTokenMapper.ParseInt32(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				record.ordinal = CellTokenMapper.ParseInt32(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	/// <summary>
	/// The caller has already used up this index, so a row without the name attribute is skipped
	/// and leaves a gap: if the second child has no name, the third still gets index 2.
	/// </summary>
	private void ReadRow(XmlTextReader reader, int index)
	{
		string name = reader.GetAttribute(RecordTableEnumerator.b("", 4));
		if (name == null)
		{
			reader.Skip();
			return;
		}
		// The record joins the collection before its attributes and children are read.
		CellRecord7 record = new CellRecord7(currentSheet.Columns(), CellTokenMapper.UnescapeName(name), index);
		currentSheet.Columns().Add(record);
		ReadRecordAttributes(reader, record);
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
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string aliasFlag = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				// ReadElementString reads the text and moves past the element, so no Skip follows;
				// it throws if the element has child elements.
				string alias = reader.ReadElementString();
				// The flag stays false when its attribute is absent.
				bool aliasFlagValue = false;
				if (aliasFlag != null)
				{
					aliasFlagValue = CellTokenMapper.MatchesKeyword(aliasFlag);
				}
				record.SetAlias(alias, aliasFlagValue);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				record.formula = new XmlColumnProperties();
				// All three values come from attributes of this element; a missing attribute
				// yields null from GetAttribute.
				record.formula.MapId = CellTokenMapper.ParseInt32(reader.GetAttribute(RecordTableEnumerator.b("", 4)));
				record.formula.XPath = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				record.formula.XmlDataType = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				// Only attributes are read here, so Skip is needed to move past the element.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string tagFlag = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				string tag = reader.ReadElementString();
				bool tagFlagValue = false;
				if (tagFlag != null)
				{
					tagFlagValue = CellTokenMapper.MatchesKeyword(tagFlag);
				}
				record.SetTagged(tag, tagFlagValue);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes this column's closing tag, leaving ReadRows on the next sibling.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Significant whitespace handling drops whitespace-only nodes outside xml:space="preserve".
	/// The namespace check runs before the element-name check, and each failure throws its own
	/// exception type.
	/// </summary>
	private void ReadRoot(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(uri))
		{
			throw new RecordException(ErrorCode.UnsupportedNamespace, RecordTableEnumerator.b("", 0) + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 0));
		}
		XmlNameTable names = reader.NameTable;
		// NameTable.Add returns the name table's own string instance for this namespace.
		namespaceUri = names.Add(uri);
	}
}
