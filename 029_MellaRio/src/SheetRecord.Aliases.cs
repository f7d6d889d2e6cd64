// Rest of SheetRecord (src/SheetRecord.cs, a pivot cache field: the SXFDB record and its items, group, formula and type),
// written from its callers for the .xls load: the names the cache reader SheetRecordReader2 and the cache
// writers (FrameBuilder, SheetRecord.WriteTo) give to its fields.
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

internal partial class SheetRecord
{
	// stFieldName of SXFDB (the constructors take it as path).
	internal string Name
	{
		get { return this.path; }
		set { this.path = value; }
	}

	// The SXFDB flags (FrameBuilder writes them at offset 0).
	internal ushort Options
	{
		get { return this.options; }
		set { this.options = value; }
	}

	// The cache items of the field (WriteTo writes entries when the field is not grouped).
	internal ArrayList Items
	{
		get { return this.entries; }
		set { this.entries = value; }
	}

	internal ArrayList Entries
	{
		get { return this.entries; }
		set { this.entries = value; }
	}

	// The numeric or date grouping (SXNUMGROUP, read on record 216; WriteTo writes it from range).
	internal PivotRange Range
	{
		get { return this.range; }
		set { this.range = value; }
	}

	// The formula of a calculated field (SXFMLA, record 249) and the SXNAME records that follow it (246).
	internal byte[] FormulaData
	{
		get { return this.consolidatedData; }
		set { this.consolidatedData = value; }
	}

	internal ArrayList References
	{
		get { return this.cellRecords; }
		set { this.cellRecords = value; }
	}

	// The same under the names the SXFMLA writer (DataPacket) and the .xlsx cache readers give them.
	internal byte[] Tokens
	{
		get { return this.consolidatedData; }
		set { this.consolidatedData = value; }
	}

	internal ArrayList Areas
	{
		get { return this.cellRecords; }
		set { this.cellRecords = value; }
	}

	internal ArrayList SharedItems
	{
		get { return this.entries; }
		set { this.entries = value; }
	}

	// The grouping as the .xlsx cache reader (fieldGroup) and the pivot-table writer name it.
	internal PivotRange Grouping
	{
		get { return this.range; }
		set { this.range = value; }
	}

	internal PivotRange RangeGroup
	{
		get { return this.range; }
		set { this.range = value; }
	}

	// The SXNAME list of a calculated field as the .xlsx cache reader names it.
	internal ArrayList FormulaTokens
	{
		get { return this.cellRecords; }
		set { this.cellRecords = value; }
	}

	// The formula text of a calculated field (ReadText falls back to it when no parsed formula is held).
	internal string Formula
	{
		get { return this.linkPath; }
		set { this.linkPath = value; }
	}

	// wTypeSql of SXFDBTYPE (record 443), which WriteTo writes back through ResultMessage.
	internal ushort Format
	{
		get { return this.cacheId; }
		set { this.cacheId = value; }
	}

	// The same fields under the callers' hashed names (EmbeddedChartLoader, CellRangeScanner, PivotCache2, PivotField2,
	// SheetRecordWriter.PruneGroups): they follow the declaration order of SheetRecord.cs (antd path ... antp hasFormulas).
	internal string antd
	{
		get { return this.path; }
		set { this.path = value; }
	}

	internal ushort ante
	{
		get { return this.options; }
		set { this.options = value; }
	}

	internal ArrayList antf
	{
		get { return this.entries; }
		set { this.entries = value; }
	}

	internal string antg
	{
		get { return this.linkPath; }
		set { this.linkPath = value; }
	}

	internal byte[] anth
	{
		get { return this.consolidatedData; }
		set { this.consolidatedData = value; }
	}

	internal ArrayList anti
	{
		get { return this.cellRecords; }
		set { this.cellRecords = value; }
	}

	internal int antl
	{
		get { return this.fieldCount; }
		set { this.fieldCount = value; }
	}

	internal PivotRange antm
	{
		get { return this.range; }
		set { this.range = value; }
	}

	internal bool antp
	{
		get { return this.hasFormulas; }
		set { this.hasFormulas = value; }
	}
}
