/*
 * Turns character, paragraph and border formatting into text pieces that are appended to a
 * StringBuilder or written through the shared xmlWriter, and saves images either into in-memory
 * streams or to files under basePath. Border output starts in WriteBorderCollection, which pairs
 * the four sides of two Borders objects, passes through WriteBorderDifference and IsBorderChanged,
 * and ends in WriteBorder, which emits the color, style, width and spacing pieces. Style names
 * come from walking a style's BaseStyle chain, normalizing every name and joining them from the
 * outermost base down to the style itself. Text helpers replace characters and runs of spaces
 * before the text is written raw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Drawing.Drawing2D;
using Spire.CompoundFile.Doc;

internal partial class CharacterFormatSerializer
{
    /// <summary>
    /// Nothing is written for a Cleared border; every other border gets at least a name-only style
    /// piece.
    /// </summary>
    private void WriteBorder(string name, Border border, StringBuilder builder, bool exactWidth)
    {
        if (border.BorderType == BorderStyle.Cleared)
        {
            return;
        }
        // A set color writes the color piece; without a color, a bare name piece is written only
        // when the style is not None.
        if (border.Color != Color.Empty)
        {
            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10) + FormatColor(border.Color) + ClipboardData.b("", 10));
        }
        else if (border.BorderType != BorderStyle.None)
        {
            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10));
        }
        if (border.BorderType != BorderStyle.None)
        {
            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10) + BorderStyleName(border.BorderType) + ClipboardData.b("", 10));
        }
        else
        {
            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10));
        }
        // Zero or negative widths are left out entirely.
        if (border.LineWidth > 0)
        {
            string width;

            if (exactWidth)
            {
                width = XmlConvert.ToString(border.LineWidth);
            }
            else
            {
                // The scaled width is truncated to one decimal: 0.75 becomes 18.75, then 18, then
                // 1.8; 1.5 becomes 37.5, then 37, then 3.7.
                width = XmlConvert.ToString((int)(border.LineWidth * 25) / 10.0f);
            }

            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10) + width + ClipboardData.b("", 10));
        }
        if (border.Space > 0)
        {
            builder.Append(ClipboardData.b("", 10) + name + ClipboardData.b("", 10) + XmlConvert.ToString(border.Space) + ClipboardData.b("", 10));
        }
    }
    /// <summary>
    /// The pieces come out in the order top, left, right, bottom.
    /// </summary>
    private void WriteBorderCollection(Borders original, Borders current, StringBuilder builder)
    {
        WriteBorderDifference(ClipboardData.b("", 2), original.Top, current.Top, builder);
        WriteBorderDifference(ClipboardData.b("", 2), original.Left, current.Left, builder);
        WriteBorderDifference(ClipboardData.b("", 2), original.Right, current.Right, builder);
        WriteBorderDifference(ClipboardData.b("", 2), original.Bottom, current.Bottom, builder);
    }
    /// <summary>
    /// When both sides are the same instance, up to three name-only pieces are written, one for
    /// each unset property: a None style without HasNoneStyle, a zero width and an empty color.
    /// Otherwise the full border is written with exact width, but only if IsBorderChanged reports a
    /// change.
    /// </summary>
    private void WriteBorderDifference(string name, Border original, Border current, StringBuilder builder)
    {
        if (ReferenceEquals(current, original))
        {
            if (original.BorderType == BorderStyle.None && !original.HasNoneStyle)
            {
                builder.Append(ClipboardData.b("", 18) + name + ClipboardData.b("", 18));
            }
            if (original.LineWidth == 0)
            {
                builder.Append(ClipboardData.b("", 18) + name + ClipboardData.b("", 18));
            }
            if (original.Color == Color.Empty)
            {
                builder.Append(ClipboardData.b("", 18) + name + ClipboardData.b("", 18));
            }
            return;
        }
        if (IsBorderChanged(current, original))
        {
            WriteBorder(name, current, builder, true);
        }
    }
    /// <summary>
    /// Returns false when current is None (explicitly or not) or when original has a style other
    /// than None or Single. Otherwise a style difference or a width difference counts as a change.
    /// For example, original Single at width 1 and current Single at width 2 gives true, while an
    /// original Double gives false whatever current holds.
    /// </summary>
    private bool IsBorderChanged(Border current, Border original)
    {
        if (current.BorderType == BorderStyle.None && current.HasNoneStyle)
        {
            return false;
        }
        if (original.BorderType != BorderStyle.None && original.BorderType != BorderStyle.Single)
        {
            return false;
        }
        if (current.BorderType == BorderStyle.None)
        {
            return false;
        }
        if (original.BorderType != current.BorderType)
        {
            return true;
        }
        return original.LineWidth != current.LineWidth;
    }
    /// <summary>
    /// The line styles grouped from Single to DashSmallGap share one result, and any value not
    /// listed falls to the default branch.
    /// </summary>
    private string BorderStyleName(BorderStyle style)
    {
        switch (style)
        {
            case BorderStyle.None:
                return ClipboardData.b("", 19);
            case BorderStyle.Single:
            case BorderStyle.Thick:
            case BorderStyle.Hairline:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
            case BorderStyle.Triple:
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThinThinSmallGap:
            case BorderStyle.ThinThickThinSmallGap:
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
            case BorderStyle.ThickThickThinMediumGap:
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
            case BorderStyle.ThinThickThinLargeGap:
            case BorderStyle.Wave:
            case BorderStyle.DoubleWave:
            case BorderStyle.DashSmallGap:
            case BorderStyle.DashDotStroker:
                return ClipboardData.b("", 19);
            case BorderStyle.Double:
                return ClipboardData.b("", 19);
            case BorderStyle.Dot:
                return ClipboardData.b("", 19);
            case BorderStyle.DashLargeGap:
                return ClipboardData.b("", 19);
            case BorderStyle.Emboss3D:
                return ClipboardData.b("", 19);
            case BorderStyle.Engrave3D:
                return ClipboardData.b("", 19);
            case BorderStyle.Outset:
                return ClipboardData.b("", 19);
            case BorderStyle.Inset:
                return ClipboardData.b("", 19);
            default:
                return ClipboardData.b("", 19);
        }
    }
    /// <summary>
    /// Drops at most one leading character, and only when it matches the tested prefix after
    /// trimming and sanitizing.
    /// </summary>
    private string NormalizeStyleName(string name)
    {
        name = name.Trim();
        name = SanitizeIdentifier(name);
        if (name.StartsWith(ClipboardData.b("", 18)))
        {
            name = name.Remove(0, 1);
        }
        return name;
    }
    /// <summary>
    /// Characters other than letters, digits and '-' become '-'. Replace swaps every copy of that
    /// character at once and keeps the length unchanged, so the index stays valid: "Heading 1"
    /// becomes "Heading-1".
    /// </summary>
    private string SanitizeIdentifier(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (char.IsLetterOrDigit(ch) || text[i] == '-')
            {
                continue;
            }
            text = text.Replace(text[i], '-');
        }
        return text;
    }
    /// <summary>
    /// A null image is ignored. Metafiles are rendered at their own bounds, and width and height
    /// are not used for them. In memory mode the stream is added to ImageStreams under fileName and
    /// is left positioned at its end after Save.
    /// </summary>
    private void SaveImage(Image image, string fileName, int width, int height, bool isMetafile, System.Drawing.Imaging.ImageFormat format)
    {
        if (image == null)
        {
            return;
        }
        Image imgFromStream = (Image)image.Clone();
        Bitmap thumbImage = null;
        if (isMetafile)
        {
            Metafile metafile = image as Metafile;
            GraphicsUnit unit = GraphicsUnit.Display;
            // Size.Ceiling rounds the bounds up, so fractional bounds are not clipped: 100.2 x
            // 50.7 gives a 101 x 51 bitmap.
            RectangleF bounds = metafile.GetBounds(ref unit);
            Size size = Size.Ceiling(bounds.Size);
            thumbImage = new Bitmap(size.Width, size.Height);
            thumbImage.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(thumbImage))
            {
                graphics.DrawImageUnscaled(metafile, Point.Empty);
                graphics.Dispose();
            }
            if (saveToMemory)
            {
                MemoryStream memoryStream = new MemoryStream();
                thumbImage.Save(memoryStream, format);
                ImageStreams.Add(fileName, memoryStream);
                return;
            }
            thumbImage.Save(basePath + fileName, format);
            return;
        }
        // Non-metafile images kept in memory are stored at their original size; only the file
        // branch resizes them to width x height.
        if (saveToMemory)
        {
            MemoryStream memoryStream = new MemoryStream();
            imgFromStream.Save(memoryStream, format);
            ImageStreams.Add(fileName, memoryStream);
            return;
        }
        // The path is plain concatenation, so basePath must already end with a separator.
        thumbImage = new Bitmap(imgFromStream, width, height);
        thumbImage.Save(basePath + fileName, format);
    }
    /// <summary>
    /// The attribute is written only when BuildCharacterStyle returns a non-empty string; the raw
    /// piece and the end tag follow in every case.
    /// </summary>
    private void WriteCharacterFormat(CharacterFormat format)
    {
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 13));
            string color = BuildCharacterStyle(format);

            if (color.Length > 0)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 13), color);
            }
        }
        xmlWriter.WriteRaw(ClipboardData.b("", 13));
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// WriteRaw does no escaping, so the replacements here are all that shape the output.
    /// </summary>
    private void WriteEscapedText(string text)
    {
        // Text that is only whitespace and longer than two characters takes a single replacement;
        // all other text goes through the chain below.
        if (text.Trim().Length == 0 && text.Length > 2)
        {
            text = text.Replace(ClipboardData.b("", 16), ClipboardData.b("", 16));
            xmlWriter.WriteRaw(text);
            return;
        }
        // The capacity of 1.75 times the length leaves room for replacements that grow the text.
        StringBuilder content = new StringBuilder(text, (int)(text.Length * 1.75));
        text = content.Replace(ClipboardData.b("", 16), ClipboardData.b("", 16)).Replace(ClipboardData.b("", 16), ClipboardData.b("", 16)).Replace(ClipboardData.b("", 16), ClipboardData.b("", 16)).Replace(ClipboardData.b("", 16), ClipboardData.b("", 16)).Replace("\u001e", ClipboardData.b("", 16)).Replace("\u001f", ClipboardData.b("", 16)).ToString();
        xmlWriter.WriteRaw(text);
    }
    /// <summary>
    /// position tracks the index in the changing text, while previous is read from the original
    /// array. The first space of a run is kept and every following space is replaced, so "a   b"
    /// keeps one space and replaces two.
    /// </summary>
    private string EncodeWhitespace(string text)
    {
        char[] chars;
        char current;
        int i;
        char previous = '\0';
        int position = 0;
        chars = text.ToCharArray();
        for (i = 0; i < chars.Length; i++)
        {
            if (i >= 1)
            {
                previous = chars[i - 1];
            }
            current = chars[i];
            if (previous != ' ' || current != ' ')
            {
                position++;
                continue;
            }
            text = text.Remove(position, 1);
            text = text.Insert(position, ClipboardData.b("", 9));
            // Advancing by 6 keeps position aligned only when the inserted piece is six characters
            // long.
            position += 6;
        }
        return text;
    }
    private string GenerateBoundary()
    {
        string boundary = string.Empty;
        // The piece is appended 14 times.
        for (int i = 0; i < 14; i++)
        {
            boundary += ClipboardData.b("", 14);
        }
        return boundary;
    }
    /// <summary>
    /// A null style gives an empty string. The list holds the style first and then its bases, so
    /// the reversed loop emits the outermost base first and puts separators only between names: "B"
    /// based on "A" gives "A", separator, "B".
    /// </summary>
    private string BuildStyleName(Style style, Document document)
    {
        List<string> baseStyleList = new List<string>();
        string styleName = string.Empty;
        if (style != null)
        {
            baseStyleList.Add(style.Name);
            CollectBaseStyleNames(style.BaseStyle as Style, baseStyleList, document);
            int i = 0;
            for (i = baseStyleList.Count - 1; i >= 0; i--)
            {
                styleName += NormalizeStyleName(baseStyleList[i]);
                if (i > 0)
                {
                    styleName += ClipboardData.b("", 17);
                }
            }
        }
        return styleName;
    }
    /// <summary>
    /// The walk stops at a null base, at a style whose StyleDocId is 0, or at a name with the
    /// tested prefix, and the style that stops it is not added.
    /// </summary>
    private void CollectBaseStyleNames(Style style, List<string> names, Document document)
    {
        if (style == null)
        {
            return;
        }
        if (style.StyleDocId == 0)
        {
            return;
        }
        if (style.Name.StartsWith(ClipboardData.b("", 11)))
        {
            return;
        }
        names.Add(style.Name);
        CollectBaseStyleNames(style.BaseStyle as Style, names, document);
    }
    /// <summary>
    /// Returns true when the format has no owner or its owner's owner is not a TableCell; a
    /// paragraph inside a cell is written only when inTable is false.
    /// </summary>
    private bool ShouldWriteParagraph(ParagraphFormat format, bool inTable)
    {
        {
            if (format.OwnerBase == null)
            {
                return true;
            }
            else if ((format.OwnerBase.OwnerBase is TableCell) == false)
            {
                return true;
            }
        }
        return !inTable;
    }
}
