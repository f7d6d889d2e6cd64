/*
 * Serializes an in-memory pivot table to pivot-table-definition XML through an XmlWriter.
 * WritePivotTable is the entry point. It either replays a raw XML stream kept on the worksheet, or
 * writes the root element's attributes from the table and its PivotTableOptions and then calls the
 * section writers in a fixed order. Several sections are never rebuilt: they are copied from
 * streams stored in table.PreservedElements, each rewound to position 0 first. The row and column
 * axes share WriteAxisFields, which builds a list of pivot-field indexes in which the
 * DataFieldMarker value stands for the data pseudo-field; WriteAxisItems then writes one item
 * entry per list position.
 */
using System;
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
/// Holds no instance state; every method is static and reads only the writer and model objects
/// passed to it.
/// </summary>
internal class PivotTableWriter
{
	/// <summary>
	/// Placed in an axis index list in place of a pivot-field index to mark where the data fields
	/// sit. It is written out like any other index, and RestoreDataFieldMarker finds it by this
	/// value.
	/// </summary>
	private const int DataFieldMarker = -2;

	/// <summary>
	/// Both arguments must be non-null, or ArgumentNullException is thrown. The replay branch
	/// checks the worksheet's list, not anything tied to this table. If a worksheet holds two
	/// preserved streams, the first two calls for any tables on it replay those streams in list
	/// order, and only later calls build XML from the model.
	/// </summary>
	public static void WritePivotTable(XmlWriter writer, XlsPivotTable table)
	{
		int key = 4;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		XlsWorksheet worksheet = table.Worksheet;
		if (worksheet.PreservePivotTables.Count > 0)
		{
			Stream preservedPivotTable = worksheet.PreservePivotTables[0];
			// Rewinds the stream so it is copied from the start even if it was read or written
			// before.
			preservedPivotTable.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedPivotTable);
			// Drops the consumed stream so the next call on this worksheet takes the next one.
			worksheet.PreservePivotTables.RemoveAt(0);
			return;
		}
		// The `as` cast yields null when Options is not a PivotTableOptions, and the first use of
		// options below would then throw NullReferenceException. Options must therefore be of that
		// type.
		PivotTableOptions options = table.Options as PivotTableOptions;
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), table.Name);
		// The attribute holds CacheIndex plus one, so a CacheIndex of 0 is written as "1".
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), (table.CacheIndex + 1).ToString());
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.EnableShowDetails(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ForceRefreshOnOpen(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.MaintainLayoutOnDataChange(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowMemberPropertyTips(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowColumnGrandTotals(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowMultipleLabels(), false);
		// WriteBoolAttribute only forwards to WorksheetXmlWriter5.WriteAttribute, so mixing the
		// two call forms here gives the same output for the same value and default.
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.IsColumnGrand, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.IsRowGrand, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), options.AutoBlankRow(), false);
		// Each caption is written only when it is non-null and non-empty. An empty caption
		// therefore leaves its attribute out entirely.
		string dataCaption = options.DataCaption();
		if (dataCaption != null && dataCaption.Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataCaption);
		}
		string grandTotalCaption = options.GrandTotalCaption();
		if (grandTotalCaption != null && grandTotalCaption.Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), grandTotalCaption);
		}
		// The row layout selects a fixed set of attribute pairs: two for Compact, four for
		// Outline, and two for any other layout, Tabular included.
		if (table.Options.RowLayout == PivotTableLayoutType.Compact)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		else if (table.Options.RowLayout == PivotTableLayoutType.Outline)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		// The three version bytes are always written, formatted by XmlConvert.
		WriteByteAttribute(writer, RecordTableEnumerator.GetString("", key), options.CreatedVersion());
		WriteByteAttribute(writer, RecordTableEnumerator.GetString("", key), options.UpdatedVersion());
		WriteByteAttribute(writer, RecordTableEnumerator.GetString("", key), options.MinRefreshableVersion());
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowHeaders(), true);
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), table.Options.RowHeaderCaption);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowDataFieldInRow, false);
		// A negative DataPosition leaves this attribute out. WriteAxisFields reads the same value
		// to decide where the data marker goes on an axis.
		if (options.DataPosition() >= 0)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), options.DataPosition());
		}
		// The flag is inverted before writing, so UseAutoFormat == true produces a false value.
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), !options.UseAutoFormat(), false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.AddToolbarButton(), false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.EnableDrilldown, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.Options.PreserveFormatting, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.EnableWizard, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), options.IgnoreApplyingLayout(), false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), options.IsConsecutiveGrouping(), false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ConsecutivePageFields(), false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowDrillIndicators, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.Options.PrintTitles, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), table.Options.IsSaveData, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.RepeatItemsOnEachPrintedPage, false);
		WriteUIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.Options.Indent);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.DisplayFieldCaptions, true);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.Options.PageFieldWrapCount, 0);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.PageWrap(), true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.EnableFieldDialog(), false);
		// Only the OverThenDown order produces this attribute, passed as true with a default of
		// false. Any other order writes nothing.
		if (table.Options.PageFieldsOrder == PivotPageAreaFieldsOrderType.OverThenDown)
		{
			WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), true, false);
		}
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowDropZones(), true);
		// DataSource() and TableName() are dereferenced through .Length, so they must not return
		// null, unlike the captions above, which are null-checked.
		if (options.DataSource().Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), options.DataSource());
		}
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), options.ShowEmptyRows(), false);
		if (options.TableName().Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), options.TableName());
		}
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), options.IsCompactData(), true);
		// The grid-drop option does not carry its value here; when it is true, a fixed name and
		// value pair is written.
		if (options.ShowGridDrop())
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		// Child sections appear in the output in exactly this call order, and each writer appends
		// directly to the open root element. Reordering these calls reorders the elements.
		WriteLocation(writer, table);
		WritePivotFields(writer, table);
		WriteRowFields(writer, table);
		WriteColumnFields(writer, table);
		WritePageFields(writer, table);
		WriteDataFields(writer, table);
		WriteFormats(writer, table);
		WriteConditionalFormats(writer, table);
		WriteChartFormats(writer, table);
		WritePivotHierarchies(writer, table);
		WriteStyleInfo(writer, table);
		WriteFilters(writer, table);
		WriteExtensions(writer, table);
		// Closes the root element opened before the attributes.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies the stored chart-format XML when PreservedElements holds it and writes nothing
	/// otherwise. Unlike the worksheet list in WritePivotTable, the stream is left in the
	/// dictionary, so each write of the table reproduces it.
	/// </summary>
	private static void WriteChartFormats(XmlWriter writer, XlsPivotTable table)
	{
		int key = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table.PreservedElements.ContainsKey(RecordTableEnumerator.GetString("", key)))
		{
			Stream preservedElement = table.PreservedElements[RecordTableEnumerator.GetString("", key)];
			preservedElement.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedElement);
		}
	}

	/// <summary>
	/// Formats are never generated from the model. A stored stream is replayed when one exists
	/// under the looked-up key.
	/// </summary>
	private static void WriteFormats(XmlWriter writer, XlsPivotTable table)
	{
		int key = 8;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table.PreservedElements.ContainsKey(RecordTableEnumerator.GetString("", key)))
		{
			Stream preservedFormats = table.PreservedElements[RecordTableEnumerator.GetString("", key)];
			preservedFormats.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedFormats);
		}
	}

	/// <summary>
	/// Replays stored extension XML as the last child of the pivot table element when one is
	/// present.
	/// </summary>
	private static void WriteExtensions(XmlWriter writer, XlsPivotTable table)
	{
		int key = 3;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table.PreservedElements.ContainsKey(RecordTableEnumerator.GetString("", key)))
		{
			Stream preservedExtensions = table.PreservedElements[RecordTableEnumerator.GetString("", key)];
			preservedExtensions.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedExtensions);
		}
	}

	/// <summary>
	/// Writes nothing when the collection is null or empty, so no empty wrapper element appears.
	/// The count attribute equals the number of child elements written.
	/// </summary>
	private static void WriteConditionalFormats(XmlWriter writer, XlsPivotTable table)
	{
		int key = 1;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		PivotConditionalFormatCollection formats = table.PivotConditionalFormats;
		if (formats == null || formats.Count <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), formats.Count.ToString());
		int count = formats.Count;
		for (int i = 0; i < count; i++)
		{
			PivotConditionalFormat format = formats[i];
			WriteConditionalFormat(writer, format, table);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the priority with a default of 0, and a scope value chosen by the switch, where any
	/// unlisted scope takes the last branch. TopType is written as its enum name in lower case.
	/// When both PivotAreas and PivotAreasStream are set, both are written, the generated areas
	/// first.
	/// </summary>
	private static void WriteConditionalFormat(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable table)
	{
		int key = 17;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), format.Priority, 0);
		switch (format.Scope)
		{
		case ConditionalFormatScope.DataFields:
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			break;
		case ConditionalFormatScope.Intersections:
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			break;
		case ConditionalFormatScope.Selections:
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			break;
		default:
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			break;
		}
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), format.TopType.ToString().ToLower());
		if (format.PivotAreas != null)
		{
			WritePivotAreas(writer, format, table);
		}
		if (format.PivotAreasStream != null)
		{
			// Rewinds the stored areas stream so the whole node is copied each time this format is
			// written.
			format.PivotAreasStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, format.PivotAreasStream);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns without output for a null or empty settings list. Otherwise it writes a wrapper
	/// whose count attribute matches its children and hands each setting to
	/// PivotCacheWriter2.WritePivotFieldSettings in list order.
	/// </summary>
	private static void WritePivotAreas(XmlWriter writer, PivotConditionalFormat format, XlsPivotTable table)
	{
		int key = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		PivotFieldSettingsList settingsList = format.PivotAreas;
		if (settingsList == null || settingsList.Count <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), settingsList.Count.ToString());
		int count = settingsList.Count;
		for (int i = 0; i < count; i++)
		{
			PivotFieldSettings settings = settingsList[i];
			PivotCacheWriter2.WritePivotFieldSettings(writer, settings);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Outside the 97-2003 format, when the number of page-axis fields equals
	/// PivotPageFields.Count, fields are taken in PivotPageFields order. Otherwise the loop runs
	/// over PivotFields with PageFields.Count as its bound. Fields not on the page axis are skipped
	/// in both cases.
	/// </summary>
	private static void WritePageFields(XmlWriter writer, XlsPivotTable table)
	{
		int key = 2;
		bool isFirst = true;
		bool usePivotPageFields = false;
		int count = table.PageFields.Count;
		// The equality check guards the switch to PivotPageFields: that list is used only when it
		// accounts for every page-axis field.
		if (table.Workbook.Version != ExcelVersion.Version97to2003 && table.GetFieldsByAxis(AxisTypes.Page).Count == table.PivotPageFields.Count)
		{
			usePivotPageFields = true;
			count = table.PivotPageFields.Count;
		}
		for (int i = 0; i < count; i++)
		{
			XlsPivotField field;
			if (usePivotPageFields)
			{
				// The `as` cast gives null for an entry that is not an XlsPivotField, and the Axis
				// check below would then throw.
				field = table.PivotPageFields[i] as XlsPivotField;
			}
			else
			{
				field = table.PivotFields[i];
			}
			if (field.Axis != AxisTypes.Page)
			{
				continue;
			}
			// The wrapper is opened lazily on the first page field, so a table with no page fields
			// writes no empty wrapper. isFirst also records whether it must be closed after the
			// loop.
			if (isFirst)
			{
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				isFirst = false;
			}
			writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.FieldIndex.ToString());
			// The item index is written only for a single selection: an index of 0 or more with
			// IsMultiSelected false. An index of -1 or a multi-select leaves it out.
			if (field.ItemIndex > -1 && !field.IsMultiSelected)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.ItemIndex.ToString());
			}
			if (field.Hierarchy != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.Hierarchy.ToString());
			}
			// Whitespace-only names and captions are skipped, but a value that passes is written
			// untrimmed.
			if (field.Name != null && field.Name.Trim().Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.Name);
			}
			if (field.Cap != null && field.Cap.Trim().Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.Cap);
			}
			writer.WriteEndElement();
		}
		if (!isFirst)
		{
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Always writes the style element. A non-empty CustomTableStyleName wins. The built-in style's
	/// enum name is used only when the custom name equals string.Empty and BuiltInStyle has a
	/// value. With an empty custom name and no built-in style, no name attribute is written.
	/// </summary>
	private static void WriteStyleInfo(XmlWriter writer, XlsPivotTable table)
	{
		int key = 14;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		PivotBuiltInStyles? builtInStyle = table.BuiltInStyle;
		if (table.CustomTableStyleName == string.Empty && builtInStyle.HasValue)
		{
			// ToString on a nullable that has a value returns the underlying enum member's name.
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), builtInStyle.ToString());
		}
		else if (table.CustomTableStyleName != string.Empty)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), table.CustomTableStyleName);
		}
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowRowHeaderStyle, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowColHeaderStyle, false);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowRowStripes, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowColStripes, true);
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), table.ShowLastCol, false);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The row axis receives the data marker when ShowDataFieldInRow is true, and WriteColumnFields
	/// passes the negation. The marker can therefore land on at most one of the two axes.
	/// </summary>
	private static void WriteRowFields(XmlWriter writer, XlsPivotTable table)
	{
		int key = 2;
		WriteAxisFields(writer, table, AxisTypes.Row, RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), table.ShowDataFieldInRow);
	}

	private static void WriteColumnFields(XmlWriter writer, XlsPivotTable table)
	{
		int key = 9;
		WriteAxisFields(writer, table, AxisTypes.Column, RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), !table.ShowDataFieldInRow);
	}

	/// <summary>
	/// Builds the index list by looking up each axis field's position in table.PivotFields. It
	/// writes the axis element when the list is non-empty and always writes the item element
	/// through WriteAxisItems. Both arguments must be non-null.
	/// </summary>
	private static void WriteAxisFields(XmlWriter writer, XlsPivotTable table, AxisTypes axis, string elementName, string itemsElementName, bool includeDataField)
	{
		int key = 10;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		List<int> indexes = new List<int>();
		PivotTableFields fields = table.PivotFields;
		List<XlsPivotField> axisFields = table.GetFieldsByAxis(axis);
		int axisFieldCount = axisFields.Count;
		for (int i = 0; i < axisFieldCount; i++)
		{
			PivotField field = (PivotField)axisFields[i];
			indexes.Add(fields.IndexOf(field));
		}
		if (includeDataField)
		{
			PivotDataFields dataFields = table.DataFields;
			// The marker is added only when there are two or more data fields; with one data
			// field, the axis lists hold only real field indexes.
			if (dataFields.Count > 1)
			{
				int position = (table.Options as PivotTableOptions).DataPosition();
				// Worked example: for indexes [4, 1], a DataPosition of 1 gives [4, -2, 1]. A
				// DataPosition of 2, 5 or -1 is outside 0 to Count-1 and appends the marker
				// instead, giving [4, 1, -2].
				if (position < indexes.Count && position >= 0)
				{
					indexes.Insert(position, DataFieldMarker);
				}
				else
				{
					indexes.Add(DataFieldMarker);
				}
			}
		}
		// For the one element name matched here, in workbooks outside the 97-2003 format, the list
		// is rebuilt in table.PivotRowFields order. The copy taken first lets
		// RestoreDataFieldMarker put the marker back where it was.
		if (elementName == RecordTableEnumerator.GetString("", key) && table.Workbook.Version != ExcelVersion.Version97to2003 && indexes.Count > 0)
		{
			int[] previousIndexes = new int[indexes.Count];
			indexes.CopyTo(previousIndexes, 0);
			indexes.Clear();
			foreach (XlsPivotField rowField in table.PivotRowFields)
			{
				indexes.Add(fields.IndexOf(rowField as PivotField));
			}
			RestoreDataFieldMarker(indexes, previousIndexes);
		}
		// The axis element is skipped when the list is empty. WriteAxisItems is still called with
		// the empty list, because it writes its own placeholder for that case.
		int count = indexes.Count;
		if (count > 0)
		{
			writer.WriteStartElement(elementName);
			for (int i = 0; i < count; i++)
			{
				int index = indexes[i];
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), index.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		WriteAxisItems(writer, indexes, itemsElementName, table);
	}

	/// <summary>
	/// Returns at once when the rebuilt list already has as many entries as the old one. If the
	/// rebuilt list is empty, the old list is copied in whole. Otherwise the marker is inserted at
	/// its old position, or appended if that position is past the end. The Contains test means at
	/// most one marker is inserted. For example, old [3, -2, 5] and rebuilt [5, 3] give [5, -2, 3].
	/// </summary>
	private static void RestoreDataFieldMarker(List<int> indexes, int[] previousIndexes)
	{
		if (indexes.Count == previousIndexes.Length)
		{
			return;
		}
		if (indexes.Count == 0 && previousIndexes.Length != 0)
		{
			indexes.AddRange(previousIndexes);
		}
		for (int i = 0; i < previousIndexes.Length; i++)
		{
			if (previousIndexes[i] != DataFieldMarker || indexes.Contains(DataFieldMarker))
			{
				continue;
			}
			if (i >= indexes.Count)
			{
				indexes.Add(DataFieldMarker);
			}
			else
			{
				indexes.Insert(i, DataFieldMarker);
			}
		}
	}

	/// <summary>
	/// For the two stream-backed element names, a stored items stream replaces the generated
	/// output; the column stream is checked first, then the row stream. Otherwise each index
	/// produces one entry holding a single empty child; the entries carry no index values, only the
	/// count. For example, three indexes give three entries.
	/// </summary>
	private static void WriteAxisItems(XmlWriter writer, List<int> indexes, string elementName, XlsPivotTable table)
	{
		int key = 17;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (indexes == null)
		{
			// table is not checked for null here, and the name comparisons below dereference it.
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (elementName == RecordTableEnumerator.GetString("", key) && table.ColumnItemsStream != null)
		{
			table.ColumnItemsStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, table.ColumnItemsStream);
			return;
		}
		if (elementName == RecordTableEnumerator.GetString("", key) && table.RowItemsStream != null)
		{
			table.RowItemsStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, table.RowItemsStream);
			return;
		}
		writer.WriteStartElement(elementName);
		// An empty index list writes a fixed attribute pair and one empty child, so the items
		// element is never left without children.
		if (indexes.Count > 0)
		{
			int count = indexes.Count;
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Builds one list entry per use of a data-flagged pivot field. A field is repeated once per
	/// PivotDataField whose cache-field index equals the field's position in PivotFields, so a
	/// field used by three data fields appears three times. A flagged field used by none still
	/// appears once.
	/// </summary>
	private static void WriteDataFields(XmlWriter writer, XlsPivotTable table)
	{
		int key = 16;
		List<XlsPivotField> dataFieldList = new List<XlsPivotField>();
		for (int fieldIndex = 0; fieldIndex < table.PivotFields.Count; fieldIndex++)
		{
			if (!table.PivotFields[fieldIndex].DataField)
			{
				continue;
			}
			dataFieldList.Add(table.PivotFields[fieldIndex]);
			int usageCount = 0;
			for (int j = 0; j < table.DataFields.Count; j++)
			{
				if (table.DataFields[j].Field.CacheField.Index == fieldIndex)
				{
					usageCount++;
				}
			}
			for (int j = 1; j < usageCount; j++)
			{
				dataFieldList.Add(table.PivotFields[fieldIndex]);
			}
		}
		int count = dataFieldList.Count;
		if (count <= 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), count.ToString());
		// The i-th list entry is paired with table.DataFields[i], so DataFields must hold at least
		// as many entries as the list, or the indexer throws.
		for (int i = 0; i < count; i++)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
			XlsPivotField field = dataFieldList[i];
			PivotDataField dataField = table.DataFields[i];
			string name = field.Name;
			int cacheIndex = field.CacheField.Index;
			// When the pivot field's name differs from the data field's name, both the name and
			// the cache index come from the data field.
			if (field.Name != dataField.Name)
			{
				name = dataField.Name;
				cacheIndex = dataField.Field.CacheField.Index;
			}
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), name);
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), cacheIndex.ToString());
			WriteSubtotalType(writer, dataField.Subtotal);
			// An ordinary show-data-as mode is written here as an attribute. Extended modes skip
			// this and are written instead in the nested block further down.
			if (dataField.ShowDataAs != PivotFieldFormatType.Normal && !dataField.IsExtendedShowDataAs())
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataField.GetShowDataAsName(dataField.ShowDataAs));
				if (dataField.ShowDataAs.ToString().Contains(RecordTableEnumerator.GetString("", key)))
				{
					// Sets the model's NumberFormatIndex to 10 before it is written below. The
					// change therefore stays on the field after serialization as well as appearing
					// in the output.
					dataField.Field.NumberFormatIndex = 10;
				}
			}
			// The base field, base item and number format index are written for every data field,
			// whatever their values.
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataField.BaseField.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataField.BaseItem.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataField.Field.NumberFormatIndex.ToString());
			// Extended modes are written as a three-level nested element. The innermost element
			// carries the show-data-as name, and all three levels are closed before the data-field
			// element itself.
			if (dataField.IsExtendedShowDataAs())
			{
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), dataField.GetShowDataAsName(dataField.ShowDataAs));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Default and None write nothing. Any other value is cast by its numeric value to
	/// PivotSubtotalTypes2007 and written as that enum's name. A value with no matching member
	/// prints as digits, following standard Enum.ToString behavior.
	/// </summary>
	internal static void WriteSubtotalType(XmlWriter writer, SubtotalTypes subtotal)
	{
		int key = 0;
		if (subtotal == SubtotalTypes.Default || subtotal == SubtotalTypes.None)
		{
			return;
		}
		PivotSubtotalTypes2007 subtotal2007 = (PivotSubtotalTypes2007)subtotal;
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), subtotal2007.ToString());
	}

	/// <summary>
	/// Writes every pivot field in PivotFields order inside one wrapper. It returns the page-axis
	/// fields in that same order, or an empty list before any output when there are no fields. Both
	/// arguments must be non-null.
	/// </summary>
	private static List<XlsPivotField> WritePivotFields(XmlWriter writer, XlsPivotTable table)
	{
		int key = 7;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		PivotTableFields fields = table.PivotFields;
		List<XlsPivotField> pageFields = new List<XlsPivotField>();
		if (fields == null || fields.Count == 0)
		{
			return pageFields;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		int count = fields.Count;
		for (int i = 0; i < count; i++)
		{
			XlsPivotField field = fields[i];
			if (field.Axis == AxisTypes.Page)
			{
				pageFields.Add(field);
			}
			WritePivotField(writer, field, table);
		}
		writer.WriteEndElement();
		return pageFields;
	}

	/// <summary>
	/// The name is written only when it differs from the cache field's name. The axis is cast by
	/// its numeric value to PivotAxisTypes2007, except for None and Data, which produce no axis
	/// attribute. Field items are written only for axes other than Data and None.
	/// </summary>
	private static void WritePivotField(XmlWriter writer, XlsPivotField field, XlsPivotTable table)
	{
		int key = 3;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (field == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		if (field.Name != field.CacheField.Name)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.Name);
		}
		if (!string.IsNullOrEmpty(field.SubtotalCaption))
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.SubtotalCaption);
		}
		AxisTypes axis = field.Axis;
		if (axis != AxisTypes.None && axis != AxisTypes.Data)
		{
			PivotAxisTypes2007 axis2007 = (PivotAxisTypes2007)axis;
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), axis2007.ToString());
		}
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsAutoShow, false);
		// Outline writes one layout attribute and Tabular writes two. Compact, or any other
		// layout, writes none.
		PivotTableLayoutType rowLayout = table.Options.RowLayout;
		if (rowLayout == PivotTableLayoutType.Outline)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		else if (rowLayout == PivotTableLayoutType.Tabular)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		// A fixed attribute is written only when SubtotalTop is false; a true value is left
		// implicit.
		if (!field.SubtotalTop)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.CanDragOff, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.CanDragToColumn, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.CanDragToData, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.CanDragToPage, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.CanDragToRow, true);
		// The property is negated before writing, so ShowNewItemsOnRefresh == true is written as
		// false.
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), !field.ShowNewItemsOnRefresh, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowNewItemsInFilter, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowBlankRow, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowPageBreak, false);
		// Items per page is passed with a default of 10, unlike the other integers in this method,
		// which default to 0.
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), field.ItemsPerPage, 10);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsMeasureField, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsMultiSelected, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsShowAllItems, true);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowDropDown, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowPropAsCaption, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.ShowToolTip, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsDefaultDrill, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsDataSourceSorted, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString("", key), field.IsAllDrilled, false);
		PivotFieldSortType? sortType = field.SortType;
		if (sortType.HasValue)
		{
			// The nullable's ToString gives the member name, which is lower-cased before writing.
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), field.SortType.ToString().ToLower());
		}
		string caption = field.Caption;
		if (caption != null && caption.Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), caption);
		}
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), field.NumberFormatIndex, 0);
		if (field.DataField)
		{
			WriteDataFieldFlag(writer, field);
		}
		// Subtotal flags always follow the data-field flag and come before the items element.
		WriteSubtotalFlags(writer, field.Subtotals);
		if (axis != AxisTypes.Data && axis != AxisTypes.None)
		{
			WriteFieldItems(writer, field);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Default writes nothing. None writes a single attribute as false against a default of true.
	/// Any other value writes one attribute per subtotal type. For Sum | Average, those two
	/// attributes are true and the other nine are false, each against a default of false.
	/// </summary>
	private static void WriteSubtotalFlags(XmlWriter writer, SubtotalTypes subtotals)
	{
		int key = 5;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (subtotals == SubtotalTypes.Default)
		{
			return;
		}
		if (subtotals == SubtotalTypes.None)
		{
			WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), false, true);
			return;
		}
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Sum, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Counta, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Average, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Max, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Min, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Product, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Count, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdev, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Stdevp, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Var, false, RecordTableEnumerator.GetString("", key));
		WriteSubtotalFlag(writer, subtotals, SubtotalTypes.Varp, false, RecordTableEnumerator.GetString("", key));
	}

	private static void WriteSubtotalFlag(XmlWriter writer, SubtotalTypes subtotals, SubtotalTypes flag, bool defaultValue, string attributeName)
	{
		// A flag counts as set when any of its bits appear in subtotals.
		bool isSet = (subtotals & flag) != 0;
		WorksheetXmlWriter5.WriteAttribute(writer, attributeName, isSet, defaultValue);
	}

	private static void WriteDataFieldFlag(XmlWriter writer, XlsPivotField field)
	{
		int key = 1;
		WorksheetXmlWriter5.WriteAttribute(writer, RecordTableEnumerator.GetString("", key), field.DataField, false);
	}

	/// <summary>
	/// Cache items are sorted by value, then by cache index. When ItemOptions is non-empty, its
	/// keys are written in the dictionary's enumeration order, skipping key -1. Otherwise the
	/// sorted cache indexes are written; for cache values ["b", "a", "c"] that gives items 1, 0, 2.
	/// Subtotal items and any stored auto-sort XML follow inside the same element.
	/// </summary>
	private static void WriteFieldItems(XmlWriter writer, XlsPivotField field)
	{
		int key = 11;
		SortedList<SortKey, object> sortedItems = GetSortedItems(field.CacheField);
		Dictionary<int, PivotItemState> itemOptions = field.ItemOptions;
		if (itemOptions == null)
		{
			for (int i = 0; i < sortedItems.Count; i++)
			{
				field.ItemOptions.Add(sortedItems.Keys[i].Index, null);
			}
			PivotItemState defaultItem = new PivotItemState();
			defaultItem.ItemType = PivotItemType.Default;
			field.ItemOptions.Add(-1, defaultItem);
		}
		// The element is skipped only when there are no options, no cache items, no stored
		// auto-sort and subtotals are None.
		if (itemOptions.Count <= 0 && sortedItems.Count <= 0 && field.PreservedAutoSort == null && field.Subtotals == SubtotalTypes.None)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		if (itemOptions.Count > 0)
		{
			foreach (KeyValuePair<int, PivotItemState> option in itemOptions)
			{
				if (option.Key == -1)
				{
					continue;
				}
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), option.Key.ToString());
				// A null state writes an entry carrying only its index.
				if (option.Value != null)
				{
					WriteItemOptions(writer, option.Key, option.Value);
				}
				writer.WriteEndElement();
			}
		}
		else if (sortedItems.Count > 0)
		{
			int count = sortedItems.Count;
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
				writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), sortedItems.Keys[i].Index.ToString());
				writer.WriteEndElement();
			}
		}
		WriteSubtotalItems(writer, field.Subtotals);
		WritePreservedAutoSort(writer, field);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies the field's stored auto-sort XML from its start when present and writes nothing
	/// otherwise. Both arguments must be non-null.
	/// </summary>
	private static void WritePreservedAutoSort(XmlWriter writer, XlsPivotField field)
	{
		int key = 15;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (field == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		Stream preservedAutoSort = field.PreservedAutoSort;
		if (preservedAutoSort != null)
		{
			preservedAutoSort.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedAutoSort);
		}
	}

	/// <summary>
	/// Index -1 carries only an item type. For any other index, each true flag adds its own fixed
	/// attribute, and IsEnabled is inverted so only a disabled item writes one. A non-null caption
	/// is written even when it is empty.
	/// </summary>
	private static void WriteItemOptions(XmlWriter writer, int index, PivotItemState state)
	{
		int key = 8;
		if (index == -1)
		{
			WriteItemType(writer, state.ItemType);
			return;
		}
		if (state.IsVisible)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.IsSelected)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.IsExpanded)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.IsCalculated)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.IsHidden)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.IsDefault)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (state.Caption != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), state.Caption);
		}
		if (state.IsDirty)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
		if (!state.IsEnabled)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
		}
	}

	/// <summary>
	/// Casts by numeric value to XLSXPivotItemType. The defaults member is written as a fixed
	/// string; any other member is written as its enum name.
	/// </summary>
	private static void WriteItemType(XmlWriter writer, PivotItemType itemType)
	{
		int key = 16;
		XLSXPivotItemType itemType2007 = (XLSXPivotItemType)itemType;
		if (itemType2007 == XLSXPivotItemType.defaults)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			return;
		}
		writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), itemType2007.ToString());
	}

	/// <summary>
	/// None writes nothing. Default writes a single fixed item. Otherwise each nonzero
	/// PivotSubtotalItems2007 member that shares a bit with subtotals adds one item named after
	/// that member. The items follow the order returned by Enum.GetValues, which is sorted by
	/// value.
	/// </summary>
	private static void WriteSubtotalItems(XmlWriter writer, SubtotalTypes subtotals)
	{
		int key = 13;
		if (subtotals == SubtotalTypes.None)
		{
			return;
		}
		if (subtotals == SubtotalTypes.Default)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), RecordTableEnumerator.GetString("", key));
			writer.WriteEndElement();
			return;
		}
		PivotSubtotalItems2007[] items = (PivotSubtotalItems2007[])Enum.GetValues(typeof(PivotSubtotalItems2007));
		PivotSubtotalItems2007 flags = (PivotSubtotalItems2007)subtotals;
		int count = items.Length;
		for (int i = 0; i < count; i++)
		{
			PivotSubtotalItems2007 item = items[i];
			if (item == 0 || (flags & item) == 0)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), item.ToString());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Builds keys of (value, cache index); the index tie-break keeps keys distinct even when
	/// values repeat. For values [5, 5], both (5, 0) and (5, 1) are kept, so the indexer assignment
	/// never replaces an earlier item. The stored values are null; only the ordered keys are used.
	/// </summary>
	private static SortedList<SortKey, object> GetSortedItems(XlsPivotCacheField field)
	{
		SortedList<SortKey, object> sortedItems = new SortedList<SortKey, object>();
		int itemCount = field.ItemCount;
		for (int i = 0; i < itemCount; i++)
		{
			object value = field.GetValue(i);
			SortKey sortKey = new SortKey();
			sortKey.Key = value;
			sortKey.Index = i;
			sortedItems[sortKey] = null;
		}
		return sortedItems;
	}

	/// <summary>
	/// Always writes the location element. The range reference is written only when Location is
	/// set. The first header row and first data row and column use -1 as their default, the
	/// per-page counts use 0.
	/// </summary>
	private static void WriteLocation(XmlWriter writer, XlsPivotTable table)
	{
		int key = 19;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.GetString("", key));
		if (table.Location != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetString("", key), table.Location.RangeAddressLocal);
		}
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.ColumnsPerPage, 0);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.RowsPerPage, 0);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.FirstHeaderRow, -1);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.FirstDataRow, -1);
		WorksheetXmlWriter5.WriteIntAttribute(writer, RecordTableEnumerator.GetString("", key), table.FirstDataCol, -1);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Hierarchies are never generated; stored XML is replayed when the dictionary holds it.
	/// </summary>
	private static void WritePivotHierarchies(XmlWriter writer, XlsPivotTable table)
	{
		int key = 13;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table.PreservedElements.ContainsKey(RecordTableEnumerator.GetString("", key)))
		{
			Stream preservedHierarchies = table.PreservedElements[RecordTableEnumerator.GetString("", key)];
			preservedHierarchies.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedHierarchies);
		}
	}

	/// <summary>
	/// Filters are copied as stored XML from PreservedElements when present and written after the
	/// style element.
	/// </summary>
	private static void WriteFilters(XmlWriter writer, XlsPivotTable table)
	{
		int key = 8;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (table.PreservedElements.ContainsKey(RecordTableEnumerator.GetString("", key)))
		{
			Stream preservedFilters = table.PreservedElements[RecordTableEnumerator.GetString("", key)];
			preservedFilters.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, preservedFilters);
		}
	}

	/// <summary>
	/// Forwards to WorksheetXmlWriter5.WriteAttribute with the same default, so the two call forms
	/// used in this class behave alike.
	/// </summary>
	internal static void WriteBoolAttribute(XmlWriter writer, string name, bool value, bool defaultValue)
	{
		WorksheetXmlWriter5.WriteAttribute(writer, name, value, defaultValue);
	}

	/// <summary>
	/// These typed writers always emit the attribute, using XmlConvert's culture-invariant number
	/// formatting, so no default is ever left out.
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

	internal static void WriteIntAttribute(XmlWriter writer, string name, int value)
	{
		writer.WriteAttributeString(name, XmlConvert.ToString(value));
	}

	/// <summary>
	/// Returns true at the first pivot field flagged as a data field. It returns false when none is
	/// flagged or there are no fields.
	/// </summary>
	internal static bool HasDataField(XlsPivotTable table)
	{
		int count = table.PivotFields.Count;
		for (int i = 0; i < count; i++)
		{
			XlsPivotField field = table.PivotFields[i];
			if (field.DataField)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Orders cache values by Key through DefaultValueComparer, then by Index. Comparing against a
	/// null or non-SortKey object returns 1, which places this key after it.
	/// </summary>
	private class SortKey : IComparable
	{
		public object Key;
		public int Index;
		/// <summary>
		/// Each key carries its own comparer, and CompareTo uses only the receiving key's comparer.
		/// </summary>
		public System.Collections.IComparer Comparer = new DefaultValueComparer();

		public int CompareTo(object obj)
		{
			SortKey other = obj as SortKey;
			int result = 1;
			if (other == null)
			{
				return result;
			}
			result = Comparer.Compare(Key, other.Key);
			if (result != 0)
			{
				return result;
			}
			// Indexes are boxed ints, so Comparer<object>.Default orders them numerically, and two
			// keys are equal only when value and index both match.
			result = Comparer.Compare(Index, other.Index);
			return result;
		}

		/// <summary>
		/// Comparer&lt;object&gt;.Default relies on IComparable and throws ArgumentException for
		/// values it cannot compare, such as an int against a string. The catch then falls back to
		/// the difference of hash codes, so mixed-type cache values still receive an order instead
		/// of stopping the sort.
		/// </summary>
		internal class DefaultValueComparer : System.Collections.IComparer
		{
			private System.Collections.IComparer comparer = System.Collections.Generic.Comparer<object>.Default;

			public int Compare(object x, object y)
			{
				int result;
				try
				{
					result = comparer.Compare(x, y);
				}
				catch
				{
					result = x.GetHashCode() - y.GetHashCode();
				}
				return result;
			}
		}
	}
}
