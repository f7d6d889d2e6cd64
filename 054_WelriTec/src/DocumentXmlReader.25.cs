/*
 * Turns attributes and child elements read from an XmlReader into formatting on document objects:
 * gradient style and variant for backgrounds, pattern and embedded images for backgrounds and
 * text-box fills, text-box content, text direction and inner margins, and wrapping enums. The
 * readers pull attribute strings and map them through small switch-based parsers, so unmatched
 * strings either fall to a default case or leave the target property unchanged. Image parts are
 * located from a relationship id by ResolveSetting, with header or footer context taken from the
 * shared header string, and text-box fills reuse an image record already loaded for the same part
 * through the index map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Reads the gradient.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="gradient">The gradient.</param>
    private void ReadGradientStyle(XmlReader reader, BackgroundGradient gradient)
    {
        string variant, type;
        variant = reader.GetAttribute("w:type");
        type = reader.GetAttribute("w:type");
        // A type value not listed here leaves ShadingStyle unchanged; for example "linear" gives
        // DiagonalUp, and the same string passed to ParseGradientVariant falls to its default,
        // giving ShadingOut.
        switch (type)
        {
            case "linear":
                gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
                break;
            case "radial":
                gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
                break;
            case null:
                gradient.ShadingStyle = GradientShadingStyle.Horizontal;
                break;
            case "path":
                gradient.ShadingStyle = GradientShadingStyle.Vertical;
                break;
        }

        // The variant is always assigned, even when the style switch matched nothing.
        gradient.ShadingVariant = ParseGradientVariant(variant);
    }

    /// <summary>
    /// Reads the 2010 gradient.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="gradient">The gradient.</param>
    private void ReadGradientVariant(XmlReader reader, BackgroundGradient gradient)
    {
        string type, direction, content;
        // Both attributes are read before ReadInnerXml, because that call moves the reader past
        // the current element.
        type = reader.GetAttribute("type");
        direction = reader.GetAttribute("dir");
        content = reader.ReadInnerXml();

        // Child content selects a corner gradient whose variant comes from the type attribute; an
        // empty element selects a centre gradient whose variant comes from the dir attribute
        // instead.
        if (content != string.Empty)
        {
            gradient.ShadingStyle = GradientShadingStyle.FromCorner;

            // A type not listed leaves ShadingVariant as it was.
            switch (type)
            {
                case "path":
                    gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
                    break;

                case "center":
                    gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
                    break;

                case "radial":
                    gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
                    break;

                case null:
                    gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
                    break;
            }
        }
        else
        {
            gradient.ShadingStyle = GradientShadingStyle.FromCenter;
            gradient.ShadingVariant = ParseGradientVariant(direction);
        }
    }

    /// <summary>
    /// Gets the variant.
    /// </summary>
    /// <param name="dir">The dir.</param>
    /// <returns></returns>
    private GradientShadingVariant ParseGradientVariant(string dir)
    {
        // A missing attribute (null) maps to ShadingDown, and any unlisted string, including
        // "linear" or "path", maps to ShadingOut.
        switch (dir)
        {
            case "ul":
                return GradientShadingVariant.ShadingUp;

            case null:
                return GradientShadingVariant.ShadingDown;

            case "ctr":
                return GradientShadingVariant.ShadingMiddle;

            default:
                return GradientShadingVariant.ShadingOut;
        }
    }

    /// <summary>
    /// Reads the image.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="background">The background.</param>
    private void ReadBackgroundImage2(XmlReader reader, Background background)
    {
        string id;
        bool isHeaderFooter;
        string pathName;
        id = reader.GetAttribute("r:embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        // The pattern fill is read before the id check, so it is set even when no embedded image
        // is referenced.
        background.PatternFill2010 = ReadPatternFill(reader);
        if (id == null)
            return;

        // Relationship ids resolve differently inside header and footer parts, so the shared
        // header string decides which lookup ResolveSetting uses.
        isHeaderFooter = header.StartsWith("word/header") || header.StartsWith("word/footer");

        pathName = ResolveSetting(id, isHeaderFooter, false);
        background.PatternImageBytes = GetPartBytes(pathName);
    }

    /// <summary>
    /// Reads the fill image.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="textBox">The text box.</param>
    /// <param name="elementName">The element name.</param>
    private void ReadTextBoxFill(XmlReader reader, TextBox textBox, string elementName)
    {
        bool isHeaderFooter;
        string id, pathName;

        id = reader.GetAttribute("r:embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

        if (id == null)
            return;

        if (header.StartsWith("word/header") || header.StartsWith("word/footer"))
            isHeaderFooter = true;
        else
            isHeaderFooter = false;

        // Only an "a:blip" element makes the fill a picture; every other element name is treated
        // as a texture.
        if (elementName == "a:blip")
        {
            textBox.Format.FillEfects.Type = BackgroundType.Picture;
        }
        else
        {
            textBox.Format.FillEfects.Type = BackgroundType.Texture;
        }

        pathName = ResolveSetting(id, isHeaderFooter, false);

        // The index map caches the image record id for each part path, so a part used by several
        // text boxes is loaded once and later boxes share its record.
        if (GetIndexMap().ContainsKey(pathName))
        {
            textBox.Format.FillEfects.ImageRecord = document.Images.FindRecord(GetIndexMap()[pathName]);
        }
        else
        {
            textBox.Format.FillEfects.ImageBytes = GetPartBytes(pathName);
            // The record id is read right after ImageBytes is assigned, so this path relies on
            // that assignment leaving an ImageRecord on the fill.
            GetIndexMap().Add(pathName, textBox.Format.FillEfects.ImageRecord.GetRecordId());
        }
    }

    /// <summary>
    /// Gets the text wrapping style.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    private TextWrappingStyle ParseTextWrappingStyle(string type)
    {
        // Null and any unlisted value map to InFrontOfText.
        switch (type)
        {
            case "tight":
                return TextWrappingStyle.Tight;
            case "inline":
                return TextWrappingStyle.Inline;
            case "square":
                return TextWrappingStyle.Square;
            case "topAndBottom":
                return TextWrappingStyle.TopAndBottom;
            case "through":
                return TextWrappingStyle.Through;
            default:
                return TextWrappingStyle.InFrontOfText;
        }
    }

    /// <summary>
    /// Gets the text wrapping side.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    private TextWrappingType ParseTextWrappingType(string type)
    {
        // Only "left" and "right" give a one-sided wrap; null and every other value give Both.
        switch (type)
        {
            case "left":
                return TextWrappingType.Left;

            case "right":
                return TextWrappingType.Right;

            default:
                return TextWrappingType.Both;
        }
    }

    /// <summary>
    /// Reads the content.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="parent">The parent.</param>
    internal void ReadDocumentObject(XmlReader reader, IDocumentObject parent)
    {
        string elementName;
        TextBox textbox;
        ITable table;

        // Only "textbox" and "nvSpPr" elements are handled; any other element, or an empty one,
        // leaves parent untouched.
        if (reader.LocalName != "textbox" && reader.LocalName != "nvSpPr")
            return;

        if (reader.IsEmptyElement)
            return;

        elementName = reader.LocalName;
        // Steps onto the first child, which is returned from early if it is itself an empty
        // element.
        reader.Read();

        if (reader.IsEmptyElement)
            return;

        textbox = parent as TextBox;
        textbox.Format.IsHeaderTextBox = header.StartsWith("word/header") || header.StartsWith("word/footer");

        // The loop stops at the first end element, or at a node whose local name equals the
        // starting element name.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement
            && reader.LocalName != elementName)
        {
            // Text, whitespace and other non-element nodes are skipped without being read as
            // content.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaces(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "p":
                    IParagraph paragraph = textbox.Body.AddParagraph();
                    ReadParagraphContent(reader, paragraph.Items);
                    break;

                // A table is added before reading and removed again if it ends with no rows, so an
                // empty table is not left in the text-box body.
                case "txbxContent":
                    table = textbox.Body.AddTable();
                    ReadTable(reader, table as Table);
                    if (table.Rows.Count == 0 && textbox.Body.Items.Contains(table))
                        textbox.Body.Items.Remove(table);
                    break;

                case "pict":
                    IStructureDocument structureTag = textbox.Body.AddStructureTag();
                    ReadStructureTag(reader, structureTag as StructureDocumentTag);
                    break;
            }

            // Each handled child is followed by a read and whitespace skip, moving on to the next
            // sibling.
            reader.Read();
            SkipWhitespaces(reader);
        }
    }

    /// <summary>
    /// Reads the vertical direction.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="textbox">The textbox.</param>
    private void ReadTextBoxLayout(XmlReader reader, TextBox textbox)
    {
        // The style attribute is a CSS-like string, searched by substring for each flag.
        string direction = reader.GetAttribute("style");
        if (direction != null)
        {
            if (direction.Contains("mso-fit-shape-to-text:t"))
            {
                textbox.Format.IsFitShapeToText = true;
            }

            // The first matching flow flag wins; bottom-to-top is checked before any layout-flow
            // value.
            if (direction.Contains("mso-layout-flow-alt:bottom-to-top"))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.LeftToRightRotated;
            }
            else if (direction.Contains("mso-layout-flow-alt:top-to-bottom"))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
            }
            else if (direction.Contains("layout-flow:vertical-ideographic"))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
            }
            else if (direction.Contains("layout-flow:vertical"))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
            }
        }
    }

    /// <summary>
    /// Reads the inner margin.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="textbox">The textbox.</param>
    private void ReadTextBoxMargins(XmlReader reader, TextBox textbox)
    {
        // The inset value is a comma list in left, top, right, bottom order, for example
        // "0.1in,0.05in,0.1in,0.05in".
        string insets = reader.GetAttribute("inset");

        if (insets != null)
        {
            insets = insets.Replace("inset:", string.Empty);

            string[] values = insets.Split(',');

            for (int i = 0, count = values.Length; i < count; i++)
            {
                // An empty entry such as the middle one in "0.1in,,0.1in" leaves that margin
                // unchanged, and entries past the fourth are ignored.
                if (values[i] != string.Empty)
                {
                    float value = ConvertToPoints(values[i]);
                    switch (i)
                    {
                        case 0:
                            textbox.Format.InternalMargin.Left = value;
                            break;

                        case 1:
                            textbox.Format.InternalMargin.Top = value;
                            break;

                        case 2:
                            textbox.Format.InternalMargin.Right = value;
                            break;

                        case 3:
                            textbox.Format.InternalMargin.Bottom = value;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the margin value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    private float ConvertToPoints(string value)
    {
        float floatValue;

        // An empty string gives 0 without parsing.
        if (value == string.Empty)
            return 0f;

        // An "in" suffix is converted from inches, so "0.1in" becomes 7.2 points at the usual 72
        // points per inch; Replace strips every "in" in the string, not only the suffix.
        if (value.EndsWith("in"))
        {
            value = value.Replace("in", string.Empty);
            floatValue = (float)UnitConverter.GetInstance().ConvertUnits(Convert.ToDouble(value, CultureInfo.InvariantCulture), PrintUnits.Inch, PrintUnits.Point);
        }
        else if (value.EndsWith("pt"))
        {
            value = value.Replace("pt", string.Empty);
            // A "pt" value is already in points and is only parsed with the invariant culture.
            floatValue = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            // A value with no recognised suffix is taken as millimetres and converted to points.
            double val = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            floatValue = (float)UnitConverter.GetInstance().ConvertUnits(val, PrintUnits.Millimeter, PrintUnits.Point);
        }
        return floatValue;
    }
}
