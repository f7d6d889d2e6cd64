/*
 * Turns document fields, hyperlinks, pictures, text runs and merge fields into HTML elements
 * through the shared xmlWriter. WriteField sends hyperlink fields to WriteHyperlink, and
 * WriteMergeField feeds each line of its text to WriteTextRange. Text runs and links get a class
 * from the character style chain plus an inline CSS style. Pictures are either embedded as base64
 * data URIs or saved as separate files. The containsIfField and hasHyperlink flags record what the
 * document contains.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

/// <summary>
/// Provides functionality for write html.
/// </summary>
internal partial class DocumentXmlWriter2
{
    /// <summary>
    /// Write field
    /// </summary>
    /// <param name="field"></param>
    private void WriteField(Field field)
    {
        string style = null;
        // An If field writes no markup; it only sets containsIfField. Field types without a case
        // write nothing at all.
        switch (field.Type)
        {
            case FieldType.FieldIf:
                containsIfField = true;
                break;
            case FieldType.FieldHyperlink:
                Hyperlink hyperlink = new Hyperlink(field);
                // The flag is set after the link has been written, so it only records that at
                // least one hyperlink was output.
                WriteHyperlink(hyperlink);
                hasHyperlink = true;
                return;
            case FieldType.FieldMergeField:

                // A merge field reached here is written as one span holding its current Value,
                // with inline CSS taken from the field's own character format.
                xmlWriter.WriteStartElement("span");
                style = ToCssStyle(field.CharacterFormat);
                if (style.Length > 0)
                {
                    xmlWriter.WriteAttributeString("style", style);
                }
                xmlWriter.WriteString(field.Value);
                xmlWriter.WriteEndElement();
                return;
        }
        return;
    }

    /// <summary>
    /// Write hyperlink
    /// </summary>
    /// <param name="field"></param>
    private void WriteHyperlink(Hyperlink field)
    {
        xmlWriter.WriteStartElement("a");
        // A non-empty character style name becomes a class attribute built from that style's chain
        // in the owning document.
        string name = field.Field.CharacterFormat.CharStyleName;
        if (name != null && name.Length > 0)
        {
            WelriTec.Documents.Style style = field.Field.Document.Styles.FindByName(name);
            string s = BuildStyleChainString(style, field.Field.Document);
            xmlWriter.WriteAttributeString("class", s);
        }
        Field field1 = new Field(field.Field.Document);
        TextRange textRange = new TextRange(field.Field.Document);
        field1 = field.Field;
        // The inline style comes from the text run two siblings after the field. If that node is
        // not a TextRange, the blank TextRange created above supplies the character format
        // instead.
        ParagraphBase nextSibling = field1.NextSibling as ParagraphBase;
        if (nextSibling.NextSibling is TextRange)
        {
            textRange = nextSibling.NextSibling as TextRange;
        }
        string style1 = ToCssStyle(textRange.CharacterFormat);
        // The inline style string is passed through RemoveStyleToken together with the character
        // style name whenever a name is present.
        if (!string.IsNullOrEmpty(name))
            style1 = RemoveStyleToken(name, style1);
        if (style1.Length > 0)
            xmlWriter.WriteAttributeString("style", style1);
        // Only web, e-mail, file and bookmark links get an href; a bookmark link becomes a
        // fragment such as "#intro".
        switch (field.Type)
        {
            case HyperlinkType.WebLink:
                xmlWriter.WriteAttributeString("href", field.Uri);
                break;
            case HyperlinkType.EMailLink:
                xmlWriter.WriteAttributeString("href", field.Uri);
                break;
            case HyperlinkType.FileLink:
                xmlWriter.WriteAttributeString("href", field.FilePath);
                break;
            case HyperlinkType.Bookmark:
                xmlWriter.WriteAttributeString("href", "#" + field.BookmarkName);
                break;
        }
    }

    /// <summary>
    /// Write picture
    /// </summary>
    /// <param name="shape"></param>
    private void WritePicture(DocPicture shape)
    {
        // Emf, Png and Wmf sources map to Png and every other source maps to Jpeg. The lower-cased
        // format name is appended to file names, giving a suffix such as "png".
        ImageFormat rawFormat = GetImageFormat(shape.Image);
        string style = "—" + rawFormat.ToString().ToLower();
        float i = 1.0f;
        if (shape.IsMetaFile)
        {
            // Metafile sizes are enlarged by a third before conversion. For example, a width of
            // 100 pt at WidthScale 50 becomes 50 pt, then about 66.67 pt, before it is converted
            // to pixels and rounded.
            i = 1.3333334f;
        }
        int width = (int)Math.Round(UnitConverter3.Instance.PointToPixel(shape.Width * shape.WidthScale / 100 * i, Spire.Layouting.PrintUnits.Point));
        int height = (int)Math.Round(UnitConverter3.Instance.PointToPixel(shape.Height * shape.HeightScale / 100 * i, Spire.Layouting.PrintUnits.Point));
        // A negative size returns before any element is started, so no partial img tag is written.
        if (width < 0 || height < 0)
        {
            return;
        }
        xmlWriter.WriteStartElement("img");
        bool bl = this.document.HtmlExportOptions.ImageEmbedded;
        if (bl)
        {
            // When embedding is on, the raw ImageBytes are encoded directly, and no file or
            // resized copy is made.
            string base64String = Convert.ToBase64String(shape.ImageBytes);
            xmlWriter.WriteAttributeString("src", String.Format("data:image/{0};base64,{1}", GetImageExtension(shape.Image), base64String));
        }
        else
        {
            // In file mode each picture gets a fresh name from NextFileName. The directory is
            // ensured before SaveImage writes the image at the computed pixel size.
            string file = NextFileName() + style;
            EnsureOutputDirectory();
            SaveImage(shape.Image, file, width, height, shape.IsMetaFile, rawFormat);
            // With external CSS, the src is prefixed with basePath; otherwise the bare file name
            // is used.
            xmlWriter.WriteAttributeString("src", (IsCssExternal ? basePath : string.Empty) + file);
        }
        xmlWriter.WriteAttributeString("width", width.ToString());
        xmlWriter.WriteAttributeString("height", height.ToString());
        if (string.IsNullOrEmpty(shape.AlternativeText))
        {
            // With no alternative text, the alt text uses the current fileCounter value.
            xmlWriter.WriteAttributeString("alt", @"Picture" + fileCounter.ToString());
        }
        else
        {
            xmlWriter.WriteAttributeString("alt", shape.AlternativeText);
        }
        xmlWriter.WriteEndElement();
        if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            xmlWriter.WriteRaw("");
        }
        return;
    }

    private ImageFormat GetImageFormat(Image image)
    {
        // The format is chosen by comparing GUID strings of the image's RawFormat.
        ImageFormat iformat = ImageFormat.Jpeg;
        string s = image.RawFormat.Guid.ToString();
        if (s == ImageFormat.Emf.Guid.ToString() || s == ImageFormat.Png.Guid.ToString() || s == ImageFormat.Wmf.Guid.ToString())
        {
            iformat = ImageFormat.Png;
        }
        else
        {
            iformat = ImageFormat.Jpeg;
        }
        return iformat;
    }

    private string GetImageExtension(Image img)
    {
        object syncObj = null;
        // The table is built lazily using double-checked locking on syncRoot, so concurrent first
        // callers fill it only once.
        if (imageExtensions == null)
        {
            syncObj = syncRoot;
            System.Threading.Monitor.Enter(syncObj);
            try
            {
                if (imageExtensions == null)
                {
                    imageExtensions = new Dictionary<ImageFormat, string>();
                    // Every entry holds PicExt, so the lookup below and the fallback both return
                    // PicExt for any image.
                    imageExtensions[ImageFormat.Bmp] = PicExt;
                    imageExtensions[ImageFormat.Emf] = PicExt;
                    imageExtensions[ImageFormat.Exif] = PicExt;
                    imageExtensions[ImageFormat.Gif] = PicExt;
                    imageExtensions[ImageFormat.Icon] = PicExt;
                    imageExtensions[ImageFormat.Jpeg] = PicExt;
                    imageExtensions[ImageFormat.MemoryBmp] = PicExt;
                    imageExtensions[ImageFormat.Png] = PicExt;
                    imageExtensions[ImageFormat.Tiff] = PicExt;
                    imageExtensions[ImageFormat.Wmf] = PicExt;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(syncObj);
            }

        }

        if (imageExtensions.ContainsKey(img.RawFormat))
            return imageExtensions[img.RawFormat];
        return PicExt;
    }

    /// <summary>
    /// Write text
    /// </summary>
    /// <param name="text"></param>
    private void WriteTextRange(TextRange text)
    {
        string style = null;
        // Empty text, and text whose first character is 0x02, produce no output.
        if (text.Text == string.Empty)
        {
            return;
        }
        if (text.Text[0] == ((char)0x02))
        {
            return;
        }
        xmlWriter.WriteStartElement("span");
        style = ToCssStyle(text.CharacterFormat);
        // A named character style adds a class from its style chain. The inline style is then
        // passed through RemoveStyleToken with that name.
        if (text.CharacterFormat.CharStyleName != null && text.CharacterFormat.CharStyleName.Length > 0)
        {
            WelriTec.Documents.Style charstyle = text.Document.Styles.FindByName(text.CharacterFormat.CharStyleName);
            string s = BuildStyleChainString(charstyle, text.Document);
            xmlWriter.WriteAttributeString("class", s);
            style = RemoveStyleToken(text.CharacterFormat.CharStyleName, style);
        }

        if (style.Length > 0)
        {
            xmlWriter.WriteAttributeString("style", style);
        }
        // The text goes through WriteEscapedText rather than being written raw.
        WriteEscapedText(text.Text);
        xmlWriter.WriteEndElement();
        return;
    }

    private void WriteMergeField(MergeField field)
    {
        string strT = null;
        TextRange tex = new TextRange(field.Document);
        // Real text is used when present or when the field was converted to text; otherwise the
        // field name is shown between guillemets, such as «Name».
        if (field.Text != string.Empty || field.ConvertedToText)
        {
            strT = field.Text;
        }
        else
        {
            strT = "\u00AB" + field.FieldName + "\u00BB";
        }

        // Text with carriage returns is written line by line, each line followed by a <BR>,
        // including the last one. For example, "A\rB" gives span A, BR, span B, BR. An empty line
        // still emits its <BR>, because WriteTextRange skips only the span.
        string[] strList = strT.Split('\r');
        if (strList.Length > 1)
        {
            for (int i = 0; i < strList.Length; i++)
            {
                string mergeFieldValue = strList[i];
                tex.Text = mergeFieldValue;
                // One TextRange is reused for every line, and the field's character format is
                // applied before each write.
                tex.ApplyCharacterFormat(field.CharacterFormat);
                WriteTextRange(tex);
                xmlWriter.WriteRaw("<BR>");
            }
            return;
        }

        tex.Text = strT;
        tex.ApplyCharacterFormat(field.CharacterFormat);
        WriteTextRange(tex);
    }
}
