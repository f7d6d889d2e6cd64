using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

#region "Extended"
internal class ExcelObjectFactory : AppHost
{
    internal override MellaRio.Core.Spreadsheet.XlsWorksheet CreateWorksheet(object sheet)
    {
        return new MellaRio.Worksheet(this, sheet);
    }
    internal override MellaRio.Core.Spreadsheet.XlsWorksheet CreateWorksheet(object sheet, BiffRecordReader2 stream, MellaRio.ExcelParseOptions options, bool compoundFile, System.Collections.Generic.Dictionary<int, int> sheetPasswordHash, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
    {
        return new MellaRio.Worksheet(this, sheet, stream, options, compoundFile, sheetPasswordHash, decryptor);
    }
    public override MellaRio.Core.Spreadsheet.XlsFont CreateFont(object owner)
    {
        return new MellaRio.XlsFontStyle(this, owner);
    }
    public override MellaRio.Core.Spreadsheet.XlsFont CreateFont(MellaRio.Core.IFont fontImpl)
    {
        return new MellaRio.XlsFontStyle(fontImpl);
    }
    internal override MellaRio.Core.Spreadsheet.XlsFont CreateFont(object owner, FontFormat fontImpl)
    {
        return new MellaRio.XlsFontStyle(this, owner, fontImpl);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, MellaRio.ExcelVersion version)
    {
        return base.CreateWorkbook(owner, version);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, int sheetCount, MellaRio.ExcelVersion version)
    {
        return base.CreateWorkbook(owner, sheetCount, version);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, string fileName, MellaRio.ExcelVersion version)
    {
        return base.CreateWorkbook(owner, fileName, version);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, string fileName, MellaRio.ExcelParseOptions options, MellaRio.ExcelVersion version)
    {
        return base.CreateWorkbook(owner, fileName, options, version);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, System.IO.Stream stream, MellaRio.ExcelVersion version, MellaRio.ExcelParseOptions options)
    {
        return base.CreateWorkbook(owner, stream, version, options);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, System.IO.Stream stream, MellaRio.ExcelParseOptions options, MellaRio.ExcelVersion version)
    {
        return base.CreateWorkbook(owner, stream, options, version);
    }
    public override MellaRio.Core.Spreadsheet.XlsWorkbook CreateWorkbook(object owner, System.IO.Stream stream, string fileName, int sheetsCount, int maxSheetIndex, MellaRio.ExcelVersion version, string password, System.Text.Encoding encoding)
    {
        return base.CreateWorkbook(owner, stream, fileName, sheetsCount, maxSheetIndex, version, password, encoding);
    }
    public override DataValidationRange CreateDataValidationRange(MellaRio.Core.IXLSRange owner)
    {
        return base.CreateDataValidationRange(owner);
    }
    public override MellaRio.Core.Spreadsheet.XlsValidation CreateValidation(MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations)
    {
        return base.CreateValidation(validations);
    }
    internal override MellaRio.Core.Spreadsheet.XlsValidation CreateValidation(MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations, DataValidationRecord validation)
    {
        return base.CreateValidation(validations, validation);
    }
    public override MellaRio.Core.Spreadsheet.XlsValidationWrapper CreateValidation(MellaRio.Core.Spreadsheet.XlsRange validationRange, MellaRio.Core.Spreadsheet.XlsValidation innerValidation)
    {
        return new MellaRio.Validation(validationRange, innerValidation);
    }
    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook workbook, string name)
    {
        return new ExtendedStyle(workbook, name);
    }
    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook workbook, string name, bool isDefault)
    {
        return new ExtendedStyle(workbook, name, null, isDefault);
    }
    public override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook workbook, string name, MellaRio.Core.Spreadsheet.XlsStyle style)
    {
        return new ExtendedStyle(workbook, name, (ExtendedStyle)(object)style);
    }
    internal override MellaRio.Core.Spreadsheet.XlsStyle CreateStyle(MellaRio.Core.Spreadsheet.XlsWorkbook workbook, StyleRecord2 styles)
    {
        return new ExtendedStyle(workbook, styles);
    }
    public override MellaRio.Core.Spreadsheet.Charts.XlsChartSerie CreateChartSerie(object owner)
    {
        return new MellaRio.Charts.ChartSerie(this, owner);
    }
    public override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet)
    {
        return new MellaRio.CellRange(this, worksheet);
    }
    public override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, int row, int column)
    {
        return new MellaRio.CellRange(this, worksheet, row, column);
    }
    public override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, int row1, int column1, int row2, int column2)
    {
        return new MellaRio.CellRange(this, worksheet, row1, column1, row2, column2);
    }
    internal override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, bool shared)
    {
        return new MellaRio.CellRange(this, worksheet, record, shared);
    }
    internal override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records, ref int index)
    {
        return new MellaRio.CellRange(this, worksheet, records, ref index);
    }
    internal override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records, ref int index, bool shared)
    {
        return new MellaRio.CellRange(this, worksheet, records, ref index, shared);
    }
    public override MellaRio.Core.Spreadsheet.XlsRange CreateRange(object worksheet, System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records, ref int index, bool shared)
    {
        return new MellaRio.CellRange(this, worksheet, records, ref index, shared);
    }
    public override MellaRio.Core.Spreadsheet.XlsHyperLink CreateHyperLink(object owner)
    {
        return new MellaRio.HyperLink(this, owner);
    }
    public override MellaRio.Core.Spreadsheet.XlsHyperLink CreateHyperLink(object owner, MellaRio.Core.IXLSRange range)
    {
        return new MellaRio.HyperLink(this, owner, range);
    }
    public override MellaRio.Core.Spreadsheet.Charts.XlsChart CreateChart(object owner)
    {
        return new ChartSheet(this, owner);
    }
#if MELLARIO_COMMENTSRANGE_UNUSED // forwards to a base member AppHost does not declare; called by no file; CommentsRange held nowhere
    public override MellaRio.Core.Spreadsheet.Shapes.CommentsRange CreateCommentsRange(MellaRio.Core.IXLSRange owner)
    {
        return base.CreateCommentsRange(owner);
    }
#endif
    public override MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateComment(object owner)
    {
        return base.CreateComment(owner);
    }
    internal override MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateXlsComment(object owner, SpContainerRecord records)
    {
        return new MellaRio.ExcelCommentWrapper(this, owner);
    }
    internal override MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateXlsComment(object owner, SpContainerRecord records, MellaRio.ExcelParseOptions options)
    {
        return new MellaRio.ExcelCommentWrapper(this, owner, records, options);
    }
#if MELLARIO_CONDFORMATS3_UNUSED // forwards to a base member AppHost does not declare (only the ICombinedRange form, in an AppHost partial among the written files); called by no file
    internal override MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats CreateConditionalFormatsImpl(object owner, ConditionalFormatRecord2 collection, System.Collections.IList list)
    {
        return base.CreateConditionalFormatsImpl(owner, collection, list);
    }
#endif
    public override MellaRio.ConditionalFormats CreateConditionalFormatsImpl(MellaRio.Core.ICombinedRange owner)
    {
        return base.CreateConditionalFormatsImpl(owner);
    }
}
internal class CellRecordList2 : MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection
{
    internal CellRecordList2(ExcelObjectFactory factory, object container) : base(factory, container)
    {
    }
}
internal class CommentShapeRecord : ShapeXmlSerializer
{
    /// <summary>
    /// Gets the shape type number.
    /// </summary>
    /// <value>The shape type number.</value>
    protected override int ShapeType()
    {
        return 202;
    }
    /// <summary>
    /// Gets the name of the shape.
    /// </summary>
    /// <value>The name of the shape.</value>
    protected override string ShapeName()
    {
        return RecordTableEnumerator.b("", 12);
    }
    /// <summary>
    /// Fills the attributes.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    /// <param name="shape">The shape.</param>
    protected override void FillStyleEntries(System.Collections.Generic.List<string> attributes, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        base.FillStyleEntries(attributes, shape);
        MellaRio.Core.Spreadsheet.Shapes.XlsComment comment = shape as MellaRio.Core.Spreadsheet.Shapes.XlsComment;
        if (!comment.IsVisible)
            attributes.Add(RecordTableEnumerator.b("", 15));
    }
    /// <summary>
    /// Fills the xml element.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="shape">The shape.</param>
    protected override void SerializeShapeAdditionalProperty(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        base.SerializeShapeAdditionalProperty(writer, shape);

        MellaRio.Core.Spreadsheet.Shapes.XlsComment comment = shape as MellaRio.Core.Spreadsheet.Shapes.XlsComment;

        writer.WriteElementString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (comment.Row - 1).ToString());

        writer.WriteElementString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (comment.Column - 1).ToString());
    }
    /// <summary>
    /// Writes the shape properties.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="shape">The shape.</param>
    protected override void WriteShapeProperties(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape)
    {
        WriteNonVisualProperties(writer, shape);
    }
    protected override void WriteShapeTypeContent(XmlWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        writer.WriteEndElement();
    }
}
#endregion
