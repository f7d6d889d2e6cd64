using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// SpreadsheetFactory overrides the AppHost creation hooks for charts, comments, validations,
/// fonts, hyperlinks, ranges, series, styles, workbooks and sheets. Where it builds an object
/// itself, it passes itself as the first constructor argument whenever that constructor takes a
/// factory. The other hooks forward their arguments unchanged to base members.
/// </summary>
internal class SpreadsheetFactory : AppHost
{
    public override XlsChart CreateChart(object parent)
    {
        return new ChartImpl(this, parent);
    }

    public override XlsComment CreateComment(object parent)
    {
        // Unlike the other comment overloads, this one builds no ExcelCommentWrapper here and
        // leaves the choice of object to the base implementation.
        return base.CreateComment(parent);
    }

    internal override XlsComment CreateComment(object parent, CommentOptions options)
    {
        return new ExcelCommentWrapper(this, parent);
    }

    internal override XlsComment CreateComment(object parent, CommentOptions commentOptions, ExcelParseOptions options)
    {
        // Both option sets go to the wrapper together with this factory and the parent.
        return new ExcelCommentWrapper(this, parent, commentOptions, options);
    }

    public override CommentsRange CreateCommentsRange(IXLSRange range)
    {
        return base.tck(range);
    }

    public override ConditionalFormats CreateConditionalFormats(ICombinedRange range)
    {
        return base.tcj(range);
    }

    /// <summary>
    /// The record and the formats list go to the base member exactly as received, with no copying
    /// or filtering here.
    /// </summary>
    internal override XlsConditionalFormats CreateConditionalFormats(object parent, ConditionalFormatRecord record, System.Collections.IList formats)
    {
        return base.tcj(parent, record, formats);
    }

    public override DataValidationRange CreateValidationRange(IXLSRange range)
    {
        return base.tcj(range);
    }

    public override XlsValidation CreateValidation(XlsDataValidationCollection parent)
    {
        return base.tcj(parent);
    }

    internal override XlsValidation CreateValidation(XlsDataValidationCollection parent, DataValidationRecord record)
    {
        return base.tcj(parent, record);
    }

    public override XlsValidationWrapper CreateDataValidation(XlsRange range, XlsValidation validation)
    {
        // The wrapper is built from the range and the validation object only; no factory reference
        // is passed, unlike most creators in this class.
        return new Validation(range, validation);
    }

    public override XlsFont CreateDefaultFont(object parent)
    {
        return new XlsFontStyle(this, parent);
    }

    internal override XlsFont CreateDefaultFont(object parent, FontOptions options)
    {
        return new XlsFontStyle(this, parent, options);
    }

    public override XlsFont CreateFont(IFont font)
    {
        // The font style is built from an existing IFont alone, without this factory or a parent.
        return new XlsFontStyle(font);
    }

    public override XlsHyperLink CreateHyperLink(object parent)
    {
        return new HyperLink(this, parent);
    }

    public override XlsHyperLink CreateHyperLink(object parent, IXLSRange range)
    {
        // Same as the parent-only overload, but the range is also handed to the HyperLink
        // constructor.
        return new HyperLink(this, parent, range);
    }


    public override XlsRange CreateCellRange(object parent)
    {
        return new CellRange(this, parent);
    }

    public override XlsRange CreateRange(object parent, int iRow, int iColumn)
    {
        // Creates a range for the single cell at iRow, iColumn.
        return new CellRange(this, parent, iRow, iColumn);
    }

    public override XlsRange CreateRange(object parent, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Creates a rectangular range bounded by the first and last row and the first and last
        // column.
        return new CellRange(this, parent, firstRow, firstColumn, lastRow, lastColumn);
    }

    internal override XlsRange CreateRange(object parent, BiffRecordRaw record, bool isRowRange)
    {
        return new CellRange(this, parent, record, isRowRange);
    }

    internal override XlsRange CreateRange(object parent, BiffRecordRaw[] data, ref int iOffset)
    {
        // iOffset is passed by ref, so any advance the CellRange constructor makes through the
        // records array is visible to the caller afterwards. This lets the caller keep reading
        // from where the range stopped.
        return new CellRange(this, parent, data, ref iOffset);
    }

    internal override XlsRange CreateRange(object parent, BiffRecordRaw[] data, ref int iOffset, bool reader)
    {
        return new CellRange(this, parent, data, ref iOffset, reader);
    }

    public override XlsRange CreateRange(object parent, List<BiffRecordRaw> data, ref int iOffset, bool reader)
    {
        // List-based counterpart of the array overload above, with the same by-ref offset
        // behaviour.
        return new CellRange(this, parent, data, ref iOffset, reader);
    }

    public override XlsChartSerie CreateSerie(object parent)
    {
        return new ChartSerie(this, parent);
    }

    internal override XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook workbook, StyleOptions options)
    {
        return new WorkbookStyle(workbook, options);
    }

    public override XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook book, string name)
    {
        return new WorkbookStyle(book, name);
    }

    public override XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook book, string name, bool readOnlyStyling)
    {
        // An explicit null cast to WorkbookStyle selects the constructor overload that takes a
        // base style and the readOnlyStyling flag, without supplying a base style.
        return new WorkbookStyle(book, name, (WorkbookStyle)null, readOnlyStyling);
    }

    public override XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook book, string name, XlsStyle style)
    {
        // The style argument is cast to WorkbookStyle, so an XlsStyle of any other runtime type
        // throws InvalidCastException at this point.
        return new WorkbookStyle(book, name, (WorkbookStyle)style);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, ExcelVersion version)
    {
        return base.tcj(parent, version);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, int sheetsNumber, ExcelVersion version)
    {
        return base.tcj(parent, sheetsNumber, version);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, string fileName, ExcelVersion version)
    {
        return base.tcj(parent, fileName, version);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, string fileName, ExcelParseOptions options, ExcelVersion version)
    {
        return base.tcj(parent, fileName, options, version);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, Stream memoryStream, ExcelVersion version, ExcelParseOptions options)
    {
        return base.tcj(parent, memoryStream, version, options);
    }

    /// <summary>
    /// This overload differs from the previous one only in the order of the options and version
    /// parameters, and it keeps that order when forwarding.
    /// </summary>
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, Stream memoryStream, ExcelParseOptions options, ExcelVersion version)
    {
        return base.tcj(parent, memoryStream, options, version);
    }

    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object parent, Stream stream, string stringTable, int stringOffset, int stringTotalCount, ExcelVersion version, string password, Encoding defaultEncoding)
    {
        return base.tcj(parent, stream, stringTable, stringOffset, stringTotalCount, version, password, defaultEncoding);
    }

    internal override XlsWorksheet CreateSheet(object parent, RecordStreamReader streamReader, ExcelParseOptions options, bool reader, System.Collections.Generic.Dictionary<int, int> hashNewXF, IDecryptor decryptor)
    {
        // The stream reader, parse options, XF mapping dictionary and decryptor all go straight to
        // the Worksheet constructor; this method reads none of them.
        return new Worksheet(this, parent, streamReader, options, reader, hashNewXF, decryptor);
    }

    internal override XlsWorksheet CreateWorksheetFor(object parent)
    {
        // Builds a worksheet from the factory and parent only, with no stream reader or parse
        // options.
        return new Worksheet(this, parent);
    }
}

/// <summary>
/// Adds no behaviour of its own; the class only ties the base collection to a SpreadsheetFactory
/// instance.
/// </summary>
internal class CellRecordList : XlsCellRecordCollection
{
    internal CellRecordList(SpreadsheetFactory factory, object parent) : base(factory, parent)
    {
    }
}

/// <summary>
/// Specialises ShapeXmlWriter2 for comment shapes by overriding the reload id, the style key, both
/// content-type writers, the VML comments start and the shape body.
/// </summary>
internal class NoteObjectRecord : ShapeXmlWriter2
{
    protected override int GetReloadId()
    {
        // Returns the fixed value 202 to the base writer.
        return 202;
    }

    protected override string GetStyleKey()
    {
        return RecordTableEnumerator.Item("", 1);
    }

    protected override void WriteShapeContentType(List<string> contentTypes, XlsShape shape)
    {
        // The base entries are added first, so any extra entry for a hidden comment comes after
        // them in the list.
        base.WriteShapeContentType(contentTypes, shape);

        XlsComment commentShape = shape as XlsComment;
        // The extra entry is added only when IsVisible is false; a visible comment gets just the
        // base entries.
        if (!commentShape.IsVisible)
        {
            contentTypes.Add(RecordTableEnumerator.Item("", 17));
        }
    }

    protected override void WriteShapeContentType(XmlWriter writer, XlsShape shape)
    {
        // Both arguments are checked before the base call, so nothing is written to the writer
        // when either one is null.
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 16));

        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 16));

        // The base content is written first, followed by the row and column elements below.
        base.WriteShapeContentType(writer, shape);
        XlsComment commentShape = shape as XlsComment;
        // Row and Column are each written minus one. For example, a comment at Row 5, Column 3
        // writes 4 and then 2, with the row element before the column element.
        writer.WriteElementString(RecordTableEnumerator.Item("", 16), RecordTableEnumerator.Item("", 16), (commentShape.Row - 1).ToString());
        writer.WriteElementString(RecordTableEnumerator.Item("", 16), RecordTableEnumerator.Item("", 16), (commentShape.Column - 1).ToString());
    }

    protected override void StartVMLCommentsShape(XmlWriter writer)
    {
        // Each start element is closed before the method returns, so the writer ends at the same
        // nesting depth it had on entry.
        writer.WriteStartElement(RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13));
        writer.WriteEndElement();
        // The second element carries two attributes, where the first element carries one.
        writer.WriteStartElement(RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13));
        writer.WriteAttributeString(RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13), RecordTableEnumerator.Item("", 13));
        writer.WriteEndElement();
    }

    protected override void WriteShapeBody(XmlWriter writer, XlsShape shape)
    {
        // The body consists only of the anchor; no other shape content is written by this
        // override.
        WriteShapeAnchor(writer, shape);
    }
}
