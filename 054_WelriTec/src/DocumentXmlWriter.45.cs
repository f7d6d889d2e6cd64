/*
 * Writes a DocPicture as nested XML through the shared xmlWriter, with element and attribute names
 * supplied by ClipboardData.b. It gives the picture a fresh shape id and writes a leading element
 * whose content comes from WritePicture2. It then writes a second tree holding the GetPictureId
 * result, optional transparency, brightness/contrast, chromakey and crop elements, the scaled
 * size, and border markup from WriteLineProperties or WriteTextBox. Each WriteStartElement must
 * stay paired with its WriteEndElement in this exact order, because the writer's open-element
 * stack is what decides where every later element lands.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Interface;

using Spire.CompoundFile.Doc;


internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Changes picture.ShapeId as a side effect, so writing the same picture twice gives it two
    /// different ids.
    /// </summary>
    private void WritePicture(WelriTec.Fields.DocPicture picture)
    {
        Color chromakey;
        string text_color, text;
        int left, right, top, bottom, this_width, this_height;
        float alpha;

        // The id is fetched before any output so it is ready for the namespaced attribute written
        // inside the second tree.
        text_color = GetPictureId(picture, false, null);
        // The new id is stored on the picture before it is written as the leading element's first
        // attribute.
        picture.ShapeId = NextMergeId();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), picture.ShapeId.ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), "");
        // A null AlternativeText leaves the attribute out entirely, while an empty string is still
        // written.
        if (picture.AlternativeText != null)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 15), picture.AlternativeText);
        }

        // WritePicture2 writes into the leading element while it is still open, so it must run
        // before the close on the next line.
        WritePicture2(picture);
        xmlWriter.WriteEndElement();
        // The element opened here, the one on the next line and the one opened at the third line
        // below stay open until the last closes of the method. Everything after this, including
        // the border markup, is nested inside them.
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), "");
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15), text_color);

        // Only values from 0 up to but not including 100 produce the element. A value of 100 or
        // more, or a negative value, writes nothing. A value of 40 is written as 40000.
        if (picture.AlphaModFix >= 0 && picture.AlphaModFix < 100)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            alpha = picture.AlphaModFix * 1000;
            xmlWriter.WriteAttributeString(ClipboardData.b("", 15), alpha.ToString());
            xmlWriter.WriteEndElement();
        }

        // The wrapping element appears when either setting is nonzero, and each attribute only
        // when its own value is nonzero. A brightness of 20 with zero contrast writes a single
        // attribute, "20" followed by the suffix.
        if (picture.Contrast != 0 || picture.Brightness != 0)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            if (picture.Brightness != 0)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), picture.Brightness.ToString() + ClipboardData.b("", 15));
            }
            if (picture.Contrast != 0)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), picture.Contrast.ToString() + ClipboardData.b("", 15));
            }
            xmlWriter.WriteEndElement();
        }

        chromakey = picture.Chromakey;
        // An empty Color means no chromakey was set. When one is set, its hex text is written
        // twice, into two separate nested structures.
        if (!chromakey.IsEmpty)
        {
            text = ColorToHex(chromakey);
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 15), text);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 15), text);
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        // Closes the element opened just before the picture-id attribute, so the crop element
        // below becomes its sibling.
        xmlWriter.WriteEndElement();

        // If IsCrop is true but every side is zero, the element is still written, just with no
        // attributes. Each side is a fraction multiplied by 100000 and rounded, so 0.25 becomes
        // 25000.
        if (picture.IsCrop)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
            if (picture.CropFromLeft != 0)
            {
                left = (int)Math.Round(picture.CropFromLeft * 100000);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (left.ToString()));
            }
            if (picture.CropFromTop != 0)
            {
                top = (int)Math.Round(picture.CropFromTop * 100000);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (top.ToString()));
            }
            if (picture.CropFromRight != 0)
            {
                right = (int)Math.Round(picture.CropFromRight * 100000);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (right.ToString()));
            }
            if (picture.CropFromBottom != 0)
            {
                bottom = (int)Math.Round(picture.CropFromBottom * 100000);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (bottom.ToString()));
            }
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        // Each dimension is its base value times its percentage scale, multiplied by 12700 and
        // rounded. A width of 72 at a scale of 50 gives 36 × 12700 = 457200.
        this_width = (int)Math.Round(picture.Width * picture.WidthScale / 100 * 12700);
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (this_width.ToString()));
        this_height = (int)Math.Round(picture.Height * picture.HeightScale / 100 * 12700);
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), (this_height.ToString()));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteStartElement(ClipboardData.b("", 15), ClipboardData.b("", 15), ClipboardData.b("", 15));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // Border markup goes inside the element opened just before the size block. Pictures that
        // are not inline use WriteLineProperties and inline ones use WriteTextBox, both given
        // PictureShape.
        if (picture.HasBorder)
        {
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                WriteLineProperties(picture.PictureShape);
            }
            else
            {
                WriteTextBox(picture.PictureShape);
            }
        }

        // These four closes end the element holding the size and border output, then the three
        // outer elements opened at the start of the second tree.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
