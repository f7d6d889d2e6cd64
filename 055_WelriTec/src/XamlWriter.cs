/*
 * Writes parts of a document as XAML through the shared xmlWriter and stores resource streams in
 * the shared archive. WriteSections opens a Resources element and passes each section to
 * WriteSection2, which may first add paragraphs to the document and then sends each body region to
 * the paragraph, table or tag writer chosen by its DocumentObjectType. WriteBackground picks its
 * output by background type: gradients go through WriteGradient2, which nests WriteGradientColors
 * and WriteGradientShading, and pictures set the hasFootnotes or hasBitmapPicture flag through
 * TrackPictureType. Every attribute must be written before the first child element of the element
 * it belongs to, so the order of calls matters throughout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Interface;


internal partial class XamlWriter : IDisposable
{
    /// <summary>
    /// Stores each resource stream in the archive under its key with "Resources/" in front, so
    /// "a.png" becomes "Resources/a.png". An empty dictionary adds nothing.
    /// </summary>
    private void WriteEntries(Dictionary<string, Stream> resources)
    {
        if (resources.Count > 0)
        {
            string key = null;
            foreach (KeyValuePair<string, Stream> resource in resources)
            {
                key = "Resources/" + resource.Key;
                archive.AddData(key, resource.Value, false, FileAttributes.Archive);
            }
        }
    }

    /// <summary>
    /// NoBackground returns before any element is opened. A Picture or Texture background with null
    /// ImageBytes still writes an empty Document.Background element, because the break leads to the
    /// closing WriteEndElement.
    /// </summary>
    private void WriteBackground(Background background)
    {
        if (background.Type == BackgroundType.NoBackground)
        {
            return;
        }
        xmlWriter.WriteStartElement("Document.Background", "");
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                BackgroundGradient gradient = background.Gradient;
                // StartColor has to be written here, because WriteGradient2 opens child elements
                // and no attribute can follow them.
                xmlWriter.WriteAttributeString("StartColor", "", ColorToHexString(gradient.Color1));
                WriteGradient2(gradient);
                break;
            case BackgroundType.Picture:
            case BackgroundType.Texture:
                if (background.ImageBytes == null)
                { break; }
                xmlWriter.WriteAttributeString("Background", "", ColorToHexString(background.Color));
                xmlWriter.WriteStartElement("ImageBrush.ImageSource", "");
                xmlWriter.WriteStartElement("BitmapImage", "");
                DocPicture pic = new DocPicture(background.Document);
                pic.LoadImage(background.ImageBytes);
                // Sets the picture flag before FindPicture turns the image record into the URI
                // used as UriSource.
                TrackPictureType(pic);
                string imageSource = FindPicture(GetImagePrefix(), pic.ImageRecord);
                xmlWriter.WriteAttributeString("UriSource", "", imageSource);
                xmlWriter.WriteAttributeString("DecodePixelWidth", "", "");
                xmlWriter.WriteAttributeString("Background", "DecodePixelHeight=" + ColorToHexString(background.Color));
                // A Picture gets "0 0 1 1" and a Texture gets "Stretch".
                xmlWriter.WriteAttributeString("Viewport", background.Type == BackgroundType.Picture ? "0 0 1 1" : "Stretch");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                break;
            case BackgroundType.Color:
                xmlWriter.WriteAttributeString("Background", "", ColorToHexString(background.Color));
                break;
            default:
                break;
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes an outer element that holds a GradientBrush element. The brush takes its color
    /// attributes first and its shading attributes second, because WriteGradientShading can end by
    /// opening a child element.
    /// </summary>
    private void WriteGradient2(BackgroundGradient gradient)
    {
        xmlWriter.WriteStartElement("", "");
        // System.Drawing.Color equality also compares whether a color is a known color, so a white
        // built from ARGB values does not match Color.White here.
        if (gradient.Color1 != System.Drawing.Color.White)
        {
            xmlWriter.WriteAttributeString("Opacity", "0" + ColorToHexString(gradient.Color1));
        }
        xmlWriter.WriteStartElement("GradientBrush", "");
        WriteGradientColors(gradient);
        WriteGradientShading(gradient);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

    }

    /// <summary>
    /// Writes the shading attributes, and sometimes a StartPoint child, onto the open GradientBrush
    /// element. Worked case: FromCenter with ShadingDown writes LinearGradientMode, skips the
    /// variant chain, writes the FromCenter attribute, enters the second block through its else
    /// branch and then writes the StartPoint child.
    /// </summary>
    private void WriteGradientShading(BackgroundGradient gradient)
    {
        GradientShadingStyle style = gradient.ShadingStyle;

        // Styles not listed here, such as Horizontal, write nothing in this switch.
        switch (style)
        {
            case GradientShadingStyle.Vertical:
                xmlWriter.WriteAttributeString("Offset", "0");
                break;
            case GradientShadingStyle.DiagonalUp:
                xmlWriter.WriteAttributeString("SpreadMethod", "Pad");
                break;
            case GradientShadingStyle.DiagonalDown:
            case GradientShadingStyle.FromCorner:
            case GradientShadingStyle.FromCenter:
                xmlWriter.WriteAttributeString("LinearGradientMode", "ForwardDiagonal");
                break;
        }

        xmlWriter.WriteAttributeString("", "");
        // FromCorner overrides the variant, so for that style the variant is never checked in this
        // chain.
        if (style == GradientShadingStyle.FromCorner)
        {
            xmlWriter.WriteAttributeString("", "");
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
        {
            xmlWriter.WriteAttributeString("", "");
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
        {
            xmlWriter.WriteAttributeString("", "");
        }
        else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
        {
            xmlWriter.WriteAttributeString("", "");
        }

        if (style == GradientShadingStyle.FromCenter)
        {
            xmlWriter.WriteAttributeString("", "");
        }
        else
        {
            xmlWriter.WriteAttributeString("", "");
        }

        // This block runs for FromCenter with any variant, and for FromCorner with any variant
        // except ShadingUp.
        if ((style == GradientShadingStyle.FromCorner && gradient.ShadingVariant != GradientShadingVariant.ShadingUp)
            || style == GradientShadingStyle.FromCenter)
        {
            if (style == GradientShadingStyle.FromCorner)
            {
                if (gradient.ShadingVariant == GradientShadingVariant.ShadingDown)
                {
                    xmlWriter.WriteAttributeString("", "");
                }
                else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
                {
                    xmlWriter.WriteAttributeString("", "");
                }
                else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
                {
                    xmlWriter.WriteAttributeString("", "");
                }
            }
            else
            {
                xmlWriter.WriteAttributeString("", "");
            }
            xmlWriter.WriteAttributeString("", "");
        }

        // StartPoint is a child element, so it must come last. Once it is opened, XmlWriter
        // rejects any further attribute on the brush.
        if (style == GradientShadingStyle.FromCorner
            || (style == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
        {
            xmlWriter.WriteStartElement("LinearGradientBrush.StartPoint", "");
            xmlWriter.WriteAttributeString("X", "0");
            xmlWriter.WriteAttributeString("Y", "0");
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteGradientColors(BackgroundGradient gradient)
    {
        // If Color2 is white, no color attribute is written.
        if (gradient.Color2 == System.Drawing.Color.White)
        {
            return;
        }
        Color color = gradient.Color2;
        // Color.Name holds the color name for known colors and eight hex digits for other colors.
        // A name that does not start with 'e' is written out directly as a hex color.
        if (color.Name[0] != 'e')
        {
            xmlWriter.WriteAttributeString("Color", ColorToHexString(gradient.Color2));
            return;
        }
        // Reads the text from index 6 onward as hex. For example, the name "e0a0b13c" gives "3c",
        // which is 60, and because index 5 is '1' it takes the second branch.
        int shade = int.Parse(color.Name.Substring(6), NumberStyles.HexNumber);
        if (color.Name[5] != '1')
        {
            xmlWriter.WriteAttributeString("", "" + shade + "");
        }
        else
        {
            xmlWriter.WriteAttributeString("", "" + shade + "");
        }

    }

    /// <summary>
    /// Count is read again on each pass, so the loop covers the collection as it stands while the
    /// loop runs.
    /// </summary>
    private void WriteBodyRegions(BodyRegionCollection bodyItems, bool lastSection)
    {
        int i = 0;
        while (i < bodyItems.Count)
        {
            WriteBodyRegion(bodyItems[i], lastSection);
            i++;
        }
    }

    private void WriteBodyRegion(BodyRegion bodyRegion, bool lastSection)
    {
        // A null region throws. Region types not listed below are skipped without output.
        if (bodyRegion == null)
            throw new ArgumentException("NotSupportedElementInBody");
        switch (bodyRegion.DocumentObjectType)
        {
            case DocumentObjectType.Paragraph:
                WriteParagraph(bodyRegion as Paragraph, lastSection);
                break;
            case DocumentObjectType.Table:
                WriteTable2(bodyRegion as Table);
                break;
            case DocumentObjectType.StructureDocumentTag:
                WriteDocumentTag(bodyRegion as StructureDocumentTag);
                break;
            default:
                break;
        }
    }

    private void WriteSections()
    {
        // Throws before any element is opened, so an empty document leaves no unclosed Resources
        // element.
        if (document.Sections.Count == 0)
            throw new Exception("NullSectionException");
        xmlWriter.WriteStartElement("Resources", "");
        foreach (Section section in document.Sections)
        {
            this.WriteSection2(section);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A section with no NextSibling counts as the last one. Only that section is passed to
    /// WriteSection, after its body regions.
    /// </summary>
    private void WriteSection2(Section section)
    {
        bool isLastSection = false;
        if (section.NextSibling == null)
        {
            isLastSection = true;
        }
        // Before writing, other sections are changed in the document itself: an empty body, or a
        // body that ends with a Table, gets a new paragraph.
        if (section.Body.ChildObjects.Count == 0 && isLastSection == false)
        {
            section.AddParagraph();
        }
        if (section.Body.ChildObjects.LastItem is Table && isLastSection == false)
        {
            section.AddParagraph();
        }
        WriteBodyRegions(section.Body.Items, isLastSection);
        if (isLastSection)
        {
            WriteSection(section);
        }
    }

    /// <summary>
    /// A metafile picture sets hasFootnotes, and any other picture sets hasBitmapPicture. Neither
    /// flag is ever cleared here.
    /// </summary>
    private void TrackPictureType(DocPicture picForImageSource)
    {
        if (picForImageSource.IsMetaFile)
        {
            hasFootnotes = true;
        }
        else
        {
            hasBitmapPicture = true;
        }
    }
}
