/*
 * Reads comment shapes from XML for a worksheet. ParseShapeType creates an empty comment, and
 * ParseShapeContents then fills its row and column from the child elements. Visibility comes from
 * metadata, and DoWithAddingShape registers the finished comment in the worksheet's comment list
 * after the base class has added the shape.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class CommentShapeParser : LineStyleLookup
{
    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes)
    {
        int num = 14;
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
        }
        if (shapes == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
        }
        // The whole element is skipped here, so none of its content is read at this step. The
        // comment comes back empty, created through the host.
        reader.Skip();
        XlsComment comment = ((AppHost)shapes.AppImplementation).CreateComment(shapes);
        return comment;
    }
    /// <summary>
    /// This runs once per child node. Nodes that are not elements, and elements other than Row and
    /// Column, are skipped so the reader keeps moving.
    /// </summary>
    protected override void ParseShapeContents(XmlReader reader, TextBoxShapeBase textBoxShape)
    {
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }
        XlsComment comment = textBoxShape as XlsComment;
        string text = reader.LocalName;
        if (text == "Row")
        {
            // The stored value is raised by one. A Row element holding 0 gives comment.Row 1, and
            // the same rule applies to Column.
            comment.Row = reader.ReadElementContentAsInt() + 1;
            return;
        }
        if (text == "Column")
        {
            comment.Column = reader.ReadElementContentAsInt() + 1;
            return;
        }
        reader.Skip();
    }
    protected void ParseCommentMetaData(TextBoxShapeBase textBoxShape, Dictionary<string, string> metaData)
    {
        // If the shape is not an XlsComment, the cast gives null, so the private overload throws
        // ArgumentNullException.
        XlsComment comment = textBoxShape as XlsComment;
        this.ParseCommentMetaData(comment, metaData);
    }
    private void ParseCommentMetaData(XlsComment comment, Dictionary<string, string> metaData)
    {
        int num = 9;
        if (comment == null)
        {
            throw new ArgumentNullException("XlsPicShape");
        }
        if (metaData == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
        }
        // A comment is visible by default. Any hidden value other than "0" hides it, even an empty
        // string: hidden="1" hides it, hidden="0" shows it, and a missing key shows it.
        bool isVisible = true;
        string value;
        if (metaData.TryGetValue("hidden", out value))
        {
            isVisible = (value != "0");
        }
        comment.IsVisible = isVisible;
    }
    protected override void DoWithAddingShape(TextBoxShapeBase textBoxShape)
    {
        // The base step runs first. Only then is the shape added to the worksheet's comment list.
        base.DoWithAddingShape(textBoxShape);
        XlsWorksheet worksheet = (XlsWorksheet)textBoxShape.Worksheet;
        worksheet.InnerComments.Add(textBoxShape as ICommentShape);
    }
}
