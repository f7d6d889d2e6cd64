/*
 * Reads worksheet XML through an XmlTextReader into the SheetContext held in relationships. It
 * dispatches each child element by local name and skips any it does not handle. ReadSheetElement
 * is the main entry: it sets master mode and walks the children, handing some to ReadRowElement
 * and ReadBracketedName and passing numeric values 1 to 48 to ApplyStyle. It then calls
 * ProcessRows, which renumbers page references and style items using the entries list.
 * ReadDataElement separately registers item formatting with the workbook context.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader2
{
	private ItemIndex sheetContext;
	private RecordIndex workbook;
	private WorkbookContext workbookContext;
	private SheetContext relationships;

	private System.Collections.Hashtable cellTexts = new System.Collections.Hashtable();
	private System.Collections.ArrayList elementList = new System.Collections.ArrayList();
	private System.Collections.Hashtable lookupTable;
	/// <summary>
	/// ProcessRows casts elements to CellEntry and reads them by a page reference's Level, for
	/// indices below the count of the context's entry collection.
	/// </summary>
	private System.Collections.ArrayList entries = new System.Collections.ArrayList();

	private string namespaceUri;
	private string pendingText;
	private bool needsFlush;
	private bool isDirty;

	internal WorksheetXmlReader2(RecordIndex recordIndex, ItemIndex itemIndex, SheetContext context, System.Collections.Hashtable table)
	{
		workbook = recordIndex;
		sheetContext = itemIndex;
		relationships = context;
		// The workbook context comes from recordIndex, so recordIndex must be non-null and expose
		// a Context.
		workbookContext = workbook.Context.adbc();
		lookupTable = table;
	}

	/// <summary>
	/// Runs two passes. First, each page reference whose Level is in [0, count) is remapped to the
	/// IndexOfSelf of entries[Level]; out-of-range levels stay as they are. Second, style items
	/// across all entries get one running index from 0. For example, entries holding 2 and 3 styles
	/// get 0,1 and 2,3,4, and Revision becomes 5.
	/// </summary>
	private void ProcessRows()
	{
		int counter = 0;
		int count = relationships.puh().Count;
		PageCollection pages = relationships.put().PeekItems();
		if (pages != null)
		{
			foreach (CellRef cellRef in pages)
			{
				if (cellRef.Level >= 0 && cellRef.Level < count)
				{
					CellEntry entry = (CellEntry)entries[cellRef.Level];
					cellRef.Level = entry.IndexOfSelf;
				}
			}
		}
		for (int i = 0; i < count; i++)
		{
			CellEntry entry = relationships.puh().aicp(i);
			// Entries whose PeekStyleList returns null add nothing to the count.
			if (entry.PeekStyleList() != null)
			{
				for (int j = 0; j < entry.StyleList().Count; j++)
				{
					entry.StyleList()[j].SetIndex(counter++);
				}
			}
		}
		relationships.Revision = counter;
	}

	internal void ReadDataElement(XmlTextReader reader)
	{
		// An empty element returns with the reader still on its start tag. Otherwise the loop
		// stops on the end tag without consuming it.
		ValidateDocument(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				FormulaWriter item = ReadItemEntry(reader);
				if (item.CurrentFormatting != null)
				{
					// The formatting is added to the workbook context, and the index that comes
					// back is stored. Target also keeps the formatting object itself.
					relationships.pum().SetIndex(EnumTextConverter2.AddNewEntry(item.CurrentFormatting, workbookContext));
					relationships.pqx.Target = item.CurrentFormatting;
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	internal void ReadSheetElement(XmlTextReader reader)
	{
		// Master mode is set before validation, so it applies even when the element is empty.
		relationships.ptd(ContentMode.Master);
		ValidateDocument(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				if (reader.IsEmptyElement)
				{
					// An empty element is rejected here because ReadRowElement calls Read on the
					// reader, expecting child content.
					throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 8));
				}
				ReadRowElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				string value = ReadStringValue(reader);
				if (value != null && value == RecordTableEnumerator.b("", 8))
				{
					relationships.IsHeaderShown = false;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
			{
				ReadSectionBody(reader, relationships.pum().GetTransition());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				relationships.pqx.Address = reader.GetAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					int styleIndex = EnumTextConverter2.ParseInt(text);
					// Only values 1 through 48 are applied; anything else leaves Zoom unchanged.
					if (styleIndex >= 1 && styleIndex <= 48)
					{
						ApplyStyle(styleIndex);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
			{
				ReadBracketedName(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				// ReadOuterXml moves the outer reader past the element and keeps its full markup
				// in Detail. A second reader then re-parses that copy to look for a nested value.
				relationships.pqx.Detail = reader.ReadOuterXml();
				XmlTextReader innerReader = XmlHelper.CreateXmlReaderFromStringReader(new StringReader(relationships.pqx.Detail));
				innerReader.Read();
				innerReader.MoveToContent();
				if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
				{
					innerReader.Read();
					innerReader.MoveToContent();
					if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
					{
						innerReader.Read();
						innerReader.MoveToContent();
						if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
						{
							// The third-level element is skipped whole before moving to its
							// sibling.
							innerReader.Skip();
							innerReader.Read();
							innerReader.MoveToContent();
							if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
							{
								innerReader.Read();
								innerReader.MoveToContent();
								if (innerReader.NodeType == XmlNodeType.Element && innerReader.LocalName == RecordTableEnumerator.b("", 8))
								{
									string text = ReadStringValue(innerReader);
									if (text != null)
									{
										int styleIndex = EnumTextConverter2.ParseInt(text);
										if (styleIndex >= 1 && styleIndex <= 48)
										{
											ApplyStyle(styleIndex);
											// Detail is cleared only when a valid value was
											// applied; otherwise the raw markup stays stored.
											relationships.pqx.Detail = null;
										}
									}
								}
							}
						}
					}
				}
				innerReader.Close();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				relationships.pqx.Comment = reader.ReadOuterXml();
			}
			else
			{
				reader.Skip();
			}
		}
		// Renumbering runs only after every child has been read, so it sees the whole sheet.
		ProcessRows();
	}

	private void ApplyStyle(int styleIndex)
	{
		// Every accepted index is stored as Zoom. Values 41 to 48 also pass Color.White to the
		// display and Color.Black to the layer, with the color kind set to Custom.
		relationships.Zoom = styleIndex;
		switch (styleIndex)
		{
		case 41:
		case 42:
		case 43:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
			relationships.pum().BuildDisplay().viv(Color.White);
			relationships.pum().GetLayer().ColorType(ColorKind.Custom);
			relationships.pum().GetLayer().mxf(Color.Black);
			break;
		}
	}

	/// <summary>
	/// For each "v" child, a leading bracketed prefix is removed. For example, "[x]Total" becomes
	/// "Total", while "[x]" alone becomes null and is not passed on. Text starting with '[' but
	/// lacking ']' is kept whole.
	/// </summary>
	private void ReadBracketedName(XmlTextReader reader)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (!(reader.LocalName == "v"))
			{
				reader.Skip();
				continue;
			}
			string text = reader.ReadElementString();
			if (text == null || text.Length <= 0)
			{
				// ReadElementString has already advanced the reader, so continue is enough here.
				continue;
			}
			text = text.Trim();
			if (text.Length > 0 && text[0] == '[')
			{
				int end = text.IndexOf(']');
				if (end != -1)
				{
					if (text.Length > end + 1)
					{
						text = text.Substring(end + 1);
					}
					else
					{
						text = null;
					}
				}
			}
			if (text != null && text.Length > 0)
			{
				// Each non-empty result is passed in turn, in document order.
				relationships.ptd(text);
			}
		}
		// Unlike ReadSheetElement, this consumes the closing tag.
		reader.ReadEndElement();
	}

	internal void ReadRowElement(XmlTextReader reader)
	{
		// The flag is reset to false before reading, so it ends up true only when the element sets
		// it.
		relationships.ptu(false);
		// Set to false only when the ReadLegend branch runs; seriesFound records whether an
		// "iterate" child appeared.
		bool keepDefault = true;
		reader.Read();
		bool seriesFound = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == "iterate")
			{
				seriesFound = true;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					ReadSeriesBody(reader, relationships.pui(), true);
				}
			}
			else if (reader.LocalName == "refMode")
			{
				string mode = ReadStringValue(reader);
				TextBlock2 block = relationships.pui();
				// Text is locked unless the value is exactly "R1C1", so a missing value also locks
				// it.
				block.SetTextLocked(mode != "R1C1");
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				ReadView3D(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				ReadPlotArea(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				ReadOptionalRecord(reader, relationships.pvj().mxs());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				ReadOptionalRecord(reader, relationships.pvo().mxs());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				ReadOptionalRecord(reader, relationships.pvq().mxs());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
			{
				keepDefault = false;
				ReadLegend(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				string flagText = ReadStringValue(reader);
				// An element with no value counts as true.
				if (flagText == null)
				{
					relationships.ptu(true);
				}
				else
				{
					relationships.ptu(EnumTextConverter2.IsBooleanText(flagText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				string alignText = ReadStringValue(reader);
				if (alignText != null)
				{
					relationships.ptd(EnumTextConverter2.ParseHorizontalAlign(alignText));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the row's closing tag so the caller's loop resumes at the next sibling.
		reader.ReadEndElement();
		if (keepDefault)
		{
			relationships.pva(false);
		}
		// For Pie3D or Custom function ids, pva is also given 0, provided needsFlush is false.
		if (!needsFlush && (relationships.puf() == FunctionId.Pie3D || relationships.puf() == FunctionId.Custom))
		{
			relationships.pva(0);
		}
		// Without an "iterate" child, text is locked, the same result as a non-R1C1 refMode.
		if (!seriesFound)
		{
			relationships.pui().SetTextLocked(true);
		}
	}
}
