/*
 * Turns a line element from the reader into a ShapeObject attached to the parent. AddLine sets the
 * line type and lets ConfigureLine read the element's attributes into a line-specific attribute
 * set. It reads the general shape properties separately, merges the two sets and then reads at
 * most one child element. ConfigureLine is shared with connector shapes and ends by computing the
 * bounding box and flip from the two endpoints in SetLineBounds.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using System.Drawing.Drawing2D;

internal class LineShapeWriter
{
    /// <summary>
    /// Only static members are used, and the private constructor keeps instances from being
    /// created.
    /// </summary>
    private LineShapeWriter()
    {
    }

    internal static void AddLine(RtfDocumentReader reader, DocumentObject parent, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        // The element name is captured before attribute reading moves the reader, so
        // ReadChildElements can later look for children of this same element.
        string text = reader.CurrentToken().LocalName();
        ShapeObject shapeObject = new ShapeObject(reader.DocumentModel());
        if (characterFormat != null)
        {
            characterFormat.CopyPropertiesTo(shapeObject.CharacterFormat);
        }
        ShapeAttributes shapeAttributes = new ShapeAttributes();
        ShapeAttributes lineAttributes = new ShapeAttributes();
        lineAttributes.SetAttr(4155, ShapeType.Line);
        LineShapeWriter.ConfigureLine(reader, lineAttributes);
        RtfImageWriter.ReadShapeProperties(reader, shapeAttributes);
        shapeObject.ShapePr = shapeAttributes;
        lineAttributes.CopyPropertiesTo(shapeObject.ShapePr);
        ReadChildElements(reader, text, lineAttributes);
        parent.AddChild(shapeObject);
    }

    private static void ReadChildElements(RtfDocumentReader reader, string elementName, ShapeAttributes attributes)
    {
        // Only a single child is examined, and one that ReadCellWidth does not consume is skipped.
        if (reader.CurrentToken().ReadChildOf(elementName))
        {
            if (!reader.ReadCellWidth(attributes))
            {
                reader.CurrentToken().Skip();
            }
        }
    }

    /// <summary>
    /// Walks each attribute of the current element. The shared keyword and floating-position
    /// handlers get first claim, and only unclaimed attributes are compared by name. After the loop
    /// the transform text, empty when absent, is applied, and the endpoint values, zero when
    /// absent, set the bounds.
    /// </summary>
    internal static void ConfigureLine(RtfDocumentReader reader, ShapeAttributes attributes)
    {
        reader.SetPendingName(null);
        BookmarkReader tokenReader = reader.CurrentToken();
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        string text = "";
        string name;
        while (tokenReader.MoveToNextAttribute())
        {
            if (RtfDocumentReader.ReadShapeKeyword(reader, attributes) || RtfDocumentReader.ReadFloatingPosition(reader, attributes) || (name = tokenReader.LocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                attributes.SetAttr(4155, EnumConverter2.ParseShapeType(tokenReader.Value()));
            }
            else if (name == BookmarkStart.b("", 13))
            {
                num = NumberParser.ParseDouble(tokenReader.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                num2 = NumberParser.ParseDouble(tokenReader.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                num3 = NumberParser.ParseDouble(tokenReader.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                num4 = NumberParser.ParseDouble(tokenReader.Value());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                text = tokenReader.Value();
            }
        }
        RtfDocumentReader.ParseTransform(attributes, text);
        SetLineBounds(attributes, num, num2, num3, num4);
    }

    private static void SetLineBounds(ShapeAttributes attributes, double x1, double y1, double x2, double y2)
    {
        // Example: endpoints (10,50) and (30,20) give left 10, top 20, width 20 and height 30; x1
        // is not greater than x2 but y1 is greater than y2, so the vertical flip is set.
        attributes.SetAttr(4129, Math.Min(x1, x2));
        attributes.SetAttr(4130, Math.Min(y1, y2));
        attributes.SetAttr(4131, Math.Abs(x1 - x2));
        attributes.SetAttr(4132, Math.Abs(y1 - y2));
        // The flip records which way the line runs inside its box; with x1 <= x2 and y1 <= y2 no
        // flip is set at all.
        if (x1 > x2)
        {
            if (y1 > y2)
            {
                attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both);
                return;
            }
            else
            {
                attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal);
            }
        }
        else
        {
            if (!(y1 > y2))
            {
                return;
            }
            attributes.SetAttr(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical);
        }
    }
}
