/*
 * Writes text-box borders, gradient fills and hyperlinks around pictures as nested elements on the
 * shared xmlWriter. WriteTextBox takes line style, width and dash from the node's top border. It
 * then passes the shape format to WriteShape when that format has effects, or writes a single
 * color otherwise. WriteShape writes flip, rotation, one stop per effect through WriteShapeEffect,
 * and optional linear or path settings, using ToFlipValue and ToGradientShadeValue for enum text.
 * Each method closes every element it opens, so these calls can be nested inside an open parent
 * element.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteTextBox(FieldSeparatorNode node)
    {
        // Only the top border is read, and its type, width and color stand for the whole outline.
        BorderInfo border = node.GetBorders().GetTop();
        TextBoxLineStyle style = TextBoxLineStyle.Simple;
        // style starts as Simple and is filled by reference, so the attribute below is written
        // only when the dashing lookup picked another style.
        LineDashing dashStyle = node.GetLineDashing((BorderStyle)border.GetBorderType(), ref style);
        xmlWriter.WriteStartElement("", "");
        if (style != TextBoxLineStyle.Simple)
        {
            xmlWriter.WriteAttributeString("", GetLineStyleValue(style));
        }
        // The width is divided by 8, scaled by 12700 and rounded. A width of 4 gives 4 / 8 * 12700
        // = 6350, and a width of 0 gives 0, so the attribute is skipped.
        uint lineWidth = (uint)Math.Round(border.GetLineWidth() / 8d * 12700d);
        if (lineWidth > 0)
        {
            xmlWriter.WriteAttributeString("", lineWidth.ToString());
        }
        // Any effect sends the format to WriteShape, which replaces the solid-color branch
        // entirely.
        if (node.GetShapeFormat().GetEffects().Count > 0)
        {
            WriteShape(node.GetShapeFormat());
        }
        else
        {
            Color color = node.GetBorders().GetTop().GetColor();
            // When the shape's property table holds key 924, that value overrides the border
            // color.
            if (node.GetShape().GetProperties().GetPropertyTable().ContainsKey(924))
            {
                color = IndexedColor.FromUint(node.GetShape().GetProperties().GetPropertyValue(924));
            }
            // An empty color still writes an empty element instead of nothing, so this branch
            // writes one element either way.
            if (!color.IsEmpty)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", ColorToHex(color));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteEndElement();
            }
        }
        // Border type 0 writes no dash element, and dashStyle is then not written.
        if (border.GetBorderType() != 0)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", GetLineDashingValue(dashStyle));
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteShape(ShapeFormat shape)
    {
        xmlWriter.WriteStartElement("", "");
        if (shape.GetFlip() != 0)
        {
            xmlWriter.WriteAttributeString("", ToFlipValue(shape.GetFlip()));
        }
        // Rotation is written for every shape, with one of two values chosen by the flag.
        xmlWriter.WriteAttributeString("", shape.GetRotateWithShape() ? "" : "");
        xmlWriter.WriteStartElement("", "");
        // Effects are written in list order, each as one stop inside this wrapper element.
        foreach (ShapeEffect effect in shape.GetEffects())
        {
            WriteShapeEffect(effect);
        }
        xmlWriter.WriteEndElement();
        if (shape.GetLinearSettings() != null)
        {
            xmlWriter.WriteStartElement("", "");
            // The angle is scaled by 60000, so an angle of 45 becomes 2700000.
            xmlWriter.WriteAttributeString("", (shape.GetLinearSettings().GetAngle() * 60000).ToString());
            xmlWriter.WriteAttributeString("", shape.GetLinearSettings().GetScaled() ? "" : "");
            xmlWriter.WriteEndElement();
        }
        // The path and linear checks are independent, so both elements appear when both are
        // non-null.
        if (shape.GetPath() != null)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", ToGradientShadeValue(shape.GetPath().GetShadeType()));
            xmlWriter.WriteStartElement("", "");
            // Each inset is scaled by 1000 and written only when nonzero, so a left of 50 becomes
            // 50000.
            if (shape.GetPath().GetLeft() != 0)
            {
                xmlWriter.WriteAttributeString("", (shape.GetPath().GetLeft() * 1000).ToString());
            }
            if (shape.GetPath().GetTop() != 0)
            {
                xmlWriter.WriteAttributeString("", (shape.GetPath().GetTop() * 1000).ToString());
            }
            if (shape.GetPath().GetRight() != 0)
            {
                xmlWriter.WriteAttributeString("", (shape.GetPath().GetRight() * 1000).ToString());
            }
            if (shape.GetPath().GetBottom() != 0)
            {
                xmlWriter.WriteAttributeString("", (shape.GetPath().GetBottom() * 1000).ToString());
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        // The tile element is always written and has no attributes when all four edges are zero.
        // GetTile is used without a null check, so it must return an object.
        xmlWriter.WriteStartElement("", "");
        if (shape.GetTile().GetLeft() != 0)
        {
            xmlWriter.WriteAttributeString("", (shape.GetTile().GetLeft() * 1000).ToString());
        }
        if (shape.GetTile().GetTop() != 0)
        {
            xmlWriter.WriteAttributeString("", (shape.GetTile().GetTop() * 1000).ToString());
        }
        if (shape.GetTile().GetRight() != 0)
        {
            xmlWriter.WriteAttributeString("", (shape.GetTile().GetRight() * 1000).ToString());
        }
        if (shape.GetTile().GetBottom() != 0)
        {
            xmlWriter.WriteAttributeString("", (shape.GetTile().GetBottom() * 1000).ToString());
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteShapeEffect(ShapeEffect effect)
    {
        xmlWriter.WriteStartElement("", "");
        // Position is scaled by 1000, so 25 becomes 25000.
        xmlWriter.WriteAttributeString("", (effect.GetPosition() * 1000).ToString());
        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteAttributeString("", ColorToHex(effect.GetColor()));
        // An alpha of 255 writes no child element. Any other alpha is scaled by 1000 and given a
        // fixed suffix, so 128 becomes 128000.
        if (effect.GetAlpha() != 255)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", (effect.GetAlpha() * 1000).ToString() + "");
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private string ToFlipValue(FlipOrientation flip)
    {
        // Values other than the three listed fall to the default string.
        switch (flip)
        {
            case FlipOrientation.Horizontal:
                return "";
            case FlipOrientation.Vertical:
                return "";
            case FlipOrientation.Both:
                return "";
            default:
                return "";
        }
    }

    private string ToGradientShadeValue(GradientShadeType shadeType)
    {
        // Shade types other than Circle and Rectangle map to the default string.
        switch (shadeType)
        {
            case GradientShadeType.Circle:
                return "";
            case GradientShadeType.Rectangle:
                return "";
            default:
                return "";
        }
    }

    private void WritePicture2(DocPicture picture)
    {
        IDocumentObject item = picture;
        // Steps back exactly two siblings. If either step finds no sibling, nothing is written.
        for (int i = 0; i < 2; i++)
        {
            item = item.PreviousSibling;
            if (item == null)
            {
                return;
            }
        }
        Field field = item as Field;
        // Output is written only for a hyperlink field two places back. Any other item is ignored.
        if (field != null && field.Type == FieldType.FieldHyperlink)
        {
            xmlWriter.WriteStartElement("", "");
            // The attribute is written with a null namespace before the field's own content.
            xmlWriter.WriteAttributeString("", "", null, "");
            WriteField(field);
            xmlWriter.WriteEndElement();
        }
    }
}
