// Type names the code calls under another name: the TABID record (MS-XLS 0x013D, the sheet id
// array RecordFactory makes for 317) is WordArrayRecord ([RecordType(TBIFFRecord.TabId)], ushort values).
global using TabIdRecord = global::WordArrayRecord;
// Record classes RecordFactory names under another name; each joined by the record number it is made for
// (MS-XLS 2.3) and the [RecordType] of the built class. PROTECT (0x0012, 18; read as TBIFFRecord.Protect by XlsWorkbook/XlsChart):
global using IAxisRecordWriter = global::ProtectRecord;
// HORIZONTALPAGEBREAKS (0x001B, 27):
global using HPageBreakInfo = global::HorizontalPageBreaksRecord;
// DCON (0x0050, 80):
global using DataConsolidationRecord = global::DconRecord;
// SXIVD, the pivot row/column field ids (0x00B4, 180):
global using PivotFieldIdsRecord = global::RowColumnFieldsRecord;
// SHEETEXT (0x0862, 2146):
global using SheetExtensionRecord = global::SheetLayoutRecord;
// TICK (0x101E, 4126): the chart axis tick record.
global using ChartTickRecord = global::AxisTickRecord;
