/*
 * Turns hyperlinks and pictures from the document model into elements and attributes on the shared
 * xmlWriter, with attribute names and fixed text pieces all supplied by BookmarkStart.b. Pictures
 * go through WritePictureInParagraph, which sizes the image in pixels, may rescale it to a picture
 * watermark, and wraps floating or paragraph-hosted pictures in an outer positioned element. It
 * then saves the image as a separate file or embeds it as base64 data. BuildPictureStyle,
 * BuildWrapStyle and BorderToCss assemble style strings, GetImageFormat picks the output encoding,
 * and GetImageExtension lazily fills a shared format-to-extension table under a lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.IO;
using System.Text;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
        #region Helper

        /// <summary>
        /// Opens an element for the hyperlink and adds attributes for its style class, its
        /// character formatting, its target and, when present, its tooltip; the target attribute
        /// depends on the link type.
        /// </summary>
        private void WriteHyperlink(Hyperlink hyperlink)
        {
            int i = 15;
            xmlWriter.WriteStartElement(BookmarkStart.b("", i));

            // When the field has a named character style, that style is written as a class and is
            // also passed to ReplaceKeyedValues to adjust the inline format text.
            string charStyle = hyperlink.Field.CharacterFormat.CharStyleName;
            if (!string.IsNullOrEmpty(charStyle))
            {
                Style style = hyperlink.Field.Document.Styles.FindByName(charStyle);
                string style_class = this.WriteStyleClass(style, hyperlink.Field.Document);
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), style_class);
            }

            WelriTec.Documents.HyperlinkType type = hyperlink.Type;

            Field field = new Field(hyperlink.Field.Document);
            TextRange textRage = new TextRange(hyperlink.Field.Document);
            field = hyperlink.Field;
            // Formatting is read from the run two siblings after the field. If that sibling is not
            // a TextRange, the freshly created TextRange is used, so the format text reflects a
            // default character format.
            ParagraphBase para = field.NextSibling as ParagraphBase;
            if(para.NextSibling is TextRange)
            {
                textRage = para.NextSibling as TextRange;
            }
            string format = GetCharacterFormatText(textRage.CharacterFormat);
            if (!string.IsNullOrEmpty(charStyle))
            {
                format = ReplaceKeyedValues(charStyle, format);
            }
            // An empty format string produces no attribute rather than an empty one.
            if (format.Length > 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), format);
            }
            switch (type)
            {
            
                // WebLink and EMailLink both write Uri, Bookmark writes the bookmark name after a
                // fixed prefix, and FileLink writes FilePath. Each case adds the tooltip only when
                // it is non-empty. Any other link type adds no target attribute.
                case HyperlinkType.WebLink:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.Uri);
                    if(!string.IsNullOrEmpty(hyperlink.ToolTip))
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.ToolTip);
                    }
                    break;
                case HyperlinkType.EMailLink:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.Uri);
                    if (!string.IsNullOrEmpty(hyperlink.ToolTip))
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.ToolTip);
                    }
                    break;
                case HyperlinkType.Bookmark:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", i), BookmarkStart.b("", i) + hyperlink.BookmarkName);
                    if (!string.IsNullOrEmpty(hyperlink.ToolTip))
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.ToolTip);
                    }
                    break;
                case HyperlinkType.FileLink:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.FilePath);
                    if (!string.IsNullOrEmpty(hyperlink.ToolTip))
                    {
                        xmlWriter.WriteAttributeString(BookmarkStart.b("", i), hyperlink.ToolTip);
                    }
                    break;

            }
           
        }
        /// <summary>
        /// Writes <see cref="DocPicture"/> to output stream.
        /// </summary>
        /// <param name="picture"><see cref="DocPicture"/> instance.</param>
        private void WritePicture(DocPicture picture)
        {
            this.WritePictureInParagraph(picture, null);
        }

        /// <summary>
        /// Writes <see cref="DocPicture"/> to output stream.
        /// </summary>
        /// <param name="picture"><see cref="DocPicture"/> instance.</param>
        /// <param name="para">Picture container.</param>
        private void WritePictureInParagraph(DocPicture picture, Paragraph para)
        {
            // Returns before writing anything when there is no picture or no image data, so no
            // empty element is left open.
            int i = 5;
            if (picture == null || picture.ImageBytes == null)
            {
                return;
            }

            SizeF s = picture.GetDisplaySize();
            Image image = picture.CreateImage(s.Width, s.Height);
            ImageFormat imgFormat = this.GetImageFormat(picture.Image);
            string src = BookmarkStart.b("", i) + imgFormat.ToString().ToLower();
            // The display size is converted to whole pixels by rounding, for example 37.6 becomes
            // 38.
            int width = (int)Math.Round(UnitConverter.GetInstance().ConvertUnits(s.Width, MeasureUnit.Pixel));
            int height = (int)Math.Round(UnitConverter.GetInstance().ConvertUnits(s.Height, MeasureUnit.Pixel));

            if (para != null)
            {
                // A non-null paragraph means the picture is drawn as a picture watermark, which
                // may be rescaled to fit the last section's client area.
                PictureWatermark watermark = para.Document.Watermark as PictureWatermark;
                if (watermark.ScalingAuto)
                {
                    PageSetup setup = para.GetOwnerSection().PageSetup;
                    float width1 = para.Document.LastSection.PageSetup.ClientWidth;
                    // Scaling is a percentage of the client width over the picture width, for
                    // example 450 / 300 * 100 = 150. Portrait pictures, whose width is less than
                    // their height, use the client height instead. A 200 px wide image then
                    // becomes (int)(200 * 150 / 100) = 300, and the cast truncates any fraction.
                    float scaling = width1 / watermark.WordPicture.Width * 100;
                    if (watermark.WordPicture.Width < watermark.WordPicture.Height)
                    {
                        float height1 = para.Document.LastSection.PageSetup.ClientHeight;
                        scaling = height1 / watermark.WordPicture.Height * 100;
                    }
                    width = (int)(width * scaling / 100);
                    height = (int)(height * scaling / 100);
                }
            }

            // A negative size stops the write before either element is opened.
            if (width < 0 || height < 0)
            {
                return;
            }

            bool floating = picture.TextWrappingStyle == TextWrappingStyle.Behind
                || picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText;
            // The outer element is opened only for pictures behind or in front of text, or for
            // watermarks. The same condition at the end closes it, so the two checks must stay
            // identical.
            if (floating || para != null)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", i));

                string posStyle;
                if (picture.Borders.NoBorder == false)
                {
                    posStyle = BorderToCss(picture.Borders.Left);
                }
                else
                {
                    posStyle = BookmarkStart.b("", i);
                }

                // For pictures under text with a positive order index, ComplementToInt reverses
                // the order so that higher indexes give lower values. Otherwise, a non-watermark
                // picture uses OrderIndex as it is and a watermark gets a fixed fragment.
                if (picture.IsUnderText && picture.OrderIndex > 0)
                {
                    posStyle += BookmarkStart.b("", i) + ComplementToInt(picture.OrderIndex);
                }
                else if (para == null)
                {
                    posStyle += BookmarkStart.b("", i) + picture.OrderIndex;
                }
                else
                {
                    posStyle += BookmarkStart.b("", i);
                }

                posStyle += BookmarkStart.b("", i);
                // The horizontal offset is added only for column-relative pictures, and the
                // vertical offset only for paragraph-relative ones. Other origins get no offset in
                // the position style.
                if (picture.HorizontalOrigin == HorizontalOrigin.Column)
                {
                    posStyle += string.Format(BookmarkStart.b("", i), picture.HorizontalPosition);
                }
                VerticalOrigin vertOrigin = picture.VerticalOrigin;
                if (vertOrigin == VerticalOrigin.Paragraph)
                {
                    posStyle += string.Format(BookmarkStart.b("", i), picture.VerticalPosition);
                }
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), posStyle);
            }

            xmlWriter.WriteStartElement(BookmarkStart.b("", i));
            // When images are not embedded, each image is written to its own file with a fresh
            // name ending in the lowercased format name, such as png. The reference is prefixed
            // with basePath only when a style sheet is in use.
            if (document.HtmlExportOptions.ImageEmbedded == false)
            {
                string imageName = this.NextImageName() + src;
                this.EnsureOutputDirectory();

                this.WriteImageFile(image, imageName, width, height, false, imgFormat);

                string path = HasStyleSheet ? basePath : string.Empty;
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), path + imageName);
            }
            else
            {
                // Embedded mode encodes the image bytes as base64 and formats them together with
                // the format name into a single attribute value.
                byte[] raw_data = this.ImageToBytes(image, imgFormat);
                string base64_data = Convert.ToBase64String(raw_data);

                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), string.Format(BookmarkStart.b("", i), this.GetImageFormatName(imgFormat), base64_data));
            }

            // Width and height are the pixel values, including any watermark scaling.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", i), width.ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", i), height.ToString());

            if (!string.IsNullOrEmpty(picture.AlternativeText))
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), picture.AlternativeText);
            }
            else
            {
                // Without alternative text, the fallback value ends with the current imageCounter.
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), BookmarkStart.b("", i) + imageCounter.ToString());
            }

            string style = BuildPictureStyle(picture);
            if (!string.IsNullOrEmpty(style))
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), style);
            }

            // A rotation attribute is added only for non-zero rotation.
            if(picture.Rotation!=0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", i), picture.Rotation.ToString());
            }
            xmlWriter.WriteEndElement();

            if (floating || para != null)
            {
                xmlWriter.WriteEndElement();
            }
        }


        /// <summary>
        /// Encodes the image in the given format into memory and returns the stream contents as a
        /// byte array.
        /// </summary>
        private byte[] ImageToBytes(Image image, ImageFormat format)
        {
            MemoryStream mem_strm = new MemoryStream();
            image.Save(mem_strm, format);
            mem_strm.Flush();
            return mem_strm.ToArray();
        }

        /// <summary>
        /// Combines the wrap style with the left border's style. The result is empty only when both
        /// parts are empty, and in that case the caller writes no style attribute.
        /// </summary>
        private string BuildPictureStyle(DocPicture picture)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(BuildWrapStyle(picture));

            if (picture.Borders.NoBorder == false)
            {
                sb.Append(BorderToCss(picture.Borders.Left));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Produces text only for Square, Through and Tight wrapping, and returns an empty string
        /// for every other style. It picks one of two fragments depending on whether the alignment
        /// is Right, then formats the four wrap distances in the order left, right, top, bottom.
        /// </summary>
        private string BuildWrapStyle(DocPicture picture)
        {
            StringBuilder builder = new StringBuilder();
            int i = 13;
            if (picture.TextWrappingStyle == TextWrappingStyle.Square
                || picture.TextWrappingStyle == TextWrappingStyle.Through
                || picture.TextWrappingStyle == TextWrappingStyle.Tight)
            {
                builder.Append(BookmarkStart.b("", i));
                if (picture.HorizontalAlignment != ShapeHorizontalAlignment.Right)
                {
                    builder.Append(BookmarkStart.b("", i));
                }
                else
                {
                    builder.Append(BookmarkStart.b("", i));
                }

                builder.Append(string.Format(BookmarkStart.b("", i),
                    picture.WrapDistanceLeft,
                    picture.WrapDistanceRight,
                    picture.WrapDistanceTop,
                    picture.WrapDistanceBottom));
            }
           
            return builder.ToString();
        }

        /// <summary>
        /// Builds a border description from the border type, the line width and the color, with
        /// fixed pieces around it. Each part is added only when HasValue reports its key as set.
        /// </summary>
        private string BorderToCss(Border border)
        {
            StringBuilder sb = new StringBuilder();
            int i = 3;
            sb.Append(BookmarkStart.b("", i));
            if (border.HasValue(2))
            {
                sb.Append(BorderStyleToCss(border.BorderType) + BookmarkStart.b("", i));
            }
            if (border.HasValue(3))
            {
                // Dividing the width by 0.75 converts points to pixels, rounded to two decimals;
                // for example, 1.5 pt becomes 2.
                sb.Append(Math.Round(border.LineWidth/0.75f, 2) + BookmarkStart.b("",i));
            }
            if (border.HasValue(1))
            {
                sb.Append(ColorToHex(border.Color) + BookmarkStart.b("", i));
            }
            sb.Append(BookmarkStart.b("", i));
            return sb.ToString();
        }
        /// <summary>
        /// Reverses a z-order position within the int range, for example 5 gives 2147483642.
        /// Positions above int.MaxValue are clamped to int.MaxValue.
        /// </summary>
        private int ComplementToInt(long zOrderPosition)
        {
            if (zOrderPosition > int.MaxValue) return int.MaxValue;
            else return int.MaxValue - (int)zOrderPosition;
        }
        #endregion

        /// <summary>
        /// Compares raw format GUIDs. EMF, WMF and PNG sources are written as PNG, and every other
        /// format, such as GIF or BMP, is written as JPEG.
        /// </summary>
        private ImageFormat GetImageFormat(Image image)
        {
            ImageFormat format = ImageFormat.Jpeg;

            string temp = image.RawFormat.Guid.ToString();
            if (temp == ImageFormat.Emf.Guid.ToString() || temp == ImageFormat.Wmf.Guid.ToString())
            {
                format = ImageFormat.Png;
            }
            else if (temp == ImageFormat.Png.Guid.ToString())
            {
                format = ImageFormat.Png;
            }
            else
            {
                format = ImageFormat.Jpeg;
            }

            return format;
        }

        private string GetImageExtension(Image image)
        {
            int i = 17;
            // Double-checked locking lets concurrent callers share one table that is built only
            // once. The inner null check stops a second thread that was waiting on syncRoot from
            // rebuilding it.
            if (formatExtensions == null)
            {
                lock (syncRoot)
                {
                    if (formatExtensions == null)
                    {
                        formatExtensions = new Dictionary<ImageFormat, string>();
                        formatExtensions[ImageFormat.Bmp] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Emf] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Exif] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Gif] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Icon] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Jpeg] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.MemoryBmp] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Png] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Tiff] = BookmarkStart.b("", i);
                        formatExtensions[ImageFormat.Wmf] = BookmarkStart.b("", i);
                    }
                }
            }

            // ImageFormat equality compares GUIDs, so any image whose raw format matches a listed
            // format finds its entry. Unlisted formats get the fallback value.
            if (formatExtensions.ContainsKey(image.RawFormat))
            {
                return formatExtensions[image.RawFormat];
            }
            return BookmarkStart.b("", i);
        }
    }
