// Rest of SheetRecord (src/SheetRecord.cs, a pivot cache field), written from its callers for the .xls
// cache reader SheetRecordReader2 (record 199, SXFDB), the SXFDB writer FrameBuilder (FrameBuilder), the .xlsx cache reader
// PivotCacheDefinitionReader, the date grouping CellRangeScanner.ApplyDateFilterToField and the pivot writers CellBlock/SheetRecordWriter.FillOutlineNodes.
// The values stand in SheetRecord.cs's own fields, which nothing else sets: the SXFDB words in the order the class declares
// them (recordCount ifdbParent at offset 2, fieldCount ifdbBase at offset 4 - SetExtent -, stringCount catm at offset 12).
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class SheetRecord
{
	// ifdbParent of SXFDB (offset 2): the reader reads it as BaseIndex (PivotRange.baseIndex when fHasParent is set),
	// FrameBuilder writes it back as Identifier.
	internal int BaseIndex
	{
		get { return this.recordCount; }
		set { this.recordCount = value; }
	}

	internal int Identifier
	{
		get { return this.recordCount; }
		set { this.recordCount = value; }
	}

	// ifdbBase of SXFDB (offset 4, SetExtent): the field the grouping is built on, PivotRange.parentIndex of a grouped
	// field; FrameBuilder writes it as Level for a grouped field.
	internal int ParentIndex
	{
		get { return this.fieldCount; }
		set { this.fieldCount = value; }
	}

	internal int Level
	{
		get { return this.fieldCount; }
		set { this.fieldCount = value; }
	}

	// catm of SXFDB (offset 12): the reader reads it as ItemCount, FrameBuilder writes it as ExpandedCount.
	internal int ItemCount
	{
		get { return this.stringCount; }
		set { this.stringCount = value; }
	}

	internal int ExpandedCount
	{
		get { return this.stringCount; }
		set { this.stringCount = value; }
	}

	// A field that is no database field (cacheField databaseField): the .xlsx reader sets it as IsExcluded, the date
	// grouping's added fields as IsDerived; the .xlsx writer writes it from the same field (anto, isMac).
	internal bool IsExcluded
	{
		get { return this.isMac; }
		set { this.isMac = value; }
	}

	internal bool IsDerived
	{
		get { return this.isMac; }
		set { this.isMac = value; }
	}

	// The last sharedItems flag, which the .xlsb reader keeps in antp (hasFormulas).
	internal bool HasLongText
	{
		get { return this.hasFormulas; }
		set { this.hasFormulas = value; }
	}

	// The parsed formula of a calculated field: its tokens, which ReadText turns back into text.
	internal byte[] ParsedFormula
	{
		get { return this.consolidatedData; }
		set { this.consolidatedData = value; }
	}

	// The source text of the field (linkPath: the worksheet/range reference details, or a calculated field's formula text).
	internal string Source
	{
		get { return this.linkPath; }
		set { this.linkPath = value; }
	}

	// The group items of a grouped field, or null when the field has no grouping.
	internal ArrayList GroupItems
	{
		get { return this.range != null ? this.range.groupItems : null; }
	}
}
