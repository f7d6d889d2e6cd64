/*
 * Imports picture and text watermarks and inline pictures from XML streams into the document. Each
 * watermark import first calls awo on the document with the matching watermark type, then reads it
 * back as the typed watermark. It probes the stream with GetXmlAttributeValue, which rewinds the
 * stream before and after every scan so several probes can run in a row. It then opens a fresh
 * reader and walks child elements to fill in size, scaling, text, font, color and layout. Every
 * walker returns on an empty element, remembers the start element's local name and reads until a
 * node with that name, or an end tag, stops it.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
    private void ImportPictureWatermark(MemoryStream stream)
    {
        PictureWatermark picWatermark;
        string relationId;
        DocPicture pic;
        string semitransparent, titleImage;
        XmlReader reader;

        document.awo(WatermarkType.PictureWatermark);
        // The result is used without a null check, so the document's watermark must be a
        // PictureWatermark after awo.
        picWatermark = document.Watermark as PictureWatermark;

        relationId = GetXmlAttributeValue(stream, "VGQYICQg", "EQpMHyM+", "IBohFEU=");
        pic = new DocPicture(document);
        // EmbedPicture loads the image referenced by the relationship id into pic before pic
        // becomes the watermark's picture, so the scaling code below can compare against its real
        // size.
        EmbedPicture(pic, relationId, true, false);

        picWatermark.WordPicture = pic;

        // Both probes use the same element and attribute names, so they return the same value;
        // IsWashout is cleared only when that attribute is absent everywhere in the stream.
        semitransparent = GetXmlAttributeValue(stream, "VGQYICQg", "EQpMHyM+", null);
        titleImage = GetXmlAttributeValue(stream, "VGQYICQg", "EQpMHyM+", null);

        if (semitransparent == null && titleImage == null)
        {
            picWatermark.IsWashout = false;
        }

        // The walk below needs a reader that starts at the top of the stream.
        stream.Position = 0;
        reader = XmlReaderFactory.pdc(stream);

        ReadPictureWatermarkAttributes(reader, picWatermark);
    }

    private void ReadPictureWatermarkAttributes(XmlReader reader, PictureWatermark watermark)
    {
        string name;
        string endName;
        string style;
        float width, height;
        string[] styleParts;
        string shapeValue;
        int j, count;
        float scale;

        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();

        // The loop stops at the first end tag of any name, or at any node whose local name equals
        // the start element's.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;

                if (name == "Gq0wHCsm")
                {
                    style = reader.GetAttribute("Gg0c");
                    if (style == null)
                    {
                        return;
                    }

                    // float.MaxValue marks a size part that was not found, so scaling is applied
                    // only when both width and height were parsed.
                    width = float.MaxValue;
                    height = float.MaxValue;

                    styleParts = style.Split(';');
                    shapeValue = null;

                    // For a style of "gA100;gC50", the first part gives the width and the second
                    // gives the height and breaks the loop, so parts after the height are ignored.
                    // Replace strips every occurrence of the prefix, not only the leading one.
                    for (j = 0, count = styleParts.Length; j < count; j++)
                    {
                        shapeValue = styleParts[j];

                        if (shapeValue.StartsWith("gA"))
                        {
                            shapeValue = shapeValue.Replace("gA", string.Empty);
                            width = ParseLength(shapeValue);
                        }
                        else if (shapeValue.StartsWith("gC"))
                        {
                            shapeValue = shapeValue.Replace("gC", string.Empty);
                            height = ParseLength(shapeValue);
                            break;
                        }
                    }

                    // Width wins over height. If the picture is 100 wide and the style says 200,
                    // Scaling becomes 200 / 100 * 100 = 200. Height is compared only when the
                    // widths match, and ScalingAuto is cleared only when both sizes match.
                    if (width != float.MaxValue && height != float.MaxValue)
                    {
                        if (watermark.WordPicture.Width != width)
                        {
                            scale = width / watermark.WordPicture.Width * 100;
                            watermark.Scaling = scale;
                        }
                        else if (watermark.WordPicture.Height != height)
                        {
                            float scale1 = height / watermark.WordPicture.Height * 100;
                            watermark.Scaling = scale1;
                        }
                        else
                        {
                            watermark.ScalingAuto = false;
                        }
                    }
                }
            }

            reader.Read();
        }
    }

    private void ImportTextWatermark(System.IO.Stream stream)
    {
        TextWatermark textWatermark;
        XmlReader reader;
        string textColor;
        document.awo(WatermarkType.TextWatermark);
        textWatermark = document.Watermark as TextWatermark;

        textColor = GetXmlAttributeValue(stream, "VGQYICQg", "EQpMHyM+", null);

        if (textColor == null)
        {
            textWatermark.Semitransparent = false;
        }

        // No rewind is needed here because GetXmlAttributeValue leaves the stream at position 0 on
        // both of its return paths.
        reader = XmlReaderFactory.pdc(stream);
        ReadTextWatermark(reader, textWatermark);
    }

    private void ReadTextWatermark(XmlReader reader, TextWatermark watermark)
    {
        string name;
        string endName, color;
        int height, width;

        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();

        // Unlike the picture walker, this loop ends only on a node whose local name equals the
        // start element's.
        while (reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;

                if (name == "HPAgHCsm")
                {
                    if (reader.GetAttribute("piQu=") != null)
                    {
                        watermark.Text = reader.GetAttribute("piQu=");
                    }

                    if (reader.GetAttribute("Gg0c") != null)
                    {
                        // The current shape size is captured before the font is read.
                        // ReadTextWatermarkFont writes it back only if it reaches its end, that
                        // is, when a font size part is present.
                        height = watermark.ShapeHeightInPixels;
                        width = watermark.ShapeWidthInPixels;

                        ReadTextWatermarkFont(reader, watermark, height, width);
                    }
                }
                else if (name == "BwEBFQ==")
                {
                    // A missing color attribute ends the whole walk, so later child elements are
                    // not read.
                    if ((color = reader.GetAttribute("wI3JGi8h")) == null)
                    {
                        return;
                    }

                    // One specific attribute value maps to Color.Empty; any other value goes
                    // through ParseColor.
                    if (color != "VGQYICQg")
                    {
                        watermark.Color = ParseColor(color);
                    }
                    else
                    {
                        watermark.Color = System.Drawing.Color.Empty;
                    }

                    ReadTextWatermarkAttributes(reader, watermark);
                }
            }

            reader.Read();
        }
    }

    private void ReadTextWatermarkAttributes(XmlReader reader, TextWatermark watermark)
    {
        string[] styleParts;
        string part;
        bool horizontal;
        int i, count;
        string style;

        style = reader.GetAttribute("Gg0c");
        if (style == null || style.Length == 0)
        {
            return;
        }

        styleParts = style.Split(';');
        part = null;
        horizontal = true;

        // Widths and heights are multiplied by 20 and truncated to int, so a part that ParseLength
        // turns into 5.5 gives 110. Layout defaults to horizontal unless a part with the third
        // prefix appears. When such a part appears, Layout is left as it was.
        for (i = 0, count = styleParts.Length; i < count; i++)
        {
            part = styleParts[i];

            if (part.StartsWith("I30/PQ=="))
            {
                part = part.Replace("I30/PQ==", string.Empty);
                watermark.ShapeWidthInPixels = (int)(ParseLength(part) * 20);
            }
            else if (part.StartsWith("DDYyNx51"))
            {
                part = part.Replace("DDYyNx51", string.Empty);
                watermark.ShapeHeightInPixels = (int)(ParseLength(part) * 20);
            }
            else if (part.StartsWith("GxEdKD8y"))
            {
                horizontal = false;
            }
        }

        if (horizontal)
        {
            watermark.Layout = WelriTec.Documents.WatermarkLayout.Horizontal;
        }
    }

    private void ReadTextWatermarkFont(XmlReader reader, TextWatermark watermark, int shapeHeight, int shapeWidth)
    {
        string fontSize;
        string[] styleParts;
        string fontName, style;
        if ((style = reader.GetAttribute("Gg0c")) == null)
        {
            return;
        }

        if (style.Length == 0)
        {
            return;
        }

        // The first part, with the prefix removed, is the font name. The second part is read as
        // the size only when there are exactly two parts, so three or more parts leave the size
        // and shape untouched.
        styleParts = style.Split(';');
        fontName = styleParts[0];
        fontName = fontName.Replace("Gg0c", string.Empty);
        watermark.FontName = fontName.Replace("Gg0c", string.Empty);

        if (styleParts.Length == 2)
        {
            fontSize = styleParts[1];
        }
        else
        {
            fontSize = string.Empty;
        }

        if (fontSize == string.Empty)
        {
            return;
        }

        // One fixed size keyword maps to 144; anything else has the prefix stripped and is parsed
        // as a length.
        if (fontSize == "FgQsOQM=")
        {
            watermark.FontSize = 144;
        }
        else
        {
            fontSize = fontSize.Replace("Gg0c", string.Empty);
            watermark.FontSize = ParseLength(fontSize);
        }

        watermark.ShapeHeightInPixels = shapeHeight;
        watermark.ShapeWidthInPixels = shapeWidth;
    }

    /// <summary>
    /// Scans the whole stream from the start and returns the attribute from the first element with
    /// the given local name that carries it. Elements with that name but without the attribute are
    /// skipped. The result is null if nothing matches.
    /// </summary>
    private string GetXmlAttributeValue(System.IO.Stream stream, string elementName, string attributeName, string namespaceUri)
    {
        string value;
        XmlReader reader;

        stream.Position = 0;

        reader = XmlReaderFactory.pdc(stream);

        while (reader.Read())
        {
            if (reader.LocalName == elementName)
            {
                value = reader.GetAttribute(attributeName, namespaceUri);
                if (value != null)
                {
                    stream.Position = 0;
                    return value;
                }
            }
        }

        stream.Position = 0;

        return null;
    }

    private DocPicture CreateDocPicture(MemoryStream stream)
    {
        XmlReader reader = XmlReaderFactory.pdc(stream);
        DocPicture picture = new DocPicture(document);

        // Any pending character format is copied onto the picture and then cleared, so it applies
        // to this one picture only.
        if (this.characterFormat != null)
        {
            picture.PictureCharacterFormat.ImportContainer(this.characterFormat);
        }
        this.characterFormat = null;
        ReadDocPictureElement(reader, picture);
        return picture;
    }

    private void ReadDocPictureElement(XmlReader reader, IDocumentObject owner)
    {
        string endName;
        DocPicture pic;

        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();

        while (reader.LocalName != endName)
        {
            // Each matching child is read twice: ReadPicture2 first, then IsShape is set, then
            // ReadPicture on the same reader position. The owner must be a DocPicture, because the
            // cast result is dereferenced.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "efg5")
            {
                ReadPicture2(reader, owner);

                pic = owner as DocPicture;
                pic.IsShape = true;

                ReadPicture(reader, owner);
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Advances past the current element's content and stops at the first later node with the same
    /// local name. That node is the closing tag unless a same-named element is nested inside.
    /// </summary>
    private void SkipXmlElement(XmlReader reader)
    {
        string endName;

        if (reader.IsEmptyElement)
        {
            return;
        }

        endName = reader.LocalName;
        reader.Read();

        while (reader.LocalName != endName)
        {
            reader.Read();
        }
    }
}
