/*
 * Turns CSS-style declarations into table-cell formatting. GetColumnText builds a declaration
 * string from the per-column dictionaries in attributeList, using the cell's HTMLColIndex as the
 * index. ApplyCellStyle joins inherited declarations with an element's style attribute and splits
 * them into name/value pairs. It hands every pair to the border parser. It then applies the known
 * properties to the cell format, the owning row or table, and the text state of the reader
 * returned by GetCurrentReader, and it sets hasOuterBodyRegion whenever there is style text to
 * apply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Returns null when attributeList is null, when the column index is past its end, or when the
    /// column's dictionary is empty, so callers must allow for a null result.
    /// </summary>
    private string GetColumnText(TableCell cell, int rowIndex, CellStyleContext colors)
    {
        Dictionary<string, string> rules;
        string condition;
        string highlight;
        string styles = null;
        if (attributeList != null)
        {
            if (cell.HTMLColIndex < attributeList.Count)
            {
                rules = attributeList[cell.HTMLColIndex];
                using (Dictionary<string, string>.KeyCollection.Enumerator enm = rules.Keys.GetEnumerator())
                {
                    while (enm.MoveNext())
                    {
                        condition = enm.Current;
                        highlight = rules[condition];

                        // A "{" key carries a ready-made declaration and is appended as "value;".
                        // Any other key becomes "key:value;", so { "color" → "red" } gives
                        // "color:red;".
                        if (condition == "{")
                            styles += string.Format("{0};", highlight);
                        else
                            styles += string.Format("{0}:{1};", condition, highlight);
                    }
                }
            }
        }
        return styles;
    }

    private void ApplyCellStyle(XmlAttribute attribute, string nestedStyles, TableCell cell, BorderFormat sr)
    {
        CssPropertyReader aStack;
        CellFormat cellFormat;
        string[] paddings;
        string[] stylesArr;
        int i, tlen;
        string attr, attrval;
        string cur_style;
        Color color;
        cur_style = nestedStyles;
        if (attribute != null && attribute.Name.ToLower() == "style")
        {
            // Adds a separator so the attribute's first declaration does not run into the last
            // inherited one: "color:red" plus "width:5" becomes "color:red;width:5".
            if (cur_style != null && !cur_style.EndsWith(";"))
                cur_style = string.Concat(cur_style, ";");
            cur_style = string.Concat(cur_style, attribute.Value);
        }

        // Null, empty or whitespace-only style text returns here, before the reader's borders are
        // reset or hasOuterBodyRegion is set.
        if (string.IsNullOrEmpty(cur_style)) return;
        cur_style = cur_style.Trim();
        if (cur_style.Length == 0) return;

        aStack = GetCurrentReader();
        this.hasOuterBodyRegion = true;
        // Each styled call gives the reader a fresh BorderFormat, dropping borders from any
        // earlier call.
        aStack.Borders = new BorderFormat(null);
        cellFormat = cell.CellFormat;
        // Splitting on both ';' and ':' yields alternating name and value tokens, and the loop
        // reads them two at a time. This assumes each declaration has exactly one colon and a
        // non-empty value.
        stylesArr = cur_style.Split(new char[] { ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
        char[] dims = new char[] { ' ' };
        i = 0;
        tlen = stylesArr.Length;
        // A trailing name with no value is ignored. For "color:red;width" the tokens are [color,
        // red, width], tlen is 3, and the loop stops after i = 0.
        while (i < tlen - 1)
        {
            attr = stylesArr[i].ToLower().Trim();
            attrval = stylesArr[i + 1].ToLower().Trim();
            // For example, "red !important" becomes "red" before any parsing.
            if (attrval.EndsWith("!important"))
                attrval = attrval.Replace("!important", string.Empty).TrimEnd(dims);
            // Every pair reaches the border parser, whether or not the switch below handles it.
            sr.ParseBorder(attr, attrval);
            switch (attr)
            {
                case "background-color":
                    color = ColorParser.Parse(attrval);
                    // A colour that is empty or fully transparent (alpha 0) leaves the cell's
                    // existing back colour in place.
                    if (!color.IsEmpty && color.A != 0)
                        cellFormat.BackColor = ColorParser.Parse(attrval);
                    break;
                case "background":
                    ApplyCellBackColor(cellFormat, attrval);
                    break;
                case "text-align":
                    aStack.SetAlignment(ParseHorizontalAlignment(attrval));
                    break;
                case "font-size":
                    if (attrval == "small")
                        aStack.SetFontSize(10f);
                    else
                        aStack.SetFontSize(RoundFontSize(attrval, aStack.GetFontSize()));
                    break;
                case "font-family":
                    aStack.SetFontName(attrval);
                    break;
                case "color":
                    aStack.SetTextColor(ColorParser.Parse(attrval));
                    break;
                case "width":
                    if (attrval == "auto")
                    {
                        cell.CellFormat.IsAutoResized = true;
                    }
                    else if (attrval.EndsWith("%"))
                    {
                        // "50%" gives a percentage width of 50. Explicit widths also switch off
                        // auto-resizing on the table that owns the cell's row, which assumes the
                        // cell's owner's owner is a Table.
                        cell.WidthType = ImageKind.Percentage;
                        cell.Width = Convert.ToSingle(attrval.ToLower().Replace("%", string.Empty));
                        cell.CellFormat.IsAutoResized = false;
                        ((cell.Owner.Owner as Table)).TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        // Convert.ToSingle throws a FormatException if NormalizeLength returns
                        // text that is not a number.
                        cell.Width = Convert.ToSingle(NormalizeLength(attrval));
                        cell.WidthType = ImageKind.FixedWidth;
                        cell.CellFormat.IsAutoResized = false;
                        ((cell.Owner.Owner as Table)).TableFormat.IsAutoResized = false;
                    }
                    break;
                case "height":
                    TableRow ownerRow = cell.Owner as TableRow;
                    // With AtLeast, the length becomes the row's minimum height, so the row can
                    // still grow to fit its content.
                    ownerRow.HeightType = TableRowHeightType.AtLeast;
                    ownerRow.Height = Convert.ToSingle(NormalizeLength(attrval));
                    break;
                case "font-style":
                    switch (attrval)
                    {
                        case "italic":
                        case "oblique":
                            aStack.SetItalic(true);
                            break;
                        // Only italic, oblique and slanted are recognised; values such as "normal"
                        // change nothing.
                        case "slanted":
                            aStack.SetSlanted(true);
                            break;
                        default:
                            break;
                    }
                    break;
                case "vertical-align":
                case "valign":
                    cell.CellFormat.VerticalAlignment = ParseVerticalAlignment(attrval);
                    break;
                case "padding":
                    // The values follow the CSS shorthand order: "4px 8px" sets top and bottom to
                    // 4 and left and right to 8. With more than four values no padding is
                    // assigned, but the table's paddings are still switched off for the cell.
                    paddings = attrval.Replace("px", "").Split(dims);
                    cellFormat.SamePaddingsAsTable = false;
                    switch (paddings.Length)
                    {
                        case 1:
                            cellFormat.Paddings.All = Convert.ToSingle(NormalizeLength(paddings[0]));
                            break;
                        case 2:
                            cellFormat.Paddings.Top = cellFormat.Paddings.Bottom = Convert.ToSingle(NormalizeLength(paddings[0]));
                            cellFormat.Paddings.Left = cellFormat.Paddings.Right = Convert.ToSingle(NormalizeLength(paddings[1]));
                            break;
                        case 3:
                            cellFormat.Paddings.Top = Convert.ToSingle(NormalizeLength(paddings[0]));
                            cellFormat.Paddings.Left = cellFormat.Paddings.Right = Convert.ToSingle(NormalizeLength(paddings[1]));
                            cellFormat.Paddings.Bottom = Convert.ToSingle(NormalizeLength(paddings[2]));
                            break;
                        case 4:
                            cellFormat.Paddings.Top = Convert.ToSingle(NormalizeLength(paddings[0]));
                            cellFormat.Paddings.Right = Convert.ToSingle(NormalizeLength(paddings[1]));
                            cellFormat.Paddings.Bottom = Convert.ToSingle(NormalizeLength(paddings[2]));
                            cellFormat.Paddings.Left = Convert.ToSingle(NormalizeLength(paddings[3]));
                            break;
                    }
                    break;

                case "padding-top":
                    // The cell stops using the table's paddings, so this single side takes effect.
                    // The other sides keep their current values.
                    if (cellFormat.SamePaddingsAsTable)
                        cellFormat.SamePaddingsAsTable = false;
                    cellFormat.Paddings.Top = Convert.ToSingle(NormalizeLength(attrval));
                    break;
                case "padding-right":
                    if (cellFormat.SamePaddingsAsTable)
                        cellFormat.SamePaddingsAsTable = false;
                    cellFormat.Paddings.Right = Convert.ToSingle(NormalizeLength(attrval));
                    break;
                case "padding-bottom":
                    if (cellFormat.SamePaddingsAsTable)
                        cellFormat.SamePaddingsAsTable = false;
                    cellFormat.Paddings.Bottom = Convert.ToSingle(NormalizeLength(attrval));
                    break;
                case "padding-left":
                    if (cellFormat.SamePaddingsAsTable)
                        cellFormat.SamePaddingsAsTable = false;
                    cellFormat.Paddings.Left = Convert.ToSingle(NormalizeLength(attrval));
                    break;
                case "mso-ignore":
                    // attrval is already lower-case, so this ToLower changes nothing.
                    if (attrval.ToLower() == "altchars")
                        aStack.SetIgnoreAltChars(true);
                    break;
                case "word-wrap":
                    // Any value, including "normal", turns word wrap on.
                    aStack.SetWordWrap(true);
                    break;
            }
            // Moves to the next name/value pair.
            i += 2;
        }
    }
}
