// Written from its callers (RadioButtonShapeParser derives from it, DispatchingShapeParser hands it the VML
// form control shapes, PictureShapeParser reads the boolean elements of a ClientData with it; the out renderings
// CheckBoxShapeReader and CommentShapeParser, as ShapeParserBase, derive from it too): the base of the VML parsers of
// the text-holding shapes. A parser makes its shape in ParseShapeType; ParseShape then hands each child element of the
// shape's x:ClientData to the parser (ParseShapeContents; MoveWithCells/SizeWithCells/Anchor read here as
// PictureShapeParser reads them) and lets the parser add the read shape to its sheet (DoWithAddingShape).
// Not read here: the shape's text box, fill and stroke (no caller settles them).
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal abstract class LineStyleLookup : ShapeParser
{
    // One child element of the shape's ClientData; the reader is on it and is left past it.
    protected abstract void ParseShapeContents(XmlReader reader, TextBoxShapeBase shape);

    // The shape is read: it joins the shapes of its sheet (the parsers add it to their own collections too).
    protected virtual void DoWithAddingShape(TextBoxShapeBase shape)
    {
        XlsWorksheetBase worksheet = shape.Worksheet;
        worksheet.InnerShapes.Add(shape);
    }

    public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string sPath)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shape == null)
            throw new ArgumentNullException("shape");

        TextBoxShapeBase textBox = (TextBoxShapeBase)shape;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            DoWithAddingShape(textBox);
            return true;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ClientData")
                ParseClientData(reader, textBox);
            else if (reader.NodeType == XmlNodeType.Element)
                reader.Skip();
            else
                reader.Read();
        }
        reader.Read();
        DoWithAddingShape(textBox);
        return true;
    }

    private void ParseClientData(XmlReader reader, TextBoxShapeBase shape)
    {
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "MoveWithCells")
                shape.IsMoveWithCell = !ReadBoolValue(reader, true);
            else if (localName == "SizeWithCells")
                shape.IsSizeWithCell = !ReadBoolValue(reader, true);
            else if (localName == "Anchor")
                ParseAnchor(reader, shape);
            else
                ParseShapeContents(reader, shape);
        }
        reader.Read();
    }

    // A VML boolean element (ECMA-376 Part 4, ST_TrueFalseBlank: "t"/"true", "f"/"false" in any case); an empty
    // element stands for defaultValue. The reader is left past the element.
    internal static bool ReadBoolValue(XmlReader reader, bool defaultValue)
    {
        string value = reader.ReadElementContentAsString().Trim().ToLowerInvariant();
        if (value == "t" || value == "true")
            return true;
        if (value == "f" || value == "false")
            return false;
        return defaultValue;
    }
}
