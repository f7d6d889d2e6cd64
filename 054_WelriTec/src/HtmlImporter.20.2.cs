/*
 * Turns HTML column attribute sets and cell and row style text into table formatting on a document
 * model. BuildColumnStyle flattens the attribute dictionary stored for a cell's HTML column into
 * declaration text. ApplyCellAttribute appends a cell's own style attribute to such text, splits
 * it into name/value pairs, and writes paddings, colors, sizes, alignment and font settings to the
 * cell, its row, its table and the current element context. ApplyRowAttributes does similar work
 * for a row's attributes and shares ColorStack so that a row background can be pushed and later
 * popped. Both methods feed declarations to the supplied BorderSettings and use name-to-case
 * tables in LookupTables that are built on first use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Xml;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    #region html column style setting
    /// <summary>
    /// Returns null when AttributeSets is null or the cell's HTMLColIndex is not below its count,
    /// so callers must accept null. Each entry becomes "key: value;", while an empty key emits only
    /// "value;". For example, width=20px plus an empty key holding "color:red" gives "width:
    /// 20px;color:red;", in the dictionary's enumeration order.
    /// </summary>
    string BuildColumnStyle(TableCell cell, int index, BitTables tables)
    {
        Dictionary<string, string> attributes;
        string key;
        string value;
        string style = null;
        IEnumerator<string> keys;
        if (!(AttributeSets == null))
        {
            if (!(cell.HTMLColIndex >= AttributeSets.Count))
            {
                attributes = AttributeSets[cell.HTMLColIndex];
                keys = attributes.Keys.GetEnumerator();
                while (keys.MoveNext())
                {
                    key = keys.Current;
                    value = attributes[key];
                    if (key != "")
                    {
                        // Appending to a null style works because string concatenation treats null
                        // as empty.
                        style = style + string.Format("{0}: {1};", key, value);
                    }
                    else
                    {
                        style = style + string.Format("{0};", value);
                    }
                }
            }
        }

        return style;
    }
    #endregion

    /// <summary>
    /// The styleText argument is the base declaration text. A style attribute is appended after a
    /// ';' unless the text already ends with one, so later declarations for the same name are
    /// applied after earlier ones and win.
    /// </summary>
    void ApplyCellAttribute(XmlAttribute attribute, string styleText, TableCell cell, BorderSettings borders)
    {
        ElementContext element;
        string style = styleText;
        CellFormat format;
        string[] values;
        string[] parts;
        char[] separator;
        int index;
        int count;
        string name;
        string value;
        Color color;
        int key;
        TableRow row;

        if (attribute != null)
        {
            if (attribute.Name.ToLower() == "style")
            {
                if (style.EndsWith(";"))
                {
                    style = style + attribute.Value;
                }
                else
                {
                    style = style + ";" + attribute.Value;
                }
            }
        }

        // When the combined text is null, empty or whitespace, the method returns before the
        // element context or the borders are touched.
        if (string.IsNullOrEmpty(style))
        {
            return;
        }

        style = style.Trim();
        if (style.Length == 0)
        {
            return;
        }

        element = GetOrCreateCurrentElement();
        IsUnderlineText = true;
        // The current element gets a fresh BorderSettings(null) before any declaration is read.
        element.Borders = new BorderSettings(null);
        format = cell.CellFormat;
        // Splitting on both ';' and ':' flattens the declarations into alternating name and value
        // tokens. For example, "width:20px;color:red" gives [width, 20px, color, red]. A value
        // that itself contains ':', or a declaration without a colon, shifts the pairing of every
        // later token.
        parts = style.Split(new char[] {';', ':'}, StringSplitOptions.RemoveEmptyEntries);
        separator = new char[] {' '};
        index = 0;
        count = parts.Length;
        // Stopping at count-1 ignores an odd trailing token; the index advances by two at the end
        // of each pass.
        while (index < (count - 1))
        {
            name = parts[index].ToLower().Trim();
            value = parts[index + 1].ToLower().Trim();
            if (value.ToLower().EndsWith("px"))
            {
                // Replace removes every "px", so "12px" becomes "12" and "1px 2px" becomes "1 2".
                // The trailing spaces are then trimmed.
                value = value.ToLower().Replace("px", string.Empty).TrimEnd(separator);
            }

            // Every pair reaches ParseBorders first, including names that the switch below also
            // handles.
            borders.ParseBorders(name, value);
            // The static table is built once and reused. Its numbers must stay in step with the
            // case labels below.
            if (LookupTables.afwd == null)
            {
                Dictionary<string, int> keyMap = new Dictionary<string, int>(18)
                {
                    { "padding", 0 },
                    { "background-color", 1 },
                    { "background", 2 },
                    { "color", 3 },
                    { "width", 4 },
                    { "height", 5 },
                    { "vertical-align", 6 },
                    { "valign", 7 },
                    { "text-align", 8 },
                    { "font-size", 9 },
                    { "font-family", 10 },
                    { "font-style", 11 },
                    { "font-weight", 12 },
                    { "font-variant", 13 },
                    { "padding-left", 14 },
                    { "padding-right", 15 },
                    { "padding-top", 16 },
                    { "padding-bottom", 17 }
                };
                LookupTables.afwd = keyMap;
            }

            // Names missing from the table get no handling beyond the border parsing above.
            if (LookupTables.afwd.TryGetValue(name.ToLower(), out key))
            {
                switch (key)
                {
                    case 0:
                        // Follows CSS shorthand order. One value sets all sides, two set
                        // top/bottom then left/right, three set top, left/right, bottom, and four
                        // set top, right, bottom, left. For example, "2 4" gives Top=Bottom=2 and
                        // Left=Right=4 after NormalizeMeasure. Any other count leaves the paddings
                        // as they were, but SamePaddingsAsTable is still cleared.
                        values = value.Split(separator);
                        format.SamePaddingsAsTable = false;
                        switch (values.Length)
                        {
                            case 1:
                                format.Paddings.All = Convert.ToSingle(NormalizeMeasure(values[0]));
                                break;
                            case 2:
                                format.Paddings.Bottom = (format.Paddings.Top = Convert.ToSingle(NormalizeMeasure(values[0])));
                                format.Paddings.Right = (format.Paddings.Left = Convert.ToSingle(NormalizeMeasure(values[1])));
                                break;
                            case 3:
                                format.Paddings.Top = Convert.ToSingle(NormalizeMeasure(values[0]));
                                format.Paddings.Right = (format.Paddings.Left = Convert.ToSingle(NormalizeMeasure(values[1])));
                                format.Paddings.Bottom = Convert.ToSingle(NormalizeMeasure(values[2]));
                                break;
                            case 4:
                                format.Paddings.Top = Convert.ToSingle(NormalizeMeasure(values[0]));
                                format.Paddings.Right = Convert.ToSingle(NormalizeMeasure(values[1]));
                                format.Paddings.Bottom = Convert.ToSingle(NormalizeMeasure(values[2]));
                                format.Paddings.Left = Convert.ToSingle(NormalizeMeasure(values[3]));
                                break;
                        }

                        break;
                    case 1:
                        color = ColorParser.ewr(value);
                        // The background is only applied when the parsed Color is non-empty and
                        // not fully transparent.
                        if (!color.IsEmpty && color.A != 0)
                        {
                            format.BackColor = ColorParser.ewr(value);
                        }

                        break;
                    case 2:
                        ApplyCellShading(format, value);
                        break;
                    case 3:
                        element.SetColor(ColorParser.ewr(value));
                        break;
                    case 4:
                        // "auto" only marks the cell auto-resized. Any other width becomes a fixed
                        // point width and also turns off auto-resize on the table reached through
                        // cell.Owner.Owner.
                        if (value.ToLower() == "auto")
                        {
                            cell.CellFormat.IsAutoResized = true;
                        }
                        else
                        {
                            cell.Width = Convert.ToSingle(NormalizeMeasure(value));
                            cell.WidthType = FtsWidth.Point;
                            cell.CellFormat.IsAutoResized = false;
                            ((Table)cell.Owner.Owner).TableFormat.IsAutoResized = false;
                        }

                        break;
                    case 5:
                        // Height is written to the owning row as a minimum (AtLeast) height.
                        row = cell.Owner as TableRow;
                        row.HeightType = TableRowHeightType.AtLeast;
                        row.Height = Convert.ToSingle(NormalizeMeasure(value));
                        break;
                    case 6:
                    case 7:
                        cell.CellFormat.VerticalAlignment = ParseVerticalAlignment(value);
                        break;
                    case 8:
                        element.SetAlignment(ParseHorizontalAlignment(value));
                        break;
                    case 9:
                        // "medium" maps to 10. Other sizes go through ParseRoundedPoints, with the
                        // element's current font size passed as the second argument.
                        if (value == "medium")
                        {
                            element.SetFontSize(10f);
                        }
                        else
                        {
                            element.SetFontSize(ParseRoundedPoints(value, element.GetFontSize()));
                        }

                        break;
                    case 10:
                        element.SetFontName(value);
                        break;
                    case 11:
                        if (value == "italic" || value == "oblique")
                        {
                            element.SetIsItalic(true);
                        }
                        else if (value == "line-through")
                        {
                            element.SetIsStrikethrough(true);
                        }

                        break;
                    case 12:
                        element.SetIsBold(true);
                        break;
                    case 13:
                        if (value.ToLower() == "small-caps")
                        {
                            element.SetIsSmallCaps(true);
                        }

                        break;
                    case 14:
                        // Clears SamePaddingsAsTable before writing one side. The other three
                        // sides keep their existing values; the same holds for the three cases
                        // below.
                        if (format.SamePaddingsAsTable)
                        {
                            format.SamePaddingsAsTable = false;
                        }

                        format.Paddings.Left = Convert.ToSingle(NormalizeMeasure(value));
                        break;
                    case 15:
                        if (format.SamePaddingsAsTable)
                        {
                            format.SamePaddingsAsTable = false;
                        }

                        format.Paddings.Right = Convert.ToSingle(NormalizeMeasure(value));
                        break;
                    case 16:
                        if (format.SamePaddingsAsTable)
                        {
                            format.SamePaddingsAsTable = false;
                        }

                        format.Paddings.Top = Convert.ToSingle(NormalizeMeasure(value));
                        break;
                    case 17:
                        if (format.SamePaddingsAsTable)
                        {
                            format.SamePaddingsAsTable = false;
                        }

                        format.Paddings.Bottom = Convert.ToSingle(NormalizeMeasure(value));
                        break;
                }
            }

            index += 2;
        }
    }

    /// <summary>
    /// Handles height, align and style attributes, then ParseRowStyle. For example, row 1 has back
    /// color X and style background-color red: X is pushed and the row becomes red. Row 2 then pops
    /// X as its starting color, so the red applies to row 1 only.
    /// </summary>
    void ApplyRowAttributes(XmlNode node, TableRow row, BorderSettings borders)
    {
        XmlAttribute attribute;
        string[] declarations;
        string[] pair;
        IEnumerator enumerator;
        int position;
        string name;
        string property;
        int key;

        if (ColorStack.Count > 0)
        {
            row.RowFormat.BackColor = ColorStack.Pop();
        }

        enumerator = node.Attributes.GetEnumerator();
        try
        {
            // Attributes are processed in document order, so a later attribute overrides an
            // earlier one for the same setting.
            while (enumerator.MoveNext())
            {
                attribute = (XmlAttribute)enumerator.Current;
                name = attribute.Name.ToLower();
                if (name == "height")
                {
                    row.Height = Convert.ToSingle(NormalizeMeasure(attribute.Value));
                    row.HeightType = TableRowHeightType.AtLeast;
                }
                else if (name == "align")
                {
                    GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(attribute.Value));
                }
                else if (name == "style")
                {
                    // The whole style value is lowercased before splitting. Each declaration must
                    // split on ':' into exactly two parts, so a value containing ':' is skipped
                    // entirely.
                    declarations = attribute.Value.ToLower().Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                    for (position = 0; position < declarations.Length; position++)
                    {
                        pair = declarations[position].Split(new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
                        if (pair.Length != 2)
                        {
                            continue;
                        }

                        property = pair[0].Trim();
                        if (LookupTables.afwe == null)
                        {
                            Dictionary<string, int> keyMap = new Dictionary<string, int>(11)
                            {
                                { "color", 0 },
                                { "background-color", 1 },
                                { "background", 2 },
                                { "font-weight", 3 },
                                { "visibility", 4 },
                                { "vertical-align", 5 },
                                { "text-align", 6 },
                                { "font-variant", 7 },
                                { "border", 8 },
                                { "height", 9 },
                                { "mso-height-rule", 10 }
                            };
                            LookupTables.afwe = keyMap;
                        }

                        if (!LookupTables.afwe.TryGetValue(property, out key))
                        {
                            continue;
                        }

                        switch (key)
                        {
                            case 0:
                                GetOrCreateCurrentElement().SetColor(ColorParser.ewr(pair[1]));
                                break;
                            case 1:
                                ColorStack.Push(row.RowFormat.BackColor);
                                row.RowFormat.BackColor = ColorParser.ewr(pair[1]);
                                break;
                            case 2:
                                ApplyRowShading(row.RowFormat, pair[1]);
                                break;
                            case 3:
                                if (pair[1] == "bold")
                                {
                                    GetOrCreateCurrentElement().SetIsBold(true);
                                }

                                break;
                            case 4:
                                if (pair[1] == "hidden")
                                {
                                    row.Hidden = true;
                                }

                                break;
                            case 5:
                                // The vertical alignment is stored in the importer field
                                // cellVerticalAlignment, not on the row.
                                cellVerticalAlignment = ParseVerticalAlignment(pair[1]);
                                break;
                            case 6:
                                GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(pair[1]));
                                break;
                            case 7:
                                if (pair[1].ToLower() == "small-caps")
                                {
                                    GetOrCreateCurrentElement().SetIsSmallCaps(true);
                                }

                                break;
                            case 8:
                                // Passing the AllColor, AllStyle and AllWidth fields by ref lets
                                // ParseCellStyle write directly into the supplied borders.
                                ParseCellStyle(pair[0], pair[1], ref borders.AllColor, ref borders.AllStyle, ref borders.AllWidth);
                                break;
                            case 9:
                                // Only the value is set here. HeightType keeps whatever the height
                                // attribute set, and "mso-height-rule: exactly" switches it to
                                // Exactly.
                                row.Height = Convert.ToSingle(NormalizeMeasure(pair[1]));
                                break;
                            case 10:
                                if (pair[1].ToLower() == "exactly")
                                {
                                    row.HeightType = TableRowHeightType.Exactly;
                                }

                                break;
                        }
                    }
                }
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, as a foreach loop would, even
            // if an attribute handler throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // This runs after the attribute loop. Anything ParseRowStyle sets on the row or the
        // borders is written after the values above, using the style that styleResolver.mxh
        // resolves for the node.
        ParseRowStyle(styleResolver.mxh(node), borders, row);
    }
}
