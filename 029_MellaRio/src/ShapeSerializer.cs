/*
 * Serializes a bitmap shape to XML as a specialization of BitmapShapeSerializer. Serialize writes
 * a wrapping element whose id and uri attributes come from the shape's ids. It adds a joined
 * attribute built from the shape's bounds in points, border attributes when the shape has a
 * border, and a nested pic element. It then hands off to the base image-data and shape writers.
 * SerializeShapeAdditionalProperty appends bitmap-specific elements after the base output.
 * SaveImageRelation registers the image format, looks up the stored image name by blip id and
 * records it under a newly generated relation id, which it returns.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing.Imaging;
using System.Globalization;

internal class ShapeSerializer : BitmapShapeSerializer
{
    #region Overrides of XmlShapeSerializator
    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter style, RelationsCollection relations)
    {
        writer.WriteStartElement("a:extLst", "c:extLst");
        // The uri value is '#' followed by the shape record's Instance formatted with the "B"
        // specifier.
        string shapeID = '#' + string.Format("{0:B}", shape.InnerSpRecord.Instance);
        string id = string.Format("{0}", shape.ShapeId);
        writer.WriteAttributeString("id", id);
        writer.WriteAttributeString("uri", shapeID);
        // The names list is filled by SerializeInnerShapes and then written as a single joined
        // attribute.
        List<string> names = new List<string>();
        SerializeInnerShapes(names, shape);
        ShapeXmlSerializer.WriteJoinedAttribute(writer, names);
        writer.WriteAttributeString("a:ext", "c:ext");
        writer.WriteAttributeString("a:ext", "c:ext");

        // The two border attributes are added only when HasBorder is true.
        if (shape.HasBorder)
        {
            writer.WriteAttributeString("a:biLevel", "c:biLevel");
            writer.WriteAttributeString("a:grayscl", "c:grayscl");
        }

        writer.WriteAttributeString("oleObj", "oleObj");
        // This element is given the prefix "pic" and a null namespace, and it is closed at once
        // after its one attribute.
        writer.WriteStartElement("pic", "pic", null);
        writer.WriteAttributeString("a:graphicData", "c:graphicData");
        writer.WriteEndElement();

        // Image data and the shape body are written inside the element opened at the start, which
        // is closed on the last line.
        WriteImageData(writer, shape, style, string.Empty, true, relations);
        SerializeShape(writer, shape, "p");
        writer.WriteEndElement();
    }

    protected override void SerializeShapeAdditionalProperty(XmlWriter writer, XlsShape shape)
    {
        // The base properties are written first, so the elements below always follow them.
        base.SerializeShapeAdditionalProperty(writer, shape);

        writer.WriteElementString("a:br", "c:br", RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17));
        writer.WriteElementString("a:fillRect", "c:fillRect", string.Empty);

        // The shape must be an XlsBitmapShape, because the cast result is used without a null
        // check.
        XlsBitmapShape picture = shape as XlsBitmapShape;
        if (picture.IsDDE)
        {
            writer.WriteElementString(RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), null);
        }
        if (picture.IsCamera)
        {
            writer.WriteElementString(RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), null);
        }
        // The reference-range element is written only for a non-empty RefRange.
        if (!string.IsNullOrEmpty(picture.RefRange))
        {
            writer.WriteElementString(RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 17), picture.RefRange);
        }
    }
    #endregion Overrides of XmlShapeSerializator

    #region Misc

    /// <summary>
    /// Adds a fixed header entry and then one entry each for Left, Top, Width and Height, in that
    /// order, all with the same label.
    /// </summary>
    public static void SerializeInnerShapes(List<string> names, XlsShape shape)
    {
        names.Add(".office.0.0.Drawing Content");
        SerializeInnerShapesProp(names, "Z-Order ID", shape.Left);
        SerializeInnerShapesProp(names, "Z-Order ID", shape.Top);
        SerializeInnerShapesProp(names, "Z-Order ID", shape.Width);
        SerializeInnerShapesProp(names, "Z-Order ID", shape.Height);
    }

    private static void SerializeInnerShapesProp(List<string> names, string pre, int prop)
    {
        // The raw value is converted to points and rounded to two decimals, so 12.3456 becomes
        // 12.35. It is then appended directly after the label with no separator, formatted with
        // the "frFR" culture.
        double value = Math.Round(UnitConverter.ConvertLength(prop, MeasureUnits.Point), 2);
        names.Add(string.Format("{0}{1}", pre, value.ToString(new CultureInfo("frFR"))));
    }

    protected override string SaveImageRelation(XlsShape shape, WorksheetPartWriter style, bool isSlave, RelationsCollection rels)
    {
        Image picture;
        int blipId;
        if (shape != null)
        {
            XlsBitmapShape pic = shape as XlsBitmapShape;
            picture = pic.Picture;
            // Image names are looked up at BlipId minus one, so a BlipId of 1 maps to index 0.
            blipId = (int)pic.BlipId;
        }
        else
        {
            throw new ArgumentNullException("shape");
        }

        ImageFormat rawFormat;
        // With isSlave the picture keeps its own raw format; otherwise PNG is recorded, and the
        // chosen format is registered with the workbook context.
        if (isSlave)
            rawFormat = picture.RawFormat;
        else
            rawFormat = ImageFormat.Png;
        WorkbookDataHolder mediaDir = style.GetContext();
        style.GetContext().AddImageFormat(rawFormat);
        string name = mediaDir.GetImageName(blipId - 1);
        string id = rels.GenerateRelationId();

        // Names that already start with '/' have backslashes replaced by forward slashes; other
        // names only gain a leading '/'.
        if (name.StartsWith("/"))
        {
            name = name.Replace("\\", "/");
            rels[id] = new NamedFlag(name, RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 0));
        }
        else
        {
            rels[id] = new NamedFlag('/' + name, RecordTableEnumerator.b(@"311C616B46405567|7.12.737", 0));
        }

        return id;
    }
    #endregion Misc
}
