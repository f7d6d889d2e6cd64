// Written from RecordFactory: the BIFF records it makes for which no class stands (MS-XLS 2.4 names in the comments).
// Nothing reads their fields, so each keeps its data as read and writes it back (BiffRecordRaw's ParseStructure /
// InfillInternalData); the [RecordType] gives a new record its number.
using System;
using MellaRio.Core.Parser.Biff_Records;

// AUTOFILTERINFO
[CLSCompliant(false)]
[RecordType(TBIFFRecord.AutoFilterInfo)]
internal class AutoFilterInfoRecord : BiffRecordRaw
{
}

// AUTOFILTER
[CLSCompliant(false)]
[RecordType(TBIFFRecord.AutoFilter)]
internal class AutoFilterRecord : BiffRecordRaw
{
}

// CALCMODE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.CalcMode)]
internal class CalcModeRecord : BiffRecordRaw
{
}

// ATTACHEDLABEL
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartDataLabels)]
internal class ChartAttachedLabelRecord : BiffRecordRaw
{
}

// AXCEXT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxisExt)]
internal class ChartAxisExtRecord : BiffRecordRaw
{
}

// DAT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartDat)]
internal class ChartDataTableRecord : BiffRecordRaw
{
}

// LINE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartLine)]
internal class ChartLineGroupRecord : BiffRecordRaw
{
}

// PICF
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartPictureFormat)]
internal class ChartPictureFormatRecord : BiffRecordRaw
{
}

// RADARAREA
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartRadarArea)]
internal class ChartRadarAreaRecord : BiffRecordRaw
{
}

// SERAUXTREND
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSerAuxTrend)]
internal class ChartTrendLineRecord : BiffRecordRaw
{
}

// CODEPAGE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.CodePage)]
internal class CodePageRecord : BiffRecordRaw
{
}

// CALCDELTA
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Delta)]
internal class DeltaRecord : BiffRecordRaw
{
}

// CRN
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternalCells)]
internal class ExternalCellsRecord : BiffRecordRaw
{
}

// XCT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternCount)]
internal class ExternalCountRecord : BiffRecordRaw
{
}

// FEATHDR
[CLSCompliant(false)]
[RecordType(TBIFFRecord.FeatureHeader)]
internal class FeatureHeaderRecord : BiffRecordRaw
{
}

// GUTS
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Guts)]
internal class GutsRecord : BiffRecordRaw
{
}

// HFPICTURE (the header/footer pictures; XlsWorkbook.ReadRecords hands the record on as it is)
[CLSCompliant(false)]
[RecordType(TBIFFRecord.HeaderFooterImage)]
internal class HeaderFooterImageRecord : BiffRecordRaw
{
}

// PARAMQRY
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ParameterQuery)]
internal class ParameterQueryRecord : BiffRecordRaw
{
}

// SXFDB
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotField)]
internal class PivotCacheFieldRecord : BiffRecordRaw
{
}

// SXTBL
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotConsolidationTable)]
internal class PivotConsolidationTableRecord : BiffRecordRaw
{
}

// SXFDBTYPE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotFieldDataType)]
internal class PivotFieldDataTypeRecord : BiffRecordRaw
{
}

// SXFILT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotFilter)]
internal class PivotFilterRecord : BiffRecordRaw
{
}

// SXFORMULA
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotFormula)]
internal class PivotFormulaRecord : BiffRecordRaw
{
}

// SXNAME
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotName)]
internal class PivotNameRecord : BiffRecordRaw
{
}

// SXTBRGIITM
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotPageItem)]
internal class PivotPageItemRecord : BiffRecordRaw
{
}

// SXRULE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotRule)]
internal class PivotRuleRecord : BiffRecordRaw
{
}

// SXVS
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotSourceType)]
internal class PivotSourceTypeRecord : BiffRecordRaw
{
}

// REFRESHALL
[CLSCompliant(false)]
[RecordType(TBIFFRecord.RefreshAll)]
internal class RefreshAllRecord : BiffRecordRaw
{
}

// FEAT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.CustomProperty)]
internal class SharedFeatureRecord : BiffRecordRaw
{
}

// SORT
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Sort)]
internal class SortRecord : BiffRecordRaw
{
}

// TEMPLATE
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Template)]
internal class TemplateRecord : BiffRecordRaw
{
}

// WSBOOL
[CLSCompliant(false)]
[RecordType(TBIFFRecord.WsBool)]
internal class WsBoolRecord : BiffRecordRaw
{
}
