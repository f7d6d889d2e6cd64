/*
 * Writes worksheet XML fragments: the sheet size in EMU, the row and column page breaks, and one
 * link element per external workbook. Page breaks are grouped by row or column and written in
 * ascending order. Each external link adds a new relation id to the caller's relations collection,
 * and the written element points to that entry. The link methods read the instance's workbook
 * field. The static constructor fills the lookup arrays once, before any member runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
    /// <summary>
    /// Runs once per type, before any static or instance member is used, so the arrays are ready
    /// for every writer.
    /// </summary>
    static WorksheetXmlWriter5()
    {
        ErrorAttributes = new IgnoreErrorType[]
        {
            IgnoreErrorType.EmptyCellReferences,
            IgnoreErrorType.EvaluateToError,
            IgnoreErrorType.InconsistentFormula,
            IgnoreErrorType.NumberAsText,
            IgnoreErrorType.OmittedCells,
            IgnoreErrorType.TextDate,
            IgnoreErrorType.UnlockedFormulaCells
        };

        CellStyleNames = new string[]
        {
            "", "", "", "", "", "", "", "", "", "", "", ""
        };

        CurrentVersion = "";

        AuxiliaryNames = new string[]
        {
            "emptyCellReference",
            "evalError",
            "twoDigitTextYear",
            "numberStoredAsText",
            "formula",
            "formulaRange",
            "unlockedFormula"
        };

        NameSeparators = new char[] { '\n', '\r', '\t' };
    }

    #region Common

    private delegate void ProtectionWriteAction(XmlWriter writer, string localName,
        SheetProtectionType prefValue, bool defFlag, SheetProtectionType defValue);

    /// <summary>
    /// The explicit values fix each member's integer, so converting between these enums and int
    /// keeps the same result.
    /// </summary>
    public enum CellType : int
    {
        Boolean = 0,
        Error = 1,
        inlineStr = 2,
        Number = 3,
        SharedString = 4,
        FormulaString = 5,
    }

    public enum FormulaType : int
    {
        array = 0,
        dataTable = 1,
        normal = 2,
        shared = 3,
    }
    #endregion

    #region SheetSize

    /// <summary>
    /// Null writer throws. Width and height are converted to EMU and truncated to int before being
    /// written as cx and cy. A result of zero or less falls back to a fixed value: a zero width is
    /// written as 8666049.
    /// </summary>
    public static void WriteSheetSize(XmlWriter writer, System.Drawing.Size size)
    {
        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        int width = size.Width;
        int height = size.Height;

        width = (int)UnitConverter.ConvertLength(width, MeasureUnits.EMU);
        height = (int)UnitConverter.ConvertLength(height, MeasureUnits.EMU);

        writer.WriteStartElement(XmlConst.SheetSize, SpreadsheetDrawingNamespace);

        // The check runs after conversion, so a non-positive input size also gets the fallback.
        if (width <= 0)
            width = 8666049;
        if (height <= 0)
            height = 6293304;

        writer.WriteAttributeString(XmlConst.Cx, width.ToString());
        writer.WriteAttributeString(XmlConst.Cy, height.ToString());
        writer.WriteEndElement();
    }
    #endregion

    #region WriteWorksheetPageBreaks

    /// <summary>
    /// Row breaks are written before column breaks, and each only when the worksheet returns a
    /// non-null collection. The casts need the concrete collection types; any other implementation
    /// throws InvalidCastException.
    /// </summary>
    private void SerializePageBreaks(XmlWriter writer, IWorksheet worksheet)
    {
        XlsHPageBreaksCollection HPageBreaks = null;
        XlsVPageBreaksCollection VPageBreaks = null;

        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        if (worksheet == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        HPageBreaks = (XlsHPageBreaksCollection)worksheet.HPageBreaks;
        if (HPageBreaks != null)
            SerializeHPageBreaks(writer, HPageBreaks);
        VPageBreaks = (XlsVPageBreaksCollection)worksheet.VPageBreaks;
        if (VPageBreaks != null)
            SerializeVPageBreaks(writer, VPageBreaks);
    }

    /// <summary>
    /// An empty collection writes nothing, not even the wrapper element. Otherwise the count and
    /// manual count are written, and then every break in ascending row order.
    /// </summary>
    private void SerializeHPageBreaks(XmlWriter writer, XlsHPageBreaksCollection hPageBreaks)
    {
        int count = 0;
        SortedList<int, List<XlsHPageBreak>> dic = null;

        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        if (hPageBreaks == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        count = hPageBreaks.Count;
        if (count > 0)
        {
            writer.WriteStartElement(XmlConst.RowBrs);
            WriteIntAttribute(writer, XmlConst.Count, count, 0);
            WriteIntAttribute(writer, XmlConst.ManualBreakCount,
                hPageBreaks.ManualBreakCount, 0);

            // The SortedList keys on row, so output is ordered by row. Breaks on the same row stay
            // in collection order: rows 10, 3, 10 are written as 3, the first 10, then the second
            // 10.
            dic = new SortedList<int, List<XlsHPageBreak>>();
            for (int i = 0; i < count; i++)
            {
                XlsHPageBreak hpageBreak = hPageBreaks[i];
                int row = hpageBreak.HPageBreak.GetRow();

                List<XlsHPageBreak> pageBreaks = null;
                if (!dic.TryGetValue(row, out pageBreaks))
                {
                    pageBreaks = new List<XlsHPageBreak>();
                    dic.Add(row, pageBreaks);
                }
                pageBreaks.Add(hpageBreak);
            }

            // Values[i] follows ascending key order, and the inner loop keeps each row's insertion
            // order.
            for (int i = 0; i < dic.Count; i++)
            {
                List<XlsHPageBreak> hpageBreaks = dic.Values[i];
                for (int j = 0; j < hpageBreaks.Count; j++)
                {
                    XlsHPageBreak hPageBreak = hpageBreaks[j];
                    HorizontalPageBreaksRecord.PageBreak pageBreak = hPageBreak.HPageBreak;
                    // The row becomes the id, the last column the max attribute and the first
                    // column the min attribute.
                    SerializePageBreak(writer, (int)pageBreak.GetRow(), (int)pageBreak.GetColumnLast(),
                        pageBreak.GetColumnFirst(), hPageBreak.Type);
                }
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Mirrors the row version but keys on column, so breaks come out in ascending column order. A
    /// zero count writes nothing.
    /// </summary>
    private void SerializeVPageBreaks(XmlWriter writer, XlsVPageBreaksCollection vPageBreaks)
    {
        int count = 0;
        SortedList<int, List<XlsVPageBreak>> dic = null;

        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        if (vPageBreaks == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        count = vPageBreaks.Count;
        if (count > 0)
        {
            writer.WriteStartElement(XmlConst.ColBrs);
            WriteIntAttribute(writer, XmlConst.Count, count, 0);
            WriteIntAttribute(writer, XmlConst.ManualBreakCount,
                vPageBreaks.ManualBreakCount, 0);

            dic = new SortedList<int, List<XlsVPageBreak>>();
            for (int i = 0; i < count; i++)
            {
                XlsVPageBreak vpageBreak = vPageBreaks[i];
                int col = vpageBreak.VPageBreak.Column;

                List<XlsVPageBreak> pageBreaks = null;
                if (!dic.TryGetValue(col, out pageBreaks))
                {
                    pageBreaks = new List<XlsVPageBreak>();
                    dic.Add(col, pageBreaks);
                }
                pageBreaks.Add(vpageBreak);
            }

            for (int i = 0; i < dic.Count; i++)
            {
                List<XlsVPageBreak> vpageBreaks = dic.Values[i];
                for (int j = 0; j < vpageBreaks.Count; j++)
                {
                    XlsVPageBreak vPageBreak = vpageBreaks[j];
                    VerticalPageBreaksRecord.PageBreakEntry pageBreak = vPageBreak.VPageBreak;
                    SerializePageBreak(writer, pageBreak.Column, (int)pageBreak.FirstRow,
                        (int)pageBreak.LastRow, vPageBreak.Type);
                }
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Shared by row and column breaks. It writes one break element with id, max and min, plus a
    /// man flag that is true only for Manual breaks.
    /// </summary>
    private void SerializePageBreak(XmlWriter writer, int i, int end, int start,
        PageBreakType type)
    {
        writer.WriteStartElement(XmlConst.RowBreak);
        WriteIntAttribute(writer, XmlConst.Id, i, 0);
        WriteIntAttribute(writer, XmlConst.Max, end, 0);
        WriteIntAttribute(writer, XmlConst.Min, start, 0);
        WriteAttribute(writer, XmlConst.Man, type == PageBreakType.Manual, false);
        writer.WriteEndElement();
    }

    #endregion

    #region HorizontalLinks

    /// <summary>
    /// Walks the workbook's extern books in index order and writes a link for each one that is not
    /// an internal reference, has a non-empty URL and is not an add-in function book.
    /// </summary>
    private void SerializeHorzLinks(XmlWriter writer, RelationsCollection relations)
    {
        XlsExternBookCollection ecol = null;
        int index = 0;
        int count = 0;
        bool isFirst = false;
        XlsExternWorkbook ext = null;
        IWorksheets sheets = null;

        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        ecol = workbook.ExternWorkbooks;
        sheets = workbook.Worksheets;

        // isFirst stays true until the first qualifying book. That lets the wrapper element open
        // lazily and be closed only if it was opened, so no qualifying book means no output.
        isFirst = true;
        if (ecol.Count > 0)
        {
            count = ecol.Count;
            while (index < count)
            {
                ext = ecol[index];
                if (!ext.IsInternalReference && !string.IsNullOrEmpty(ext.URL) && !ext.IsAddInFunctions)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                        writer.WriteStartElement("");
                    }

                    SerilalizeHorzLink(ext, writer, relations);
                }
                index++;
            }
        }

        if (!isFirst)
            writer.WriteEndElement();
    }
    #endregion

    #region ExternalWorkbook

    /// <summary>
    /// Null book or writer throws. Each call makes a fresh relation id and stores the book's path
    /// under it, so calling twice for one book creates two relations.
    /// </summary>
    private void SerilalizeHorzLink(XlsExternWorkbook externBook, XmlWriter writer, RelationsCollection relations)
    {
        string externPath, externId;

        if (externBook == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        if (writer == null)
            throw new ArgumentNullException(XmlConst.OutputWrongDateArgumentNullMsg);

        externPath = workbook.DataHolder.GetExternBookPath(externBook);

        writer.WriteStartElement(XmlConst.ExternalLink);

        // The id must exist in the relations collection before the attribute refers to it. That
        // keeps the element and its relation entry in step.
        externId = relations.GenerateRelationId();
        // The path is given a leading slash, so a stored path of a.xlsx becomes /a.xlsx, and the
        // entry is tagged with the link kind.
        relations[externId] = new NamedFlag('/' + externPath, XmlConst.LinkUrl);

        // The id attribute is written in the relationship namespace, which ties this element to
        // the entry just added.
        writer.WriteAttributeString(XmlConst.Id, XmlConst.RelNsId, externId);
        writer.WriteEndElement();
    }
    #endregion
}
