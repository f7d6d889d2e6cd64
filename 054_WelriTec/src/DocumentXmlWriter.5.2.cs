/*
 * Writes hyperlinks and pictures as markup elements through the shared writer, with element names,
 * attribute names and fixed text taken from BookmarkStart.b. A hyperlink becomes one element
 * carrying its character style chain, a run style and a target attribute chosen by link type.
 * WritePicture sizes the image in pixels and may rescale it for an auto-scaled picture watermark.
 * Floating or paragraph-anchored pictures get an outer layout element, and every picture gets an
 * image element holding embedded Base64 data or a saved file path. The helpers build wrap and
 * border style text, pick PNG or JPEG output, and map raw formats to MIME types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Opens the link element and adds attributes in a fixed order: style chain, run style, then
    /// target and tooltip. It does not close the element; the caller does that after the link
    /// content has been written.
    /// </summary>
    private void WriteHyperlink(Hyperlink val)
    {
        writer.WriteStartElement(BookmarkStart.b("", 15));
        // The style chain is written only when a named character style is set; a null or empty
        // name skips it.
        string s = val.Field.CharacterFormat.CharStyleName;
        if (s != null && s.Length > 0)
        {
            Style charStyle = val.Field.Document.Styles.FindByName(s);
            string style = BuildStyleChain(charStyle, val.Field.Document);
            writer.WriteAttributeString(BookmarkStart.b("", 15), style);
        }
        // Falls back to a fresh TextRange for the document, so with no text range the run style
        // comes from a default character format.
        TextRange textRange = new TextRange(val.Field.Document);
        Field field = val.Field;
        // The run whose format is used is two siblings after the field: the sibling's next
        // sibling, and only when it is a TextRange.
        ParagraphBase sibling = field.NextSibling as ParagraphBase;
        if (sibling.NextSibling is TextRange)
        {
            textRange = sibling.NextSibling as TextRange;
        }
        string runStyle = ToStyleString(textRange.CharacterFormat);
        if (!string.IsNullOrEmpty(s))
        {
            // The run style text is passed through ApplyKeyedReplacements with the style name as
            // the key, and only when a style name is set.
            runStyle = ApplyKeyedReplacements(s, runStyle);
        }
        // An empty run style writes no attribute at all.
        if (runStyle.Length > 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 15), runStyle);
        }
        // Each link type writes a target and then the tooltip only when it is non-empty. A
        // bookmark target is its name with fixed text in front, and types not listed add nothing.
        switch (val.Type)
        {
            case HyperlinkType.WebLink:
                writer.WriteAttributeString(BookmarkStart.b("", 15), val.Uri);
                if (!string.IsNullOrEmpty(val.ToolTip))
                    writer.WriteAttributeString(BookmarkStart.b("", 15), val.ToolTip);
                break;
            case HyperlinkType.EMailLink:
                writer.WriteAttributeString(BookmarkStart.b("", 15), val.Uri);
                if (!string.IsNullOrEmpty(val.ToolTip))
                    writer.WriteAttributeString(BookmarkStart.b("", 15), val.ToolTip);
                break;
            case HyperlinkType.Bookmark:
                writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15) + val.BookmarkName);
                if (!string.IsNullOrEmpty(val.ToolTip))
                    writer.WriteAttributeString(BookmarkStart.b("", 15), val.ToolTip);
                break;
            case HyperlinkType.FileLink:
                writer.WriteAttributeString(BookmarkStart.b("", 15), val.FilePath);
                if (!string.IsNullOrEmpty(val.ToolTip))
                    writer.WriteAttributeString(BookmarkStart.b("", 15), val.ToolTip);
                break;
        }
    }

    /// <summary>
    /// Inline pictures pass no paragraph, so watermark scaling is skipped and an outer element
    /// appears only for Behind or InFrontOfText wrapping.
    /// </summary>
    private void WritePictureInline(DocPicture picture)
    {
        WritePicture(picture, null);
    }

    private void WritePicture(DocPicture picture, Paragraph paragraph)
    {
        // A null picture or one without image bytes writes nothing, not even an empty element.
        if (picture == null)
        {
            return;
        }
        if (picture.ImageBytes == null)
        {
            return;
        }

        SizeF size = picture.ala();
        Image image = picture.aiv(size.Width, size.Height);
        ImageFormat imgFormat = DetectImageFormat(picture.Image);
        string prefix = BookmarkStart.b("", 18) + imgFormat.ToString().ToLower();
        // Both sizes are converted to pixels and rounded to the nearest integer before any
        // scaling.
        int width = (int)Math.Round(UnitConverter.adww().adwx(size.Width, MeasureUnit2.Pixel)),
            height = (int)Math.Round(UnitConverter.adww().adwx(size.Height, MeasureUnit2.Pixel));

        if (paragraph != null)
        {
            PictureWatermark watermark = paragraph.Document.Watermark as PictureWatermark;
            if (watermark != null && watermark.ScalingAuto)
            {
                float clientWidth = paragraph.Document.LastSection.PageSetup.ClientWidth;
                float scale = clientWidth / watermark.WordPicture.Width * 100f;
                if (watermark.WordPicture.Width < watermark.WordPicture.Height)
                {
                    float clientHeight = paragraph.Document.LastSection.PageSetup.ClientHeight;
                    scale = clientHeight / watermark.WordPicture.Height * 100f;
                }
                // Multiplying and dividing by 100 undo each other, and the cast truncates, so 200
                // * 150 / 100 gives exactly 300.
                width = (int)(width * scale / 100f);
                height = (int)(height * scale / 100f);
            }
        }

        // Negative sizes stop the method before any element is opened, so no half-written markup
        // is left behind.
        if (width < 0 || height < 0)
        {
            return;
        }

        bool isFloating = picture.TextWrappingStyle == TextWrappingStyle.Behind
            || picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText;
        // Opening the outer element here means the inner element must be closed first at the end;
        // both WriteEndElement calls depend on this.
        bool hasContainer = isFloating || paragraph != null;

        if (hasContainer)
        {
            writer.WriteStartElement(BookmarkStart.b("", 18));
            string layout = picture.Borders.NoBorder
                ? BookmarkStart.b("", 18)
                : BuildBorderString(picture.Borders.Left);
            // A positive order index under text goes through ToSafeInt. With no paragraph the raw
            // index is used, and otherwise fixed text stands in its place.
            if (picture.IsUnderText && picture.OrderIndex > 0L)
            {
                layout = layout + BookmarkStart.b("", 18) + ToSafeInt(picture.OrderIndex);
            }
            else if (paragraph == null)
            {
                layout = layout + BookmarkStart.b("", 18) + picture.OrderIndex;
            }
            else
            {
                layout += BookmarkStart.b("", 18);
            }
            layout += BookmarkStart.b("", 18);
            if (picture.HorizontalOrigin == HorizontalOrigin.Column)
            {
                layout += string.Format(BookmarkStart.b("", 18), picture.HorizontalPosition);
            }
            if (picture.VerticalOrigin == VerticalOrigin.Paragraph)
            {
                layout += string.Format(BookmarkStart.b("", 18), picture.VerticalPosition);
            }
            writer.WriteAttributeString(BookmarkStart.b("", 18), layout);
        }

        writer.WriteStartElement(BookmarkStart.b("", 18));
        // Embedded images save the image in the detected format and write it as Base64 inside the
        // formatted source text. Otherwise the image is saved to the next file name and the path
        // is written, prefixed with imageFolder only when aaau() returns true.
        if (document.HtmlExportOptions.ImageEmbedded)
        {
            string imageData = Convert.ToBase64String(SaveImageBytes(image, imgFormat));
            writer.WriteAttributeString(BookmarkStart.b("", 18), string.Format(BookmarkStart.b("", 18), GetImageExtension(imgFormat), imageData));
        }
        else
        {
            string source = NextFileName() + prefix;
            EnsureOutputDirectory();
            SaveImage(image, source, width, height, false, imgFormat);
            string folder = aaau() ? imageFolder : string.Empty;
            writer.WriteAttributeString(BookmarkStart.b("", 18), folder + source);
        }
        writer.WriteAttributeString(BookmarkStart.b("", 18), width.ToString());
        writer.WriteAttributeString(BookmarkStart.b("", 18), height.ToString());

        if (string.IsNullOrEmpty(picture.AlternativeText))
        {
            // With no alternative text, fixed text plus the current fileCounter is used.
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18) + fileCounter.ToString());
        }
        else
        {
            writer.WriteAttributeString(BookmarkStart.b("", 18), picture.AlternativeText);
        }

        // Wrap and border styling go on the inner element as well, so a bordered picture with a
        // container gets border text in both places.
        string style = BuildPictureLayout(picture);
        if (!string.IsNullOrEmpty(style))
        {
            writer.WriteAttributeString(BookmarkStart.b("", 18), style);
        }

        // Rotation is written only when it is non-zero.
        if (picture.Rotation != 0f)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 18), picture.Rotation.ToString());
        }

        writer.WriteEndElement();
        if (hasContainer)
        {
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// ToArray copies the whole stream contents whatever the position, so the stream is not rewound
    /// after saving.
    /// </summary>
    private byte[] SaveImageBytes(Image image, ImageFormat imgFormat)
    {
        using (var ms = new MemoryStream())
        {
            image.Save(ms, imgFormat);
            ms.Flush();
            return ms.ToArray();
        }
    }

    private string BuildPictureLayout(DocPicture picture)
    {
        StringBuilder standardImgStyle = new StringBuilder();
        standardImgStyle.Append(BuildWrapString(picture));
        if (!picture.Borders.NoBorder)
        {
            standardImgStyle.Append(BuildBorderString(picture.Borders.Left));
        }
        return standardImgStyle.ToString();
    }

    private string BuildWrapString(DocPicture picture)
    {
        StringBuilder result = new StringBuilder();
        // Only Square, Through and Tight wrapping produce text, and every other style returns an
        // empty string. Right alignment picks one of two fixed strings, and the four distances
        // follow in left, right, top, bottom order.
        if (picture.TextWrappingStyle == TextWrappingStyle.Square || picture.TextWrappingStyle == TextWrappingStyle.Through || picture.TextWrappingStyle == TextWrappingStyle.Tight)
        {
            result.Append(BookmarkStart.b("", 12));
            if (picture.HorizontalAlignment == ShapeHorizontalAlignment.Right)
                result.Append(BookmarkStart.b("", 12));
            else
                result.Append(BookmarkStart.b("", 12));
            result.Append(string.Format(BookmarkStart.b("", 12), picture.WrapDistanceLeft, picture.WrapDistanceRight, picture.WrapDistanceTop, picture.WrapDistanceBottom));
        }
        return result.ToString();
    }

    private string BuildBorderString(Border border)
    {
        StringBuilder result = new StringBuilder();
        // Each part is added only when the border has a value for that key. The width is divided
        // by 0.75 and rounded to two places, so 1.5 becomes 2 and 1 becomes 1.33.
        result.Append(BookmarkStart.b("", 16));
        if (border.HasValue(2))
        {
            result.Append(BorderStyleToName(border.BorderType) + BookmarkStart.b("", 16));
        }
        if (border.HasValue(3))
        {
            result.Append(Math.Round(border.LineWidth / 0.75f, 2) + BookmarkStart.b("", 16));
        }
        if (border.HasValue(1))
        {
            result.Append(ColorToHex(border.Color) + BookmarkStart.b("", 16));
        }
        result.Append(BookmarkStart.b("", 16));
        return result.ToString();
    }

    private int ToSafeInt(long value)
    {
        // Values above int.MaxValue map to int.MaxValue, and others are subtracted from it, so
        // index 5 gives 2147483642 and higher indexes give smaller results.
        if (value > 2147483647)
        {
            return int.MaxValue;
        }
        else
        {
            return int.MaxValue - (int)value;
        }
    }

    private ImageFormat DetectImageFormat(Image image)
    {
        // EMF, WMF and PNG sources are written as PNG, and every other raw format as JPEG. The
        // formats are matched by comparing GUID strings.
        ImageFormat imgFormat = ImageFormat.Jpeg;
        string strFormat = image.RawFormat.Guid.ToString();
        if (strFormat == ImageFormat.Emf.Guid.ToString())
        {
            imgFormat = ImageFormat.Png;
        }
        else if (strFormat == ImageFormat.Wmf.Guid.ToString())
        {
            imgFormat = ImageFormat.Png;
        }
        else if (strFormat == ImageFormat.Png.Guid.ToString())
        {
            imgFormat = ImageFormat.Png;
        }
        else
        {
            imgFormat = ImageFormat.Jpeg;
        }
        return imgFormat;
    }

    private string GetImageFormatName(Image image)
    {
        // Double-checked locking builds the table once. The second null check stops a thread that
        // waited on syncLock from building it again.
        if (formatExtensions == null)
        {
            lock (syncLock)
            {
                if (formatExtensions == null)
                {
                    formatExtensions = new Dictionary<ImageFormat, string>();
                    //Init format with default image MIME types
                    formatExtensions[ImageFormat.Bmp] = $"image/bmp";
                    formatExtensions[ImageFormat.Emf] = $"image/emf";
                    formatExtensions[ImageFormat.Exif] = $"image/exif";
                    formatExtensions[ImageFormat.Gif] = $"image/gif";
                    formatExtensions[ImageFormat.Icon] = $"image/icon";
                    formatExtensions[ImageFormat.Jpeg] = $"image/jpeg";
                    formatExtensions[ImageFormat.MemoryBmp] = $"image/mbmp";
                    formatExtensions[ImageFormat.Png] = $"image/png";
                    formatExtensions[ImageFormat.Tiff] = $"image/tiff";
                    formatExtensions[ImageFormat.Wmf] = $"image/wmf";
                }
            }
        }
        // Any raw format that is not a key in the table falls back to image/png.
        if (formatExtensions.ContainsKey(image.RawFormat))
        {
            return formatExtensions[image.RawFormat];
        }
        return "image/png";
    }
}
