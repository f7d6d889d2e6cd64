/*
 * Reads the XML that describes a worksheet shape and a bitmap shape's crop offsets and colours,
 * and copies attribute values onto XlsShape and XlsBitmapShape objects. Each method first checks
 * that its arguments are non-null and that the reader is on the element it expects, throwing an
 * XmlException otherwise. ReadShapeElement walks a shape's children and passes each recognised
 * child to ReadShapeProperties, SkipShapeElement or ReadShapeRelation. ReadPictureElement and
 * ReadPictureContent hand matching children to ReadShapeColors, whose flag picks whether ColorTo
 * or ColorFrom is set. Each child handler must move the reader forward, or the caller's loop never
 * reaches the closing tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader {
    /// <summary>
    /// Sets each crop offset only when its attribute is present and parses as a double in the
    /// current culture; otherwise the shape keeps its old value. The cast truncates toward zero, so
    /// "12.7" becomes 12 and "-3.9" becomes -3.
    /// </summary>
    private void ReadCropOffsets(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape) {
        string value;
        double offset;

        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (shape == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));

        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (double.TryParse(value, out offset))
            shape.CropLeftOffset = (int)offset;

        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (double.TryParse(value, out offset))
            shape.CropBottomOffset = (int)offset;

        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (double.TryParse(value, out offset))
            shape.CropRightOffset = (int)offset;

        value = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if (double.TryParse(value, out offset))
            shape.CropTopOffset = (int)offset;

        // Moves past the whole element, children included, so the caller resumes at the next
        // sibling.
        reader.Skip();
    }

    /// <summary>
    /// Sets the end colour (ColorTo) from matching children and skips every other node. On an empty
    /// element it returns without moving the reader. Otherwise it stops with the reader on this
    /// element's closing tag and leaves that tag for the caller.
    /// </summary>
    private void ReadPictureElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (shape == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

        if (reader.IsEmptyElement)
            return;

        // Steps from the start tag to the first child; without this the loop would test the
        // element itself.
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if ((reader.NodeType == System.Xml.XmlNodeType.Element)
                && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                this.ReadShapeColors(reader, shape, false);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Sets the start colour (ColorFrom) from matching children. Every node, matched or not, is
    /// stepped with Read rather than Skip.
    /// </summary>
    private void ReadPictureContent(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape) {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        if (shape == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if ((reader.NodeType == System.Xml.XmlNodeType.Element)
                && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
                this.ReadShapeColors(reader, shape, true);
            reader.Read();
        }
    }

    /// <summary>
    /// The flag picks the property to set: true writes ColorFrom, false writes ColorTo. The alpha
    /// step below always writes ColorTo, whichever colour was chosen.
    /// </summary>
    private void ReadShapeColors(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape shape, bool isStartColor) {
        System.Drawing.Color color;

        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (shape == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));

        // Stays as the default (empty) colour when the attribute is absent, so the chosen property
        // is still reset in that case.
        color = new System.Drawing.Color();

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            color = System.Drawing.ColorTranslator.FromHtml(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + reader.Value);

        if (isStartColor)
            shape.ColorFrom = color;
        else
            shape.ColorTo = color;

        // Returns from the attribute to the element so that IsEmptyElement and the node checks
        // below test the element, not the attribute.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        // The scan starts on this element's own start tag, because the reader has not yet moved
        // past it.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if ((reader.NodeType == System.Xml.XmlNodeType.Element)
                && (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
                shape.ColorTo = System.Drawing.Color.FromArgb(int.Parse(reader.Value), shape.ColorTo);
            reader.Read();
        }

        // Moves past the closing tag so the caller sees the next node.
        reader.Read();
    }

    /// <summary>
    /// Any child element whose name is not one of the three expected ones is an error. Non-element
    /// nodes such as whitespace or comments are skipped. properties is not checked here and is
    /// passed on unchanged.
    /// </summary>
    private void ReadShapeElement(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path, WorkbookDataHolder dataHolder, System.Collections.Generic.List<string> items, System.Collections.Generic.Dictionary<string, object> properties) {
        string name;

        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (shape == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (relations == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (path == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (dataHolder == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (items == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));

        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                ReadShapeProperties(reader, shape, relations, path, dataHolder, items, properties);
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                SkipShapeElement(reader, shape);
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                ReadShapeRelation(reader, shape, relations, path, dataHolder, items, properties);
            else
                throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        // Consumes this element's closing tag so the caller's loop can go on.
        reader.Read();
    }

    /// <summary>
    /// Only checks the element name and then discards the element with all its children.
    /// </summary>
    private static void SkipShapeElement(XmlReader reader, XlsShape shape) {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            throw new XmlException(RecordTableEnumerator.b("", 18));

        reader.Skip();
    }

    /// <summary>
    /// Unlike ReadShapeElement, this accepts null relations. In that case it reads only the
    /// attributes and skips the children.
    /// </summary>
    internal static void ReadShapeProperties(XmlReader reader, XlsShape shape, RelationsCollection relations, string path, WorkbookDataHolder dataHolder, List<string> items, Dictionary<string, object> properties) {
        string name;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (reader.LocalName != RecordTableEnumerator.b("", 15))
            throw new XmlException(RecordTableEnumerator.b("", 15));

        // Visible defaults to true and is overridden only by the attribute read below.
        shape.Visible = true;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
            shape.ShapeId = XmlConvert.ToInt32(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
            shape.Name = reader.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
            shape.AlternativeText = reader.Value;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
            shape.Visible = !XmlConvert.ToBoolean(reader.Value);

        reader.MoveToElement();

        if (relations == null || reader.IsEmptyElement) {
            // Skip consumes the whole element here, so the trailing Read at the end is never
            // reached on this path.
            reader.Skip();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 15))
                ReadShapeRelation(reader, shape, relations, path, dataHolder, items, properties);
            else if (name == RecordTableEnumerator.b("", 15))
                SkipShapeElement(reader, shape);
            else if (name == RecordTableEnumerator.b("", 15))
                reader.Skip();
            else
                throw new XmlException(RecordTableEnumerator.b("", 15));
        }

        // Consumes the closing tag, matching the Read that opened the child loop.
        reader.Read();
    }
}
