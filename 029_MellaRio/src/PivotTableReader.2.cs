/*
 * Reads a pivot table definition from an XmlReader positioned on its root element and fills an
 * XlsPivotTable, its options object, its fields, data fields and conditional formats.
 * ReadPivotTable first copies root attributes, then walks the child elements and hands each
 * recognised one to a reader method below, and finally builds report filters from the page fields.
 * Every child reader gets the same reader and table and is expected to leave the reader past what
 * it consumed, so the dispatch loop moves forward. Several child elements are not parsed but
 * captured whole as streams on the table. The final filter pass relies on item positions that
 * ReadItem records while pivot fields are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal class PivotTableReader
{
	/// <summary>
	/// A row field entry carrying this index does not name a pivot field; ReadRowFields treats it
	/// as a marker and sets ShowDataFieldInRow instead of indexing PivotFields.
	/// </summary>
	private const int DataValuesFieldIndex = -2;

	/// <summary>
	/// The reader must be on the root element with its attributes available. On return it rests on
	/// the root's end element, because the dispatch loop stops there without reading past it.
	/// </summary>
	public static void ReadPivotTable(XmlReader reader, XlsPivotTable pivotTable)
	{
		// Passed unchanged to every name lookup in this method, so the lookup call alone selects
		// each attribute or element name.
		int key = 5;
		// The option setters below need Options to be a PivotTableOptions instance, because the
		// as-cast gives null for any other implementation.
		PivotTableOptions options = pivotTable.Options as PivotTableOptions;
		XlsWorksheet sheet = pivotTable.Worksheet;
		XlsWorkbook book = sheet.Workbook as XlsWorkbook;
		// In this mode only the cache index is read into the table, and the whole element is
		// copied as a stream into the sheet's preserved pivot table list, so none of the attribute
		// or child parsing below runs.
		if (book.Options == ExcelParseOptions.DoNotParsePivotTable)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
			{
				pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
			}
			// MoveToAttribute leaves the reader on an attribute node; returning to the element
			// makes the element itself the node that is captured as a stream.
			reader.MoveToElement();
			sheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
			return;
		}
		// Each attribute block follows one pattern: an absent attribute leaves the target
		// unchanged, and a present one is converted with XmlConvert, which throws FormatException
		// on text it cannot parse.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.Name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awup(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awun(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuw(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awur(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awul(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awut(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n4523540f1504cd17100c4835(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuj(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awur(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuj(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awva(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuq(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// The stored value is the negation of the attribute, so an attribute of true passes
			// false to the setter.
			options.awuj(!XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuz(XmlConvert.ToBoolean(reader.Value));
		}
		// Unlike the other attributes, this one has an explicit default: when it is absent,
		// drill-down is switched on rather than left as it was.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			pivotTable.EnableDrilldown = true;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n6f4b6612125fb3a0daecd279(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.EnableWizard = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ErrorString = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.NullString = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n9400f1b21cb527d7fa3d3eab(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuk(XmlConvert.ToBoolean(reader.Value));
		}
		// Only whether these two attributes are present decides the row layout below; their parsed
		// values are kept but not tested.
		bool? compactValue = null;
		bool? outlineValue = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			compactValue = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			outlineValue = XmlConvert.ToBoolean(reader.Value);
		}
		// Tracing the branches: no compact attribute gives Tabular; compact present and outline
		// present gives Outline; compact present and outline absent gives Compact. So compact="0"
		// with outline="0" still yields Outline. ReadPivotField may later force the layout back to
		// Tabular.
		if (!compactValue.HasValue)
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
		}
		else if (outlineValue.HasValue)
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Outline;
		}
		else
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Compact;
		}
		// Only a true value changes the page-area order; a false value leaves whatever order the
		// options already hold.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			bool overThenDown = XmlConvert.ToBoolean(reader.Value);
			if (overThenDown)
			{
				options.__n5feceb66ffc86f38d952786c(PivotPageAreaFieldsOrderType.OverThenDown);
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awuu(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awus(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5f9c4ab08cac7457e9111a30(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__nf5ca38f748a1d6eaf726b8a4(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n4523540f1504cd17100c4835(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n7902699be42c8a8e46fbbb45(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.__n5feceb66ffc86f38d952786c(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awva(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			options.awvb(XmlConvert.ToBoolean(reader.Value));
		}
		// Read from the last attribute visited moves the reader to the node after the root start
		// tag, which is where child dispatch begins.
		reader.Read();
		// Each recognised branch hands the current element to its reader method, which must
		// advance past it. Any other node, such as whitespace, is stepped over with a single Read.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string elementName = reader.LocalName;
			if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadLocation(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPivotFields(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadRowFields(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadRowItems(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadColumnFields(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadColumnItems(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPageFields(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadDataFields(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPreservedElementB(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadConditionalFormats(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPreservedElementA(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPreservedNodeA(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadStyleInfo(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPreservedNodeB(reader, pivotTable);
			}
			else if (elementName == RecordTableEnumerator.b("", key))
			{
				ReadPreservedElementC(reader, pivotTable);
			}
			else
			{
				reader.Read();
			}
		}
		// Report filters are rebuilt from scratch after all children are read, one filter per page
		// field, in page-field order.
		pivotTable.ReportFilters = new CollectionExtended<PivotReportFilter>();
		for (int i = 0; i < pivotTable.PageFields.Count; i++)
		{
			XlsPivotField pageField = pivotTable.PageFields[i] as XlsPivotField;
			PivotReportFilter filter = new PivotReportFilter(pivotTable.PivotFields[pageField.FieldIndex].Name);
			// A multi-select field collects the text of every selected item, while a single-select
			// field records one item index and its text.
			if (pivotTable.PivotFields[pageField.FieldIndex].IsMultiSelected)
			{
				filter.IsMultipleSelect = true;
				filter.FieldIndex = pageField.FieldIndex;
				foreach (KeyValuePair<int, PivotItemOptions> itemOption in pageField.ItemOptions)
				{
					// Negative keys are skipped. ReadItem stores every typed item under key -1, so
					// those entries never become filter strings.
					if (itemOption.Key <= -1)
					{
						continue;
					}
					// Entries whose options report true from lqr() are also left out of the filter
					// strings.
					if (itemOption.Value != null && itemOption.Value.lqr())
					{
						continue;
					}
					// A null cache item becomes an empty string. Example: cache items ["North",
					// null, "South"] with option keys -1, 0, 1, 2 produce "North", "", "South".
					if (pivotTable.Cache.CacheFields[pageField.FieldIndex].Items[itemOption.Key] == null)
					{
						filter.FilterItemStrings.Add("");
					}
					else
					{
						filter.FilterItemStrings.Add(pivotTable.Cache.CacheFields[pageField.FieldIndex].Items[itemOption.Key].ToString());
					}
				}
			}
			else
			{
				filter.IsMultipleSelect = false;
				filter.FieldIndex = pageField.FieldIndex;
				filter.ItemIndex = pageField.ItemIndex;
				// The page field's item index is first mapped through ItemIndexs to the item's
				// position in the field, and that position indexes the cache items. Example:
				// ItemIndex 3 with ItemIndexs {3→1} gives the text of cache item 1. An index of -1
				// means no single item, and a looked-up string is used instead.
				if (pageField.ItemIndex != -1)
				{
					filter.FieldString = pivotTable.Cache.CacheFields[pageField.FieldIndex].Items[pivotTable.PivotFields[pageField.FieldIndex].ItemIndexs[pageField.ItemIndex]].ToString();
				}
				else
				{
					filter.FieldString = RecordTableEnumerator.b("", key);
				}
			}
			pivotTable.ReportFilters.Add(filter);
		}
	}

	/// <summary>
	/// Copies the whole current element as a stream into PreservedElements under a looked-up key.
	/// If the element's name does not match, it returns without moving the reader.
	/// ReadPreservedElementB and ReadPreservedElementC below follow the same pattern.
	/// </summary>
	private static void ReadPreservedElementA(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 16;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		Stream stream = ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", key), stream);
	}

	private static void ReadPreservedElementB(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 13;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		Stream stream = ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", key), stream);
	}

	private static void ReadPreservedElementC(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		Stream stream = ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", key), stream);
	}

	/// <summary>
	/// Reads the table's placement. The reference attribute is required and a plain Exception is
	/// thrown without it. The paging and first-row or first-column attributes are optional.
	/// </summary>
	private static void ReadLocation(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 15;
		string reference = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			reference = reader.Value;
		}
		if (reference == null)
		{
			throw new Exception(RecordTableEnumerator.b("", key));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.RowsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.FirstDataRow = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.FirstDataCol = XmlConvert.ToInt32(reader.Value);
		}
		// The reference text goes through the workbook's formula parser. The first token must
		// implement IRangeProvider, and it is resolved against this workbook and worksheet into
		// the CellRange stored as Location.
		XlsWorkbook book = pivotTable.Workbook;
		FormulaUtil formulaUtil = book.DataHolder.aiuc().appt();
		Ptg[] tokens = formulaUtil.baxp(reference);
		IRangeProvider rangeProvider = tokens[0] as IRangeProvider;
		IWorksheet sheet = pivotTable.Worksheet;
		pivotTable.Location = (CellRange)rangeProvider.__n5feceb66ffc86f38d952786c(book, sheet);
		// Read from the attribute node moves past the location element, so the dispatch loop sees
		// the next sibling.
		reader.Read();
	}

	/// <summary>
	/// Pivot fields are matched by position: the nth matching child updates the nth entry of
	/// InternalFields, which must already hold at least that many fields. Other children are
	/// skipped whole, and the final Read steps past the end element.
	/// </summary>
	private static void ReadPivotFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 19;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		PivotTableFields fields = pivotTable.InternalFields;
		reader.Read();
		int index = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				XlsPivotField field = fields[index];
				ReadPivotField(reader, field, pivotTable);
				index++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Copies a pivot field's attributes onto an existing field object, then reads its items and
	/// auto-sort children, and leaves the reader on the next matching start or end element for
	/// ReadPivotFields.
	/// </summary>
	private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable pivotTable)
	{
		int key = 15;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (field == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.Name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.SubtotalCaption = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Axis text is parsed case-sensitively against PivotAxisTypes2007 names and then cast
			// to AxisTypes, so the cast depends on the two enums sharing numeric values.
			field.Axis = (AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, false);
		}
		// ReadSubtotalTypes moves among attributes by name, so calling it in the middle of this
		// attribute sequence does not disturb the lookups that follow.
		field.Subtotals = ReadSubtotalTypes(reader);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.Compact = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// The attribute is stored inverted, so true in the XML gives ShowNewItemsOnRefresh =
			// false.
			field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
			// The mere presence of this attribute on any one field, whatever its value, turns a
			// table-wide Outline or Compact layout into Tabular after ReadPivotTable has set it.
			if (pivotTable.Options.RowLayout == PivotTableLayoutType.Outline || pivotTable.Options.RowLayout == PivotTableLayoutType.Compact)
			{
				pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Sort type names are matched case-insensitively, unlike the axis and data field
			// subtotal enums, which are parsed case-sensitively.
			field.SortType = (PivotFieldSortType)Enum.Parse(typeof(PivotFieldSortType), reader.Value, true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.Caption = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.DataField = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
		}
		// Moves from the attribute to the field's first child. ReadItems and then ReadAutoSort
		// each report whether they consumed an element, and one extra Read follows when either
		// did.
		reader.Read();
		bool hasChildren = ReadItems(reader, field);
		hasChildren |= ReadAutoSort(reader, field);
		if (hasChildren)
		{
			reader.Read();
		}
		// Scans forward node by node and stops, without consuming it, at the first start or end
		// element whose local name and namespace match the looked-up pair. If none matches, the
		// scan runs to the end of input, where NodeType is None.
		while (reader.NodeType != XmlNodeType.None)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				return;
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				return;
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Captures the whole current element as the field's PreservedAutoSort stream. It returns false
	/// without moving the reader when the name does not match, and true once the element has been
	/// captured.
	/// </summary>
	private static bool ReadAutoSort(XmlReader reader, XlsPivotField field)
	{
		int key = 18;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return false;
		}
		if (field == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		Stream stream = ShapeParser.ReadNodeAsStream(reader);
		field.PreservedAutoSort = stream;
		return true;
	}

	/// <summary>
	/// Reads the items list of a field. Each matching child goes to ReadItem with a zero-based
	/// position that counts only matching children. Returns false without moving when the current
	/// element is not the items list, and true after reading past its end element.
	/// </summary>
	private static bool ReadItems(XmlReader reader, XlsPivotField field)
	{
		int key = 1;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return false;
		}
		if (field == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		int itemPosition = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadItem(reader, field, itemPosition);
				itemPosition++;
			}
			reader.Read();
		}
		reader.Read();
		return true;
	}

	/// <summary>
	/// Requires the reader on the extension element, and throws ArgumentException otherwise. It
	/// steps to the first child, and only when that child is empty does it pass one of its
	/// attributes to dataField.dht.
	/// </summary>
	private static void ReadDataFieldExtension(XmlReader reader, PivotDataField dataField)
	{
		int key = 19;
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		if (reader.IsEmptyElement)
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("", key));
			dataField.dht(reader.Value);
			reader.Read();
		}
	}

	/// <summary>
	/// Walks the extension list, giving each matching element to ReadDataFieldExtension and
	/// skipping everything else whole, then reads past the list's end element.
	/// </summary>
	private static void ReadDataFieldExtensions(XmlReader reader, PivotDataField dataField)
	{
		int key = 1;
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadDataFieldExtension(reader, dataField);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Records one item of a field. itemIndex starts at 0 and hasOptions turns true as soon as any
	/// option attribute is present, which decides whether the item is stored with an options object
	/// or as a bare index.
	/// </summary>
	private static void ReadItem(XmlReader reader, XlsPivotField field, int itemPosition)
	{
		int key = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (field == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key));
		}
		int itemIndex = 0;
		bool hasOptions = false;
		PivotItemOptions itemOptions = new PivotItemOptions();
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			itemIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqo(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lql(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqq(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqs(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqt(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqt(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqr(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			hasOptions = true;
			itemOptions.lqt(XmlConvert.ToBoolean(reader.Value));
		}
		// Any item that carries a type is stored under index -1, whatever index attribute it had.
		// One looked-up type name gets a suffix appended before it is parsed case-sensitively as
		// an XLSXPivotItemType and cast to PivotItemType.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			itemIndex = -1;
			hasOptions = true;
			string itemTypeName = reader.Value;
			if (itemTypeName == RecordTableEnumerator.b("", key))
			{
				itemTypeName += RecordTableEnumerator.b("", key);
			}
			itemOptions.lqt((PivotItemType)Enum.Parse(typeof(XLSXPivotItemType), itemTypeName, false));
		}
		// The first item with a given index wins, and later duplicates are dropped along with
		// their positions. Since every typed item uses -1, only the first typed item of a field is
		// kept.
		if (field.ItemOptions.ContainsKey(itemIndex))
		{
			return;
		}
		if (!hasOptions)
		{
			field.AddItemOption(itemIndex);
		}
		else
		{
			field.azk(itemIndex, itemOptions);
		}
		// Maps the item's index to its position. Example: items with indexes 0 and 2 followed by a
		// typed item give ItemIndexs {0→0, 2→1, -1→2}; ReadPivotTable later uses this map to find
		// cache items for filters.
		field.ItemIndexs.Add(itemIndex, itemPosition);
	}

	/// <summary>
	/// Builds the subtotal flags from attributes on the current element. It starts from Default,
	/// turns to None only when the default attribute is present and false, and then ORs in each
	/// flag attribute through ParseSubtotalFlag.
	/// </summary>
	public static SubtotalTypes ReadSubtotalTypes(XmlReader reader)
	{
		int key = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		SubtotalTypes subtotals = SubtotalTypes.Default;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			bool useDefault = XmlConvert.ToBoolean(reader.Value);
			if (!useDefault)
			{
				subtotals = SubtotalTypes.None;
			}
		}
		// Each present flag adds its own value when true and None when false. Example:
		// default=false, a true Sum and a true Count give None | Sum | Count; with no default
		// attribute, a true Sum gives Default | Sum.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Sum, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Counta, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Average, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Max, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Min, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Product, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Count, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Stdev, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Stdevp, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Var, reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			subtotals |= ParseSubtotalFlag(SubtotalTypes.Varp, reader.Value);
		}
		return subtotals;
	}

	/// <summary>
	/// Adds the pivot field named by each matching child's index to PivotRowFields in document
	/// order. A missing index attribute leaves fieldIndex at -1, and the data-values marker only
	/// sets ShowDataFieldInRow.
	/// </summary>
	private static void ReadRowFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				int fieldIndex = -1;
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
				{
					fieldIndex = XmlConvert.ToInt32(reader.Value);
				}
				if (fieldIndex != DataValuesFieldIndex)
				{
					pivotTable.PivotRowFields.Add(pivotTable.PivotFields[fieldIndex]);
				}
				else
				{
					pivotTable.ShowDataFieldInRow = true;
				}
				// Read from the attribute node moves past this child. Non-matching children are
				// skipped whole, so any of their content never reaches the index check.
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Row items are not parsed; the whole element is captured as RowItemsStream. ReadColumnItems
	/// does the same for ColumnItemsStream.
	/// </summary>
	private static void ReadRowItems(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 4;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		pivotTable.RowItemsStream = ShapeParser.ReadNodeAsStream(reader);
	}

	/// <summary>
	/// Appends each matching child's field index to ColFieldsOrder as a short. Convert.ToInt16 uses
	/// the current culture and throws on text outside the Int16 range. Children without that
	/// attribute are only stepped over by the Read.
	/// </summary>
	private static void ReadColumnFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
			{
				pivotTable.ColFieldsOrder.Add(Convert.ToInt16(reader.Value));
			}
			reader.Read();
		}
		reader.Read();
	}

	private static void ReadColumnItems(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 10;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		pivotTable.ColumnItemsStream = ShapeParser.ReadNodeAsStream(reader);
	}

	/// <summary>
	/// Hands each matching child to ReadPageField and steps one node after each, then reads past
	/// the end element.
	/// </summary>
	private static void ReadPageFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 13;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadPageField(reader, pivotTable);
			}
			reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// Takes an existing pivot field by index and updates it in place, with the index defaulting to
	/// 0 when absent. Its FieldIndex is set so the report filter pass can find its cache field.
	/// </summary>
	private static void ReadPageField(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		PivotTableFields fields = pivotTable.PivotFields;
		XlsPivotField field = null;
		int fieldIndex = 0;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			fieldIndex = XmlConvert.ToInt32(reader.Value);
		}
		field = fields[fieldIndex];
		field.FieldIndex = fieldIndex;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.Name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.Caption = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			field.ItemIndex = XmlConvert.ToInt32(reader.Value);
		}
		// The field joins PivotPageFields only when this attribute is present, so a page field
		// element without it updates the field but adds no page field.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.PivotPageFields.Add(field);
		}
	}

	/// <summary>
	/// Appends data fields in document order. Each matching child is built by ReadDataField and
	/// added to the table's DataFields collection.
	/// </summary>
	private static void ReadDataFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 9;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		PivotDataFields dataFields = pivotTable.DataFields;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				PivotDataField dataField = ReadDataField(reader, pivotTable);
				dataFields.Add(dataField);
			}
			reader.Read();
		}
		reader.Read();
	}

	private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// IsEmptyElement is captured before any attribute move, because it is only meaningful
		// while the reader is on the element node itself.
		bool isEmpty = reader.IsEmptyElement;
		CacheFieldCollection cacheFields = pivotTable.Cache.CacheFields;
		string name = null;
		SubtotalTypes subtotal = SubtotalTypes.Default;
		int fieldIndex = 0;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			fieldIndex = XmlConvert.ToInt32(reader.Value);
		}
		// Each data field wraps a new XlsPivotField built from the cache field at the given index,
		// not the table's existing pivot field at that position.
		XlsPivotField pivotField = new XlsPivotField(cacheFields[fieldIndex], pivotTable);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotField.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Subtotal text is parsed case-sensitively against PivotSubtotalTypes2007 names and
			// cast to SubtotalTypes. When the attribute is absent, the data field keeps Default.
			subtotal = (SubtotalTypes)Enum.Parse(typeof(PivotSubtotalTypes2007), reader.Value, false);
		}
		PivotDataField dataField = new PivotDataField(name, subtotal, pivotField);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			dataField.ShowDataAs = dataField.dht(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			dataField.BaseField = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			int baseItem = 0;
			// A base item that is not a valid Int32, such as text or a number too large for an
			// int, becomes 0.
			if (int.TryParse(reader.Value, out baseItem))
			{
				dataField.BaseItem = baseItem;
			}
			else
			{
				dataField.BaseItem = 0;
			}
		}
		// For an empty element the reader is left on an attribute, and the caller's next Read
		// moves past the element.
		if (isEmpty)
		{
			return dataField;
		}
		// For a non-empty element, children are read until its end element. Extension lists go to
		// ReadDataFieldExtensions and everything else is skipped whole.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadDataFieldExtensions(reader, dataField);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return dataField;
	}

	/// <summary>
	/// Adds one PivotConditionalFormat per matching child in document order and skips other
	/// children whole.
	/// </summary>
	private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 5;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		PivotConditionalFormatCollection formats = pivotTable.PivotConditionalFormats;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				PivotConditionalFormat format = ReadConditionalFormat(reader, pivotTable);
				formats.Add(format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Builds one conditional format from the current element: a numeric attribute, a scope, a
	/// top-N type, and then optional rule and preserved children.
	/// </summary>
	private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 6;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		bool isEmpty = reader.IsEmptyElement;
		PivotConditionalFormat format = new PivotConditionalFormat();
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			format.dgm = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Scope text is lower-cased before comparison, so letter case in the document does not
			// matter. Text that matches none of the lookups falls back to Selections, the same
			// value as the third branch.
			string scope = reader.Value.ToLower();
			if (scope == RecordTableEnumerator.b("", key))
			{
				format.dgn = ConditionalFormatScope.DataFields;
			}
			else if (scope == RecordTableEnumerator.b("", key))
			{
				format.dgn = ConditionalFormatScope.Intersections;
			}
			else if (scope == RecordTableEnumerator.b("", key))
			{
				format.dgn = ConditionalFormatScope.Selections;
			}
			else
			{
				format.dgn = ConditionalFormatScope.Selections;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// Top-N text is compared in lower case as well. An absent attribute and an unmatched
			// value both yield None.
			string topNType = reader.Value.ToLower();
			if (topNType == RecordTableEnumerator.b("", key))
			{
				format.dgp = ConditionalTopNType.All;
			}
			else if (topNType == RecordTableEnumerator.b("", key))
			{
				format.dgp = ConditionalTopNType.Column;
			}
			else if (topNType == RecordTableEnumerator.b("", key))
			{
				format.dgp = ConditionalTopNType.Row;
			}
			else
			{
				format.dgp = ConditionalTopNType.None;
			}
		}
		else
		{
			format.dgp = ConditionalTopNType.None;
		}
		// An empty element has no children. Read moves from the attribute past the element before
		// returning.
		if (isEmpty)
		{
			reader.Read();
			return format;
		}
		reader.Read();
		// This loop continues only while the current node is an element, so it stops at the end
		// element or at the first non-element node, such as whitespace.
		while (reader.NodeType == XmlNodeType.Element)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// Each matching rules element gets a fresh rule list, so a second such element
				// replaces the rules from the first.
				format.dgr = new ConditionalFormatRuleList();
				ReadConditionalFormatRules(reader, format);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// The matched element is captured as a stream into dgv, and then Skip is also
				// applied to the node the reader is on after the capture.
				Stream stream = ShapeParser.ReadNodeAsStream(reader);
				format.dgv = stream;
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return format;
	}

	/// <summary>
	/// The caller must have set format.dgr first, because rules are added to that list. Every rule
	/// starts with a null constructor argument and is filled by
	/// PivotCacheXmlParser.ReadPivotFieldProperties, which must advance the reader, because this
	/// loop does not Read after it.
	/// </summary>
	private static void ReadConditionalFormatRules(XmlReader reader, PivotConditionalFormat format)
	{
		int key = 3;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		ConditionalFormatRuleList rules = format.dgr;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ConditionalFormatRule rule = new ConditionalFormatRule(null);
				PivotCacheXmlParser.ReadPivotFieldProperties(reader, rule);
				rules.Add(rule);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Captures the element into PreservedElements only when that store exists. MoveToElement
	/// ensures the element node, not an attribute, is what gets captured. ReadPreservedNodeB below
	/// works the same way under another key.
	/// </summary>
	private static void ReadPreservedNodeA(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 10;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		if (pivotTable.PreservedElements != null)
		{
			reader.MoveToElement();
			Stream stream = ShapeParser.ReadNodeAsStream(reader);
			pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", key), stream);
		}
	}

	/// <summary>
	/// Reads style settings without checking the element name. It moves past the element with one
	/// Read at the end, which for an empty element lands on the next sibling.
	/// </summary>
	private static void ReadStyleInfo(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 18;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			string styleName = reader.Value;
			// Enum.IsDefined with a string does a case-sensitive name match. A matching name sets
			// BuiltInStyle, and any other text, including the same name in different case, becomes
			// CustomTableStyleName.
			if (Enum.IsDefined(typeof(PivotBuiltInStyles), styleName))
			{
				pivotTable.BuiltInStyle = (PivotBuiltInStyles)Enum.Parse(typeof(PivotBuiltInStyles), styleName, false);
			}
			else
			{
				pivotTable.CustomTableStyleName = styleName;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowRowHeaderStyle = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowColHeaderStyle = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowRowStripes = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowColStripes = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			pivotTable.ShowLastCol = XmlConvert.ToBoolean(reader.Value);
		}
		reader.Read();
	}

	private static void ReadPreservedNodeB(XmlReader reader, XlsPivotTable pivotTable)
	{
		int key = 11;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (pivotTable == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		if (pivotTable.PreservedElements != null)
		{
			reader.MoveToElement();
			Stream stream = ShapeParser.ReadNodeAsStream(reader);
			pivotTable.PreservedElements.Add(RecordTableEnumerator.b("", key), stream);
		}
	}

	/// <summary>
	/// Returns the given flag for a true value and None for false. XmlConvert.ToBoolean accepts
	/// "true", "false", "1" and "0" and throws FormatException on other text.
	/// </summary>
	public static SubtotalTypes ParseSubtotalFlag(SubtotalTypes subtotal, string value)
	{
		if (XmlConvert.ToBoolean(value))
		{
			return subtotal;
		}
		return SubtotalTypes.None;
	}

	/// <summary>
	/// Orders entries by SortKey and then by SortIndex, so equal keys keep a stable order by index.
	/// Example: two keys both "A" with indexes 3 and 5 compare as negative, so index 3 comes first.
	/// </summary>
	private class SortableKey : IComparable
	{
		public object SortKey;

		public int SortIndex;

		public IComparer ValueComparer = new FallbackComparer();

		public int CompareTo(object obj1)
		{
			SortableKey other = obj1 as SortableKey;
			int num = 1;
			// Anything that is not a SortableKey, including null, compares as 1, which places this
			// instance after it.
			if (other == null)
			{
				return num;
			}
			num = ValueComparer.Compare(SortKey, other.SortKey);
			if (num != 0)
			{
				return num;
			}
			num = ValueComparer.Compare(SortIndex, other.SortIndex);
			return num;
		}

		/// <summary>
		/// Wraps Comparer&lt;object&gt;.Default, which throws ArgumentException when values cannot
		/// be compared, for example when they are of different types. Such pairs are then ordered
		/// by the difference of their hash codes.
		/// </summary>
		internal class FallbackComparer : IComparer
		{
			private IComparer _defaultComparer = Comparer<object>.Default;

			public int Compare(object x, object y)
			{
				try
				{
					return _defaultComparer.Compare(x, y);
				}
				catch
				{
					return x.GetHashCode() - y.GetHashCode();
				}
			}
		}
	}
}
