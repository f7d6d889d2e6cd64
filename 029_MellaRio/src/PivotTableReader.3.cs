/*
 * Reads one pivot table definition element from an XmlReader into an XlsPivotTable, or, when the
 * workbook's parse options exclude pivot tables, stores the whole element as a raw stream.
 * Top-level attributes go onto the table and its PivotTableOptions. The child sections are then
 * read in a fixed order by static helpers that share the forward-only reader: each helper leaves
 * the reader where the next one starts. Most section helpers return without moving when the
 * current element isn't theirs, so absent sections are passed over. Several sections are kept as
 * raw streams rather than parsed. The report filter list is rebuilt last, from the page fields,
 * pivot fields and cache.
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
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class PivotTableReader 
{
	/// <summary>
	/// Marker index for the values pseudo-field: in ReadRowFields a field index equal to -2 sets
	/// ShowDataFieldInRow instead of adding a real pivot field.
	/// </summary>
	private const int DataFieldIndex = -2;

	/// <summary>
	/// Sortable key that orders by SortValue first and uses SortIndex to break ties, both compared
	/// through the same IComparer.
	/// </summary>
	private class SortKey : IComparable 
	{
		public object SortValue;

		public int SortIndex;

		public IComparer Comparer = new FallbackComparer();

		public int CompareTo(object value) 
		{
			SortKey casted = value as SortKey;
			// Starts at 1, so comparing against null or against any object that isn't a SortKey
			// ranks this instance after it.
			int result = 1;
			if (casted != null) 
			{
				result = Comparer.Compare(SortValue, casted.SortValue);
				if (result == 0)
				{
					// Tie-break on the boxed indices: two keys with equal value "A" and indices 3
					// and 5 order 3 before 5.
					result = Comparer.Compare(SortIndex, casted.SortIndex);
				}
			}
			return result;
		}

		/// <summary>
		/// Comparer used by SortKey; it first tries the default object comparer and falls back to
		/// hash codes when that comparer throws.
		/// </summary>
		internal class FallbackComparer : IComparer 
		{
			private IComparer defaultComparer = Comparer<object>.Default;

			public int Compare(object x, object y) 
			{
				int lint_result;
				try 
				{
					// Comparer<object>.Default throws ArgumentException for values it cannot
					// order, such as objects that don't implement IComparable or values of
					// mismatched types like an int and a string.
					lint_result = defaultComparer.Compare(x, y);
				} 
				catch (Exception)
				{
					// Fallback order comes from the hash code difference: hashes 10 and 7 give 3,
					// so x sorts after y.
					lint_result = x.GetHashCode() - y.GetHashCode();
				}
				return lint_result;
			}
		}
	}

	/// <summary>
	/// Expects the reader on the pivot table element with its attributes unread, and expects
	/// pivotTable.Options to be a PivotTableOptions and the worksheet's workbook to be an
	/// XlsWorkbook. Each attribute probe stands alone; when an attribute is missing, the matching
	/// property keeps its current value.
	/// </summary>
	public static void ReadPivotTable(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		PivotTableOptions loptions		= pivotTable.Options as PivotTableOptions;
		XlsWorksheet lworksheet			= pivotTable.Worksheet;
		XlsWorkbook lworkbook			= lworksheet.Workbook as XlsWorkbook;

		// In preserve-only mode, only the cache index is read, so the table keeps its link to a
		// cache. MoveToElement takes the reader from the attribute back to the element node before
		// the whole element is captured and added to the worksheet's preserved list.
		if (lworkbook.Options == ExcelParseOptions.DoNotParsePivotTable)
		{
			if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
			{
				pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
			}
			reader.MoveToElement();
			lworksheet.PreservePivotTables.Add(ShapeParser.ReadNodeAsStream(reader));
			return;
		}

		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.Name = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.CacheIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.EnableDrill(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.ShowColumnGrandTotals(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.EnableRefresh(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.AllowMultiFilter(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetGridDrop(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.ShowSubtotals(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetFlag(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.ShowColumnGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetText(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetSeparator(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.Spacing(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.Margin(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetAllowMultiFilter(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.ShowDataFieldInRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			// Inverted mapping: an attribute value of true calls SetHidden(false).
			loptions.SetHidden(!XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetMarginEnabled(XmlConvert.ToBoolean(reader.Value));
		}
		// Unlike the other attributes, a missing value here is not left alone: EnableDrilldown is
		// set to true.
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.EnableDrilldown = XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			pivotTable.EnableDrilldown = true;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetFieldFlag(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.EnableWizard = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.ErrorString = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.DisplayErrorString = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.NullString = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.DisplayNullString = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.AutoSortEnabled(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.RepeatItemsOnEachPrintedPage = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(XmlConvert.ToUInt32(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.IsRowGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			pivotTable.IsColumnGrand = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.ShowCompactHeaders(XmlConvert.ToBoolean(reader.Value));
		}

		// Row layout depends on whether the two attributes are present, not on their values. No
		// first attribute gives Tabular. Both present gives Outline. The first present without the
		// second gives Compact, even when its value is false. ReadPivotField can later lower
		// Outline or Compact to Tabular.
		Boolean? lb_compact			= null;
		Boolean? lb_outline			= null;
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			lb_compact = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			lb_outline = XmlConvert.ToBoolean(reader.Value);
		}
		if (!lb_compact.HasValue)
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
		}
		else if (lb_outline.HasValue)
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Outline;
		}
		else
		{
			pivotTable.Options.RowLayout = PivotTableLayoutType.Compact;
		}

		// Only a true value changes the page field order; false leaves the existing order in
		// place.
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			bool lb_overThenDown = XmlConvert.ToBoolean(reader.Value);
			if (lb_overThenDown)
			{
				loptions.SetValue(PivotPageAreaFieldsOrderType.OverThenDown);
			}
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetCompactData(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.Compact(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetRowFieldLimit(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetDisplayFlag(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetFlag(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetExtraFlag(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.SetValue(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.ShowRowHeaders(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
		{
			loptions.ShowHeaders(XmlConvert.ToBoolean(reader.Value));
		}

		// Read moves from the attribute position to the first child node. The section readers
		// below must run in this order, because the reader only moves forward. A reader that finds
		// a different element returns and leaves it for the next reader.
		reader.Read();
		ReadLocation(reader, pivotTable);
		ReadPivotFields(reader, pivotTable);
		ReadRowFields(reader, pivotTable);
		ReadRowItems(reader, pivotTable);
		ReadColumnFields(reader, pivotTable);
		ReadColumnItems(reader, pivotTable);
		ReadPageFields(reader, pivotTable);
		ReadDataFields(reader, pivotTable);
		PreserveFormats(reader, pivotTable);
		ReadConditionalFormats(reader, pivotTable);
		PreserveChartFormats(reader, pivotTable);
		PreservePivotHierarchies(reader, pivotTable);
		ReadStyleInfo(reader, pivotTable);
		PreserveFilters(reader, pivotTable);
		PreserveExtensions(reader, pivotTable);

		// Runs after every section is read, because it needs PageFields, the per-field item maps
		// filled by ReadItem, and the cache fields. A new collection replaces any earlier
		// ReportFilters.
		pivotTable.ReportFilters		= new CollectionExtended<PivotReportFilter>();
		for (int i = 0; i < pivotTable.PageFields.Count; i++)
		{
			XlsPivotField lpageField			= pivotTable.PageFields[i] as PivotField;
			PivotReportFilter lreportFilter		= new PivotReportFilter(pivotTable.PivotFields[lpageField.FieldIndex].Name);
			if (pivotTable.PivotFields[lpageField.FieldIndex].IsMultiSelected)
			{
				lreportFilter.IsMultipleSelect		= true;
				lreportFilter.FieldIndex			= lpageField.FieldIndex;
				// Multi-select filters list the cache item text for each recorded item option
				// whose key is 0 or above and whose flags are absent or don't report IsDataItem2.
				// Key -1 is the slot ReadItem uses for items that carry a type attribute, so those
				// items are left out.
				foreach (KeyValuePair<int, PivotItemFlags> litem in lpageField.ItemOptions)
				{
					if (litem.Key > -1 && (litem.Value == null || !litem.Value.IsDataItem2()))
					{
						lreportFilter.FilterItemStrings.Add(pivotTable.Cache.CacheFields.GetField(lpageField.FieldIndex).Items[litem.Key].ToString());
					}
				}
			}
			else
			{
				lreportFilter.IsMultipleSelect		= false;
				lreportFilter.FieldIndex			= lpageField.FieldIndex;
				lreportFilter.ItemIndex				= lpageField.ItemIndex;
				if (lpageField.ItemIndex != -1)
				{
					// The page item index is looked up in the field's ItemIndexs map, which
					// ReadItem fills from item value to item position, and the result selects a
					// cache item. For example, with map {5→0, 2→1} and ItemIndex 2, the lookup
					// gives position 1, and cache item 1's text becomes FieldString.
					lreportFilter.FieldString	= pivotTable.Cache.CacheFields.GetField(lpageField.FieldIndex).Items[pivotTable.PivotFields[lpageField.FieldIndex].ItemIndexs[lpageField.ItemIndex]].ToString();
				}
				else
				{
					// An ItemIndex of -1 means no single item was chosen, so FieldString takes a
					// fixed text instead of a cache item.
					lreportFilter.FieldString	= CellsColor.b(T_0, 0);
				}
			}
			pivotTable.ReportFilters.Add(lreportFilter);
		}
	}

	/// <summary>
	/// If the reader is on this section's element, the whole element is captured as a stream and
	/// stored in PreservedElements under a fixed key instead of being parsed. On any other element
	/// the method returns without moving the reader.
	/// </summary>
	private static void PreserveChartFormats(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));

		if (reader.LocalName != CellsColor.b(T_0, 10))
			return;

		Stream lstream							= ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(CellsColor.b(T_0, 10), lstream);
	}

	/// <summary>
	/// Same capture pattern as PreserveChartFormats, applied to the formats section that comes
	/// right after the data fields.
	/// </summary>
	private static void PreserveFormats(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 1));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 1));

		if (reader.LocalName != CellsColor.b(T_0, 1))
			return;

		Stream lstream							= ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(CellsColor.b(T_0, 1), lstream);
	}

	/// <summary>
	/// Last section reader called by ReadPivotTable. The extension element, if present, is kept as
	/// a stream in PreservedElements.
	/// </summary>
	private static void PreserveExtensions(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 12));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 12));

		if (reader.LocalName != CellsColor.b(T_0, 12))
			return;

		Stream lstream							= ShapeParser.ReadNodeAsStream(reader);
		pivotTable.PreservedElements.Add(CellsColor.b(T_0, 12), lstream);
	}

	/// <summary>
	/// Reads the location element without checking its name, so the reader must already be on it.
	/// The reference attribute is required and its absence throws. The paging and first-row/column
	/// attributes are optional.
	/// </summary>
	private static void ReadLocation(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		string lstr_reference = null;
		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));

		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lstr_reference = reader.Value;
		}
		if (lstr_reference == null)
			throw new Exception(CellsColor.b(T_0, 10));

		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			pivotTable.ColumnsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			pivotTable.RowsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			pivotTable.FirstHeaderRow = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			pivotTable.FirstDataRow = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			pivotTable.FirstDataCol = XmlConvert.ToInt32(reader.Value);
		}

		// The reference text is parsed with the workbook's formula parser. The first token must
		// resolve to a range, which is evaluated against this table's worksheet to give the
		// Location cell range.
		XlsWorkbook lworkbook			= pivotTable.Workbook;
		FormulaUtil lformulaUtil		= lworkbook.DataHolder.GetParser().GetFormulaUtil();
		Ptg[] lptgs						= lformulaUtil.ParseString(lstr_reference);
		IRangeResolver lresolver		= lptgs[0] as IRangeResolver;
		IWorksheet lsheet				= pivotTable.Worksheet;
		pivotTable.Location				= (CellRange)lresolver.GetRange(lworkbook, lsheet);
		// One Read moves past the element. This reaches the next sibling only when the element has
		// no children; with children, the next reader would start inside it.
		reader.Read();
	}

	/// <summary>
	/// Reads the pivot fields list with no name check, so it always consumes the current element
	/// and its end tag. Each matching child fills the InternalFields entry at its position, so that
	/// collection must already hold one entry for each such child, in document order. Other
	/// children are skipped whole.
	/// </summary>
	private static void ReadPivotFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 16));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 16));

		PivotTableFields lfields			= pivotTable.InternalFields;
		reader.Read();
		int li_index						= 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 16))
			{
				XlsPivotField lfield		= lfields[li_index];
				ReadPivotField(reader, lfield, pivotTable);
				li_index++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Fills an existing pivot field from its element's attributes, then its item list and
	/// preserved auto-sort scope. It ends with the reader on the next field element or on a closing
	/// tag, which is what the loop in ReadPivotFields expects.
	/// </summary>
	private static void ReadPivotField(XmlReader reader, XlsPivotField field, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 6));
		if (field == null)
			throw new ArgumentException(CellsColor.b(T_0, 6));

		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.Name = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.SubtotalCaption = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsAutoShow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			// Case-sensitive parse by member name of PivotAxisTypes2007, then a cast to AxisTypes;
			// this relies on the two enums sharing numeric values.
			field.Axis = (AxisTypes)Enum.Parse(typeof(PivotAxisTypes2007), reader.Value, false);
		}
		// Subtotal attributes sit on this same element. Because MoveToAttribute looks attributes
		// up by name, reading them in the middle of the other attributes does not disturb the
		// probes that follow.
		field.Subtotals = ReadSubtotals(reader);
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.Compact = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.CanDragOff = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.CanDragToColumn = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.CanDragToData = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.CanDragToPage = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.CanDragToRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			// Inverted: a true attribute value turns ShowNewItemsOnRefresh off.
			field.ShowNewItemsOnRefresh = !XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowNewItemsInFilter = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowBlankRow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowPageBreak = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ItemsPerPage = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsMeasureField = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsMultiSelected = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowOutline = XmlConvert.ToBoolean(reader.Value);
			// The attribute's presence, whatever its value, lowers a table-wide Outline or Compact
			// layout to Tabular. So one field carrying it changes the layout chosen in
			// ReadPivotTable.
			if (pivotTable.Options.RowLayout == PivotTableLayoutType.Outline || pivotTable.Options.RowLayout == PivotTableLayoutType.Compact)
			{
				pivotTable.Options.RowLayout = PivotTableLayoutType.Tabular;
			}
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.SubtotalTop = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsShowAllItems = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowDropDown = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowPropAsCaption = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.ShowToolTip = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			// Sort type is parsed case-insensitively, unlike the axis parse above.
			field.SortType = (PivotFieldSortType)Enum.Parse(typeof(PivotFieldSortType), reader.Value, true);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.Caption = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.DataField = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsDataSourceSorted = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsAllDrilled = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			field.IsDefaultDrill = XmlConvert.ToBoolean(reader.Value);
		}

		// Read enters the field's children. The items reader and the auto-sort reader each consume
		// their element when it is present. When either one did, one more Read moves past the
		// position they stop at.
		reader.Read();
		bool lb_hasChildren = ReadItems(reader, field);
		lb_hasChildren |= ReadAutoSortScope(reader, field);
		if (lb_hasChildren)
		{
			reader.Read();
		}

		// Scans forward to the next matching element or matching end tag and stops there, leaving
		// the reader for ReadPivotFields. End of input, where NodeType is None, also ends the
		// scan.
		while (reader.NodeType != XmlNodeType.None)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CellsColor.b(T_0, 6) && reader.NamespaceURI == CellsColor.b(T_0, 6))
			{
				return;
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == CellsColor.b(T_0, 6) && reader.NamespaceURI == CellsColor.b(T_0, 6))
			{
				return;
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Returns false without moving when the reader is on some other element. The null field check
	/// comes after the name check, so a null field only throws when the element is present.
	/// </summary>
	private static bool ReadAutoSortScope(XmlReader reader, XlsPivotField field)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 9));

		if (reader.LocalName != CellsColor.b(T_0, 9))
			return false;

		if (field == null)
			throw new ArgumentException(CellsColor.b(T_0, 9));

		// The auto-sort scope element is kept as a raw stream on the field instead of being
		// parsed.
		Stream lstream				= ShapeParser.ReadNodeAsStream(reader);
		field.PreservedAutoSort		= lstream;
		return true;
	}

	/// <summary>
	/// Reads the field's item list and passes each matching child to ReadItem with its 0-based
	/// position. One Read per loop pass steps past each child, and the last Read moves past the
	/// closing tag. Returns true so ReadPivotField knows an element was consumed.
	/// </summary>
	private static bool ReadItems(XmlReader reader, XlsPivotField field)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));

		if (reader.LocalName != CellsColor.b(T_0, 10))
			return false;

		if (field == null)
			throw new ArgumentException(CellsColor.b(T_0, 10));

		reader.Read();
		int li_index = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 10))
			{
				ReadItem(reader, field, li_index);
				li_index++;
			}
			reader.Read();
		}
		reader.Read();
		return true;
	}

	/// <summary>
	/// Requires the reader on an extension element and throws otherwise. It reads the first child
	/// and, only when that child is an empty element, passes one of its attributes to
	/// ConvertShowDataAs and steps past it. A non-empty child is left for the caller's loop.
	/// </summary>
	private static void ReadDataFieldExtension(XmlReader reader, PivotDataField dataField)
	{
		const string T_0	= "";

		if (reader.LocalName != CellsColor.b(T_0, 3))
			throw new ArgumentException(CellsColor.b(T_0, 3));

		reader.Read();
		if (reader.IsEmptyElement)
		{
			reader.MoveToAttribute(CellsColor.b(T_0, 3));
			dataField.ConvertShowDataAs(reader.Value);
			reader.Read();
		}
	}

	/// <summary>
	/// Walks the data field's extension list, hands each matching element to
	/// ReadDataFieldExtension, skips other nodes whole, and ends past the closing tag.
	/// </summary>
	private static void ReadDataFieldExtensions(XmlReader reader, PivotDataField dataField)
	{
		const string T_0	= "";

		if (reader.LocalName != CellsColor.b(T_0, 17))
			throw new ArgumentException(CellsColor.b(T_0, 17));

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CellsColor.b(T_0, 17))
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
	/// Records one pivot item on the field. The item value defaults to 0. Any flag attribute marks
	/// the item as having options, and these are gathered into a new PivotItemFlags.
	/// </summary>
	private static void ReadItem(XmlReader reader, XlsPivotField field, int index)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));
		if (field == null)
			throw new ArgumentException(CellsColor.b(T_0, 10));

		int li_itemIndex				= 0;
		bool lb_hasOptions				= false;
		PivotItemFlags loptions			= new PivotItemFlags();

		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			li_itemIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsExpanded2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.ShowDetails2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.HasSubtotal2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsDataItem2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsSelected2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.Caption2(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsFiltered2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsVisible2(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lb_hasOptions = true;
			loptions.IsSelected2(XmlConvert.ToBoolean(reader.Value));
		}
		// A type attribute forces the item key to -1. For one particular type value a suffix is
		// appended before the text is parsed as an XLSXPivotItemType member and cast to
		// PivotItemType.
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			li_itemIndex = -1;
			lb_hasOptions = true;
			string lstr_type = reader.Value;
			if (lstr_type == CellsColor.b(T_0, 10))
			{
				lstr_type += CellsColor.b(T_0, 10);
			}
			loptions.ItemType2((PivotItemType)Enum.Parse(typeof(XLSXPivotItemType), lstr_type, false));
		}

		// The first item with a given key wins. A later duplicate, such as a second typed item
		// that also maps to -1, is dropped and not entered in ItemIndexs.
		if (field.ItemOptions.ContainsKey(li_itemIndex))
			return;

		if (lb_hasOptions)
		{
			field.SetItemOption(li_itemIndex, loptions);
		}
		else
		{
			field.AddItemOption(li_itemIndex);
		}
		// Maps the item value to its position in the list; ReadPivotTable uses this map when it
		// resolves a single-select page filter.
		field.ItemIndexs.Add(li_itemIndex, index);
	}

	/// <summary>
	/// Builds a subtotal flag set from the current element's attributes. It starts at Default, and
	/// the first probed attribute being present and false resets it to None. Each function
	/// attribute that reads true is then ORed in. For example, a false first attribute with two
	/// true function attributes gives None plus those two flags.
	/// </summary>
	public static SubtotalTypes ReadSubtotals(XmlReader reader)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 4));

		SubtotalTypes lsubtotal = SubtotalTypes.Default;
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			bool lb_default = XmlConvert.ToBoolean(reader.Value);
			if (!lb_default)
			{
				lsubtotal = SubtotalTypes.None;
			}
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Sum, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Counta, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Average, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Max, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Min, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Product, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Count, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Stdev, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Stdevp, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Var, reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 4)))
		{
			lsubtotal |= ParseSubtotalFlag(SubtotalTypes.Varp, reader.Value);
		}
		return lsubtotal;
	}

	/// <summary>
	/// Adds each row field child to PivotRowFields by index. An index equal to DataFieldIndex sets
	/// ShowDataFieldInRow instead. A child without the index attribute uses -1. Each child is
	/// passed with one Read, non-matching nodes are skipped whole, and the final Read leaves the
	/// closing tag.
	/// </summary>
	private static void ReadRowFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 14));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 14));

		if (reader.LocalName != CellsColor.b(T_0, 14))
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 14))
			{
				int li_field = -1;
				if (reader.MoveToAttribute(CellsColor.b(T_0, 14)))
				{
					li_field = XmlConvert.ToInt32(reader.Value);
				}
				if (li_field != DataFieldIndex)
				{
					pivotTable.PivotRowFields.Add(pivotTable.PivotFields[li_field]);
				}
				else
				{
					pivotTable.ShowDataFieldInRow = true;
				}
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
	/// Row items are not parsed; the whole element is kept as RowItemsStream.
	/// </summary>
	private static void ReadRowItems(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));

		if (reader.LocalName != CellsColor.b(T_0, 11))
			return;

		pivotTable.RowItemsStream		= ShapeParser.ReadNodeAsStream(reader);
	}

	/// <summary>
	/// Records each column field index in ColFieldsOrder in document order. The values are
	/// converted with Convert.ToInt16 rather than XmlConvert. DataFieldIndex gets no special
	/// handling here, so -2 is stored like any other index.
	/// </summary>
	private static void ReadColumnFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 0));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 0));

		if (reader.LocalName != CellsColor.b(T_0, 0))
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 0))
			{
				if (reader.MoveToAttribute(CellsColor.b(T_0, 0)))
				{
					pivotTable.ColFieldsOrder.Add(Convert.ToInt16(reader.Value));
				}
			}
			reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// Column items are kept unparsed as ColumnItemsStream, in the same way as row items.
	/// </summary>
	private static void ReadColumnItems(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 2));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 2));

		if (reader.LocalName != CellsColor.b(T_0, 2))
			return;

		pivotTable.ColumnItemsStream	= ShapeParser.ReadNodeAsStream(reader);
	}

	/// <summary>
	/// Calls ReadPageField for each matching child. That method only reads attributes, so one Read
	/// per pass moves past each child.
	/// </summary>
	private static void ReadPageFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 5));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 5));

		if (reader.LocalName != CellsColor.b(T_0, 5))
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 5))
			{
				ReadPageField(reader, pivotTable);
			}
			reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// Updates the shared PivotFields entry chosen by the field index attribute, which defaults to
	/// 0. It sets FieldIndex, and Name, Caption and ItemIndex when present.
	/// </summary>
	private static void ReadPageField(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 6));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 6));

		PivotTableFields lpivotFields			= pivotTable.PivotFields;
		XlsPivotField lpivotField				= null;
		int li_index							= 0;
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			li_index					= XmlConvert.ToInt32(reader.Value);
		}
		lpivotField						= lpivotFields[li_index];
		lpivotField.FieldIndex			= li_index;
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			lpivotField.Name			= reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			lpivotField.Caption			= reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			lpivotField.ItemIndex		= XmlConvert.ToInt32(reader.Value);
		}
		// Only this attribute's presence matters, not its value. A page element without it still
		// updates the pivot field, but the field is not added to PivotPageFields, so no report
		// filter is built for it.
		if (reader.MoveToAttribute(CellsColor.b(T_0, 6)))
		{
			pivotTable.PivotPageFields.Add(lpivotField);
		}
	}

	/// <summary>
	/// Builds one PivotDataField for each matching child and appends it to the table's DataFields
	/// in document order.
	/// </summary>
	private static void ReadDataFields(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));

		if (reader.LocalName != CellsColor.b(T_0, 11))
			return;

		PivotDataFields ldataFields = pivotTable.DataFields;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 11))
			{
				PivotDataField ldataField = ReadDataField(reader, pivotTable);
				ldataFields.Add(ldataField);
			}
			reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// Builds a data field from its element. IsEmptyElement is captured before any MoveToAttribute,
	/// because the property is false while the reader sits on an attribute.
	/// </summary>
	private static PivotDataField ReadDataField(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 13));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 13));

		bool lempty										= reader.IsEmptyElement;
		PivotCacheFieldCollection lcacheFields			= pivotTable.Cache.CacheFields;
		string lstr_fieldName							= null;
		SubtotalTypes ltype								= SubtotalTypes.Default;
		Int32 li_fieldIndex								= 0;

		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			li_fieldIndex = XmlConvert.ToInt32(reader.Value);
		}
		// The data field gets its own new XlsPivotField, wrapping the cache field at the given
		// index (0 when the attribute is missing). It is separate from the entry in PivotFields.
		XlsPivotField lfield = new XlsPivotField(lcacheFields.GetField(li_fieldIndex), pivotTable);
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			lstr_fieldName = reader.Value;
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			lfield.NumberFormatIndex = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			// The aggregate is parsed by member name of PivotSubtotalTypes2007 and cast to
			// SubtotalTypes. It stays Default when the attribute is absent.
			ltype = (SubtotalTypes)Enum.Parse(typeof(PivotSubtotalTypes2007), reader.Value, false);
		}

		PivotDataField ldataField	= new PivotDataField(lstr_fieldName, ltype, lfield);
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			ldataField.ShowDataAs = ldataField.ConvertShowDataAs(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			ldataField.BaseField = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			ldataField.BaseItem = XmlConvert.ToInt32(reader.Value);
		}

		// Only a non-empty element has children. Extension lists among them are read, other nodes
		// are skipped, and the last Read leaves the closing tag.
		if (!lempty)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CellsColor.b(T_0, 13))
				{
					ReadDataFieldExtensions(reader, ldataField);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}
		return ldataField;
	}

	/// <summary>
	/// Parses each matching child into a PivotConditionalFormat and adds it to the table's
	/// collection. Other nodes are skipped whole.
	/// </summary>
	private static void ReadConditionalFormats(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 0));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 0));

		if (reader.LocalName != CellsColor.b(T_0, 0))
			return;

		PivotConditionalFormatCollection lcondFormats		= pivotTable.PivotConditionalFormats;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 0))
			{
				PivotConditionalFormat lcondFormat			= ReadConditionalFormat(reader, pivotTable);
				lcondFormats.Add(lcondFormat);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// IsEmptyElement is captured first for the same reason as in ReadDataField. Scope is compared
	/// in lower case against two known values, and any other value becomes Selections. A missing
	/// scope attribute leaves the default.
	/// </summary>
	private static PivotConditionalFormat ReadConditionalFormat(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 10));

		bool lempty								= reader.IsEmptyElement;
		PivotConditionalFormat lcondFormat		= new PivotConditionalFormat();

		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			lcondFormat.FormatID	= XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			string lstr_scope	= reader.Value.ToLower();
			if (lstr_scope == CellsColor.b(T_0, 10))
			{
				lcondFormat.Scope	= ConditionalFormatScope.DataFields;
			}
			else if (lstr_scope == CellsColor.b(T_0, 10))
			{
				lcondFormat.Scope	= ConditionalFormatScope.Intersections;
			}
			else
			{
				lcondFormat.Scope	= ConditionalFormatScope.Selections;
			}
		}
		// A missing or unrecognised top-N type becomes None. The comparison is case-insensitive
		// because the value is lowered first.
		if (reader.MoveToAttribute(CellsColor.b(T_0, 10)))
		{
			string lstr_topType	= reader.Value.ToLower();
			if (lstr_topType == CellsColor.b(T_0, 10))
			{
				lcondFormat.TopType = ConditionalTopNType.All;
			}
			else if (lstr_topType == CellsColor.b(T_0, 10))
			{
				lcondFormat.TopType = ConditionalTopNType.Column;
			}
			else if (lstr_topType == CellsColor.b(T_0, 10))
			{
				lcondFormat.TopType = ConditionalTopNType.Row;
			}
			else
			{
				lcondFormat.TopType = ConditionalTopNType.None;
			}
		}
		else
		{
			lcondFormat.TopType = ConditionalTopNType.None;
		}

		if (!lempty)
		{
			reader.Read();
			// The loop runs only while the reader is on an element. The first end tag or other
			// node type ends it, and the Read below then moves past that node. For an empty
			// element, that same Read moves past the element itself.
			while (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == CellsColor.b(T_0, 10))
				{
					// Each rules element replaces FormatRules with a new list before it is filled.
					lcondFormat.FormatRules	= new ConditionalFormatRuleList();
					ReadConditionalFormatRules(reader, lcondFormat);
				}
				else if (reader.LocalName == CellsColor.b(T_0, 10))
				{
					Stream lstream_data		= ShapeParser.ReadNodeAsStream(reader);
					lcondFormat.Data		= lstream_data;
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
		return lcondFormat;
	}

	/// <summary>
	/// Parses each rule child into a new ConditionalFormatRule and adds it to the format's list.
	/// The loop relies on ConditionalFormatRuleParser.Parse leaving the reader after the rule it
	/// read.
	/// </summary>
	private static void ReadConditionalFormatRules(XmlReader reader, PivotConditionalFormat conditionalFormat)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 1));
		if (conditionalFormat == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 1));

		if (reader.LocalName != CellsColor.b(T_0, 1))
			return;

		ConditionalFormatRuleList lcondFormatRules	= conditionalFormat.FormatRules;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == CellsColor.b(T_0, 1))
			{
				ConditionalFormatRule lcondFormatRule	= new ConditionalFormatRule(null);
				ConditionalFormatRuleParser.Parse(reader, lcondFormatRule);
				lcondFormatRules.Add(lcondFormatRule);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Captures the hierarchies element only when PreservedElements exists. MoveToElement makes
	/// sure the capture starts from the element node even if an attribute was last visited.
	/// </summary>
	private static void PreservePivotHierarchies(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 16));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 16));

		if (reader.LocalName != CellsColor.b(T_0, 16))
			return;

		if (pivotTable.PreservedElements != null)
		{
			reader.MoveToElement();
			Stream lstream							= ShapeParser.ReadNodeAsStream(reader);
			pivotTable.PreservedElements.Add(CellsColor.b(T_0, 16), lstream);
		}
	}

	/// <summary>
	/// Reads style attributes from the current node without checking its name. A style name that
	/// exactly matches a PivotBuiltInStyles member becomes BuiltInStyle; any other name is kept as
	/// CustomTableStyleName. The match is case-sensitive, so a name differing only in case counts
	/// as custom.
	/// </summary>
	private static void ReadStyleInfo(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 13));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 13));

		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			string lstr_builtin = reader.Value;
			if (Enum.IsDefined(typeof(PivotBuiltInStyles), lstr_builtin))
			{
				pivotTable.BuiltInStyle = (PivotBuiltInStyles)Enum.Parse(typeof(PivotBuiltInStyles), lstr_builtin, false);
			}
			else
			{
				pivotTable.CustomTableStyleName = lstr_builtin;
			}
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			pivotTable.ShowRowHeaderStyle		= XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			pivotTable.ShowColHeaderStyle		= XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			pivotTable.ShowRowStripes			= XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			pivotTable.ShowColStripes			= XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(CellsColor.b(T_0, 13)))
		{
			pivotTable.ShowLastCol				= XmlConvert.ToBoolean(reader.Value);
		}
		// One Read moves past the style element, which is expected to have no children.
		reader.Read();
	}

	/// <summary>
	/// Same guarded capture as PreservePivotHierarchies, applied to the filters section that comes
	/// just before the extensions.
	/// </summary>
	private static void PreserveFilters(XmlReader reader, XlsPivotTable pivotTable)
	{
		const string T_0	= "";

		if (reader == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));
		if (pivotTable == null)
			throw new ArgumentNullException(CellsColor.b(T_0, 11));

		if (reader.LocalName != CellsColor.b(T_0, 11))
			return;

		if (pivotTable.PreservedElements != null)
		{
			reader.MoveToElement();
			Stream lstream							= ShapeParser.ReadNodeAsStream(reader);
			pivotTable.PreservedElements.Add(CellsColor.b(T_0, 11), lstream);
		}
	}

	/// <summary>
	/// Turns one boolean attribute into a subtotal flag. ("1" or "true") gives the type passed in,
	/// and ("0" or "false") gives None. XmlConvert.ToBoolean throws FormatException for any other
	/// text, such as "yes".
	/// </summary>
	public static SubtotalTypes ParseSubtotalFlag(SubtotalTypes type, string value)
	{
		if (XmlConvert.ToBoolean(value))
		{
			return type;
		}
		return SubtotalTypes.None;
	}
}
