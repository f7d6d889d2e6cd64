/*
 * Reads picture, shape and text box settings from XML into document objects. A style attribute is
 * split into name/value declarations, and each pair goes through a switch that sets position,
 * size, stacking order or wrapping on the target. Text box parsing rewinds two buffered streams.
 * The optional shape stream is read first for wrapping, stacking and body settings, then the
 * content stream for the text, and then the content stream again to build the shape info. A
 * stacking order of zero or less puts the object behind the text, and a positive one puts it in
 * front.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Sets one style declaration on a picture. Names not listed in the switch are ignored without
    /// error, and every length value goes through ParseLength2.
    /// </summary>
    private void ApplyPictureProperty(DocPicture picture, string name, string value)
    {
        switch (name)
        {
            case "rage":
                picture.HorizontalPosition = ParseLength2(value);
                return;
            case "rage1":
                picture.VerticalPosition = ParseLength2(value);
                return;
            case "rage2":
                picture.Width = ParseLength2(value);
                return;
            case "rage3":
                picture.Height = ParseLength2(value);
                return;
            case "rage4":
                // Parsed with the invariant culture, so the result does not depend on the machine
                // locale, and text that is not an integer throws. For example, "0" or "-3" gives
                // IsUnderText true and Behind, while "5" gives InFrontOfText.
                long order = long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                picture.OrderIndex = order;
                picture.IsUnderText = order <= 0L;
                if (picture.IsUnderText)
                {
                    picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                }
                else
                {
                    picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                }
                return;
            case "rage5":
                picture.HorizontalAlignment = ParseHorizontalAlignment(value);
                return;
            case "rage6":
                picture.VerticalAlignment = ParseVerticalAlignment(value);
                return;
            case "rage7":
                picture.VerticalOrigin = ParseVerticalOrigin(value);
                return;
            case "rage8":
                picture.HorizontalOrigin = ParseHorizontalOrigin(value);
                return;
            case "rage9":
                picture.WrapDistanceLeft = ParseLength2(value);
                return;
            case "rage10":
                picture.WrapDistanceRight = ParseLength2(value);
                return;
            case "rage11":
                picture.WrapDistanceTop = ParseLength2(value);
                return;
            case "rage12":
                picture.WrapDistanceBottom = ParseLength2(value);
                return;
            case "rage13":
                // A null or empty value leaves both origins as they were, and any value other than
                // exactly "px" is also ignored.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                if (value == "px")
                {
                    // This one value sets both origins at once, which overrides any separate
                    // origin declarations applied earlier.
                    picture.HorizontalOrigin = HorizontalOrigin.Column;
                    picture.VerticalOrigin = VerticalOrigin.Paragraph;
                }
                return;
        }
    }

    /// <summary>
    /// Applies the style attribute's declarations to the item as a shape, then reads alternative
    /// text and the optional border settings.
    /// </summary>
    private void ReadPictureAttributes(XmlReader reader, IDocumentObject item)
    {
        sprᾺ shape = item as sprᾺ;
        string style = reader.GetAttribute(BookmarkStart.b("", 17));
        if (style != null)
        {
            style = style.Trim();
            // A trailing ';' yields a final empty declaration, which is still passed to
            // SplitColonPair. Only non-null pairs are applied.
            string[] declarations = style.Split(new char[] { ';' });
            for (int i = 0; i < declarations.Length; i++)
            {
                string[] pair = SplitColonPair(declarations[i]);
                if (pair != null)
                {
                    ApplyShapeProperty(shape, pair[0], pair[1]);
                }
            }
        }

        shape.AlternativeText = reader.GetAttribute(BookmarkStart.b("", 17));
        string stroked = reader.GetAttribute(BookmarkStart.b("", 17));
        // Borders are changed only when this attribute is present and equals the expected marker.
        // Otherwise the method returns before touching them.
        if (stroked == null || stroked != BookmarkStart.b("", 17))
        {
            return;
        }

        // Defaults of a single 0.5 black line are applied first, so that missing color or weight
        // attributes still produce a visible border.
        WelriTec.Documents.Borders borders = shape.Borders;
        borders.BorderType = WelriTec.Documents.BorderStyle.Single;
        borders.LineWidth = 0.5f;
        borders.Color = Color.Black;

        string strokeColor = reader.GetAttribute(BookmarkStart.b("", 17));
        if (strokeColor != null)
        {
            // Only the first space-separated token is passed to ColorTranslator.FromHtml. For
            // example, "#ff0000 extra" gives red.
            string[] colors = strokeColor.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (colors.Length > 0)
            {
                borders.Color = System.Drawing.ColorTranslator.FromHtml(colors[0]);
            }
        }

        string strokeWeight = reader.GetAttribute(BookmarkStart.b("", 17));
        if (strokeWeight != null)
        {
            // A weight replaces the 0.5 default once it has been converted to points.
            borders.LineWidth = ParseLengthToPoints(strokeWeight);
        }
    }

    /// <summary>
    /// Sets one style declaration on a shape. The four length values are divided by 127 before
    /// being passed on, so a parsed length of 1270 becomes 10. Unknown names are ignored.
    /// </summary>
    private void ApplyShapeProperty(sprᾺ shape, string name, string value)
    {
        switch (name)
        {
            case "ison":
                shape.ᜂ(ParseLength2(value) / 127f);
                return;
            case "ison1":
                shape.ᜆ(ParseLength2(value) / 127f);
                return;
            case "ison2":
                shape.ᜄ(ParseLength2(value) / 127f);
                return;
            case "ison3":
                shape.ᜅ(ParseLength2(value) / 127f);
                return;
            case "ison4":
                // The shape is cast to DocPicture to set the order index, so this declaration
                // requires the shape to be a DocPicture, or the cast throws. Zero or less puts the
                // shape behind the text.
                int order = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                ((DocPicture)shape).OrderIndex = order;
                shape.IsUnderText = order <= 0;
                if (shape.IsUnderText)
                {
                    shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                }
                else
                {
                    shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                }
                return;
        }
    }

    private TextBox ParseTextBox(MemoryStream contentStream, MemoryStream shapeStream)
    {
        // Both streams are rewound because they are read from the start. The shape stream is read
        // before the content, and the content stream is read twice.
        contentStream.Position = 0L;
        XmlReader contentReader = XmlReaderFactory.ᜀ(contentStream);
        TextBox textBox = new TextBox(document);
        if (shapeStream != null)
        {
            shapeStream.Position = 0L;
            XmlReader shapeReader = XmlReaderFactory.ᜀ(shapeStream);
            ReadTextBoxElement(shapeReader, textBox);
        }
        ReadTextBoxContent(contentReader, textBox);
        ShapeBase shape = LoadShape(contentStream);
        // The as cast leaves ShapeInfo null when the loaded shape is not a ShapeObject.
        textBox.ShapeInfo = shape as ShapeObject;
        return textBox;
    }

    /// <summary>
    /// Walks the children of the root element and turns each recognised child into wrapping,
    /// stacking, text box or body settings on the text box.
    /// </summary>
    private void ReadTextBoxElement(XmlReader reader, TextBox textBox)
    {
        textBox.Format.TextboxRotateText = true;
        // Skips leading non-element nodes, such as declarations or whitespace, so that the name
        // check sees the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != BookmarkStart.b("", 5))
        {
            throw new XmlException(BookmarkStart.b("", 5) + reader.LocalName);
        }
        // An empty root returns with only the rotate flag set.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        // Loops until the reader reaches a node with the root's local name, which is its end tag,
        // or until the input runs out.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            bool handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaceNodes(reader);
                continue;
            }

            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 5))
            {
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
                // Each wrapping child sets both the style and the wrap type read from the same
                // element.
                textBox.Format.TextWrappingType = GetTextWrapping(reader);
            }
            else if (name == BookmarkStart.b("", 5))
            {
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
                textBox.Format.TextWrappingType = GetTextWrapping(reader);
                using (MemoryStream polygonStream = CaptureNodeToStream(reader))
                {
                    // isEditPoint starts as true and is passed by reference, so ParseRanges can
                    // clear it while reading the polygon.
                    bool isEditPoint = true;
                    textBox.Format.WrapPolygon = ParseRanges(polygonStream, ref isEditPoint);
                    textBox.Format.IsEditWrapPolygonPoint = isEditPoint;
                }
            }
            else if (name == BookmarkStart.b("", 5))
            {
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
                textBox.Format.TextWrappingType = GetTextWrapping(reader);
                using (MemoryStream polygonStream = CaptureNodeToStream(reader))
                {
                    bool isEditPoint = true;
                    textBox.Format.WrapPolygon = ParseRanges(polygonStream, ref isEditPoint);
                    textBox.Format.IsEditWrapPolygonPoint = isEditPoint;
                }
            }
            else if (name == BookmarkStart.b("", 5))
            {
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                textBox.Format.TextWrappingType = GetTextWrapping(reader);
            }
            else if (name == BookmarkStart.b("", 5))
            {
                // The result depends on IsBelowText as set so far. Stacking attributes that appear
                // later in the element do not change the style chosen here.
                if (textBox.Format.IsBelowText)
                {
                    textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
                }
                else
                {
                    textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
                }
            }
            else if (name == BookmarkStart.b("", 5))
            {
                textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
            }
            else if (name == BookmarkStart.b("", 5))
            {
                if (reader.AttributeCount != 0)
                {
                    // Uses int.Parse with the current culture, and it throws if the attribute is
                    // missing or is not an integer.
                    textBox.Format.OrderIndex = int.Parse(reader.GetAttribute(BookmarkStart.b("", 5)));
                    string value = reader.GetAttribute(BookmarkStart.b("", 5));
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Either of the two accepted values gives true, and any other non-empty
                        // value gives false. An empty or missing value keeps the current setting.
                        // The same pattern applies to the next two flags.
                        textBox.Format.IsBelowText = value == BookmarkStart.b("", 5) || value == BookmarkStart.b("", 5);
                    }
                    value = reader.GetAttribute(BookmarkStart.b("", 5));
                    if (!string.IsNullOrEmpty(value))
                    {
                        textBox.Format.IsAllowInCell = value == BookmarkStart.b("", 5) || value == BookmarkStart.b("", 5);
                    }
                    value = reader.GetAttribute(BookmarkStart.b("", 5));
                    if (!string.IsNullOrEmpty(value))
                    {
                        textBox.Format.AllowOverlap = value == BookmarkStart.b("", 5) || value == BookmarkStart.b("", 5);
                    }
                }
            }
            else if (name == BookmarkStart.b("", 5))
            {
                using (MemoryStream textBoxStream = CaptureNodeToStream(reader))
                {
                    ParseTextBoxFromMemory(textBoxStream, textBox);
                }
                // Marked as handled so that the loop does not call Read again after the captured
                // node. Every other branch leaves the reader on the child's start element.
                handled = true;
            }
            else if (name == BookmarkStart.b("", 5))
            {
                // Body properties are read from the current element, and then the common Read
                // below steps past it.
                ReadBodyProperties(reader, textBox, false);
            }

            if (!handled)
            {
                // Moves off the current child so that the loop does not process the same element
                // twice.
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }
}
