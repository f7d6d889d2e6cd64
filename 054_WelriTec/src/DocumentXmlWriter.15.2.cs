/*
 * Builds the style and markup text for borders, runs and style names, and saves images, for a
 * writer that keeps its output in the shared `writer`, `imageFolder` and `numberFiles` state.
 * Border output is built as text appended to a caller's StringBuilder: AppendBordersDifference
 * visits the four sides, AppendBorderDifference decides through IsBorderDifferent whether a side
 * is written, and AppendBorderSide produces its fragments using BorderStyleToName. Style names are
 * made into identifiers by ToCssIdentifier and NormalizeStyleName, and BuildStyleChain joins a
 * style with its base styles. Images go either into in-memory streams or into files under
 * `imageFolder`, depending on `numberFiles`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Writes nothing for a Cleared border. Otherwise it appends up to four fragments in this
    /// order: colour or presence, style, width, spacing. A colour fragment is used when the colour
    /// is set, and a bare presence fragment is used only for a visible style. Width is written only
    /// when positive, and spacing only when positive.
    /// </summary>
    private void AppendBorderSide(string side, WelriTec.Formatting.Border border, StringBuilder builder, bool exactWidth)
    {
        if (border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
        {
            return;
        }

        if (border.Color != Color.Empty)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6) + ColorToHex(border.Color) + WelriTec.BookmarkStart.b("", 6));
        }
        else if (border.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6));
        }

        if (border.BorderType == WelriTec.Documents.BorderStyle.None)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6));
        }
        else
        {
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6) + BorderStyleToName(border.BorderType) + WelriTec.BookmarkStart.b("", 6));
        }

        if (border.LineWidth > 0)
        {
            // When exactWidth is false the width is first multiplied by 2.5, and in both cases it
            // is then divided by 0.75 and rounded to two places. For example, LineWidth 0.75 gives
            // 1 when exact and 0.75 × 2.5 / 0.75 = 2.5 when not.
            float width = exactWidth ? border.LineWidth : border.LineWidth * 25f / 10f;
            width /= .75f;
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6) + XmlConvert.ToString(Math.Round((double)width, 2)) + WelriTec.BookmarkStart.b("", 6));
        }

        if (border.Space > 0)
        {
            // XmlConvert formats the number invariantly, so the decimal separator does not depend
            // on the current culture.
            builder.Append(WelriTec.BookmarkStart.b("", 6) + side + WelriTec.BookmarkStart.b("", 6) + XmlConvert.ToString(border.Space) + WelriTec.BookmarkStart.b("", 6));
        }
    }

    private void AppendBordersDifference(WelriTec.Documents.Borders borders, WelriTec.Documents.Borders otherBorders, StringBuilder builder)
    {
        // Sides are handled in the fixed order top, left, right, bottom, and each side's fragments
        // are appended in that order.
        AppendBorderDifference(WelriTec.BookmarkStart.b("", 8), borders.Top, otherBorders.Top, builder);
        AppendBorderDifference(WelriTec.BookmarkStart.b("", 8), borders.Left, otherBorders.Left, builder);
        AppendBorderDifference(WelriTec.BookmarkStart.b("", 8), borders.Right, otherBorders.Right, builder);
        AppendBorderDifference(WelriTec.BookmarkStart.b("", 8), borders.Bottom, otherBorders.Bottom, builder);
    }

    private void AppendBorderDifference(string side, WelriTec.Formatting.Border border, WelriTec.Formatting.Border otherBorder, StringBuilder builder)
    {
        // When the two sides are distinct objects, the other border is written with an exact width
        // only if IsBorderDifferent reports a change. The same-object checks below are then
        // skipped.
        if ((object)otherBorder != (object)border)
        {
            if (IsBorderDifferent(otherBorder, border))
            {
                AppendBorderSide(side, otherBorder, builder, true);
            }
            return;
        }

        // When both sides are the same object, a separate fragment is appended for each property
        // that is unset: a None style not marked HasNoneStyle, a zero width, and an empty colour.
        if (border.BorderType == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 12) + side + WelriTec.BookmarkStart.b("", 12));
        }

        if (border.LineWidth == 0)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 12) + side + WelriTec.BookmarkStart.b("", 12));
        }

        if (border.Color == Color.Empty)
        {
            builder.Append(WelriTec.BookmarkStart.b("", 12) + side + WelriTec.BookmarkStart.b("", 12));
        }
    }

    /// <summary>
    /// Returns false whenever the first border has style None, or the second has a style other than
    /// None or Single. Only in the remaining cases is a difference in style or line width reported.
    /// </summary>
    private bool IsBorderDifferent(WelriTec.Formatting.Border first, WelriTec.Formatting.Border second)
    {
        if (first.BorderType == WelriTec.Documents.BorderStyle.None)
        {
            return false;
        }

        if (second.BorderType != WelriTec.Documents.BorderStyle.None && second.BorderType != WelriTec.Documents.BorderStyle.Single)
        {
            return false;
        }

        return second.BorderType != first.BorderType || second.LineWidth != first.LineWidth;
    }

    private string BorderStyleToName(WelriTec.Documents.BorderStyle style)
    {
        // Several styles share one branch, and any value without a case falls through to the final
        // return.
        switch (style)
        {
            case WelriTec.Documents.BorderStyle.None:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Single:
            case WelriTec.Documents.BorderStyle.Thick:
            case WelriTec.Documents.BorderStyle.Hairline:
            case WelriTec.Documents.BorderStyle.Wave:
            case WelriTec.Documents.BorderStyle.DashDotStroker:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Dot:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
            case WelriTec.Documents.BorderStyle.DotDash:
            case WelriTec.Documents.BorderStyle.DotDotDash:
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Double:
            case WelriTec.Documents.BorderStyle.Triple:
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Outset:
                return WelriTec.BookmarkStart.b("", 13);
            case WelriTec.Documents.BorderStyle.Inset:
                return WelriTec.BookmarkStart.b("", 13);
        }
        return WelriTec.BookmarkStart.b("", 13);
    }

    private string NormalizeStyleName(string name)
    {
        // The name is trimmed before conversion, so surrounding whitespace is dropped rather than
        // turned into hyphens.
        name = name.Trim();
        name = ToCssIdentifier(name);
        if (name.StartsWith(WelriTec.BookmarkStart.b("", 12)))
        {
            // Only a single leading character is removed, even if the prefix repeats.
            name = name.Remove(0, 1);
        }
        return name;
    }

    private string ToCssIdentifier(string value)
    {
        // The length read at the start stays valid because Replace swaps one character for another
        // and never changes the length.
        for (int index = 0, length = value.Length; index < length; index++)
        {
            char current = value[index];
            if (char.IsLetterOrDigit(current) || value[index] == '-')
            {
                continue;
            }
            // Replace rewrites every occurrence of the offending character at once, so later
            // copies are already hyphens when the loop reaches them. For example, "a b c" becomes
            // "a-b-c".
            value = value.Replace(value[index], '-');
        }
        return value;
    }

    private void SaveImage(Image image, string fileName, int width, int height, bool isMetafile, ImageFormat format)
    {
        if (image == null)
        {
            return;
        }

        // In both in-memory paths the clone is encoded at its own size, so width and height are
        // used only when writing a file for a non-metafile image.
        Image copy = (Image)image.Clone();
        Bitmap bitmap = null;

        if (!isMetafile)
        {
            if (numberFiles)
            {
                MemoryStream stream = new MemoryStream();
                copy.Save(stream, format);
                GetImageStreams().Add(fileName, stream);
                return;
            }
            bitmap = new Bitmap(copy, width, height);
            // The path is formed by plain concatenation, so imageFolder must already end with a
            // separator.
            bitmap.Save(imageFolder + fileName, format);
            return;
        }

        Metafile metafile = image as Metafile;
        GraphicsUnit unit = GraphicsUnit.Display;
        // A metafile is rendered at the ceiling of its own bounds and at its own resolution,
        // ignoring the requested width and height.
        RectangleF bounds = metafile.GetBounds(ref unit);
        Size size = Size.Ceiling(bounds.Size);
        bitmap = new Bitmap(size.Width, size.Height);
        bitmap.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.DrawImageUnscaled(metafile, Point.Empty);
        }

        if (numberFiles)
        {
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, format);
            GetImageStreams().Add(fileName, stream);
            return;
        }
        bitmap.Save(imageFolder + fileName, format);
    }

    private void WriteCharacterFormat(WelriTec.Formatting.CharacterFormat format)
    {
        string style;

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", 12));
        style = ToStyleString(format);
        if (style.Length > 0)
        {
            // The attribute is omitted when ToStyleString returns an empty string, so unstyled
            // runs produce a bare element.
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), style);
        }
        writer.WriteRaw(WelriTec.BookmarkStart.b("", 12));
        writer.WriteEndElement();
    }

    private void WriteEscapedText(string text)
    {
        // The capacity is set to 1.75 times the text length so the replacements can grow the text
        // without repeated reallocation.
        StringBuilder builder = new StringBuilder(text, (int)(text.Length * 1.75));
        // StringBuilder replacements run in sequence, so each one sees the output of the earlier
        // ones. The two control characters 30 and 31 are also mapped here. WriteRaw below adds no
        // escaping, so these replacements are the only escaping the text receives.
        text = builder.Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5))
            .Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5))
            .Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5))
            .Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5))
            .Replace(((char)30).ToString(), WelriTec.BookmarkStart.b("", 5))
            .Replace(((char)31).ToString(), WelriTec.BookmarkStart.b("", 5))
            .ToString();

        if (text.Length > text.TrimStart(' ').Length)
        {
            // Only the leading run of spaces is rewritten. Spaces inside or at the end of the text
            // are kept as they are.
            int leading = text.Length - text.TrimStart(' ').Length;
            text = text.Substring(0, leading).Replace(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5)) + text.Substring(leading);
        }
        writer.WriteRaw(text);
    }

    private string ReplaceSpacesWithEntities(string text)
    {
        int position = 0;
        char previous = '\0';
        char[] chars = text.ToCharArray();

        // Comparison uses the original characters, while the edits go into the text string. In a
        // run of spaces the first space is kept and every following space is replaced; for
        // example, three spaces keep the first and replace the other two.
        for (int index = 0; index < chars.Length; index++)
        {
            if (index >= 1)
            {
                previous = chars[index - 1];
            }
            char current = chars[index];
            if (previous == ' ' && current == ' ')
            {
                text = text.Remove(position, 1);
                text = text.Insert(position, WelriTec.BookmarkStart.b("", 11));
                // The position moves forward by six after an insertion, so that it keeps pointing
                // into the rewritten text rather than into the original array.
                position += 6;
            }
            else
            {
                position++;
            }
        }
        return text;
    }

    private string BuildPadding()
    {
        string padding = string.Empty;
        // The result is fourteen copies of the same fragment concatenated.
        for (int count = 0; count < 14; count++)
        {
            padding += WelriTec.BookmarkStart.b("", 16);
        }
        return padding;
    }

    private string BuildStyleChain(WelriTec.Documents.Style style, WelriTec.Document document)
    {
        List<string> names = new List<string>();
        string result = string.Empty;

        // A null style yields an empty string.
        if (style == null)
        {
            return result;
        }

        // The starting style's name is added without the checks that CollectBaseStyleNames applies
        // to base styles.
        names.Add(style.Name);
        CollectBaseStyleNames(style.BaseStyle as WelriTec.Documents.Style, names, document);
        // Names are collected from the derived style toward its bases and then read in reverse, so
        // the base-most style comes first. For example, C based on B based on A gives A, B, C with
        // the separator between each pair and none at the end.
        for (int index = names.Count - 1; index >= 0; index--)
        {
            result += NormalizeStyleName(names[index]);
            if (index > 0)
            {
                result += WelriTec.BookmarkStart.b("", 18);
            }
        }
        return result;
    }

    private void CollectBaseStyleNames(WelriTec.Documents.Style style, List<string> names, WelriTec.Document document)
    {
        if (style == null)
        {
            return;
        }
        // The walk stops at a style whose StyleDocId is zero or whose name has the checked prefix.
        // That style and all styles beyond it are left out of the chain.
        if (style.StyleDocId == 0)
        {
            return;
        }
        if (style.Name.StartsWith(WelriTec.BookmarkStart.b("", 0)))
        {
            return;
        }

        names.Add(style.Name);
        if (style.BaseStyle == null)
        {
            return;
        }
        CollectBaseStyleNames(style.BaseStyle as WelriTec.Documents.Style, names, document);
    }

    /// <summary>
    /// Returns true when the format has no owner, or when the owner's owner is not a TableCell.
    /// Formats belonging to table cells are written only when inTable is false.
    /// </summary>
    private bool ShouldWriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, bool inTable)
    {
        if (format.OwnerBase == null)
        {
            return true;
        }
        if (!(format.OwnerBase.OwnerBase is WelriTec.TableCell))
        {
            return true;
        }
        return !inTable;
    }

    private bool HasCustomParagraphValue(WelriTec.Formatting.ParagraphFormat format)
    {
        // Returns true only when the format holds a value under key 1650.
        if (format.HasValue(1650))
        {
            return true;
        }
        return false;
    }
}
