// Other names under which the record files (records, BIFF, data validation) name classes that stand once in MellaRio.
// The drawing record type enum and the attribute that tags a drawing record with it.
global using MsoRecordType = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
global using TMsofbt = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
global using MsoRecordAttribute = global::MsoRecordsAttribute;
global using MsoRecordTypeAttribute = global::MsoRecordsAttribute;
// The XF (cell format) record the formats load and write: ExtendedFormatRecord (RecordFactory's 224).
global using XfRecord = global::ExtendedFormatRecord;
// The base of the OBJ record's subrecords: ObjSubRecord (ObjSubRecord.cs).
global using ObjSubRecordBase = global::ObjSubRecord;
// The XLSB record (number, payload, written with variable-length header): BiffRecord (BiffRecord.2.cs).
global using RecordBase2 = global::BiffRecord;
// The drawing record base for the record files that do not import its namespace.
global using MsoRecordBase = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecordBase;
// The OBJ subrecords the subrecord factory (ObjRecord2) makes under other names: the formula subrecords of a check box
// and of a scroll bar (same layout) are FormulaSubRecord, the radio button subrecord is RboSubRecord.
global using CblsFormulaSubRecord = global::FormulaSubRecord;
global using SbsFormulaSubRecord = global::FormulaSubRecord;
global using PaddedObjSubRecord = global::RboSubRecord;
// The BIFF record with a data array ((int length) ctor, MinimumRecordSize, static IsAsciiString, AutoGrowData,
// WriteUInt16/WriteBytes) that the record writers and name records name BiffRecordBase3: RawDataRecord.
global using BiffRecordBase3 = global::RawDataRecord;
// The fill pattern types (none, solid, ... gray0625 on the file format's codes 0-18): the project's FillPattern3.
global using FillPattern4 = global::FillPattern3;
// The underline kinds the font setters take (None, Single, Double, SingleAccounting, DoubleAccounting): the public
// MellaRio.FontUnderlineType.
global using BorderKind3 = global::MellaRio.FontUnderlineType;
// The error alert style of a data validation (bits 4-6 of the DV flags: 0 stop, 1 warning, 2 information), which the
// range values' Scope and their .xlsb reader/XML writer name CellScope: the public MellaRio.AlertStyleType.
global using CellScope = global::MellaRio.AlertStyleType;
// The workbook under the name of its second rendering (src/Workbook3.cs, out of the build): Workbook2, whose options
// (Workbook3's BookModel, ArrayOperation) are WorkbookOptions2.
global using Workbook3 = global::Workbook2;
global using ArrayOperation = global::WorkbookOptions2;
// BitHelper: the token scanners' and encoders' name for the cell-reference byte codec CellRefCodec (src/CellRefCodec.cs).
global using BitHelper = global::CellRefCodec;
// The cell format (XF) class under the name of its CellFormat11.cs rendering (StyleCollection.2, ForwardingContext).
global using CellFormat11 = global::XlsExtendedFormat;
// CopyOptions: the copy options the cell, formula and sheet copies take, under the name of its built rendering PropertyBag
// (src/OutlineBuilder.cs: same (detached, target) constructors, same field order; forwarders in a PropertyBag partial).
global using CopyOptions = global::PropertyBag;
// The linked book (SUPBOOK: kind, address, sheet names, external names, cached cell blocks) that the .xlsx external-link
// reader and the formula/name files name ExternalReference2: Hyperlink3, the one Workbook2 and WorkbookContext hold.
global using ExternalReference2 = global::Hyperlink3;
// The linked-book kind under the name the record/formula files give it (ExternalReference2's rendering): RecordKind2.
global using CellValueKind3 = global::RecordKind2;
// The path-step kinds of an encoded file path under the names the record, formula and link files give them: ValidationType.
global using EncodingKind = global::ValidationType;
global using LoadMode = global::ValidationType;
// The list of linked books (Hyperlink3 items, Workbook2.rds()/WorkbookContext.GetExternalBooks()) under the name the
// record, formula and package files give it: NameCollection.
global using RangeList = global::NameCollection;
