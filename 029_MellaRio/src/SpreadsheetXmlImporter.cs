/*
 * Reads one element of a spreadsheet XML stream through an XmlTextReader and records its layout on
 * a WorkbookContext reached through the shared ImportContext. ParseDocument picks the sheet,
 * applies the element's style and print ranges, then dispatches child elements to mutually
 * recursive column, row, header and group parsers, all of which advance the shared m_currentRow
 * and m_currentCol cursors. Column parsing builds the TextLayout's column runs, cell parsing
 * splits those runs and counts style use per run, and row parsing records rows whose cells mostly
 * share one style. Width and height counts gathered along the way let ApplySheetDefaults, which
 * runs last, choose a default width and row height and write the header ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class SpreadsheetXmlImporter
{
	private XmlTextReader m_reader;

	private ImportContext m_context;

	private WorkbookContext m_sheet;

	private TextLayout m_layout;

	/// <summary>
	/// Header ranges are 0-based row and column indexes; -1 means no header block was seen.
	/// </summary>
	private int m_headerRowStart;

	private int m_headerRowEnd;

	private int m_headerColumnStart;

	private int m_headerColumnEnd;

	/// <summary>
	/// Index of the last row or column consumed so far; starting at -1 makes the first one index 0.
	/// </summary>
	private int m_currentRow;

	private int m_currentCol;

	/// <summary>
	/// Style name mapped to the number of rows (or columns) whose height or width differs from
	/// 13.68 (or 64.8); rows and columns at those values are counted in the default counters
	/// instead.
	/// </summary>
	private Hashtable m_rowStyleCounts;

	private Hashtable m_columnStyleCounts;

	private int m_defaultWidthColumnCount;

	private int m_defaultHeightRowCount;

	private int m_definedColumnCount;

	/// <summary>
	/// Last column index used when padding a row's style counts; ParseRow raises it to 1023 once
	/// any row reaches past it.
	/// </summary>
	private int m_maxColumn = 255;

	internal SpreadsheetXmlImporter(ImportContext context)
	{
		m_context = context;
	}

	private void Reset()
	{
		// Sets the cursors and header markers to -1 and replaces the style tallies before each
		// document; the other counters keep their values.
		m_currentRow = m_currentCol = -1;
		m_headerRowStart = m_headerRowEnd = -1;
		m_headerColumnStart = m_headerColumnEnd = -1;
		m_columnStyleCounts = new Hashtable();
		m_rowStyleCounts = new Hashtable();
	}

	private void ApplySheetDefaults()
	{
		if (m_sheet == null)
		{
			return;
		}
		// Header indexes are 0-based, so one is added to each: header rows 0 to 1 produce the
		// numbers 1 and 2 between the fixed string pieces.
		if (m_headerRowEnd != -1)
		{
			StyleRecord4 pageSetup = m_sheet.arfk();
			object[] parts = new object[4];
			parts[0] = CellsColor.b("", 11);
			parts[1] = m_headerRowStart + 1;
			parts[2] = CellsColor.b("", 11);
			parts[3] = m_headerRowEnd + 1;
			pageSetup.nfj(string.Concat(parts));
		}
		if (m_headerColumnEnd != -1)
		{
			m_sheet.arfk().nfh(CellsColor.b("", 11) + DateConverter.anff(m_headerColumnStart) + CellsColor.b("", 11) + DateConverter.anff(m_headerColumnEnd));
		}
		// A column style's count must exceed this threshold to replace 64.8. For example, 0
		// default-height rows and m_definedColumnCount 2 give a threshold of 253; each winning
		// style raises the threshold to its own count.
		int maxCount = m_defaultHeightRowCount + 255 - m_definedColumnCount;
		double columnWidth = 64.8;
		foreach (string styleName in m_columnStyleCounts.Keys)
		{
			int count = (int)m_columnStyleCounts[styleName];
			if (count <= maxCount)
			{
				continue;
			}
			maxCount = count;
			ColumnDefinition column = (ColumnDefinition)m_context.ajbm[styleName];
			if (column != null)
			{
				columnWidth = column.yci();
			}
		}
		m_layout.Zoom = columnWidth;
		// For example, 64.8 / 72 gives 0.9.
		m_layout.Context.ardu().xlf(columnWidth / 72d);
		// Draw runs after Zoom and the ardu value are set, so it sees the chosen width.
		m_layout.Draw(m_currentRow);
		double rowHeight = 13.68;
		// Only row styles used by more rows than the default-height rows can set the height;
		// styles missing from ajbk are skipped without raising the threshold.
		maxCount = m_defaultHeightRowCount;
		foreach (string styleName in m_rowStyleCounts.Keys)
		{
			int count = (int)m_rowStyleCounts[styleName];
			if (count <= maxCount)
			{
				continue;
			}
			CellStyleInfo3 rowStyle = (CellStyleInfo3)m_context.ajbk[styleName];
			if (rowStyle == null)
			{
				continue;
			}
			rowHeight = rowStyle.agpk();
			maxCount = count;
		}
		// Stored in twentieths with rounding: 13.68 * 20 + 0.5 = 274.1, which the cast truncates
		// to 274.
		m_layout.Context.ardu().xjr = (ushort)(rowHeight * 20d + 0.5);
	}

	/// <summary>
	/// Needs m_sheet to be set. Removes each occurrence of m_sheet.arec() followed by a fixed
	/// string, then turns spaces into commas before passing the ranges to nfv.
	/// </summary>
	private void SetPrintRanges(string ranges)
	{
		ranges = ranges.Replace(m_sheet.arec() + CellsColor.b("", 7), "");
		ranges = ranges.Replace(' ', ',');
		ranges = ranges.Replace(CellsColor.b("", 7), CellsColor.b("", 7));
		m_sheet.arfk().nfv(ranges);
	}

	internal void ParseDocument(XmlTextReader xmlReader)
	{
		string styleName = null;
		string printRanges = null;
		// The reader must be on the element itself; the later attribute walk and child loop both
		// move it forward.
		m_reader = xmlReader;
		Reset();
		if (xmlReader.HasAttributes)
		{
			string tableName = null;
			while (xmlReader.MoveToNextAttribute())
			{
				string attributeName = xmlReader.LocalName.ToLower();
				if (attributeName == CellsColor.b("", 19))
				{
					tableName = xmlReader.Value;
				}
				else if (attributeName == CellsColor.b("", 19))
				{
					styleName = xmlReader.Value;
				}
				else if (attributeName == CellsColor.b("", 19))
				{
					printRanges = xmlReader.Value;
				}
			}
			// Without a name value, the sheet comes from the index returned by fff(); otherwise
			// the index is looked up by name. When the element has no attributes, m_sheet keeps
			// whatever it held before.
			if (tableName == null)
			{
				int sheetIndex = m_context.ajbi.ahgx().fff();
				m_sheet = m_context.ajbi.ahgx().few(sheetIndex);
			}
			else
			{
				int sheetIndex = m_context.ajbi.ahgx().few(tableName);
				m_sheet = m_context.ajbi.ahgx().few(sheetIndex);
			}
			// Returns from the last attribute to the element, so IsEmptyElement and Read below act
			// on the element.
			xmlReader.MoveToElement();
		}
		m_layout = new TextLayout(m_context, m_sheet);
		// The layout is registered in the context before the children fill it with runs and lines.
		m_context.ajbu.Add(m_layout);
		ItemAttributes attributes = (ItemAttributes)m_context.ajbt[styleName];
		if (!attributes.IsHidden)
		{
			m_sheet.ardp(false, false);
		}
		if (attributes.Description != null)
		{
			CellFormat4 pageFormat = (CellFormat4)m_context.ajbs[attributes.Description];
			if (pageFormat != null)
			{
				pageFormat.anmv(m_sheet.arfk(), m_context);
			}
		}
		if (printRanges != null)
		{
			SetPrintRanges(printRanges);
		}
		// An empty element is skipped and ApplySheetDefaults is not reached.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (ColorParser.aywd(xmlReader))
		{
			string elementName = xmlReader.LocalName.ToLower();
			// The lookup table is static and built only once, on the first child of the first
			// document; later instances reuse it.
			if (ColorIndexTable.azgz == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(CellsColor.b("", 19), 0);
				dictionary.Add(CellsColor.b("", 19), 1);
				dictionary.Add(CellsColor.b("", 19), 2);
				dictionary.Add(CellsColor.b("", 19), 3);
				dictionary.Add(CellsColor.b("", 19), 4);
				dictionary.Add(CellsColor.b("", 19), 5);
				ColorIndexTable.azgz = dictionary;
			}
			int value;
			if (!ColorIndexTable.azgz.TryGetValue(elementName, out value))
			{
				// Unrecognised children are skipped whole so that the loop moves on to the next
				// sibling.
				xmlReader.Skip();
				continue;
			}
			switch (value)
			{
			case 0:
				ParseColumn();
				break;
			case 1:
				ParseRow();
				break;
			case 2:
				ParseHeaderRows();
				break;
			case 3:
				ParseHeaderColumns();
				break;
			case 4:
				ParseColumnGroup();
				break;
			case 5:
				ParseRowGroup();
				break;
			default:
				xmlReader.Skip();
				break;
			}
		}
		// Runs after every child is parsed, because it depends on the complete width and height
		// tallies and on the final row cursor.
		ApplySheetDefaults();
	}

	private void ParseHeaderColumns()
	{
		if (m_reader.IsEmptyElement)
		{
			m_reader.Skip();
			return;
		}
		// Only the first header block sets the start, so nested or repeated blocks extend a single
		// range. For example, entering at m_currentCol 1 gives a start of 2; after three more
		// columns the end becomes 4.
		if (m_headerColumnStart == -1)
		{
			m_headerColumnStart = m_currentCol + 1;
		}
		m_reader.Read();
		while (ColorParser.aywd(m_reader))
		{
			string elementName = m_reader.LocalName.ToLower();
			if (elementName == CellsColor.b("", 14))
			{
				ParseColumn();
			}
			else if (elementName == CellsColor.b("", 14))
			{
				ParseHeaderColumns();
			}
			else if (elementName == CellsColor.b("", 14))
			{
				ParseColumnGroup();
			}
			else
			{
				m_reader.Skip();
			}
		}
		// If the block contained no columns, the end is set one lower than the start.
		m_headerColumnEnd = m_currentCol;
	}

	/// <summary>
	/// Parses the same children as ParseHeaderColumns but records no header range; nested columns
	/// still advance m_currentCol.
	/// </summary>
	private void ParseColumnGroup()
	{
		if (m_reader.IsEmptyElement)
		{
			m_reader.Skip();
			return;
		}
		m_reader.Read();
		while (ColorParser.aywd(m_reader))
		{
			string elementName = m_reader.LocalName.ToLower();
			if (elementName == CellsColor.b("", 14))
			{
				ParseColumn();
			}
			else if (elementName == CellsColor.b("", 14))
			{
				ParseHeaderColumns();
			}
			else if (elementName == CellsColor.b("", 14))
			{
				ParseColumnGroup();
			}
			else
			{
				m_reader.Skip();
			}
		}
	}

	/// <summary>
	/// Converts points to pixels using m_context.ajbh as dots per inch, then into width units. With
	/// 72 points, ajbh 96, fgq 7, fgp 256 and fgr 5: 96 pixels, minus (int)(7 * 256 / 256 + 0.5) =
	/// 7, gives 89 * 100 / 7 + 0.5 = 1271 after truncation, so the result is 12.71. Narrower widths
	/// are scaled linearly against fgq + fgr.
	/// </summary>
	private double ToColumnWidth(double points)
	{
		int pixels = (int)(points * m_context.ajbh / 72d);
		Workbook2 workbook = m_context.ajbi.ahgx();
		int maxDigitWidth = workbook.fgq();
		int widthFactor = workbook.fgp();
		int padding = workbook.fgr();
		double width = 0d;
		if (pixels >= maxDigitWidth + padding)
		{
			width = (int)((pixels - (int)(maxDigitWidth * widthFactor / 256d + 0.5)) * 100d / maxDigitWidth + 0.5) / 100d;
		}
		else
		{
			width = 1d * pixels / (maxDigitWidth + padding);
		}
		return width;
	}

	/// <summary>
	/// Raises values below 1 to 1, so "0" and "-3" both give 1. Non-numeric text makes int.Parse
	/// throw a FormatException.
	/// </summary>
	private static int ParseRepeatCount(string value)
	{
		int count = int.Parse(value);
		return count < 1 ? 1 : count;
	}

	private void ParseColumn()
	{
		string styleName = null;
		int repeat = 1;
		string cellStyleName = null;
		if (m_reader.HasAttributes)
		{
			while (m_reader.MoveToNextAttribute())
			{
				string attributeName = m_reader.LocalName.ToLower();
				if (attributeName == "style-name")
				{
					styleName = m_reader.Value;
				}
				else if (attributeName == "number-columns-repeated")
				{
					repeat = ParseRepeatCount(m_reader.Value);
				}
				else if (attributeName == CellsColor.b("", 3))
				{
					cellStyleName = m_reader.Value;
				}
			}
		}
		m_reader.Skip();
		if (styleName != null)
		{
			ColumnDefinition column = (ColumnDefinition)m_context.ajbm[styleName];
			// Columns with no known style, or with a width within 0.0001 of 64.8, count as default
			// width and never compete in ApplySheetDefaults.
			if (column == null || Math.Abs(column.yci() - 64.8) < 0.0001)
			{
				m_defaultWidthColumnCount += repeat;
			}
			else if (m_columnStyleCounts[styleName] != null)
			{
				int count = (int)m_columnStyleCounts[styleName];
				m_columnStyleCounts[styleName] = count + repeat;
			}
			else
			{
				m_columnStyleCounts.Add(styleName, repeat);
			}
		}
		else
		{
			m_defaultWidthColumnCount += repeat;
		}
		CellRange4 run = new CellRange4();
		if (cellStyleName != null)
		{
			run.agpq = cellStyleName;
			object styleIndex = m_context.ajbj[cellStyleName];
			if (styleIndex != null)
			{
				CellFormat7 format = m_context.ajbi.ahgx().fgg().atsg((int)styleIndex);
				// When apao() is empty, the style index is used unchanged; otherwise atsg(format,
				// index) supplies the index.
				if (format.apao() == null || format.apao() == "")
				{
					run.agpr = (int)styleIndex;
				}
				else
				{
					run.agpr = m_context.ajbi.ahgx().fgg().atsg(format, (int)styleIndex);
				}
			}
		}
		else
		{
			// Columns without a cell style take the context's default style name and the fixed
			// index 15.
			run.agpq = m_context.ajbw;
			run.agpr = 15;
		}
		// For example, with m_currentCol 2 and repeat 3, the run covers columns 3 to 5 and the
		// cursor ends at 5. A checked overflow throws an OverflowException.
		run.agpn = m_currentCol + 1;
		run.agpm = repeat;
		m_currentCol = checked(m_currentCol + repeat);
		m_layout.Runs.Add(run);
	}

	private void ParseHeaderRows()
	{
		if (m_reader.IsEmptyElement)
		{
			m_reader.Skip();
			return;
		}
		if (m_headerRowStart == -1)
		{
			m_headerRowStart = m_currentRow + 1;
		}
		m_reader.Read();
		while (ColorParser.aywd(m_reader))
		{
			string elementName = m_reader.LocalName.ToLower();
			if (elementName == CellsColor.b("", 11))
			{
				ParseRow();
			}
			else if (elementName == CellsColor.b("", 11))
			{
				ParseHeaderRows();
			}
			else if (elementName == CellsColor.b("", 11))
			{
				ParseRowGroup();
			}
			else
			{
				m_reader.Skip();
			}
		}
		m_headerRowEnd = m_currentRow;
	}

	private void ParseRowGroup()
	{
		if (m_reader.IsEmptyElement)
		{
			m_reader.Skip();
			return;
		}
		m_reader.Read();
		while (ColorParser.aywd(m_reader))
		{
			string elementName = m_reader.LocalName.ToLower();
			if (elementName == CellsColor.b("", 2))
			{
				ParseRow();
			}
			else if (elementName == CellsColor.b("", 2))
			{
				ParseHeaderRows();
			}
			else if (elementName == CellsColor.b("", 2))
			{
				ParseRowGroup();
			}
			else
			{
				m_reader.Skip();
			}
		}
	}

	private void ParseRow()
	{
		// Attributes are read first because ParseRowAttributes moves the reader back to the
		// element, which the IsEmptyElement test needs.
		int repeat = ParseRowAttributes();
		if (m_reader.IsEmptyElement)
		{
			m_reader.Skip();
			string defaultStyle = m_context.ajbw;
			// An empty row has no cells, so each column run counts its repeated rows under the
			// default style.
			for (int i = 0; i < m_layout.Runs.Count; i++)
			{
				CellRange4 run = (CellRange4)m_layout.Runs[i];
				Hashtable styleCounts = run.agps;
				if (styleCounts[defaultStyle] == null)
				{
					styleCounts.Add(defaultStyle, repeat);
				}
				else
				{
					int count = (int)styleCounts[defaultStyle];
					styleCounts[defaultStyle] = count + repeat;
				}
			}
			m_currentRow = checked(m_currentRow + repeat);
			return;
		}
		// Each row restarts the column cursor, so ParseCell numbers cells from column 0.
		m_currentCol = -1;
		Hashtable cellStyles = new Hashtable();
		m_reader.Read();
		while (ColorParser.aywd(m_reader))
		{
			string elementName = m_reader.LocalName.ToLower();
			if (elementName == CellsColor.b("", 12) || elementName == CellsColor.b("", 12))
			{
				ParseCell(cellStyles, repeat);
			}
			else
			{
				m_reader.Skip();
			}
		}
		// The wider limit stays in force for every later row in this and later documents.
		if (m_currentCol > m_maxColumn)
		{
			m_maxColumn = 1023;
		}
		if (cellStyles.Count != 0)
		{
			string mergeStyle = null;
			int maxCount = 0;
			bool hasDefault = false;
			// Columns past the last cell are counted under the fixed default key. For example,
			// with cells up to column 9 and m_maxColumn 255, 246 is added.
			if (m_currentCol < m_maxColumn)
			{
				if (cellStyles[CellsColor.b("", 12)] == null)
				{
					cellStyles.Add(CellsColor.b("", 12), m_maxColumn - m_currentCol);
				}
				else
				{
					int count = (int)cellStyles[CellsColor.b("", 12)];
					count += m_maxColumn - m_currentCol;
					cellStyles[CellsColor.b("", 12)] = count;
				}
			}
			foreach (string styleName in cellStyles.Keys)
			{
				int count = (int)cellStyles[styleName];
				if (styleName.ToLower() == CellsColor.b("", 12))
				{
					if (m_currentCol < m_definedColumnCount)
					{
						count += m_definedColumnCount - m_currentCol + 1;
					}
					hasDefault = true;
				}
				// Strict comparison keeps the first key found at the highest count, and Hashtable
				// key order is unspecified.
				if (count > maxCount)
				{
					maxCount = count;
					mergeStyle = styleName;
				}
			}
			// Without a default key, a style that covers no more than the remaining column span is
			// not recorded.
			if (!hasDefault && m_currentCol <= m_maxColumn && maxCount <= m_maxColumn - m_currentCol + 1)
			{
				mergeStyle = null;
			}
			if (mergeStyle != null && mergeStyle.ToLower() != CellsColor.b("", 12))
			{
				// Records the row's first 0-based index, its repeat count and the dominant
				// non-default style.
				CellMergeInfo line = new CellMergeInfo();
				line.alpb = m_currentRow + 1;
				line.alpc = repeat;
				line.alpd = mergeStyle;
				m_layout.Lines.Add(line);
			}
		}
		m_currentRow = checked(m_currentRow + repeat);
	}

	private int ParseRowAttributes()
	{
		// Only on the first row: m_definedColumnCount becomes the index of the last column defined
		// before any row. For example, three preceding columns give 2.
		if (m_currentRow == -1)
		{
			m_definedColumnCount = m_currentCol;
		}
		string styleName = null;
		int repeat = 1;
		if (m_reader.HasAttributes)
		{
			while (m_reader.MoveToNextAttribute())
			{
				string attributeName = m_reader.LocalName.ToLower();
				if (attributeName == "style-name")
				{
					styleName = m_reader.Value;
				}
				else if (attributeName == "number-rows-repeated")
				{
					repeat = ParseRepeatCount(m_reader.Value);
				}
			}
			m_reader.MoveToElement();
		}
		if (styleName != null)
		{
			CellStyleInfo3 rowStyle = (CellStyleInfo3)m_context.ajbk[styleName];
			// The same split as ParseColumn, using 13.68 as the default height.
			if (rowStyle == null || Math.Abs(rowStyle.agpk() - 13.68) < 0.0001)
			{
				m_defaultHeightRowCount += repeat;
			}
			else if (m_rowStyleCounts[styleName] != null)
			{
				int count = (int)m_rowStyleCounts[styleName];
				m_rowStyleCounts[styleName] = count + repeat;
			}
			else
			{
				m_rowStyleCounts.Add(styleName, repeat);
			}
		}
		else
		{
			m_defaultHeightRowCount += repeat;
		}
		return repeat;
	}

	private void ParseCell(Hashtable rowStyles, int rowRepeat)
	{
		int repeat = 1;
		string styleName = null;
		if (m_reader.HasAttributes)
		{
			while (m_reader.MoveToNextAttribute())
			{
				string attributeName = m_reader.LocalName.ToLower();
				if (attributeName == CellsColor.b("", 9))
				{
					repeat = ParseRepeatCount(m_reader.Value);
				}
				else if (attributeName == CellsColor.b("", 9))
				{
					styleName = m_reader.Value;
				}
			}
			m_reader.MoveToElement();
		}
		// Skips the whole cell, including any content, since only attributes are used.
		m_reader.Skip();
		string key = styleName;
		// Unstyled cells and cells whose style matches the fixed name (ignoring case) are tallied
		// under a single shared key.
		if (styleName == null || string.Compare(styleName, CellsColor.b("", 9), true) == 0)
		{
			key = CellsColor.b("", 9);
		}
		if (rowStyles[key] == null)
		{
			rowStyles.Add(key, repeat);
		}
		else
		{
			int count = (int)rowStyles[key];
			rowStyles[key] = count + repeat;
		}
		for (int offset = 0; offset < repeat; offset++)
		{
			int column = m_currentCol + offset + 1;
			string cellStyle = styleName;
			if (styleName == null)
			{
				// An unstyled cell inherits the style of the column run that covers its column, or
				// the context default if there is none.
				CellRange4 run = m_layout.FindRunAt(column);
				if (run == null || run.agpq == null)
				{
					cellStyle = m_context.ajbw;
				}
				else
				{
					cellStyle = run.agpq;
				}
			}
			// SplitRun returns a run starting at this column. The run's full row count is added
			// once, and the offset then jumps past the run. For example, with repeat 5 and a
			// returned run of length 2, the next pass starts at offset 2.
			CellRange4 split = m_layout.SplitRun(column, repeat - offset);
			Hashtable styleCounts = split.agps;
			if (styleCounts[cellStyle] == null)
			{
				styleCounts.Add(cellStyle, rowRepeat);
			}
			else
			{
				int count = (int)styleCounts[cellStyle];
				styleCounts[cellStyle] = count + rowRepeat;
			}
			offset += split.agpm - 1;
		}
		m_currentCol = checked(m_currentCol + repeat);
	}
}
