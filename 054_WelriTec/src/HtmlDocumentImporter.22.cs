/*
 * Turns HTML table-cell attribute and inline style text into cell and row formatting in the
 * document model, and builds a text string from per-column attribute records. ApplyCellStyle
 * merges one attribute value into the style string and splits it into property and value pairs.
 * Each pair goes to the border set first, then to a lazily built lookup table that picks one of
 * eighteen handlers. Those handlers write padding, colour, width, height and alignment straight
 * onto the cell, its row or its table. Font settings go to the builder returned by ResolveState,
 * which ApplyCellStyle takes before reading any pair.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security;
using Spire.License;
using System.Linq;
using WelriTec;
using WelriTec.Documents;

using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents.Core;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Fields.TOC;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable {

    /// <summary>
    /// Returns null when AttributeRecords is null, when the cell's HTMLColIndex is past the end of
    /// the list, or when the chosen record has no keys. Only cell.HTMLColIndex picks the record;
    /// columnIndex and tableState are not read here.
    /// </summary>
    private string ExpandColumnTemplate(TableCell cell, int columnIndex, HtmlDocumentImporter.TableLayoutState tableState)
    {
        Dictionary<string, string> record = null;
        string result = null;
        string name = null;
        String value = null;
        Dictionary<string, string>.KeyCollection names;
        if (this.AttributeRecords != null)
        {
            if (cell.HTMLColIndex < this.AttributeRecords.Count)
            {
                record = this.AttributeRecords[cell.HTMLColIndex];
                names = record.Keys;
                // Every key adds one formatted piece in dictionary order. Appending to a null
                // string in C# treats it as empty, so the first piece starts the result.
                foreach (string key in names)
                {
                    name = key;
                    value = record[name];
                    // One special key is formatted from its value alone. Every other key is
                    // formatted from both its name and its value.
                    if (name == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 16))
                    {
                        result += string.Format(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 16), value);
                        continue;
                    }
                    result += string.Format(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 16), name, value);
                }
            }
        }
        return result;
    }

    private void ApplyCellStyle(XmlAttribute attribute, string style, TableCell cell, HtmlDocumentImporter.BorderSet borders)
    {
        string styleText = style;
        // The attribute name is compared in lower case, so attribute names of any case count as
        // the same attribute.
        if (attribute != null && attribute.Name.ToLower() == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
        {
            string prefix;
            // A separator is added only when the style does not already end with it. This keeps
            // the appended attribute value from running into the last declaration.
            if (styleText.EndsWith(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8)))
            {
                prefix = styleText;
            }
            else
            {
                prefix = string.Concat(styleText, BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8));
            }
            styleText = string.Concat(prefix, attribute.Value);
        }
        // Empty or all-whitespace style text returns here, before the builder is resolved and
        // before HasPendingMerge or the border reset can happen.
        if (string.IsNullOrEmpty(styleText) || (styleText = styleText.Trim()).Length == 0)
        {
            return;
        }
        HtmlDocumentImporter.CellStyleBuilder builder = this.ResolveState();
        this.HasPendingMerge = true;
        // Border state for this cell starts from a fresh BorderSet, so borders from an earlier
        // cell do not carry over.
        builder.CellBorders = new HtmlDocumentImporter.BorderSet(null);
        CellFormat format = cell.CellFormat;
        // Splitting on both ';' and ':' and dropping empty entries gives a flat list in which even
        // slots are property names and odd slots are values. For example, "a:1;b:2" becomes
        // ["a","1","b","2"] and is read as (a,1) then (b,2).
        String[] array = styleText.Split(new char[] { ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
        char[] separators = new char[1] { ' ' };
        int i = 0;
        int count = array.Length;
        // Stopping at count - 1 means a trailing property with no value is ignored. With five
        // tokens, only the pairs at 0 and 2 are read.
        while (i < count - 1)
        {
            // Names and values are both lower-cased and trimmed, so every handler below sees
            // lower-case text, including font names.
            string text = array[i].ToLower().Trim();
            string text2 = array[i + 1].ToLower().Trim();
            // A value ending in the decoded suffix has that suffix removed and its trailing spaces
            // trimmed, so the handlers get the bare value.
            if (text2.ToLower().EndsWith(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8)))
            {
                text2 = text2.ToLower().Replace(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), string.Empty).TrimEnd(separators);
            }
            // Every pair reaches the border set, including names the lookup table does not know,
            // so border declarations are handled even when no case below matches.
            borders.ApplyStyleDeclaration(text, text2);
            string property;
            if ((property = text.ToLower()) != null)
            {
                // The name-to-case table is built only once and stored in the shared
                // LookupTables.CellStyleKeys. Later calls reuse it, and names not in it fall
                // through without effect.
                if (LookupTables.CellStyleKeys == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 0);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 1);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 2);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 3);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 4);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 5);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 6);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 7);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 8);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 9);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 10);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 11);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 12);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 13);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 14);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 15);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 16);
                    dictionary.Add(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), 17);
                    LookupTables.CellStyleKeys = dictionary;
                }
                int index;
                if (LookupTables.CellStyleKeys.TryGetValue(property, out index))
                {
                    switch (index)
                    {
                        case 0:
                            {
                                // The shorthand value is split on spaces after one substring is
                                // replaced. Each part is converted to points by ConvertLength.
                                string[] parts = text2.Replace(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8)).Split(separators);
                                int partCount = parts.Length;
                                format.SamePaddingsAsTable = false;
                                // One to four parts follow the box-shorthand order. With 1, all
                                // sides are set; with 2, top and bottom, then left and right; with
                                // 3, top, then left and right, then bottom; with 4, top, right,
                                // bottom, left. Any other count leaves the paddings unchanged, but
                                // table paddings have already been switched off.
                                switch (partCount)
                                {
                                    case 1:
                                        format.Paddings.All = Convert.ToSingle(this.ConvertLength(parts[0]));
                                        break;
                                    case 2:
                                        format.Paddings.Top = (format.Paddings.Bottom = Convert.ToSingle(this.ConvertLength(parts[0])));
                                        format.Paddings.Left = (format.Paddings.Right = Convert.ToSingle(this.ConvertLength(parts[1])));
                                        break;
                                    case 3:
                                        format.Paddings.Top = Convert.ToSingle(this.ConvertLength(parts[0]));
                                        format.Paddings.Left = (format.Paddings.Right = Convert.ToSingle(this.ConvertLength(parts[1])));
                                        format.Paddings.Bottom = Convert.ToSingle(this.ConvertLength(parts[2]));
                                        break;
                                    case 4:
                                        format.Paddings.Top = Convert.ToSingle(this.ConvertLength(parts[0]));
                                        format.Paddings.Right = Convert.ToSingle(this.ConvertLength(parts[1]));
                                        format.Paddings.Bottom = Convert.ToSingle(this.ConvertLength(parts[2]));
                                        format.Paddings.Left = Convert.ToSingle(this.ConvertLength(parts[3]));
                                        break;
                                }
                                break;
                            }
                        case 1:
                            {
                                Color backColor = ColorParser.ParseColor(text2);
                                // The back colour is set only when parsing gives a colour that is
                                // not empty and not fully transparent, so a value that fails to
                                // parse leaves the existing colour in place.
                                if (!backColor.IsEmpty && backColor.A != 0)
                                {
                                    format.BackColor = ColorParser.ParseColor(text2);
                                }
                                break;
                            }
                        case 2:
                            this.ApplyCellBackColor(format, text2);
                            break;
                        case 3:
                            {
                                Color color = ColorParser.ParseColor(text2);
                                // Text colour goes to the builder rather than the cell format, so
                                // it affects text formatting, not the cell shading.
                                builder.SetTextColor(color);
                                break;
                            }
                        case 4:
                            // One keyword only turns on cell auto-resize and leaves the width
                            // unchanged.
                            if (text2.ToLower() == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
                            {
                                cell.CellFormat.IsAutoResized = true;
                            }
                            else if (text2.ToLower().EndsWith(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8)))
                            {
                                cell.WidthType = WidthType2.Percentage;
                                // A percentage width is read by removing the suffix and passing
                                // the rest to Convert.ToSingle, which throws FormatException for
                                // non-numeric text. The cell's grandparent must be a Table,
                                // because the cast result is used without a check.
                                cell.Width = Convert.ToSingle(text2.ToLower().Replace(BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8), string.Empty));
                                cell.CellFormat.IsAutoResized = false;
                                (cell.Owner.Owner as WelriTec.Table).TableFormat.IsAutoResized = false;
                            }
                            else
                            {
                                // Any other width is converted to points. Like the percentage
                                // branch, it turns off auto-resize on both the cell and its table.
                                cell.Width = Convert.ToSingle(this.ConvertLength(text2));
                                cell.WidthType = WidthType2.Point;
                                cell.CellFormat.IsAutoResized = false;
                                (cell.Owner.Owner as WelriTec.Table).TableFormat.IsAutoResized = false;
                            }
                            break;
                        case 5:
                            {
                                // The cell's owner must be a TableRow. The height becomes a
                                // minimum, so the row can still grow to fit its content.
                                TableRow tableRow = cell.Owner as TableRow;
                                tableRow.HeightType = TableRowHeightType.AtLeast;
                                tableRow.Height = Convert.ToSingle(this.ConvertLength(text2));
                                break;
                            }
                        // Both property names map to the same vertical-alignment parser.
                        case 6:
                        case 7:
                            cell.CellFormat.VerticalAlignment = this.ParseVerticalAlignment(text2);
                            break;
                        case 8:
                            builder.SetFontSize(this.ParseFontSize(text2));
                            break;
                        case 9:
                            // One keyword sets a fixed 10-point size. Other values go to
                            // ParseRoundedSize together with the builder's current size, so
                            // relative values depend on what earlier pairs have already set.
                            if (text2 == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
                            {
                                builder.SetFontSize(10f);
                            }
                            else
                            {
                                builder.SetFontSize(this.ParseRoundedSize(text2, builder.GetFontSize()));
                            }
                            break;
                        case 10:
                            builder.SetFontName(text2);
                            break;
                        case 11:
                            // Either of two values sets bold, and a third value sets italic. Other
                            // values change neither.
                            if (text2 == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8) || text2 == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
                            {
                                builder.SetBold(true);
                            }
                            if (text2 == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
                            {
                                builder.SetItalic(true);
                            }
                            break;
                        case 12:
                            // Underline is turned on whatever the value is.
                            builder.SetUnderline(true);
                            break;
                        case 13:
                            // Strikeout is turned on only for one specific value. Any other value
                            // leaves it unchanged.
                            if (text2.ToLower() == BookmarkStart.DecodeString("字冕murB鎔跼瘏", 8))
                            {
                                builder.SetStrikeout(true);
                            }
                            break;
                        case 14:
                            // A single-side padding separates the cell's paddings from the table's
                            // before that one side is set. The other sides keep their current
                            // values.
                            if (format.SamePaddingsAsTable)
                            {
                                format.SamePaddingsAsTable = false;
                            }
                            format.Paddings.Left = Convert.ToSingle(this.ConvertLength(text2));
                            break;
                        case 15:
                            if (format.SamePaddingsAsTable)
                            {
                                format.SamePaddingsAsTable = false;
                            }
                            format.Paddings.Right = Convert.ToSingle(this.ConvertLength(text2));
                            break;
                        case 16:
                            if (format.SamePaddingsAsTable)
                            {
                                format.SamePaddingsAsTable = false;
                            }
                            format.Paddings.Top = Convert.ToSingle(this.ConvertLength(text2));
                            break;
                        case 17:
                            if (format.SamePaddingsAsTable)
                            {
                                format.SamePaddingsAsTable = false;
                            }
                            format.Paddings.Bottom = Convert.ToSingle(this.ConvertLength(text2));
                            break;
                    }
                }
            }
            // Advancing by two moves to the next name and value pair.
            i += 2;
        }
    }
}
