/*
 * Writes parts of a word-processing document as XML through the shared xmlWriter, and copies font
 * streams into the package archive. Background output depends on the background type: a colour
 * attribute, a nested gradient description, or a reference to a picture stored in the image
 * collection. Writing a picture also sets one of two format flags. Section output walks every
 * section, then each body region, and hands each region to the paragraph, table or structured-tag
 * writer by its object type. Each method closes every element it opens, so callers must position
 * the writer inside the enclosing element first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;


internal partial class WordXmlWriter : IDisposable
    {
        private PackageArchive archive;
        private Document document;
        private XmlWriter xmlWriter;
        private bool emitVbaProject;
        private bool emitCustomProperties;
        /// <summary>
        /// Each dictionary entry becomes one archive entry, named by a fixed prefix plus the key,
        /// with the stream passed on unchanged. Dictionary keys are unique, so the names are unique
        /// within one call, and an empty dictionary adds nothing.
        /// </summary>
        private void WriteEmbeddedFonts(Dictionary<string, Stream> A_0)
        {
            foreach (KeyValuePair<string, Stream> sample in A_0)
            {
                archive.AddEntry(BookmarkStart.b("", 10) + sample.Key, sample.Value, false, FileAttributes.Archive);
            }
        }
        private void WriteBackground(Background A_0)
        {
            // A background of type None writes nothing, not even the wrapper element.
            if (A_0.Type == BackgroundType.None)
            {
                return;
            }
            // Every other type gets this one wrapper, closed after the switch. A Picture or
            // Texture background without image bytes therefore writes an empty wrapper.
            xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
            switch (A_0.Type)
            {
                case BackgroundType.Gradient:
                    BackgroundGradient gradient = A_0.Gradient;
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), ToRgbString(gradient.Color1));
                    WriteGradient2(gradient);
                    break;
                case BackgroundType.Picture:
                case BackgroundType.Texture:
                    if (A_0.ImageBytes != null)
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), ToRgbString(A_0.Color));
                        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
                        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
                        // A temporary DocPicture loads the bytes so its image record can be
                        // matched. The attribute value is the key under which that record is
                        // stored in the image collection.
                        DocPicture item = new DocPicture(A_0.Document);
                        item.LoadImage(A_0.ImageBytes);
                        RecordPictureFormat(item);
                        string objValue = FindKeyByValue(GetImageCollection(), item.ImageRecord);
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), objValue);
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), "");
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7) + ToRgbString(A_0.Color));
                        // The value chosen here depends on whether the type is Picture or Texture.
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), (A_0.Type == BackgroundType.Picture) ? BookmarkStart.b("", 7) : BookmarkStart.b("", 7));
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                    }
                    break;
                case BackgroundType.Color:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), ToRgbString(A_0.Color));
                    break;
            }
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// An outer element and an inner element are written. The inner element receives the colour
        /// attributes first and the shading attributes second, on the same element.
        /// </summary>
        private void WriteGradient2(BackgroundGradient A_0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            // System.Drawing.Color equality also compares how a colour was created. So a white
            // built with FromArgb is not equal to Color.White and still writes this attribute.
            if (A_0.Color1 != Color.White)
            {
                string objValue = ToRgbString(A_0.Color1);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13) + objValue);
            }
            xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            WriteGradientColors(A_0);
            WriteGradientShading(A_0);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        private void WriteGradientShading(BackgroundGradient A_0)
        {
            // Attributes go onto the inner gradient element left open by WriteGradient2.
            // Horizontal, or any style not listed, writes no attribute in this first switch. For
            // example, FromCorner with ShadingDown writes the switch attribute, the fixed one, the
            // FromCorner one, the else-branch one, the ShadingDown one and the empty-valued one,
            // then the focus element.
            GradientShadingStyle style = A_0.ShadingStyle;
            GradientShadingVariant variant = A_0.ShadingVariant;
            switch (style)
            {
                case GradientShadingStyle.Vertical:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    break;
                case GradientShadingStyle.DiagonalUp:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    break;
                case GradientShadingStyle.DiagonalDown:
                case GradientShadingStyle.FromCorner:
                case GradientShadingStyle.FromCenter:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    break;
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            // For FromCorner, the corner attribute replaces any variant-specific choice here.
            if (style == GradientShadingStyle.FromCorner)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            else if (variant == GradientShadingVariant.ShadingMiddle)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            else if (variant == GradientShadingVariant.ShadingOut)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            else if (variant == GradientShadingVariant.ShadingUp)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            if (style == GradientShadingStyle.FromCenter)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            }
            // WriteGradientFocus is the last call in each branch because XmlWriter rejects
            // attributes once a child element has started.
            if (style == GradientShadingStyle.FromCorner)
            {
                // For FromCorner with ShadingUp, only the focus element is written.
                if (variant != GradientShadingVariant.ShadingUp)
                {
                    if (variant == GradientShadingVariant.ShadingDown)
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    }
                    else if (variant == GradientShadingVariant.ShadingOut)
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    }
                    else if (variant == GradientShadingVariant.ShadingMiddle)
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                    }
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), "");
                }
                WriteGradientFocus();
            }
            else if (style == GradientShadingStyle.FromCenter)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), "");
                // For FromCenter, the focus element is added only for the ShadingDown variant.
                if (variant == GradientShadingVariant.ShadingDown)
                {
                    WriteGradientFocus();
                }
            }
        }
        /// <summary>
        /// Writes a self-contained element with two fixed attributes inside the current element.
        /// </summary>
        private void WriteGradientFocus()
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19));
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// A white Color2 writes nothing. For a name not starting with 'e', the plain RGB form is
        /// written.
        /// </summary>
        private void WriteGradientColors(BackgroundGradient A_0)
        {
            if (A_0.Color2 != Color.White)
            {
                Color color = A_0.Color2;
                if (color.Name[0] != 'e')
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3) + ToRgbString(A_0.Color2));
                    return;
                }
                // The name must be at least seven characters long, with hex digits from index 6
                // on, or Substring or Parse throws. For example, the name "e00001c0" gives
                // Substring(6) "c0", which parses to 192, and its character at index 5 is '1'.
                int tint = int.Parse(A_0.Color2.Name.Substring(6), NumberStyles.HexNumber);
                Color color2 = A_0.Color2;
                // The character at index 5 selects between two attribute forms that both embed the
                // parsed value.
                if (color2.Name[5] != '1')
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), (BookmarkStart.b("", 3) + tint) + BookmarkStart.b("", 3));
                }
                else
                {
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), (BookmarkStart.b("", 3) + tint) + BookmarkStart.b("", 3));
                }
            }
        }
        /// <summary>
        /// Metafile pictures set emitCustomProperties and all others set emitVbaProject. The flags
        /// are only ever set to true here and never cleared.
        /// </summary>
        private void RecordPictureFormat(DocPicture A_0)
        {
            if (A_0.IsMetaFile)
            {
                emitCustomProperties = true;
            }
            else
            {
                emitVbaProject = true;
            }
        }
        private void WriteSections()
        {
            // A document without sections throws before any element is opened, so no partial
            // output is written.
            if (document.Sections.Count == 0)
            {
                throw new Exception(BookmarkStart.b("", 5));
            }
            xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
            foreach (Section section in document.Sections)
            {
                WriteSection(section);
            }
            xmlWriter.WriteEndElement();
        }
        private void WriteSection(Section A_0)
        {
            // Only a section without a NextSibling counts as last. It writes its section
            // properties after its body.
            bool flag = false;
            if (A_0.NextSibling == null)
            {
                flag = true;
            }
            // Sections that are not last are changed in place: a paragraph is added when the body
            // is empty or ends in a table. The last section is written as it stands, so an empty
            // last section writes no body regions.
            if (A_0.Body.ChildObjects.Count == 0 && !flag)
            {
                A_0.AddParagraph();
            }
            if (A_0.Body.ChildObjects.LastItem is Table && !flag)
            {
                A_0.AddParagraph();
            }
            WriteBodyRegions(A_0.Body.Items, flag);
            if (flag)
            {
                WriteSectionProperties(A_0);
            }
        }
        /// <summary>
        /// Count is read again on each pass, and the last-section flag is passed unchanged to every
        /// region.
        /// </summary>
        private void WriteBodyRegions(BodyRegionCollection A_0, bool A_1)
        {
            int num = 0;
            while (true)
            {
                if (num < A_0.Count)
                {
                    WriteBodyRegion(A_0[num], A_1);
                    num++;
                    continue;
                }
                break;
            }
        }
        private void WriteBodyRegion(BodyRegion A_0, bool A_1)
        {
            // A null region throws ArgumentException. Regions of any other object type are skipped
            // without output.
            if (A_0 == null)
            {
                throw new ArgumentException(BookmarkStart.b("", 4));
            }
            DocumentObjectType documentObjectType = A_0.DocumentObjectType;
            while (true)
            {
                // The loop body runs once. The `as` casts pass null whenever DocumentObjectType
                // does not match the region's runtime type.
                switch (documentObjectType)
                {
                    case DocumentObjectType.Paragraph:
                        WriteParagraph(A_0 as Paragraph, A_1);
                        break;
                    case DocumentObjectType.Table:
                        WriteTable2(A_0 as Table);
                        break;
                    case DocumentObjectType.StructureDocumentTag:
                        WriteStructureTag(A_0 as StructureDocumentTag);
                        break;
                }
                break;
            }
        }
    }
