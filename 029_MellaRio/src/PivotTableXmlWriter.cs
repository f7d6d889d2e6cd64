/*
 * Writes a pivot table definition to an XmlWriter as a root element with option attributes and a
 * fixed sequence of child sections. WritePivotTable is the entry point. If the worksheet still
 * holds preserved pivot-table streams, it replays the first one unchanged and consumes it;
 * otherwise it builds the XML from the pivot table model. Some sections are never rebuilt and are
 * copied from streams kept on the pivot table, a field or a conditional format, each rewound to
 * position zero and passed to ShapeParser.WriteNodeFromStream. Row and column output share
 * WriteAxisFields, which builds a list of field positions in which DataFieldMarker stands for the
 * data-values entry. Cache items are ordered through the nested SortKey type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

/// <summary>
/// Serializes pivot tables.
/// </summary>
internal class PivotTableXmlWriter
{
	/// <summary>
	/// Placed in the row or column index list at the slot of the data-values entry, and written out
	/// as that entry's field index; WriteAxisFields inserts it and MergeDataFieldMarkers restores
	/// it after the row list is rebuilt.
	/// </summary>
	private const int DataFieldMarker = -2;

	/// <summary>
	/// Serializes a pivot table definition to XML.
	/// </summary>
	public static void WritePivotTable(
		  XmlWriter writer, XlsPivotTable xPivotTable)
	{
		// Both arguments are required; null for either throws before anything is written.
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (xPivotTable == null)
			throw new ArgumentNullException("pivotTable");

		// Preserved definitions are consumed first in, first out: each call takes entry 0 and
		// removes it, so the second call writes the second preserved stream. Removing the entry
		// keeps the same stream from being written for a later pivot table.
		XlsWorksheet worksheet = (XlsWorksheet)xPivotTable.Worksheet;
		if (worksheet.PreservePivotTables.Count > 0)
		{
			Stream preserved = worksheet.PreservePivotTables[0];
			// The stream may already have been read to its end, so it is rewound; without this the
			// copy would start at the end and write nothing.
			preserved.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preserved);
			worksheet.PreservePivotTables.RemoveAt(0);
			// A replayed definition replaces everything below, so no attributes or child sections
			// from the model are added.
			return;
		}

		// The code below needs Options to be a PivotTableOptions; with any other type the "as"
		// cast yields null and the first member access throws.
		PivotTableOptions options = xPivotTable.Options as PivotTableOptions;

		// Every attribute for the root must be written before WriteLocation opens the first child
		// element, because XmlWriter refuses attributes once element content has started.
		writer.WriteStartElement("pivotTableDefinition", Namespaces.Main);

		writer.WriteAttributeString("name", xPivotTable.Name);

		// The stored cache index is zero-based and the written id is one-based: CacheIndex 0
		// writes "1", CacheIndex 4 writes "5".
		writer.WriteAttributeString("cacheId", (xPivotTable.CacheIndex + 1).ToString());

		// WriteBoolAttribute only forwards to WorksheetXmlWriter5.WriteAttribute, so these calls
		// and the direct WriteAttribute calls below behave alike; the last argument is the default
		// passed along with the value.
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyNumberFormats, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyBorderFormats, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyFontFormats, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyPatternFormats, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyAlignmentFormats, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ApplyWidthHeightFormats, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 7), xPivotTable.IsColumnGrand, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 7), xPivotTable.IsRowGrand, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 7), options.FieldPrintTitles, false);

		// The data caption is written only when it is non-null and non-empty; the grand total
		// caption below follows the same rule.
		string dataCaption = options.DataCaption;
		if (dataCaption != null && dataCaption.Length > 0)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), options.DataCaption);

		string grandTotalCaption = options.GrandTotalCaption;
		if (grandTotalCaption != null && grandTotalCaption.Length > 0)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), options.GrandTotalCaption);

		// The layout picks a fixed set of name/value pairs: Compact writes two attributes, Outline
		// writes four, and any other layout value writes two.
		if (options.RowLayout == PivotTableLayoutType.Compact)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
		}
		else if (options.RowLayout == PivotTableLayoutType.Outline)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));
		}

		// WriteIntAttribute has no default, so the version numbers are written on every call
		// whatever their value.
		WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 7), options.UpdatedVersion);
		WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 7), options.MinRefreshableVersion);
		WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 7), options.CreatedVersion);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ShowItems, true);
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), options.Tag);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), xPivotTable.ShowDataFieldInRow, false);
		// A negative DataPosition writes no attribute; WriteAxisFields treats the same negative
		// value as placing the data entry at the end of the axis list.
		if (options.DataPosition >= 0)
			WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 7), (int)options.DataPosition);

		// The flag is inverted here: the model stores HideDataCaption, and the written value is
		// its negation.
		WriteBoolAttribute(writer, "HSxFWVmjkFd3i98aei8QEfQTkoTL", !options.HideDataCaption, false);
		WriteBoolAttribute(writer, "pdlf4SiepKzfrLKwc", options.EnableShowDetails, false);
		WriteBoolAttribute(writer, "DsTdmSiw6Tjb6XSezKbi", xPivotTable.EnableDrilldown, true);

		WriteBoolAttribute(writer, "zVoFbHhdNMJsGPeArHYM58", options.EnableFieldDialog, false);
		WriteBoolAttribute(writer, "OR2TK0USFa9KdZhnisyi", xPivotTable.EnableWizard, false);
		WorksheetXmlWriter5.WriteAttribute(writer, "7ltkKHXHDqZFGeLINIzz", options.PreserveFormatting, false);
		WorksheetXmlWriter5.WriteAttribute(writer, "mskxnlvs5ku7OB1K5diK", options.UseAutoFormatting, false);
		WriteBoolAttribute(writer, "PhfnxGFFMUE7SpsEMmEv", options.EnableFieldProperties, false);
		WorksheetXmlWriter5.WriteAttribute(writer, "jsWCCh5imLhprVp54o7N", xPivotTable.ShowDrillIndicators, true);
		WriteBoolAttribute(writer, "w5kxNmAzzCRTL3r7UUYE", options.EnableSaveData, false);
		WriteBoolAttribute(writer, "MoLA84WMEbKwvn9JMSwG", options.PreserveSelection, true);
		WorksheetXmlWriter5.WriteAttribute(writer, "ASIMzWSDlh8D9zfN4LzL", xPivotTable.RepeatItemsOnEachPrintedPage, false);
		WriteIntAttribute(writer, "s3P4LyArubtgY13nro29", options.Indent);
		WorksheetXmlWriter5.WriteAttribute(writer, "Hdx4Xmltc4c7mu79BTwd", xPivotTable.DisplayFieldCaptions, true);
		WorksheetXmlWriter5.WriteIntAttribute(writer, "BfjoPG8vkl65Aur1TjlV", options.PrintDrillIndicator, 0);
		WriteBoolAttribute(writer, "KgMP9HNo3XMKKIkyqhVN", options.ShowMemberPropertyTips, true);
		WriteBoolAttribute(writer, "Eo3RGuOydFeoyyoQfKXP", options.ShowItemsWithNoData, false);

		// Only the OverThenDown order produces an attribute, always with the value true; every
		// other page field order writes nothing.
		if (options.PageFieldOrder == PivotPageAreaFieldsOrderType.OverThenDown)
			WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 7), true, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ShowErrorString, true);

		// ErrorString must be non-null, since its Length is read directly; an empty string writes
		// no attribute. MissingCaption below has the same requirement.
		if (options.ErrorString.Length > 0)
			writer.WriteAttributeString("YG71VVNG8DlHvQYGndBf", options.ErrorString);
		WriteBoolAttribute(writer, "TLVfwyCKWV7ayWWHRoZZ", options.EnableDataValueEditing, false);

		if (options.MissingCaption.Length > 0)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), options.MissingCaption);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 7), options.ShowMissing, true);
		// Custom list sorting adds a fixed name/value pair only when enabled.
		if (options.UseCustomListSort)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 7), RecordTableEnumerator.Decode("", 7));

		#region Structure
		// The calls below run in a fixed order, and that order is the order of the child elements
		// in the output.
		WriteLocation(writer, xPivotTable);

		WritePivotFields(writer, xPivotTable);
		WriteRowFields(writer, xPivotTable);
		WriteColumnFields(writer, xPivotTable);
		WritePageFields(writer, xPivotTable);
		WriteDataFields(writer, xPivotTable);

		// Formats, chart formats, hierarchies, filters and extensions are copied from preserved
		// streams, while conditional formats and style info are built from the model.
		WritePreservedFormats(writer, xPivotTable);
		WriteConditionalFormats(writer, xPivotTable);
		WritePreservedChartFormats(writer, xPivotTable);
		WritePreservedHierarchies(writer, xPivotTable);
		WriteStyleInfo(writer, xPivotTable);

		WritePreservedFilters(writer, xPivotTable);
		WritePreservedExtensions(writer, xPivotTable);
		#endregion

		writer.WriteEndElement();
	}

	#region Write methods

	/// <summary>
	/// Copies the preserved element stored under its key in PreservedElements; if the key is absent
	/// nothing is written. The same lookup, rewind and copy pattern is used for formats,
	/// extensions, hierarchies and filters, each under its own key.
	/// </summary>
	private static void WritePreservedChartFormats(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.Decode("", 11)))
			return;
		Stream stream = pivotTable.PreservedElements[RecordTableEnumerator.Decode("", 11)];
		// Rewinding lets the same preserved stream be written again on a later save; without it a
		// second write would start at the end and copy nothing.
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	private static void WritePreservedFormats(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));
		if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.Decode("", 5)))
			return;
		Stream stream = pivotTable.PreservedElements[RecordTableEnumerator.Decode("", 5)];
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	private static void WritePreservedExtensions(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 7));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 7));
		if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.Decode("", 7)))
			return;
		Stream stream = pivotTable.PreservedElements[RecordTableEnumerator.Decode("", 7)];
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	/// <summary>
	/// Writes a container with a count attribute and one child per conditional format, in
	/// collection order.
	/// </summary>
	private static void WriteConditionalFormats(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));

		PivotConditionalFormatCollection formats = pivotTable.PivotConditionalFormats;
		// A null or empty collection writes no container at all rather than an empty one with a
		// zero count.
		if (formats == null || formats.Count <= 0)
			return;

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
		// The count attribute and the loop both use formats.Count, so the declared count always
		// matches the number of children written.
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), formats.Count.ToString());
		int count = formats.Count;
		for (int i = 0; i < count; i++)
		{
			PivotConditionalFormat format = formats[i];
			WriteConditionalFormat(writer, format, pivotTable);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one conditional format as an element with priority, scope and type attributes, then
	/// its rules and any preserved extension as children.
	/// </summary>
	private static void WriteConditionalFormat(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 18));
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 18), format.Priority, 0);
		// The three known scopes each map to their own value; any other scope value falls to the
		// default branch and still gets a scope attribute.
		switch (format.Scope)
		{
			case ConditionalFormatScope.DataFields:
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 18), RecordTableEnumerator.Decode("", 18));
				break;
			case ConditionalFormatScope.Intersections:
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 18), RecordTableEnumerator.Decode("", 18));
				break;
			case ConditionalFormatScope.Selections:
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 18), RecordTableEnumerator.Decode("", 18));
				break;
			default:
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 18), RecordTableEnumerator.Decode("", 18));
				break;
		}
		// The type is written as its enum member name in lower case, so a member named DataBar
		// would be written as databar.
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 18), format.Type.ToString().ToLower());

		// The rules method also returns early for an empty list, so a format with no rules gets no
		// rules container.
		if (format.Rules != null)
			WriteConditionalFormatRules(writer, format, pivotTable);

		// The preserved extension is rewound and copied after the rules, so it ends up as the last
		// child of this format element.
		if (format.ExtensionStream != null)
		{
			format.ExtensionStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, format.ExtensionStream);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Wraps the format's rules in a container whose count attribute equals the number of rules and
	/// hands each rule to FormatRangeWriter.WriteRule in list order.
	/// </summary>
	private static void WriteConditionalFormatRules(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 17));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 17));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 17));

		ConditionalFormatRuleList rules = format.Rules;
		if (rules == null || rules.Count <= 0)
			return;

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 17), rules.Count.ToString());
		int count = rules.Count;
		for (int i = 0; i < count; i++)
		{
			ConditionalFormatRule rule = rules[i];
			FormatRangeWriter.WriteRule(writer, rule);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the page fields container with one child per field on the page axis, holding its
	/// field index and, when a single item is chosen, that item's index.
	/// </summary>
	private static void WritePageFields(XmlWriter writer, XlsPivotTable pivotTable)
	{
		bool notStarted = true;
		bool usePageFieldList = false;
		int count = pivotTable.PageFields.Count;

		// For workbooks other than 97-2003, when the ordered PivotPageFields list holds as many
		// fields as the page axis, that list is walked so its order is kept; otherwise the loop
		// walks PivotFields from index 0 up to PageFields.Count and keeps only page-axis entries.
		if (pivotTable.Workbook.Version != ExcelVersion.Version97to2003
			&& pivotTable.GetFieldsByAxis(AxisTypes.Page).Count == pivotTable.PivotPageFields.Count)
		{
			usePageFieldList = true;
			count = pivotTable.PivotPageFields.Count;
		}

		for (int i = 0; i < count; i++)
		{
			XlsPivotField field;
			if (usePageFieldList)
				field = pivotTable.PivotPageFields[i] as XlsPivotField;
			else
				field = pivotTable.PivotFields[i];

			if (field.Axis != AxisTypes.Page)
				continue;

			// The container is opened lazily on the first page field found, so a table with no
			// page fields writes no container; it is closed after the loop only if it was opened.
			if (notStarted)
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 10));
				notStarted = false;
			}

			writer.WriteStartElement(RecordTableEnumerator.Decode("", 10));
			// FieldIndex is written as the field reference, whichever list supplied the field.
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), field.FieldIndex.ToString());
			// The item index is written only when it is zero or more and the field is not
			// multi-selected; for example ItemIndex 3 on a single-select field writes "3", while
			// ItemIndex -1 or any multi-selected field writes no item attribute.
			if (field.ItemIndex > -1 && !field.IsMultiSelected)
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), field.ItemIndex.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), RecordTableEnumerator.Decode("", 10));
			writer.WriteEndElement();
		}

		if (!notStarted)
			writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes the style element, choosing its name attribute from the custom name or the
	/// built-in style.
	/// </summary>
	private static void WriteStyleInfo(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 0));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 0));

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 0));
		PivotBuiltInStyles? builtInStyle = pivotTable.BuiltInStyle;
		// A non-empty custom style name wins; only when the custom name equals string.Empty is the
		// built-in style used, written as its enum member name. With an empty custom name and no
		// built-in style, no name attribute is written.
		if (pivotTable.CustomTableStyleName == string.Empty && builtInStyle.HasValue)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 0), builtInStyle.ToString());
		else if (pivotTable.CustomTableStyleName != string.Empty)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 0), pivotTable.CustomTableStyleName);

		// The five display flags are written after the name, each with its own default.
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 0), pivotTable.ShowRowHeaderStyle, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 0), pivotTable.ShowColHeaderStyle, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 0), pivotTable.ShowRowStripes, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 0), pivotTable.ShowColStripes, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 0), pivotTable.ShowLastCol, false);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The data-values entry goes on the row axis when ShowDataFieldInRow is set; WriteColumnFields
	/// passes the negation, so only one of the two axes can receive it.
	/// </summary>
	private static void WriteRowFields(XmlWriter writer, XlsPivotTable pivotTable)
	{
		WriteAxisFields(writer, pivotTable, AxisTypes.Row, RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14), pivotTable.ShowDataFieldInRow);
	}

	private static void WriteColumnFields(XmlWriter writer, XlsPivotTable pivotTable)
	{
		WriteAxisFields(writer, pivotTable, AxisTypes.Column, RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14), !pivotTable.ShowDataFieldInRow);
	}

	/// <summary>
	/// Builds the list of field positions for one axis, inserts the data-values marker when needed,
	/// reorders row entries from PivotRowFields in newer formats, writes the fields container, then
	/// writes the matching items through WriteAxisItems.
	/// </summary>
	private static void WriteAxisFields(XmlWriter writer, XlsPivotTable pivotTable, AxisTypes axis, string fieldsElementName, string itemsElementName, bool includeDataField)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));

		// Each axis field is recorded by its position in PivotFields, not by its own field index
		// property.
		List<int> indexes = new List<int>();
		PivotTableFields fields = pivotTable.PivotFields;
		List<XlsPivotField> axisFields = pivotTable.GetFieldsByAxis(axis);
		int axisCount = axisFields.Count;
		for (int i = 0; i < axisCount; i++)
		{
			PivotField field = (PivotField)axisFields[i];
			indexes.Add(fields.IndexOf(field));
		}

		// The marker is added only when there are at least two data fields. With axis positions
		// [3, 0]: DataPosition 1 gives [3, -2, 0], DataPosition 5 gives [3, 0, -2], and
		// DataPosition -1 also appends, giving [3, 0, -2].
		if (includeDataField && pivotTable.DataFields.Count > 1)
		{
			int dataPosition = (pivotTable.Options as PivotTableOptions).DataPosition;
			if (dataPosition >= indexes.Count)
				indexes.Add(DataFieldMarker);
			else if (dataPosition >= 0)
				indexes.Insert(dataPosition, DataFieldMarker);
			else
				indexes.Add(DataFieldMarker);
		}

		// For the element name tested here, and for workbooks other than 97-2003 with a non-empty
		// list, the positions are rebuilt in PivotRowFields order, because that collection holds
		// the order to be written.
		if (fieldsElementName == RecordTableEnumerator.Decode("", 14)
			&& pivotTable.Workbook.Version != ExcelVersion.Version97to2003
			&& indexes.Count > 0)
		{
			// The list is copied before being cleared so MergeDataFieldMarkers can find where the
			// marker sat and put it back into the rebuilt list.
			int[] original = new int[indexes.Count];
			indexes.CopyTo(original, 0);
			indexes.Clear();
			foreach (IPivotField rowField in pivotTable.PivotRowFields)
			{
				XlsPivotField field = (XlsPivotField)rowField;
				indexes.Add(fields.IndexOf(field as PivotField));
			}
			MergeDataFieldMarkers(indexes, original);
		}

		// The fields container is written only for a non-empty list, but WriteAxisItems is called
		// either way and writes an items element even when the list is empty.
		int count = indexes.Count;
		if (count > 0)
		{
			writer.WriteStartElement(fieldsElementName);
			for (int i = 0; i < count; i++)
			{
				int index = indexes[i];
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 14));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 14), index.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		WriteAxisItems(writer, indexes, itemsElementName, pivotTable);
	}

	/// <summary>
	/// Puts the data-values marker from the original list back into the rebuilt list at the same
	/// position. Equal lengths are taken to mean nothing needs merging, and the list is left
	/// unchanged.
	/// </summary>
	private static void MergeDataFieldMarkers(List<int> indexes, int[] original)
	{
		if (indexes.Count == original.Length)
			return;

		// If the rebuild produced nothing, the original list is restored whole; it then already
		// contains any marker, so the loop below adds none.
		if (indexes.Count == 0 && original.Length != 0)
			indexes.AddRange(original);

		// The Contains check keeps at most one marker. Example: original [3, -2, 0] and rebuilt
		// [0, 3]; at i = 1 the marker is missing, so it is inserted at 1, giving [0, -2, 3]. A
		// marker position past the end of the rebuilt list is appended instead.
		for (int i = 0; i < original.Length; i++)
		{
			if (original[i] != DataFieldMarker || indexes.Contains(DataFieldMarker))
				continue;
			if (i >= indexes.Count)
				indexes.Add(DataFieldMarker);
			else
				indexes.Insert(i, DataFieldMarker);
		}
	}

	/// <summary>
	/// Writes the items element for an axis. A preserved column or row items stream, when present
	/// for the matching element name, is copied as is and nothing is built.
	/// </summary>
	private static void WriteAxisItems(XmlWriter writer, List<int> indexes, string elementName, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		if (indexes == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));

		// The pivot table is read only when the element name matches, because && stops at the
		// first false test; the two preserved streams are checked in this order and the first
		// match returns.
		if (elementName == RecordTableEnumerator.Decode("", 11) && pivotTable.ColumnItemsStream != null)
		{
			pivotTable.ColumnItemsStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, pivotTable.ColumnItemsStream);
			return;
		}

		if (elementName == RecordTableEnumerator.Decode("", 11) && pivotTable.RowItemsStream != null)
		{
			pivotTable.RowItemsStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, pivotTable.RowItemsStream);
			return;
		}

		writer.WriteStartElement(elementName);
		// Only the number of positions matters here: each position produces the same item with one
		// empty child, so three positions give three identical items.
		if (indexes.Count > 0)
		{
			int count = indexes.Count;
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 11));
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 11));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		else
		{
			// An empty axis still gets an items element, with a fixed attribute and a single empty
			// child.
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 11), RecordTableEnumerator.Decode("", 11));
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 11));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one data field entry per use of a data pivot field, in PivotFields order. The name
	/// and cache index come from the matching DataFields entry, which is also the source of
	/// subtotal, show-as, base and number format values.
	/// </summary>
	private static void WriteDataFields(XmlWriter writer, XlsPivotTable pivotTable)
	{
		List<XlsPivotField> dataPivotFields = new List<XlsPivotField>();
		for (int fieldIndex = 0; fieldIndex < pivotTable.PivotFields.Count; fieldIndex++)
		{
			int usageCount = 0;
			// Fields not flagged as data fields are skipped; each flagged field is added once even
			// if no DataFields entry refers to it.
			if (!pivotTable.PivotFields[fieldIndex].DataField)
				continue;

			dataPivotFields.Add(pivotTable.PivotFields[fieldIndex]);
			// Counts the DataFields entries whose cache field index equals this field's position
			// in PivotFields, then adds one extra copy for each use after the first. A field at
			// position 2 used by three data fields appears three times in a row.
			for (int j = 0; j < pivotTable.DataFields.Count; j++)
			{
				if (pivotTable.DataFields[j].Field.CacheField.Index == fieldIndex)
					usageCount++;
			}
			for (int k = 1; k < usageCount; k++)
				dataPivotFields.Add(pivotTable.PivotFields[fieldIndex]);
		}

		int count = dataPivotFields.Count;
		if (count <= 0)
			return;

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), count.ToString());
		for (int i = 0; i < count; i++)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
			XlsPivotField pivotField = dataPivotFields[i];
			string name = pivotField.Name;
			int cacheIndex = pivotField.CacheField.Index;
			// List entry i is paired with DataFields entry i by position, so DataFields must have
			// at least as many entries as the list built above.
			var dataField = pivotTable.DataFields[i];
			// When the names differ, the data field's own name and cache index replace the pivot
			// field's, so a renamed data field keeps its name and source.
			if (pivotField.Name != dataField.Name)
			{
				name = dataField.Name;
				cacheIndex = dataField.Field.CacheField.Index;
			}
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), name);
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), cacheIndex.ToString());
			WriteSubtotalType(writer, dataField.Subtotal);

			// A show-as value is written as an attribute only when it is not Normal and not
			// custom; custom values are written in the nested elements further down.
			if (dataField.ShowDataAs != PivotFieldFormatType.Normal && !dataField.IsCustomShowDataAs())
			{
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), dataField.ToShowAsString(dataField.ShowDataAs));
				// When the show-as enum name contains the decoded text, NumberFormatIndex on the
				// field is set to 10 during the write. That happens before the number format
				// attribute below, so 10 is the value written, and the change stays on the model.
				if (dataField.ShowDataAs.ToString().Contains(RecordTableEnumerator.Decode("", 1)))
					dataField.Field.NumberFormatIndex = 10;
			}

			// Base field, base item and number format index are written for every data field, with
			// no defaults.
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), dataField.BaseField.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), dataField.BaseItem.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), dataField.Field.NumberFormatIndex.ToString());

			// A custom show-as value becomes a three-level nested child with namespaced inner
			// elements, placed after all attributes of the data field; the three end calls close
			// them innermost first.
			if (dataField.IsCustomShowDataAs())
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1));
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1));
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), dataField.ToShowAsString(dataField.ShowDataAs));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Default and None write nothing; any other value is cast by its numeric value to
	/// PivotSubtotalTypes2007 and written as that enum's name, so the two enums must share numeric
	/// values for the name to match.
	/// </summary>
	internal static void WriteSubtotalType(XmlWriter writer, SubtotalTypes subtotal)
	{
		if (subtotal == SubtotalTypes.Default)
			return;
		if (subtotal == SubtotalTypes.None)
			return;

		PivotSubtotalTypes2007 subtotal2007 = (PivotSubtotalTypes2007)subtotal;
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), subtotal2007.ToString());
	}

	/// <summary>
	/// Writes the pivot fields container with one child per field in collection order and returns
	/// the fields on the page axis. A null or empty collection writes no container and returns an
	/// empty list.
	/// </summary>
	private static List<XlsPivotField> WritePivotFields(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));

		PivotTableFields fields = pivotTable.PivotFields;
		List<XlsPivotField> pageFields = new List<XlsPivotField>();
		if (fields == null || fields.Count == 0)
			return pageFields;

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 14));
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			XlsPivotField field = fields[i];
			if (field.Axis == AxisTypes.Page)
				pageFields.Add(field);
			WritePivotField(writer, field, pivotTable);
		}
		writer.WriteEndElement();
		return pageFields;
	}

	/// <summary>
	/// Writes one pivot field element with its attributes, an optional data field flag, subtotal
	/// flags and, for fields placed on an axis, its items.
	/// </summary>
	private static void WritePivotField(XmlWriter writer, XlsPivotField pivotField, XlsPivotTable xPivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 9));
		if (pivotField == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 9));

		writer.WriteStartElement("pivotField");

		// The name is written only when it differs from the cache field's name; a field with the
		// same name as its source omits it.
		if (pivotField.Name != pivotField.CacheField.Name)
			writer.WriteAttributeString("name", pivotField.Name);

		if (!string.IsNullOrEmpty(pivotField.SubtotalCaption))
			writer.WriteAttributeString("subtotalCaption", pivotField.SubtotalCaption);

		AxisTypes axis = pivotField.Axis;
		// None and Data write no axis attribute; every other axis value is cast by number to
		// PivotAxisTypes2007 and written as its member name.
		if (axis != AxisTypes.None && axis != AxisTypes.Data)
		{
			PivotAxisTypes2007 axis2007 = (PivotAxisTypes2007)axis;
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 9), axis2007.ToString());
		}

		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 9), pivotField.IsAutoShow, false);

		// The table's row layout decides per-field attributes: Outline adds one pair, Tabular adds
		// two (outline and showAll), and any other layout adds none.
		PivotTableLayoutType layout = xPivotTable.Options.RowLayout;
		if (layout == PivotTableLayoutType.Outline)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 9), RecordTableEnumerator.Decode("", 9));
		}
		else if (layout == PivotTableLayoutType.Tabular)
		{
			writer.WriteAttributeString("outline", RecordTableEnumerator.Decode("", 9));
			writer.WriteAttributeString("showAll", RecordTableEnumerator.Decode("", 9));
		}

		// SubtotalTop is written only when false, with a fixed value.
		if (!pivotField.SubtotalTop)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 9), RecordTableEnumerator.Decode("", 9));

		WriteBoolAttribute(writer, "9HoMFE9t8", pivotField.CanDragOff, true);
		WriteBoolAttribute(writer, "CpBHq6xTQdP4TkE5iWsA", pivotField.CanDragToColumn, true);
		WriteBoolAttribute(writer, "AiTThXXWXS1DyPhl6gwr", pivotField.CanDragToData, true);
		WriteBoolAttribute(writer, "qlfsLMETM3KExCand3zt", pivotField.CanDragToPage, true);
		WriteBoolAttribute(writer, "i3dHaPgRoLrT5KZcu3s4", pivotField.CanDragToRow, true);
		// The value is inverted: the written flag is the negation of ShowNewItemsOnRefresh.
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 9), !pivotField.ShowNewItemsOnRefresh, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.Decode("", 9), pivotField.ShowNewItemsInFilter, false);

		WriteBoolAttribute(writer, "ogfgVdYjDU1gniMSu7rO", pivotField.ShowBlankRow, false);
		WriteBoolAttribute(writer, "bAHoJZaCCDyKRk4ByWFN", pivotField.ShowPageBreak, false);

		// ItemsPerPage is passed with a default of 10.
		WorksheetXmlWriter5.WriteIntAttribute(writer, "9jkSdKiSJhSAbGdoYiXb", pivotField.ItemsPerPage, 10);

		WriteBoolAttribute(writer, "Q3T27Si3E1yBLHDDTdmr", pivotField.IsMeasureField, false);

		WriteBoolAttribute(writer, "suGogPYvLvP51aJGNpLn", pivotField.IsMultiSelected, false);
		WriteBoolAttribute(writer, "RX1hOYHKmcB8VgFMhVhT", pivotField.IsShowAllItems, true);
		WriteBoolAttribute(writer, "KIZjD57C98aRbbyg5oU0", pivotField.ShowDropDown, false);

		WriteBoolAttribute(writer, "Urq6PS5fkbagUUgbnEY0", pivotField.ShowPropAsCaption, false);

		WriteBoolAttribute(writer, "7ZlRfPG8KeXjIF7GQ1kU", pivotField.ShowToolTip, false);
		WriteBoolAttribute(writer, "LengG7cSNYpjX8HFxOgX", pivotField.IsDefaultDrill, false);
		WriteBoolAttribute(writer, "GZuMabPNZml3hC5qHaAt", pivotField.IsDataSourceSorted, false);

		WriteBoolAttribute(writer, "NSBGkjgdHogC9glAK7Fh", pivotField.IsAllDrilled, false);

		PivotFieldSortType? sortType = pivotField.SortType;
		if (sortType.HasValue)
		{
			// The sort type is written as its enum name in lower case, and only when the nullable
			// holds a value.
			writer.WriteAttributeString("sortType", pivotField.SortType.ToString().ToLower());
		}

		string caption = pivotField.Caption;
		if (caption != null && caption.Length > 0)
			writer.WriteAttributeString("caption", caption);

		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 9), pivotField.NumberFormatIndex, 0);

		// The data field flag is written only for data fields, so the value passed to it is always
		// true.
		if (pivotField.DataField)
			WriteDataFieldFlag(writer, pivotField);

		WriteSubtotalFlags(writer, pivotField.Subtotals);

		// Items are written for every axis other than Data and None, matching the axis attribute
		// rule above.
		if (axis != AxisTypes.Data && axis != AxisTypes.None)
			WritePivotItems(writer, pivotField);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Translates the subtotal flag set into attributes: Default writes nothing, None writes a
	/// single attribute false against a default of true, and any other set writes one boolean per
	/// subtotal kind.
	/// </summary>
	private static void WriteSubtotalFlags(XmlWriter writer, SubtotalTypes subtotals)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		if (subtotals == SubtotalTypes.Default)
			return;

		if (subtotals == SubtotalTypes.None)
		{
			WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.Decode("", 11), false, true);
			return;
		}

		// The eleven kinds are checked in a fixed order, each against a default of false, so the
		// attributes always come out in this order.
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Sum, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Counta, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Average, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Max, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Min, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Product, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Count, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdev, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdevp, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Var, false, RecordTableEnumerator.Decode("", 11));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Varp, false, RecordTableEnumerator.Decode("", 11));
	}

	/// <summary>
	/// Tests one bit of the flag set: with subtotals Sum | Max, the Sum and Max calls pass true and
	/// the other nine pass false.
	/// </summary>
	private static void WriteSubtotalFlag(XmlWriter writer, SubtotalTypes subtotals, SubtotalTypes flag, bool defaultValue, string attributeName)
	{
		bool isSet = (subtotals & flag) != 0;
		WorksheetXmlWriter5.WriteAttribute(writer, attributeName, isSet, defaultValue);
	}

	/// <summary>
	/// Passes DataField as the value with a default of false.
	/// </summary>
	private static void WriteDataFieldFlag(XmlWriter writer, XlsPivotField pivotField)
	{
		WorksheetXmlWriter5.WriteAttribute(writer, "CGPTY6OuwLCdsw2l7pRR", pivotField.DataField, false);
	}

	/// <summary>
	/// Writes the items element of a field: one item per ItemOptions entry, except the entry keyed
	/// -1, or one item per cache value in sorted order when there are no options, then subtotal
	/// items and any preserved auto-sort element.
	/// </summary>
	private static void WritePivotItems(XmlWriter writer, XlsPivotField pivotField)
	{
		// The sorted cache items supply the ordinals used both to fill ItemOptions and for the
		// fallback item list.
		SortedList<SortKey, object> sortedItems = GetSortedItems(pivotField.CacheField);
		Dictionary<int, PivotItemOptions> itemOptions = pivotField.ItemOptions;

		if (itemOptions == null)
		{
			for (int i = 0; i < sortedItems.Count; i++)
				pivotField.ItemOptions.Add(sortedItems.Keys[i].Ordinal, null);

			PivotItemOptions defaultItem = new PivotItemOptions();
			defaultItem.Type = PivotItemType.Default;
			pivotField.ItemOptions.Add(-1, defaultItem);
		}

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 15));

		// Each options entry becomes an item whose index attribute is the dictionary key, with
		// extra attributes only when the entry's options are non-null. Entries come in the
		// dictionary's enumeration order.
		if (itemOptions.Count > 0)
		{
			foreach (KeyValuePair<int, PivotItemOptions> entry in itemOptions)
			{
				// Key -1 is skipped, so it never produces an item in this loop.
				if (entry.Key == -1)
					continue;

				writer.WriteStartElement(RecordTableEnumerator.Decode("", 15));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 15), entry.Key.ToString());
				if (entry.Value != null)
					WritePivotItem(writer, entry.Key, entry.Value);
				writer.WriteEndElement();
			}
		}
		else if (sortedItems.Count > 0)
		{
			// Ordinals follow sorted value order: cache values ["b", "a", "b"] give keys (a, 1),
			// (b, 0), (b, 2), so items 1, 0, 2 are written.
			int count = sortedItems.Count;
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.Decode("", 15));
				writer.WriteAttributeString(RecordTableEnumerator.Decode("", 15), sortedItems.Keys[i].Ordinal.ToString());
				writer.WriteEndElement();
			}
		}

		// Subtotal items are written after the field's own items and before the preserved
		// auto-sort, which makes the auto-sort the last child.
		WriteSubtotalItems(writer, pivotField.Subtotals);
		WritePreservedAutoSort(writer, pivotField);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies the field's preserved auto-sort element when one is stored; a null stream writes
	/// nothing.
	/// </summary>
	private static void WritePreservedAutoSort(XmlWriter writer, XlsPivotField pvField)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));
		if (pvField == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));

		Stream stream = pvField.PreservedAutoSort;
		if (stream == null)
			return;

		// The stream is rewound before copying so repeated saves write the whole element.
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	/// <summary>
	/// Adds an item's attributes. Key -1 writes only the item type; any other key writes one fixed
	/// attribute for each of the flags that is set, plus the label when it is non-null.
	/// </summary>
	private static void WritePivotItem(XmlWriter writer, int itemIndex, PivotItemOptions itemOption)
	{
		if (itemIndex == -1)
		{
			WriteItemType(writer, itemOption.Type);
			return;
		}

		if (itemOption.IsHidden)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.IsMissing)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.IsCalculated)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.HasChildren)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.IsExpanded)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.DrillAcross)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		if (itemOption.Label != null)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), itemOption.Label);
		if (itemOption.IsCharacter)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
		// ShowDetails is written only when false, unlike the flags above, which are written when
		// true.
		if (!itemOption.ShowDetails)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
	}

	/// <summary>
	/// Casts the item type by numeric value; the defaults member writes a fixed value, and every
	/// other member writes its own name.
	/// </summary>
	private static void WriteItemType(XmlWriter writer, PivotItemType itemType)
	{
		XLSXPivotItemType xlsxItemType = (XLSXPivotItemType)itemType;
		if (xlsxItemType == XLSXPivotItemType.defaults)
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5));
			return;
		}
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), xlsxItemType.ToString());
	}

	/// <summary>
	/// Writes the subtotal items of a pivot field.
	/// </summary>
	private static void WriteSubtotalItems(
		XmlWriter writer, SubtotalTypes subTotals)
	{
		// None writes no subtotal items; Default writes exactly one fixed item.
		if (subTotals == SubtotalTypes.None)
			return;

		if (subTotals == SubtotalTypes.Default)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), RecordTableEnumerator.Decode("", 13));
			writer.WriteEndElement();
			return;
		}

		// Enum.GetValues returns the members ordered by their numeric value, so items come out in
		// that order no matter which bits are set.
		PivotSubtotalItems2007[] array = (PivotSubtotalItems2007[])Enum.GetValues(typeof(PivotSubtotalItems2007));
		PivotSubtotalItems2007 flags = (PivotSubtotalItems2007)subTotals;
		int length = array.Length;
		for (int i = 0; i < length; i++)
		{
			PivotSubtotalItems2007 item = array[i];
			// The zero member would match nothing in the bit test, so it is skipped.
			if (item == 0)
				continue;
			// A member is written when any of its bits are in the set; with two subtotals chosen,
			// two items are written.
			if ((flags & item) == 0)
				continue;

			writer.WriteStartElement(RecordTableEnumerator.Decode("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 13), item.ToString());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Collects the cache field items in sorted order.
	/// </summary>
	private static SortedList<SortKey, object> GetSortedItems(
		XlsPivotCacheField field)
	{
		// Each cache value gets a key, and the ordinal breaks ties between equal values, so no two
		// keys compare equal and every index keeps its own entry.
		SortedList<SortKey, object> sortedItems = new SortedList<SortKey, object>();
		int count = field.ItemCount;
		for (int index = 0; index < count; index++)
		{
			object value = field.GetValue(index);
			SortKey key = new SortKey();
			key.Value = value;
			key.Ordinal = index;
			// The indexer is used instead of Add; with unique keys it always inserts, and the null
			// value is never read, since only Keys is used.
			sortedItems[key] = null;
		}
		return sortedItems;
	}

	/// <summary>
	/// Always writes the location element; the range reference is written only when Location is
	/// non-null.
	/// </summary>
	private static void WriteLocation(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 12));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 12));

		writer.WriteStartElement(RecordTableEnumerator.Decode("", 12));
		if (pivotTable.Location != null)
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 12), pivotTable.Location.RangeAddressLocal);
		// Columns and rows per page use a default of 0; the first header row, data row and data
		// column use -1.
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 12), pivotTable.ColumnsPerPage, 0);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 12), pivotTable.RowsPerPage, 0);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 12), pivotTable.FirstHeaderRow, -1);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 12), pivotTable.FirstDataRow, -1);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.Decode("", 12), pivotTable.FirstDataCol, -1);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies the preserved hierarchies element under its key; an absent key writes nothing.
	/// </summary>
	private static void WritePreservedHierarchies(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));
		if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.Decode("", 14)))
			return;
		Stream stream = pivotTable.PreservedElements[RecordTableEnumerator.Decode("", 14)];
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	/// <summary>
	/// Copies the preserved filters element under its key; an absent key writes nothing.
	/// </summary>
	private static void WritePreservedFilters(XmlWriter writer, XlsPivotTable pivotTable)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 12));
		if (pivotTable == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 12));
		if (!pivotTable.PreservedElements.ContainsKey(RecordTableEnumerator.Decode("", 12)))
			return;
		Stream stream = pivotTable.PreservedElements[RecordTableEnumerator.Decode("", 12)];
		stream.Position = 0L;
		ShapeParser.WriteNodeFromStream(writer, stream);
	}

	#region Attribute methods

	/// <summary>
	/// Forwards to WorksheetXmlWriter5.WriteAttribute with the same arguments.
	/// </summary>
	internal static void WriteBoolAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
	{
		WorksheetXmlWriter5.WriteAttribute(writer, name, value, defaultValue);
	}

	/// <summary>
	/// XmlConvert.ToString formats the number without culture settings, so output does not depend
	/// on the thread culture; the ushort, uint and int versions below do the same.
	/// </summary>
	internal static void WriteByteAttribute(XmlWriter writer, string name, byte value)
	{
		writer.WriteAttributeString(name, XmlConvert.ToString(value));
	}

	internal static void WriteUShortAttribute(XmlWriter writer, string name, ushort value)
	{
		writer.WriteAttributeString(name, XmlConvert.ToString(value));
	}

	internal static void WriteUIntAttribute(XmlWriter writer, string name, uint value)
	{
		writer.WriteAttributeString(name, XmlConvert.ToString(value));
	}

	/// <summary>
	/// Writes the value every time with no default; -5 is written as "-5".
	/// </summary>
	internal static void WriteIntAttribute(XmlWriter writer, string name, int value)
	{
		writer.WriteAttributeString(name, XmlConvert.ToString(value));
	}

	/// <summary>
	/// Determines whether any pivot field is a data field.
	/// </summary>
	internal static bool HasDataFields(
		XlsPivotTable pivotTable)
	{
		// Returns true at the first pivot field flagged as a data field; an empty collection
		// returns false.
		int count = pivotTable.PivotFields.Count;
		for (int i = 0; i < count; i++)
		{
			XlsPivotField field = pivotTable.PivotFields[i];
			if (field.DataField)
				return true;
		}
		return false;
	}
	#endregion Attribute methods

	#endregion Write methods

	/// <summary>
	/// Orders cache items by value, then by original index, so equal values keep their cache order
	/// and every key is unique within the SortedList.
	/// </summary>
	private class SortKey : IComparable
	{
		public object Value;
		public int Ordinal;
		/// <summary>
		/// Each key creates its own comparer instance; the comparer is used for both the value and
		/// the ordinal.
		/// </summary>
		public IComparer KeyComparer = new FallbackComparer();

		#region IComparable Members

		public int CompareTo(object obj)
		{
			SortKey other = obj as SortKey;
			// Anything that is not a SortKey sorts before this key, because 1 is returned.
			if (other == null)
				return 1;

			int result = KeyComparer.Compare(Value, other.Value);
			if (result != 0)
				return result;

			// Ordinals are boxed ints, which the default comparer orders numerically, so equal
			// values come out in ascending index order.
			return KeyComparer.Compare(Ordinal, other.Ordinal);
		}
		#endregion

		/// <summary>
		/// Compares with Comparer&lt;object&gt;.Default and, when that throws, for values that
		/// cannot be compared with each other, falls back to the difference of the two hash codes.
		/// </summary>
		internal class FallbackComparer : IComparer
		{
			private IComparer innerComparer = Comparer<object>.Default;

			#region IComparer Members

			public int Compare(object x, object y)
			{
				int result;
				try
				{
					result = innerComparer.Compare(x, y);
				}
				catch
				{
					// The fallback gives an order for values of mixed types, such as a number and
					// a string, instead of letting the SortedList insertion fail.
					result = x.GetHashCode() - y.GetHashCode();
				}
				return result;
			}

			#endregion
		}
	}
}
