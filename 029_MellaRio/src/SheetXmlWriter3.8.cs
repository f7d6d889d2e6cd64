/*
 * Writes parts of a worksheet as XML through an XmlTextWriter: a dimension-style element with
 * default metrics, a cols element of merged column ranges, a numFmts list, and row data from two
 * cell-collection sources. Each method reads state reached through aizg, aizh, aizi and context;
 * widths are divided by context.ahgx().fgq(), so each width goes out in units of that value.
 * WriteBlocks stores CountCellEntries in cellEntryCount before any WriteRows call. WriteColumns
 * relies on WriteColumnRange, which relies on GetColumnPixelWidth.
 */
using System.Xml;

internal partial class SheetXmlWriter3
{
	private void WriteSheetFormatPr(XmlTextWriter xmlWriter)
	{
		double defaultWidth;
		xmlWriter.WriteStartElement("dimension");
		// Stays 0 when atvn() is 0; otherwise it is atvn() plus 5/fgq(), e.g. atvn() 8 and fgq() 7
		// give about 8.714.
		defaultWidth = 0.0;
		if (this.aizg.ardu().xma().atvn() != 0.0)
		{
			defaultWidth = this.aizg.ardu().xma().atvn() + 5.0 / (double)this.context.ahgx().fgq();
		}
		xmlWriter.WriteAttributeString("descent", ValueConverter4.adru(defaultWidth));
		xmlWriter.WriteAttributeString("dyDescent", ValueConverter4.adru(this.aizg.ardu().xlm()));
		// The underline flag is written when xlz() is false, not when it is true.
		if (!this.aizg.ardu().xlz())
		{
			xmlWriter.WriteAttributeString("underline", "1");
		}
		if (this.aizg.ardu().xlj())
		{
			xmlWriter.WriteAttributeString("italic", "1");
		}
		// ascent and val are left out entirely when their source is 0.
		if (this.aizg.ardu().xlf() != 0)
		{
			xmlWriter.WriteAttributeString("ascent", ValueConverter4.adru(this.aizg.ardu().xlf()));
		}
		if (this.aizg.ardu().xla() != 0)
		{
			xmlWriter.WriteAttributeString("val", ValueConverter4.adru(this.aizg.ardu().xla()));
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteColumns(XmlTextWriter xmlWriter)
	{
		ColumnFormat columnFormat = this.aizg.ardu().xma();
		// With no entries, cols is written only if a default column exists and its apeu() is true.
		if (columnFormat.Count == 0)
		{
			if (columnFormat.atvj == null || !columnFormat.atvj.apeu())
			{
				return;
			}
		}
		xmlWriter.WriteStartElement("cols");
		CellEntry defaultColumn = columnFormat.atvj;
		// Left at 16383 when there is no usable default, which is also the upper bound for the
		// trailing default range.
		int defaultStart = 16383;
		if (defaultColumn != null)
		{
			if (defaultColumn.apeu())
			{
				CellEntry copy = new CellEntry(defaultColumn.apeh(), this.aizg, columnFormat.atvn(), defaultColumn);
				defaultColumn = copy;
				defaultStart = copy.apeh();
			}
			else
			{
				defaultColumn = null;
			}
		}
		int nextColumn = 0;
		int index = 0;
		while (index < columnFormat.Count)
		{
			CellEntry column = columnFormat.atvp(index);
			// Fills the gap before this column with the default entry, starting no lower than
			// defaultStart; e.g. nextColumn 3, defaultStart 2 and a column at 8 write 0-based
			// columns 3 to 7.
			if (column.apeh() - nextColumn != 0 && defaultColumn != null && column.apeh() > defaultStart)
			{
				if (nextColumn < defaultStart)
				{
					nextColumn = defaultStart;
				}
				defaultColumn.apei(nextColumn);
				this.WriteColumnRange(xmlWriter, defaultColumn, column.apeh() - nextColumn - 1);
			}
			column.apeo();
			int span = 0;
			index++;
			while (index < columnFormat.Count)
			{
				CellEntry following = columnFormat.atvp(index);
				// A run grows only while the next entry sits at the next index and
				// column.apei(following) returns true; on a break index steps back so the outer
				// increment lands on the breaking entry.
				if (following.apeh() != column.apeh() + span + 1 || !column.apei(following))
				{
					index--;
					break;
				}
				span++;
				index++;
			}
			this.WriteColumnRange(xmlWriter, column, span);
			// Marks the first index after the run, used to size the next gap.
			nextColumn = column.apeh() + span + 1;
			index++;
		}
		// The remaining columns from nextColumn up to 16383 get the default entry.
		if (defaultColumn != null && nextColumn <= 16383)
		{
			if (nextColumn < defaultStart)
			{
				nextColumn = defaultStart;
			}
			defaultColumn.apei(nextColumn);
			this.WriteColumnRange(xmlWriter, defaultColumn, 16383 - nextColumn);
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteColumnRange(XmlTextWriter xmlWriter, CellEntry column, int span)
	{
		string text = null;
		xmlWriter.WriteStartElement("col");
		// min and max are 1-based, so 0-based start s with span n writes min s+1 and max s+1+n.
		xmlWriter.WriteAttributeString("min", ValueConverter4.adtj(column.apeh() + 1));
		int styleIndex = column.apeo();
		// Style indices 15, 4095 and 0 and any index missing from asne write no style attribute.
		if (styleIndex != 15 && styleIndex != 4095 && styleIndex != 0 && this.aizi.asne.ContainsKey(styleIndex))
		{
			text = (string)this.aizi.asne[styleIndex];
		}
		xmlWriter.WriteAttributeString("max", ValueConverter4.adtj(column.apeh() + 1 + span));
		double width = (double)this.GetColumnPixelWidth(column) / (double)this.context.ahgx().fgq();
		xmlWriter.WriteAttributeString("width", ValueConverter4.adru(width));
		if (text != null)
		{
			xmlWriter.WriteAttributeString("style", text);
		}
		// hidden wins over collapsed; only one of them is written.
		if (column.apep())
		{
			xmlWriter.WriteAttributeString("hidden", "1");
		}
		else if (column.apet())
		{
			xmlWriter.WriteAttributeString("collapsed", "1");
		}
		xmlWriter.WriteAttributeString("customHeight", "1");
		if (column.apem() != 0)
		{
			xmlWriter.WriteAttributeString("s", ValueConverter4.adru(column.apem()));
		}
		if (column.apes())
		{
			xmlWriter.WriteAttributeString("bestFit", "1");
		}
		xmlWriter.WriteEndElement();
	}

	private int GetColumnPixelWidth(CellEntry column)
	{
		Workbook2 workbook = this.context.ahgx();
		double width = column.apej();
		int pixels;
		// With fgq() 7 and fgp() 128 the padding is 4: width 0.5 gives (int)(0.5*11+0.5) = 6
		// pixels, width 10 gives 70+4 = 74.
		if (width <= 1.0)
		{
			pixels = (int)(width * (double)(workbook.fgq() + (int)((double)workbook.fgq() * workbook.fgp() / 256.0 + 0.5)) + 0.5);
		}
		else
		{
			pixels = (int)(width * (double)workbook.fgq() + 0.5);
			int padding = (int)((double)workbook.fgq() * workbook.fgp() / 256.0 + 0.5);
			pixels += padding;
		}
		return pixels;
	}

	private void WriteCustomEntries(XmlTextWriter xmlWriter)
	{
		// A null or empty rnf writes no numFmts element at all.
		if (this.aizh.rnf == null || this.aizh.rnf.Count == 0)
		{
			return;
		}
		xmlWriter.WriteStartElement("numFmts");
		for (int i = 0; i < this.aizh.rnf.Count; i++)
		{
			CustomEntry entry = (CustomEntry)this.aizh.rnf[i];
			xmlWriter.WriteStartElement("numFmt");
			xmlWriter.WriteAttributeString("numFmtId", ValueConverter4.adrv(entry.aywg.ahoc()));
			if (entry.aywf != null && entry.aywf.Length > 0)
			{
				xmlWriter.WriteAttributeString("color", null, entry.aywf);
			}
			// pos is written only when aywh equals 2.
			if (entry.aywh == 2)
			{
				xmlWriter.WriteAttributeString("pos", entry.aywg.ahoa());
			}
			if (entry.aywg.ahnz() != null && entry.aywg.ahnz().Length > 0)
			{
				xmlWriter.WriteAttributeString("name", entry.aywg.ahnz());
			}
			string text = entry.aywg.ahob();
			if (text != null && text.Length > 0)
			{
				xmlWriter.WriteAttributeString("formatCode", text);
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	private int CountCellEntries()
	{
		// Starts at 1, then adds one per cell in each argw collection and one per group in each
		// chunk's zpk list.
		int count = 1;
		for (int i = 0; i < this.aizg.argw().Count; i++)
		{
			CellCollection2 cells = this.aizg.argw().aalk(i);
			for (int j = 0; j < cells.CellCount; j++)
			{
				count++;
			}
		}
		if (this.aizg.arcb == null)
		{
			return count;
		}
		for (int i = 0; i < this.aizg.arcb.Count; i++)
		{
			ChunkInfo chunk = this.aizg.arcb.nda(i);
			if (chunk.zpk == null)
			{
				continue;
			}
			for (int j = 0; j < chunk.zpk.Count; j++)
			{
				count++;
			}
		}
		return count;
	}

	private void WriteSheetData(XmlTextWriter xmlWriter)
	{
		RowCollection4 chunks = this.aizg.arcb;
		if (chunks == null || chunks.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < chunks.Count; i++)
		{
			ChunkInfo chunk = chunks.nda(i);
			this.CountCellEntries();
			CellGroupList groups = chunk.zpk;
			if (groups == null || groups.Count == 0)
			{
				continue;
			}
			for (int j = 0; j < groups.Count; j++)
			{
				CellCollection2 cells = groups.zth(j).syy;
				cells.SplitCells();
				// SplitCells runs before the test, so the cell count checked is the one after
				// splitting; collections that are empty or for which HasFormulaCells(false) is
				// true are skipped.
				if (cells.CellCount != 0 && !cells.HasFormulaCells(false))
				{
					this.WriteRows(xmlWriter, cells, false);
				}
			}
		}
	}

	private void WriteBlocks(XmlTextWriter xmlWriter)
	{
		if (this.aizg.argw().Count == 0)
		{
			return;
		}
		// Stored before any WriteRows call, so cellEntryCount is set while the rows are written.
		this.cellEntryCount = this.CountCellEntries();
		for (int i = 0; i < this.aizg.argw().Count; i++)
		{
			CellCollection2 cells = this.aizg.argw().aalk(i);
			cells.SplitCells();
			if (cells.CellCount != 0 && !cells.HasFormulaCells(false))
			{
				this.WriteRows(xmlWriter, cells, false);
			}
		}
	}
}
