/*
 * Reads an XML document whose root must be an "sst" element in a namespace that CellTokenMapper
 * accepts. It fills a shared text list, then creates cells in the item index's schema rows and
 * labels them from that list. ReadWorksheet checks the root and sends "uniqueCount" children to
 * ReadStrings and "sstItem" children to ReadItems, which hands each "t" child to ReadCell.
 * ReadCell can take a label only from texts already read, so "uniqueCount" content must come
 * before the items that point into it. Rich-text children become runs, which are joined into the
 * cell's format text with one segment per run.
 */
using System;
using System.Xml;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
internal class WorksheetReader7
{
	private RecordIndex parentIndex;
	/// <summary>
	/// Set by ReadRoot to the reader's atomized copy of the root namespace; the reference
	/// comparisons in every read loop depend on it, so ReadRoot must run first.
	/// </summary>
	private string namespaceUri;
	private ItemIndex itemIndex;
	private ColorPalette2 palette;
	/// <summary>
	/// Grows in document order, so an index in ReadCell counts every "t" text read so far, across
	/// all "uniqueCount" elements.
	/// </summary>
	private ArrayList sharedStrings;
	internal WorksheetReader7(RecordIndex parent, ItemIndex wbSerializator)
	{
		parentIndex = parent;
		itemIndex = wbSerializator;
		palette = parentIndex.Context.adbc().rgk();
		sharedStrings = new ArrayList();
	}
	/// <summary>
	/// In each read loop, every pass either skips or consumes one whole child, so the reader always
	/// moves forward. Empty children and children in another namespace are dropped even when their
	/// names match.
	/// </summary>
	internal void ReadWorksheet(XmlTextReader reader)
	{
		ReadRoot(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "sstItem")
			{
				ReadItems(reader);
			}
			else if (reader.LocalName == "uniqueCount")
			{
				ReadStrings(reader);
			}
			else
			{
				reader.Skip();
			}
		}
	}
	/// <summary>
	/// ReadEndElement consumes the closing tag, so the caller's loop resumes at the next sibling.
	/// </summary>
	private void ReadStrings(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "t")
			{
				sharedStrings.Add(reader.ReadString());
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
	private void ReadItems(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "t")
			{
				ReadCell(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
	private void ReadCell(XmlTextReader reader)
	{
		// The same attribute value serves twice: as the address passed to AddCellFromAddress and,
		// parsed, as the index into sharedStrings. A missing or empty value throws InvalidFormat.
		string attribute = reader.GetAttribute("xml" + Convert.ToChar(58) + "space");
		if (attribute == null || attribute.Length == 0)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "xml" + Convert.ToChar(58) + "space");
		}
		int index = EnumTextConverter2.ParseInt(reader.GetAttribute("xml" + Convert.ToChar(58) + "space"));
		// An empty element returns here, before any cell is created.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		int styleIndex = itemIndex.Schema.Rows().AddCellFromAddress(attribute);
		CellEntry2 cell = itemIndex.Schema.Rows().EntryAt(styleIndex);
		// An index outside the list leaves the label unset; with 3 texts read, index 3 or -1 does
		// nothing.
		if (index < sharedStrings.Count && index >= 0)
		{
			cell.Label = (string)sharedStrings[index];
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "xml" + Convert.ToChar(58) + "space")
			{
				ReadRichText(reader, cell);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
	private void ReadRichText(XmlTextReader reader, CellEntry2 cell)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// "phoneticPr" children go through ReadRun and may carry a font rule; the other matching
		// children give runs with text only.
		ArrayList runs = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "phoneticPr")
			{
				ValidationPrompt run = ReadRun(reader);
				runs.Add(run);
			}
			else if (reader.LocalName == "xml" + Convert.ToChar(58) + "space")
			{
				ValidationPrompt plainRun = new ValidationPrompt();
				plainRun.Message = CellTokenMapper.UnescapeName(reader.ReadElementString());
				runs.Add(plainRun);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// A fresh segment list replaces any earlier one, so the segments describe only the runs
		// read here.
		cell.Format.Segments(new ArrayList());
		StringBuilder stringBuilder = new StringBuilder();
		// Running offset into the joined text. Runs "Ab" and "cde" give segments (0,2) and (2,3)
		// and the text "Abcde". A run with no message adds no segment and does not move the
		// offset.
		int position = 0;
		for (int i = 0; i < runs.Count; i++)
		{
			ValidationPrompt run = (ValidationPrompt)runs[i];
			if (run.Message == null)
			{
				continue;
			}
			int length = run.Message.Length;
			CellReference item = new CellReference(position, length, itemIndex.Schema.jvf(), true);
			if (run.Rule != null)
			{
				// Only runs with a rule get a font, and the rule writes its settings into it.
				FontInfo2 font = new FontInfo2(itemIndex.Schema.jvf(), null, true);
				run.Rule.ExportTo(font);
				item.Target(font);
			}
			position += length;
			stringBuilder.Append(run.Message);
			cell.Format.Segments().Add(item);
		}
		// The text is set after the segments are built, so their offsets match it.
		cell.Format.UpdateText(stringBuilder.ToString());
	}
	/// <summary>
	/// An empty element throws. Matched children are consumed by ReadRow or ReadElementString,
	/// hence the continue without Skip; a later match overwrites an earlier one.
	/// </summary>
	private ValidationPrompt ReadRun(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "xml" + Convert.ToChar(58) + "space");
		}
		ValidationPrompt run = new ValidationPrompt();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "xml" + Convert.ToChar(58) + "space" && !reader.IsEmptyElement)
			{
				run.Rule = WorksheetReader3.ReadRow(reader, parentIndex, "xml" + Convert.ToChar(58) + "space");
				continue;
			}
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "text" && !reader.IsEmptyElement)
			{
				run.Message = CellTokenMapper.UnescapeName(reader.ReadElementString());
				continue;
			}
			reader.Skip();
		}
		reader.ReadEndElement();
		return run;
	}
	private void ReadRoot(XmlTextReader reader)
	{
		// Significant whitespace is kept, so spaces inside text runs survive.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string rootNamespace = reader.NamespaceURI;
		// The namespace is checked before the element name: a wrong namespace raises
		// CriteriaException and a wrong name raises ApplicationException.
		if (!CellTokenMapper.IsPresent(rootNamespace))
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "sst" + rootNamespace);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "sst")
		{
			throw new ApplicationException("sst");
		}
		XmlNameTable nameTable = reader.NameTable;
		// Adding the namespace to the reader's name table returns the shared instance that the
		// reader's NamespaceURI values use, which makes ReferenceEquals a valid match test.
		namespaceUri = nameTable.Add(rootNamespace);
	}
}
