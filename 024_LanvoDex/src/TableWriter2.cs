/*
 * Writes a table's rows into the document model as text plus paragraph and table property groups.
 * WriteTableRows treats each child of a node as one row set and lets BuildCellBoundaries write
 * every cell's content and per-cell paragraph groups. It serializes the returned boundary record
 * with SerializeBinary as the sprmTDefTable payload, then appends row-end text and inserts the row
 * group at the new text position. The shared nestingLevel field rises by one per visible node
 * being written and feeds every sprmPItap value and the inner-cell markers.
 */
using System;
using System.IO;

internal class TableWriter2
{
	/// <summary>
	/// Starts at 1 for a top-level table; any value above 1 selects the nested-table branches in
	/// both methods.
	/// </summary>
	private int nestingLevel = 1;

	/// <summary>
	/// The record writes itself through a BinaryWriter onto an in-memory stream, and the bytes
	/// written are returned.
	/// </summary>
	internal byte[] SerializeBinary(RecordBase record)
	{
		MemoryStream memoryStream = new MemoryStream();
		record.Write(new BinaryWriter(memoryStream));
		memoryStream.Flush();
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Builds one cell's property block from four all-zero border specs, one fixed cell format, and
	/// a length equal to the row width converted from points to twips and cast to short, so the
	/// converted width must fit in a short.
	/// </summary>
	public BorderSpec2 CreateTableProps(TableRow row)
	{
		BorderSpec2 props = new BorderSpec2();
		props.Third(new BorderSpec(0, 0, 0, 0, fAdjustTableRight: false, fTableCellSpacingDefault: false));
		props.First(new BorderSpec(0, 0, 0, 0, fAdjustTableRight: false, fTableCellSpacingDefault: false));
		props.Second(new BorderSpec(0, 0, 0, 0, fAdjustTableRight: false, fTableCellSpacingDefault: false));
		props.Fourth(new BorderSpec(0, 0, 0, 0, fAdjustTableRight: false, fTableCellSpacingDefault: false));
		props.Header(new CellFormat2(0, CellFormat2.TextFlow.grpfTFlrtb, CellFormat2.VerticalMergeFlag.fvmClear, CellFormat2.VerticalAlign.vaTop, CellFormat2.WidthKind.ftsDxa, Fit: false, GutterTextAlign: false, CondStyle: false));
		props.Length((short)UnitConverter.PointsToTwips((double)row.Width()));
		return props;
	}

	private CellBoundaryRecord BuildCellBoundaries(EntryCollection2 rows, ContentContainer container)
	{
		CellBoundaryRecord result = new CellBoundaryRecord();
		result.CellCount((short)rows.Entries().Count);
		// The current text is saved so that nested tables can write it back after all cells are
		// done.
		string text = container.CurrentText();
		if (nestingLevel > 1)
		{
			container.Write("");
		}
		for (int i = 0; i < rows.Entries().Count; i++)
		{
			BorderSpec2 props = CreateTableProps((TableRow)rows.Entries()[i]);
			result.CellProperties().Add(props);
			if (i == 0)
			{
				// Seeding the list with -600 gives it one more item than there are entries, so
				// Boundaries()[i] is the left edge of entry i. For lengths 1000 and 2000 the list
				// becomes -600, 400, 2400.
				result.Boundaries().Add((short)(-600));
			}
			result.Boundaries().Add((short)((short)result.Boundaries()[i] + props.Length()));
			// An entry with no cells gets one default TextFormat, so the cell loop below writes at
			// least one cell.
			if (((TableRow)rows.Entries()[i]).Cells().Count == 0)
			{
				((TableRow)rows.Entries()[i]).Cells().Add(new TextFormat());
			}
			for (int j = 0; j < ((TableRow)rows.Entries()[i]).Cells().Count; j++)
			{
				if (j == ((TableRow)rows.Entries()[i]).Cells().Count - 1 && nestingLevel == 1)
				{
					container.Write("");
				}
				((CellElement)((TableRow)rows.Entries()[i]).Cells()[j]).Write(container);
				if (((TableRow)rows.Entries()[i]).Cells()[j] is VisitableNode)
				{
					TextFormat format = new TextFormat();
					format.Write((IVisitorAcceptor)container);
				}
				// After every cell, a paragraph group marking in-table at depth nestingLevel is
				// appended, so there is one format group per cell.
				container.Write("");
				EntryGroup cellGroup = new EntryGroup();
				cellGroup.Length(0);
				cellGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[1] { 1 }));
				cellGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, nestingLevel));
				cellGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[4] { 198, 90, 254, 0 }));
				container.Document().ParagraphFormats().Append(cellGroup);
			}
			// Nested tables also append one inner-table-cell group per entry, after its cells.
			if (nestingLevel > 1)
			{
				EntryGroup innerGroup = new EntryGroup();
				innerGroup.Length(0);
				innerGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell, new byte[1] { 1 }));
				container.Document().ParagraphFormats().Append(innerGroup);
			}
			if (((TableRow)rows.Entries()[i]).Cells().Count == 0)
			{
				TextRun3 textRun = container.Document().Text();
				if (nestingLevel > 1)
				{
					textRun.Append("");
				}
				else
				{
					textRun.Append("");
				}
				container.Document().ParagraphEnds().Add(container.Document().Text().Position());
				EntryGroup rowGroup = new EntryGroup();
				rowGroup.Length(0);
				rowGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[1] { 1 }));
				rowGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, nestingLevel));
				rowGroup.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[4] { 198, 90, 254, 0 }));
				container.Document().ParagraphFormats().Insert(rowGroup, container.Document().Text().Position());
			}
		}
		if (nestingLevel > 1)
		{
			container.Write(text);
		}
		return result;
	}

	public void WriteTableRows(VisitableNode node, ContentContainer container)
	{
		if (node != null)
		{
			if (node.Visible())
			{
				// A visible node opens one deeper table level. The finally block undoes the
				// increment even if writing throws, which keeps the shared counter balanced across
				// calls.
				nestingLevel++;
			}
			try
			{
				foreach (object item in node.Children())
				{
					// Every child must be an EntryCollection2; any other type makes the cast
					// throw.
					EntryCollection2 rows = (EntryCollection2)item;
					EntryGroup group = new EntryGroup();
					if (node.Visible())
					{
						group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInnerTableCell, new byte[1] { 1 }));
					}
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFInTable, new byte[1] { 1 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc90, node.Level()));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPFTtp, new byte[1] { 1 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPItap, nestingLevel));
					// BuildCellBoundaries runs here, so all cell content and per-cell groups are
					// written to the container before this row's end text and group.
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable, SerializeBinary((RecordBase)BuildCellBoundaries(rows, container))));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTlp, new byte[4] { 0, 0, 160, 4 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableWidth, new byte[3] { 1, 0, 0 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFAutofit, new byte[1]));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDyaRowHeight, (short)UnitConverter.PointsToTwips((double)rows.RowHeight())));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTWidthIndent, new byte[3] { 3, 0, 0 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTRsid, new byte[4] { 120, 34, 215, 0 }));
					group.Entries().Add(Sprm.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc, node.Level()));
					TextRun3 textRun = container.Document().Text();
					if (node.Visible())
					{
						textRun.Append("");
					}
					else
					{
						textRun.Append("");
					}
					// The paragraph end and the group insertion both use the text position after
					// the row-end text is appended, so the row group lands after the cell content.
					container.Document().ParagraphEnds().Add(container.Document().Text().Position());
					group.Recalculate();
					container.Document().ParagraphFormats().Insert(group, container.Document().Text().Position());
				}
			}
			finally
			{
				if (node.Visible())
				{
					nestingLevel--;
				}
			}
		}
	}
}
