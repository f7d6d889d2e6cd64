/*
 * Reads spreadsheet XML elements into model objects through a forward-only XmlTextReader, copies
 * an ArgumentRecord's parts onto a shape, and measures the row and column span of a
 * colon-separated address. Each reader method takes its attributes first, then walks the child
 * elements until the matching end element. Nested value elements go to ReadValueElement and other
 * known children to their own readers, while unrecognized nodes are skipped. Each reader returns
 * with the cursor past the element it was given, either through Skip on a self-closing element or
 * through ReadEndElement, so the caller can go on to the next sibling.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
	/// <summary>
	/// Builds a ColorLegend: one attribute sets its kind and two others set flags only on an exact
	/// string match. Child elements then add value items or fill the stops the legend already
	/// holds.
	/// </summary>
	private ColorLegend ReadTable(XmlTextReader reader, FormulaRecord2 A_1)
	{
		ColorLegend entry;
		System.String sqref;
		System.String pivot;
		System.String count;
		CellData3 expr;
		ColorStop3 style;
		int i = 0;

		entry = new ColorLegend(A_1);
		sqref = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		pivot = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		count = reader.GetAttribute(RecordTableEnumerator.b("", 15));
		if (sqref != null)
		{
			entry.ApplyKind(CellTokenMapper.akps(sqref));
		}
		// On a mismatch or a missing attribute, IsReversed keeps whatever the constructor set.
		if (pivot == RecordTableEnumerator.b("", 15))
		{
			entry.IsReversed = false;
		}
		if (count == RecordTableEnumerator.b("", 15))
		{
			entry.IsDirty = true;
		}
		// A self-closing element has no children or end tag, so the method returns here; Read
		// would move past the element and the loop would consume the parent's later siblings.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return entry;
		}
		i = 0;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace, comments and processing instructions so the NodeType
			// check sees real content.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 15))
				{
					expr = this.ReadValueElement(reader, A_1);
					entry.Items.arhs(expr);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 15))
				{
					// i fills existing stops in document order, so the nth stop child overwrites
					// Stops[n] rather than adding a new stop.
					style = entry.Stops[i];
					this.ReadDimension(reader, style);
					i++;
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				// Skipping non-element nodes keeps the loop advancing until the end element.
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return entry;
	}

	/// <summary>
	/// Collects value elements and color specs in the reader's namespace, then assigns them by
	/// count. A self-closing element, or any count other than two or three values, yields null.
	/// </summary>
	private ChartElement ReadSeries(XmlTextReader reader, FormulaRecord2 A_1)
	{
		ChartElement entry;
		BorderInfo associatedCells;
		System.Collections.ArrayList dataValidation;
		CellData3 exprs;
		ColorSpec item;

		entry = new ChartElement(workbook2.jsn().rdq(), A_1);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return null;
		}
		associatedCells = new BorderInfo(A_1);
		dataValidation = new System.Collections.ArrayList(3);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// ReferenceEquals matches only when namespaceUri is the same atomized string that the
			// reader's name table returns; elements from other namespaces are skipped.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					exprs = this.ReadValueElement(reader, A_1);
					associatedCells.arhs(exprs);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					item = ElementReader2.nlj(reader, workbook);
					dataValidation.Add(item);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// With two values [a, b], a goes to avba and b to avbc, and avbb is left unset; the colors
		// follow the same positions.
		if (associatedCells.Count == 2)
		{
			entry.avba = associatedCells[0];
			entry.avbc = associatedCells[1];
			entry.avbi((ColorSpec)dataValidation[0]);
			entry.avbp((ColorSpec)dataValidation[1]);
		}
		else if (associatedCells.Count == 3)
		{
			entry.avba = associatedCells[0];
			entry.avbb = associatedCells[1];
			entry.avbc = associatedCells[2];
			entry.avbi((ColorSpec)dataValidation[0]);
			entry.avbj((ColorSpec)dataValidation[1]);
			entry.avbp((ColorSpec)dataValidation[2]);
		}
		else
		{
			entry = null;
		}
		return entry;
	}

	/// <summary>
	/// When A_2 is true, the model comes from A_1.ReferenceNode() and is updated in place instead
	/// of being created fresh.
	/// </summary>
	private ArrayToken ReadDisplayOptions(XmlTextReader reader, FormulaRecord2 A_1, bool A_2)
	{
		System.String sqref;
		System.String activeCell;
		System.String activePane;
		System.String pane;
		System.String selection;
		System.String showFormulas;
		System.String showGridLines;
		System.String showRowColHeaders;
		System.String range;
		ArrayToken model;
		CellData3 pivot = null;

		if (A_2)
		{
			model = A_1.ReferenceNode();
		}
		else
		{
			model = new ArrayToken(workbook2.jsn().rdq(), A_1);
		}
		sqref = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		activeCell = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		activePane = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		pane = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		selection = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		showFormulas = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		showGridLines = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		showRowColHeaders = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		range = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		if (sqref != null)
		{
			model.pif(ToggleState.On);
		}
		else
		{
			model.pif(ToggleState.Off);
		}
		// Both branches write a value, so the flag reflects this element even when the model is
		// reused.
		if (activeCell == null)
		{
			model.pik().avar(CellFlagKind.None);
		}
		else
		{
			model.pik().avar(CellFlagKind.Set);
		}
		if (activePane != null)
		{
			model.pif(CellTokenMapper.akpt(activePane));
		}
		if (showFormulas != null)
		{
			model.pif(CellTokenMapper.ParseTextMode(showFormulas));
		}
		if (pane == null)
		{
			model.pil().aofs(FlagState.Off);
		}
		else
		{
			model.pil().aofs(FlagState.On);
		}
		// The mapping is inverted here: a missing selection attribute sets On.
		if (selection == null)
		{
			model.pil().aofv(FlagState.On);
		}
		else
		{
			model.pil().aofv(FlagState.Off);
		}
		if (showGridLines != null)
		{
			model.pie(CellTokenMapper.ParseInt32(showGridLines));
		}
		if (showRowColHeaders != null)
		{
			model.pif(CellTokenMapper.ParseInt32(showRowColHeaders));
		}
		if (range == RecordTableEnumerator.b("", 6))
		{
			model.pif(false);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return model;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					// The first value goes to phq and the second to phr. An Empty value clears phq
					// and then takes its place, so the values [X, Empty] end with phq holding
					// Empty.
					pivot = this.ReadValueElement(reader, A_1);
					if (pivot.Kind() == ValueKind3.Empty)
					{
						model.phq = null;
					}
					if (model.phq != null)
					{
						model.phr = pivot;
					}
					else
					{
						model.phq = pivot;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					// Child elements are read after the attributes, so their values override the
					// settings the attributes made.
					model.pie(ElementReader2.nlj(reader, workbook));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					model.pil().aofs(ElementReader2.nlj(reader, workbook));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					model.pil().aofv(ElementReader2.nlj(reader, workbook));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					model.pif(ElementReader2.nlj(reader, workbook));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					model.pik().avar(ElementReader2.nlj(reader, workbook));
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return model;
	}

	/// <summary>
	/// Pushes each non-null part of the model onto the shape. For asjs, wis takes precedence over
	/// wir.
	/// </summary>
	internal static void SaveParts(SheetShape shape, ArgumentRecord model)
	{
		StringRecord6 colIndexLevel;
		if (model.asjs != null)
		{
			if (model.asjs.wis != null)
			{
				LineFormat.ApplyShape(model.asjs.wis, shape);
			}
			else if (model.asjs.wir != null)
			{
				model.asjs.wir.acjn(shape);
			}
		}
		if (model.asjr != null)
		{
			model.asjr.whd(shape);
		}
		if (model.asjt != null)
		{
			model.asjt.lfg(shape);
		}
		if (model.asju != null)
		{
			colIndexLevel = model.asju;
			// Only a positive index changes the level, and only non-empty text changes the text.
			if (colIndexLevel.Index > 0)
			{
				shape.Level(colIndexLevel.Index);
			}
			if (colIndexLevel.Text != null && colIndexLevel.Text.Length > 0)
			{
				shape.Text(colIndexLevel.Text());
			}
		}
		if (model.asjv != null)
		{
			model.asjv.amvy(shape, true);
		}
		if (model.asjw != null)
		{
			model.asjw.zht(shape);
		}
	}

	/// <summary>
	/// Finds the first colon and converts each half into a row and a column. If the halves give
	/// rows 2 and 5 and columns 1 and 3, the result is 4 rows and 3 columns.
	/// </summary>
	private static void ParseRangeSize(System.String address, out System.Int32 rowIndex, out System.Int32 colIndex)
	{
		System.Int32 index;
		System.Int32 _startRow;
		System.Int32 _startCol;
		System.Int32 _endRow;
		System.Int32 _endCol;

		index = 0;
		while (index < address.Length)
		{
			if (address[index] == ':')
			{
				break;
			}
			index++;
		}

		// Index reaches the length only when there is no colon, and a single address counts as one
		// cell.
		if (index == address.Length)
		{
			rowIndex = 1;
			colIndex = 1;
			return;
		}

		_startRow = 0;
		_startCol = 0;
		_endRow = 0;
		_endCol = 0;

		DateConverter.asia(address.Substring(0, index), out _startRow, out _startCol);
		DateConverter.asia(address.Substring(index + 1), out _endRow, out _endCol);

		rowIndex = _endRow - _startRow + 1;
		colIndex = _endCol - _startCol + 1;
	}
}
