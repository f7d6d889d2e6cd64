/*
 * Writes the XML for one part of a chart series, either a range or a values array. WriteSeriesCell
 * opens an element named by the tag and then picks a writer based on whether the range's workbook
 * was created, converted or loaded. Ranges treated as strings go through WriteSeriesRange and
 * WriteFormulaString, which write a formula and an empty sibling element. Other ranges go through
 * WriteSeriesReference, which builds a formula from the range address and any combined ranges,
 * then writes the values or an empty element. Formulas stored on the XlsChartSerie replace the
 * built address when present.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartXmlWriter
{
    private void WriteSeriesCell(XmlWriter writer, IXLSRange range, object[] values, string tag, XlsChartSerie serie)
    {
        // With neither a range nor values nothing is written, and the writer and tag checks come
        // later, so a null writer is only rejected when there is something to write.
        if (range == null && values == null)
        {
            return;
        }
        if (writer == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[2]);
        }
        if (tag == null || tag.Length == 0)
        {
            throw new ArgumentOutOfRangeException(Common_Lib_Encoder.RecordEncoder[3]);
        }
        // Stays null when the range is missing, has no worksheet, or belongs to a workbook that is
        // not an XlsWorkbook; the first branch below then decides only from the tag and which
        // inputs are present.
        XlsWorkbook xlsWorkbook = null;
        if (range != null && range.Worksheet != null)
        {
            xlsWorkbook = range.Worksheet.Workbook as XlsWorkbook;
        }
        // The start element is written before any branch and closed at the end, so every path
        // produces an element pair, even one that writes nothing inside it.
        writer.WriteStartElement(tag, Common_Lib_Encoder.RecordEncoder[4]);
        if (xlsWorkbook == null)
        {
            if (range != null && tag != Common_Lib_Encoder.RecordEncoder[5])
            {
                WriteSeriesValues(writer, range, values, serie);
            }
            else if (range != null && tag == Common_Lib_Encoder.RecordEncoder[6])
            {
                WriteRangeElement(writer, range, values);
            }
            else if (values != null)
            {
                WriteArray(writer, values, false);
            }
        }
        else if (xlsWorkbook.IsCreated || xlsWorkbook.IsConverted)
        {
            WriteRangeElement(writer, range, values, tag, serie);
        }
        else if (xlsWorkbook.IsLoaded || xlsWorkbook.Loading)
        {
            // For loaded workbooks the range's own reference flags decide the path;
            // IsStringReference here is also set for number references.
            bool IsStringReference = false;
            bool IsMultiReference = false;
            // Only ExternalRange and XlsRange supply these flags, so any other range type leaves
            // both false and falls to the last branch.
            ExternalRange rangeRef = range as ExternalRange;
            XlsRange xlsRange = range as XlsRange;
            if (rangeRef != null)
            {
                IsStringReference = rangeRef.IsNumReference || rangeRef.IsStringReference;
                IsMultiReference = rangeRef.IsMultiReference;
            }
            else if (xlsRange != null)
            {
                IsStringReference = xlsRange.IsNumReference || xlsRange.IsStringReference;
                IsMultiReference = xlsRange.IsMultiReference;
            }
            if (IsStringReference)
            {
                WriteSeriesValues(writer, range, values, serie);
            }
            else if (IsMultiReference)
            {
                WriteRangeElement(writer, range, values);
            }
            else
            {
                WriteRangeElement(writer, range, values, tag, serie);
            }
        }
        writer.WriteEndElement();
    }

    private void WriteRangeElement(XmlWriter writer, IXLSRange range, object[] values, string tag, XlsChartSerie serie)
    {
        // With a range and any tag other than this one, the range goes through WriteSeriesValues;
        // without a range, a non-null values array is written as a literal array, and otherwise
        // nothing is written.
        if (range != null && tag != Common_Lib_Encoder.RecordEncoder[7])
        {
            WriteSeriesValues(writer, range, values, serie);
            return;
        }
        if (range != null && tag == Common_Lib_Encoder.RecordEncoder[8])
        {
            WriteSeriesRange(writer, range, serie);
            return;
        }
        if (values != null)
        {
            WriteArray(writer, values, false);
        }
    }

    private void WriteSeriesValues(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie)
    {
        if (range == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[9]);
        }
        // The range's own HasString is used only when it has no worksheet; otherwise
        // HasStringValue decides from how the workbook came to exist.
        bool hasString = range.HasString;
        if (range.Worksheet != null)
        {
            hasString = HasStringValue(range);
        }
        if (hasString)
        {
            WriteSeriesRange(writer, range, serie);
        }
        else
        {
            WriteSeriesReference(writer, range, values, serie);
        }
    }

    private bool HasStringValue(IXLSRange range)
    {
        XlsWorkbook xlsWorkbook = range.Worksheet.Workbook as XlsWorkbook;
        // Created or converted workbooks trust HasString; for loaded ones only the
        // IsStringReference flag counts, so a number reference returns false and is written by
        // reference.
        if (xlsWorkbook.IsCreated || xlsWorkbook.IsConverted)
        {
            return range.HasString;
        }
        if (range is ExternalRange)
        {
            return (range as ExternalRange).IsStringReference;
        }
        if (range is XlsRange)
        {
            return (range as XlsRange).IsStringReference;
        }
        return false;
    }

    private void WriteSeriesReference(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[16]);
        }
        if (range == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[23]);
        }
        // Combined ranges supply their 2007-style global address; others use the local address.
        ICombinedRange combinedRange = range as ICombinedRange;
        string formula;
        if (combinedRange != null)
        {
            formula = combinedRange.RangeGlobalAddress2007;
        }
        else
        {
            formula = range.RangeAddressLocal;
        }
        MellaRio.CellRange cellRange = range as MellaRio.CellRange;
        // Each combined part is appended after a separator string, so a CellRange with two
        // combined parts yields its own address followed by both parts' addresses.
        if (cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
        {
            foreach (MellaRio.CellRange current in cellRange.CombinedRanges)
            {
                formula = formula + Common_Lib_Encoder.RecordEncoder[24] + current.RangeGlobalAddress2007;
            }
        }
        // Values are dropped for combined ranges other than ExternalRange, so the empty element is
        // written instead of a literal array.
        if (combinedRange != null && !(combinedRange is ExternalRange))
        {
            values = null;
        }
        // The X formula is chosen only when category labels exist, share this range's address and
        // XNumRefFormula is set. The Y formula is checked only when there are no category labels.
        // In every other case NumRefFormula replaces the built address.
        if (serie.NumRefFormula != null)
        {
            bool useNumRefFormula = true;
            if (serie.CategoryLabels != null)
            {
                if (serie.CategoryLabels.RangeAddress == range.RangeAddress && serie.XNumRefFormula != null)
                {
                    formula = serie.XNumRefFormula;
                    useNumRefFormula = false;
                }
            }
            else if (serie.Values != null && serie.Values.RangeAddress == range.RangeAddress && serie.YNumRefFormula != null)
            {
                formula = serie.YNumRefFormula;
                useNumRefFormula = false;
            }
            if (useNumRefFormula)
            {
                formula = serie.NumRefFormula;
            }
        }
        writer.WriteStartElement(Common_Lib_Encoder.RecordEncoder[18], Common_Lib_Encoder.RecordEncoder[19]);
        writer.WriteElementString(Common_Lib_Encoder.RecordEncoder[20], Common_Lib_Encoder.RecordEncoder[21], formula);
        if (values != null)
        {
            // The array is written with the flag true here, while the literal arrays in
            // WriteSeriesCell and WriteRangeElement pass false.
            WriteArray(writer, values, true);
        }
        else
        {
            writer.WriteElementString(Common_Lib_Encoder.RecordEncoder[11], Common_Lib_Encoder.RecordEncoder[12], string.Empty);
        }
        writer.WriteEndElement();
    }

    private void WriteSeriesRange(XmlWriter writer, IXLSRange range, XlsChartSerie serie)
    {
        // Parts are joined as in WriteSeriesReference, but the first part uses RangeGlobalAddress
        // and the combined parts use the 2007 form.
        string rangeGlobalAddress = range.RangeGlobalAddress;
        MellaRio.CellRange cellRange = range as MellaRio.CellRange;
        if (cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
        {
            foreach (MellaRio.CellRange current in cellRange.CombinedRanges)
            {
                rangeGlobalAddress = rangeGlobalAddress + Common_Lib_Encoder.RecordEncoder[25] + current.RangeGlobalAddress2007;
            }
        }
        WriteFormulaString(writer, rangeGlobalAddress, serie);
    }

    private void WriteFormulaString(XmlWriter writer, string formula, XlsChartSerie serie)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[27]);
        }
        if (formula == null)
        {
            throw new ArgumentNullException(Common_Lib_Encoder.RecordEncoder[26]);
        }
        // Only a formula whose first character is '=' is passed through RemoveEqualSign.
        if (formula[0] == '=')
        {
            formula = UtilityMethods.RemoveEqualSign(formula);
        }
        // A stored string-reference formula replaces the computed one after the equals-sign step,
        // so it is written exactly as stored.
        if (serie.StrRefFormula != null)
        {
            formula = serie.StrRefFormula;
        }
        writer.WriteStartElement(Common_Lib_Encoder.RecordEncoder[28], Common_Lib_Encoder.RecordEncoder[13]);
        writer.WriteElementString(Common_Lib_Encoder.RecordEncoder[29], Common_Lib_Encoder.RecordEncoder[14], formula);
        // The second child is always written empty, so only the formula carries data.
        writer.WriteElementString(Common_Lib_Encoder.RecordEncoder[30], Common_Lib_Encoder.RecordEncoder[15], string.Empty);
        writer.WriteEndElement();
    }
}
