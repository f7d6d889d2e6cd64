/*
 * Turns document formatting and text into markup fragments for the output writer. The border
 * helpers build property text for the top, left, right and bottom sides into a caller-owned
 * StringBuilder: AppendBordersDifference calls AppendChangedBorder for each side, which uses
 * IsBorderChanged and AppendBorderProperty, and AppendBorderProperty uses BorderStyleName. Style
 * names are joined into a base-first chain string, and images are either kept as in-memory streams
 * or saved under basePath, depending on the isCssFileEmitted field. The writer methods send
 * character formats and run text straight to the shared writer field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class DocumentXmlWriter
{
    #region boder

    /// <summary>
    /// Appends up to five entries for one side: color, style, width and space. A Cleared border
    /// returns before anything is written. A border with no color still gets a color-less entry
    /// unless its type is None. The width entry is written only for positive widths and the space
    /// entry only for positive spacing.
    /// </summary>
    private void AppendBorderProperty(string name, WelriTec.Formatting.Border border, StringBuilder strBuilder, bool serializeBorderStyle)
    {
        int key = 17;
        string value;
        if (border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
            return;

        if (border.Color != Color.Empty)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key) + ColorToHex(border.Color) + WelriTec.BookmarkStart.b("", key));
        }
        else if (border.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key));
        }
        if (border.BorderType == WelriTec.Documents.BorderStyle.None)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key) + BorderStyleName(border.BorderType) + WelriTec.BookmarkStart.b("", key));
        }
        if (border.LineWidth > 0)
        {
            if (serializeBorderStyle)
            {
                value = XmlConvert.ToString(border.LineWidth);
            }
            else
            {
                // The width is scaled by 25, truncated and divided by 10, so 1.5 becomes 37.5,
                // then 37, then 3.7.
                value = XmlConvert.ToString((int)(border.LineWidth * 25f) / 10f);
            }
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key) + value + WelriTec.BookmarkStart.b("", key));
        }
        if (border.Space > 0)
        {
            string space = XmlConvert.ToString(border.Space);
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + name + WelriTec.BookmarkStart.b("", key) + space + WelriTec.BookmarkStart.b("", key));
        }
    }

    /// <summary>
    /// The sides are written in a fixed order of top, left, right, bottom, one AppendChangedBorder
    /// call each.
    /// </summary>
    private void AppendBordersDifference(WelriTec.Documents.Borders borders, WelriTec.Documents.Borders parentBorders, StringBuilder strBuilder)
    {
        string[] bordersItems = new string[] { "w", "top", "left", "right", "bottom" };
        AppendChangedBorder(bordersItems[1], borders.Top, parentBorders.Top, strBuilder);
        AppendChangedBorder(bordersItems[2], borders.Left, parentBorders.Left, strBuilder);
        AppendChangedBorder(bordersItems[3], borders.Right, parentBorders.Right, strBuilder);
        AppendChangedBorder(bordersItems[4], borders.Bottom, parentBorders.Bottom, strBuilder);
    }

    /// <summary>
    /// When the two arguments are different objects, IsBorderChanged alone decides whether anything
    /// is written, and the method returns right after. When they are the same object, up to three
    /// independent entries follow: one for a None type without HasNoneStyle, one for zero width and
    /// one for an empty color.
    /// </summary>
    private void AppendChangedBorder(string border, WelriTec.Formatting.Border borderValue, WelriTec.Formatting.Border parentValue, StringBuilder strBuilder)
    {
        int key = 5;
        if (!ReferenceEquals(parentValue, borderValue))
        {
            if (IsBorderChanged(parentValue, borderValue))
            {
                // Passing true keeps the width unscaled in AppendBorderProperty.
                AppendBorderProperty(border, parentValue, strBuilder, true);
            }
            return;
        }

        if (borderValue.BorderType == WelriTec.Documents.BorderStyle.None && !borderValue.HasNoneStyle)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + border + WelriTec.BookmarkStart.b("", key));
        }
        if (borderValue.LineWidth == 0)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + border + WelriTec.BookmarkStart.b("", key));
        }
        if (borderValue.Color == Color.Empty)
        {
            strBuilder.Append(WelriTec.BookmarkStart.b("", key) + border + WelriTec.BookmarkStart.b("", key));
        }
    }

    /// <summary>
    /// The checks run in order and the first match wins. A None type on the first border never
    /// counts as changed. A second border of any type other than None or Single never counts as
    /// changed either. Otherwise a different type counts as changed, and a matching type counts
    /// only if the widths differ. For example, Single width 1 against Single width 2 gives true,
    /// while Single width 1 against Double gives false.
    /// </summary>
    private bool IsBorderChanged(WelriTec.Formatting.Border border, WelriTec.Formatting.Border border2)
    {
        if (border.BorderType == WelriTec.Documents.BorderStyle.None && border.HasNoneStyle)
            return false;
        if (border2.BorderType != WelriTec.Documents.BorderStyle.None && border2.BorderType != WelriTec.Documents.BorderStyle.Single)
            return false;
        if (border.BorderType == WelriTec.Documents.BorderStyle.None)
            return false;
        if (border2.BorderType != border.BorderType)
            return true;
        if (border2.LineWidth == border.LineWidth)
            return false;

        return true;
    }

    /// <summary>
    /// Grouped case labels share the return below them. Every value not listed, including new enum
    /// members, falls through to the default return.
    /// </summary>
    private string BorderStyleName(WelriTec.Documents.BorderStyle border)
    {
        int key = 15;
        switch (border)
        {
            case WelriTec.Documents.BorderStyle.None:
                return "none";
            case WelriTec.Documents.BorderStyle.Double:
                return "double";
            case WelriTec.Documents.BorderStyle.Inset:
                return "inset";
            case WelriTec.Documents.BorderStyle.Outset:
                return "inset";
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return "inset";
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return "outset";
            case WelriTec.Documents.BorderStyle.Dot:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.BorderStyle.DashDotStroker:
            case WelriTec.Documents.BorderStyle.DashSmallGap:
            case WelriTec.Documents.BorderStyle.DotDash:
            case WelriTec.Documents.BorderStyle.DotDotDash:
            case WelriTec.Documents.BorderStyle.DoubleWave:
            case WelriTec.Documents.BorderStyle.Hairline:
            case WelriTec.Documents.BorderStyle.ThickThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThinSmallGap:
            case WelriTec.Documents.BorderStyle.Triple:
            case WelriTec.Documents.BorderStyle.Wave:
            case WelriTec.Documents.BorderStyle.Thick:
            case WelriTec.Documents.BorderStyle.Single:
                return WelriTec.BookmarkStart.b("", key);
            default:
                return WelriTec.BookmarkStart.b("", key);
        }
    }
    #endregion

    #region names

    /// <summary>
    /// Trims outer whitespace first, so "  My Style " becomes "My-Style" rather than getting
    /// leading or trailing dashes.
    /// </summary>
    private string NormalizeName(string value)
    {
        value = value.Trim();
        value = ReplaceNonAlphanumeric(value);
        if (value.StartsWith("_"))
        {
            value = value.Remove(0, 1);
        }
        return value;
    }

    /// <summary>
    /// String.Replace swaps every copy of the offending character at once, and a char-for-char swap
    /// keeps the length unchanged, so the loop bound taken at the start stays valid. For example,
    /// "a b.c" becomes "a-b.c" at index 1 and then "a-b-c" at index 3.
    /// </summary>
    private string ReplaceNonAlphanumeric(string value)
    {
        int length = value.Length;
        for (int i = 0; i < length; i++)
        {
            char c = value[i];
            if (char.IsLetterOrDigit(c))
                continue;
            if (value[i] == '-')
                continue;
            value = value.Replace(value[i], '-');
        }
        return value;
    }

    /// <summary>
    /// A null style gives an empty string. The style's own name is always added first, then the
    /// chain of base names. The list is read backwards, so the root base comes first and the given
    /// style comes last, with a separator only between entries. For example, [Heading1, Normal]
    /// gives "Normal", a separator, then "Heading1".
    /// </summary>
    private string GetStyleHierarchy(WelriTec.Documents.Style style, WelriTec.Document document)
    {
        int key = 10;
        List<string> list = new List<string>();
        string text = string.Empty;
        if (style == null)
            return text;

        list.Add(style.Name);
        CollectBaseStyleNames(style.BaseStyle as WelriTec.Documents.Style, list, document);
        for (int index = list.Count - 1; index >= 0; index--)
        {
            text += NormalizeName(list[index]);
            if (index > 0)
            {
                text += WelriTec.BookmarkStart.b("", key);
            }
        }
        return text;
    }

    /// <summary>
    /// The walk up the BaseStyle links stops at a null style, at a StyleDocId of 0, or at a name
    /// that starts with the computed prefix. The stopping style is not added. Each level of the
    /// chain adds one level of recursion.
    /// </summary>
    private void CollectBaseStyleNames(WelriTec.Documents.Style style, List<string> names, WelriTec.Document document)
    {
        int key = 11;
        if (style == null)
            return;
        if (style.StyleDocId == 0)
            return;
        if (style.Name.StartsWith(WelriTec.BookmarkStart.b("", key)))
            return;

        names.Add(style.Name);
        if (style.BaseStyle == null)
            return;
        CollectBaseStyleNames(style.BaseStyle as WelriTec.Documents.Style, names, document);
    }

    /// <summary>
    /// Returns false only when the format's owner's owner is a TableCell and inTable is true. Every
    /// other case returns true.
    /// </summary>
    private bool IsParagraphOutsideTable(WelriTec.Formatting.ParagraphFormat format, bool inTable)
    {
        if (format.OwnerBase != null && format.OwnerBase.OwnerBase is WelriTec.TableCell)
        {
            return !inTable;
        }
        return true;
    }
    #endregion

    #region images

    /// <summary>
    /// A null image writes nothing. The width and height arguments are used only when a
    /// non-metafile image is saved to a file.
    /// </summary>
    private void SaveImage(Image image, string fileName, int width, int height, bool isMetafile, ImageFormat format)
    {
        if (image == null)
            return;

        Image clone = (Image)image.Clone();
        Bitmap bitmap = null;
        if (isMetafile)
        {
            // Callers must pass a Metafile when isMetafile is true; otherwise metafile is null and
            // the calls below fail.
            Metafile metafile = image as Metafile;
            GraphicsUnit unit = GraphicsUnit.Display;
            RectangleF bounds = metafile.GetBounds(ref unit);
            // The bounds are rounded up, so 100.2 by 50.7 becomes a 101 by 51 bitmap. Copying the
            // resolution and drawing at the origin without scaling keeps the picture at its own
            // size.
            Size size = Size.Ceiling(bounds.Size);
            bitmap = new Bitmap(size.Width, size.Height);
            bitmap.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImageUnscaled(metafile, Point.Empty);
            }
            // The stream is added under fileName, and nothing is written to disk in this branch.
            if (isCssFileEmitted)
            {
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, format);
                ImageStreams().Add(fileName, stream);
                return;
            }
            bitmap.Save(basePath + fileName, format);
            return;
        }

        // Non-metafile images kept in memory are saved from the clone at their own size, with no
        // resizing.
        if (isCssFileEmitted)
        {
            MemoryStream stream = new MemoryStream();
            clone.Save(stream, format);
            ImageStreams().Add(fileName, stream);
            return;
        }
        // Only the file branch resizes the image to the requested width and height.
        bitmap = new Bitmap(clone, width, height);
        bitmap.Save(basePath + fileName, format);
    }
    #endregion

    #region writeelement

    /// <summary>
    /// The attribute is written only when BuildRunProperties returns a non-empty string. The
    /// element is always opened, filled with raw content and closed.
    /// </summary>
    private void WriteCharacterFormat(WelriTec.Formatting.CharacterFormat charFormat)
    {
        int key = 18;
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key));
        string style = BuildRunProperties(charFormat);
        if (style.Length > 0)
        {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), style);
        }
        writer.WriteRaw(WelriTec.BookmarkStart.b("", key));
        writer.WriteEndElement();
    }

    private void WriteRawText(string text)
    {
        int key = 1;
        // Text that is all whitespace and longer than two characters takes a separate path. It
        // gets one replacement and none of the break conversions below.
        if (text.Trim().Length == 0 && text.Length > 2)
        {
            text = text.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteRaw(text);
            return;
        }

        // The capacity of 1.75 times the length only sizes the buffer up front. It does not limit
        // how long the result can be.
        StringBuilder builder = new StringBuilder(text, (int)(text.Length * 1.75));
        // "\r\n" must be replaced before "\n"; otherwise a CRLF would leave a stray carriage
        // return in front of the break. Each replacement closes the current w:t and opens a new
        // one, so the caller must already have an open w:t element.
        builder.Replace("\r\n", "</w:t><w:br/><w:t>")
            .Replace("\n", "</w:t><w:br/><w:t>")
            .Replace("\v", "</w:t><w:br w:type=\"page\"/><w:t>")
            .Replace('\u001D'.ToString(), "</w:t><w:br/><w:t>");
        builder.Replace('\u001E'.ToString(), "</w:t><w:tab/><w:t>");
        text = builder.Replace('\u001F'.ToString(), "</w:t><w:br w:type=\"page\"/><w:t>").ToString();
        // WriteRaw writes the text unchanged, so the text must already be escaped for XML.
        writer.WriteRaw(text);
    }

    /// <summary>
    /// Every space that follows another space is replaced, while the first space of each run is
    /// kept. For example, in "a  b" only index 2 is replaced. The previous character is read from
    /// the unmodified chars array, while position tracks the matching index in the growing text.
    /// </summary>
    private string EncodeSpaces(string text)
    {
        int key = 3;
        int position = 0;
        char previous = '\0';
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (i >= 1)
            {
                previous = chars[i - 1];
            }
            char current = chars[i];
            if (previous == ' ' && current == ' ')
            {
                text = text.Remove(position, 1);
                text = text.Insert(position, WelriTec.BookmarkStart.b("", key));
                // Moving position by 6 keeps it lined up with chars only when the inserted string
                // is six characters long.
                position += 6;
            }
            else
            {
                position++;
            }
        }
        return text;
    }

    /// <summary>
    /// Joins 14 copies of the computed string, so the result is 14 times that string's length.
    /// </summary>
    private string BuildIndentString()
    {
        int key = 4;
        string indent = string.Empty;
        for (int i = 0; i < 14; i++)
        {
            indent += WelriTec.BookmarkStart.b("", key);
        }
        return indent;
    }
    #endregion
}
