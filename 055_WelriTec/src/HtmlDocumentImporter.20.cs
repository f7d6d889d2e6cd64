/*
 * Turns the attributes and inline style of table and row elements, read as XmlNode objects, into
 * WelriTec table formatting. ProcessRowAttributes reads a row's attributes and the declarations
 * inside one of them. It writes height, hidden state and back color onto the TableRow, then hands
 * the string from fieldConverter.ᜀ to ProcessRowStyle for border and height pairs. ProcessTable
 * does the same for the table on top of tableStack, collecting border values in the shared
 * BorderFormat and copying them to the table format at the end. Names are matched through three
 * static dictionaries built on first use, and backColorStack carries a back color from one row
 * call to the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : sprᾧ, IDisposable
{
    /// <summary>
    /// Reads the attributes in document order, so a later attribute can overwrite what an earlier
    /// one set on the row. The BorderFormat passed in is shared with the caller and receives border
    /// values by reference; it is not applied to the row here.
    /// </summary>
    private void ProcessRowAttributes(XmlNode node, TableRow row, BorderFormat border)
    {
        int stringKey = 4;

        // Pops the color that case 1 pushed during an earlier call, so the value saved from one
        // row's format becomes this row's back color before its own attributes are read. An empty
        // stack leaves the row's color as it is.
        if (backColorStack.Count > 0)
        {
            row.RowFormat.BackColor = backColorStack.Pop();
        }

        foreach (XmlAttribute attribute in node.Attributes)
        {
            string name = attribute.Name.ToLower();
            // Only the lowercased attribute name is compared. A match sets the height from
            // ConvertLength and makes it a minimum height rather than an exact one.
            if (name == ColumnCollection.b("", stringKey))
            {
                row.Height = Convert.ToSingle(ConvertLength(attribute.Value));
                row.HeightType = TableRowHeightType.AtLeast;
            }
            else if (name == ColumnCollection.b("", stringKey))
            {
                GetOrCreateState().Alignment(ParseHorizontalAlignment(attribute.Value));
            }
            else if (name == ColumnCollection.b("", stringKey))
            {
                // The whole value is lowercased before it is split on ';', and empty pieces from
                // doubled or trailing semicolons are dropped.
                string[] declarations = attribute.Value.ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string declaration in declarations)
                {
                    string[] parts = declaration.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    // A declaration must split into exactly a name and a value. 'x:1:2' gives
                    // three parts and 'x:' gives one, and both are skipped silently.
                    if (parts.Length != 2)
                    {
                        continue;
                    }

                    // Only the name is trimmed. parts[1] keeps its surrounding spaces, so the
                    // literal comparisons below see the value exactly as written after the colon.
                    string property = parts[0].Trim();
                    // The lookup table is static, built once on first use and then shared by every
                    // importer. Its eleven keys map to the case numbers of the switch below.
                    if (LookupTables.pdp == null)
                    {
                        LookupTables.pdp = new Dictionary<string, int>(11)
                        {
                            { ColumnCollection.b("", stringKey), 0 },
                            { ColumnCollection.b("", stringKey), 1 },
                            { ColumnCollection.b("", stringKey), 2 },
                            { ColumnCollection.b("", stringKey), 3 },
                            { ColumnCollection.b("", stringKey), 4 },
                            { ColumnCollection.b("", stringKey), 5 },
                            { ColumnCollection.b("", stringKey), 6 },
                            { ColumnCollection.b("", stringKey), 7 },
                            { ColumnCollection.b("", stringKey), 8 },
                            { ColumnCollection.b("", stringKey), 9 },
                            { ColumnCollection.b("", stringKey), 10 }
                        };
                    }

                    int index;
                    if (!LookupTables.pdp.TryGetValue(property, out index))
                    {
                        continue;
                    }

                    switch (index)
                    {
                        case 0:
                            GetOrCreateState().ForeColor(ColorParser.ᜀ(parts[1]));
                            break;
                        case 1:
                            // Saves the color being replaced so the pop at the start of the next
                            // call has a value. Without this push, that pop finds nothing.
                            backColorStack.Push(row.RowFormat.BackColor);
                            row.RowFormat.BackColor = ColorParser.ᜀ(parts[1]);
                            break;
                        case 2:
                            ApplyRowShading(row.RowFormat, parts[1]);
                            break;
                        case 3:
                            if (parts[1] == ColumnCollection.b("", stringKey))
                            {
                                GetOrCreateState().Bold(true);
                            }
                            break;
                        case 4:
                            if (parts[1] == ColumnCollection.b("", stringKey))
                            {
                                row.Hidden = true;
                            }
                            break;
                        case 5:
                            // Vertical alignment is kept in an importer field, not on the row, so
                            // it outlasts this call.
                            cellVerticalAlignment = ParseVerticalAlignment(parts[1]);
                            break;
                        case 6:
                            GetOrCreateState().Alignment(ParseHorizontalAlignment(parts[1]));
                            break;
                        case 7:
                            if (parts[1].ToLower() == ColumnCollection.b("", stringKey))
                            {
                                GetOrCreateState().KeepTogether(true);
                            }
                            break;
                        case 8:
                            // Passing the All fields by ref lets ParseBorderShorthand write
                            // straight into the shared BorderFormat.
                            ParseBorderShorthand(parts[0], parts[1], ref border.AllColor, ref border.AllStyle, ref border.AllWidth);
                            break;
                        case 9:
                            // Unlike the attribute branch above, this sets the height without
                            // changing HeightType; case 10 switches it to Exactly when its value
                            // matches.
                            row.Height = Convert.ToSingle(ConvertLength(parts[1]));
                            break;
                        case 10:
                            if (parts[1].ToLower() == ColumnCollection.b("", stringKey))
                            {
                                row.HeightType = TableRowHeightType.Exactly;
                            }
                            break;
                    }
                }
            }
        }

        // Runs after the attribute loop, so border and height values from the string returned by
        // fieldConverter.ᜀ override those set from the attributes.
        ProcessRowStyle(fieldConverter.ᜀ(node), border, row);
    }

    /// <summary>
    /// Reads a style string as alternating name and value tokens and writes border sides and row
    /// height. A null or empty string does nothing.
    /// </summary>
    private void ProcessRowStyle(string style, BorderFormat border, TableRow row)
    {
        int stringKey = 16;

        if (string.IsNullOrEmpty(style))
        {
            return;
        }

        // Splitting on both separators at once gives a flat token list. For example, 'a:1;b:2'
        // becomes a, 1, b, 2 and is read as the pairs (a,1) and (b,2).
        string[] parts = style.Split(new char[] { ';', ':' });
        int count = parts.Length;
        // Stopping at count - 1 drops an unpaired last token. For example, 'a:1;' gives tokens a,
        // 1 and an empty string, and the loop runs once.
        for (int i = 0; i < count - 1; i += 2)
        {
            string property = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            // A value equal to one fixed string is skipped before any lookup, which leaves the
            // border or height untouched.
            if (value == ColumnCollection.b("", stringKey))
            {
                continue;
            }

            // Seven keys, built once into the static pdq table and reused by later calls.
            if (LookupTables.pdq == null)
            {
                LookupTables.pdq = new Dictionary<string, int>(7)
                {
                    { ColumnCollection.b("", stringKey), 0 },
                    { ColumnCollection.b("", stringKey), 1 },
                    { ColumnCollection.b("", stringKey), 2 },
                    { ColumnCollection.b("", stringKey), 3 },
                    { ColumnCollection.b("", stringKey), 4 },
                    { ColumnCollection.b("", stringKey), 5 },
                    { ColumnCollection.b("", stringKey), 6 }
                };
            }

            int index;
            if (!LookupTables.pdq.TryGetValue(property.ToLower(), out index))
            {
                continue;
            }

            switch (index)
            {
                // Cases 0 to 4 differ only in which group of BorderFormat fields they pass by ref:
                // all sides, then left, right, top and bottom.
                case 0:
                    ParseBorderShorthand(property, value, ref border.AllColor, ref border.AllStyle, ref border.AllWidth);
                    break;
                case 1:
                    ParseBorderShorthand(property, value, ref border.LeftColor, ref border.LeftStyle, ref border.LeftWidth);
                    break;
                case 2:
                    ParseBorderShorthand(property, value, ref border.RightColor, ref border.RightStyle, ref border.RightWidth);
                    break;
                case 3:
                    ParseBorderShorthand(property, value, ref border.TopColor, ref border.TopStyle, ref border.TopWidth);
                    break;
                case 4:
                    ParseBorderShorthand(property, value, ref border.BottomColor, ref border.BottomStyle, ref border.BottomWidth);
                    break;
                case 5:
                    // Because ProcessRowAttributes calls this method last, a height from a style
                    // pair replaces any height set from attributes.
                    row.Height = Convert.ToSingle(ConvertLength(value));
                    break;
                case 6:
                    if (value == ColumnCollection.b("", stringKey))
                    {
                        row.HeightType = TableRowHeightType.Exactly;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Applies a table element's attributes to the table on top of tableStack, which is read but
    /// not popped. With an empty stack it returns without touching the border or the tracker.
    /// </summary>
    private void ProcessTable(XmlNode node, ColumnWidthTracker tracker, BorderFormat border)
    {
        int stringKey = 16;

        Table table = tableStack.Count > 0 ? tableStack.Peek() : null;
        if (table == null)
        {
            return;
        }

        RowFormat format = table.TableFormat;
        XmlAttribute styleAttribute = null;
        bool hasBorderAttribute = false;
        // The color attribute is only remembered here and applied after the loop, so its effect
        // does not depend on whether it comes before or after the border attribute.
        Color borderColor = Color.Empty;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            string name = attribute.Name.ToLower();
            if (LookupTables.pdr == null)
            {
                LookupTables.pdr = new Dictionary<string, int>(11)
                {
                    { ColumnCollection.b("", stringKey), 0 },
                    { ColumnCollection.b("", stringKey), 1 },
                    { ColumnCollection.b("", stringKey), 2 },
                    { ColumnCollection.b("", stringKey), 3 },
                    { ColumnCollection.b("", stringKey), 4 },
                    { ColumnCollection.b("", stringKey), 5 },
                    { ColumnCollection.b("", stringKey), 6 },
                    { ColumnCollection.b("", stringKey), 7 },
                    { ColumnCollection.b("", stringKey), 8 },
                    { ColumnCollection.b("", stringKey), 9 },
                    { ColumnCollection.b("", stringKey), 10 }
                };
            }

            int index;
            if (!LookupTables.pdr.TryGetValue(name, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    border.ParseFormat(attribute.Name, attribute.Value);
                    hasBorderAttribute = true;
                    // A width of 0 becomes the marker -1 with no style and no color, which the
                    // color handling after the loop checks. A nonzero width with style None gets
                    // Outset, so width 1 with style None ends as Outset.
                    if (border.AllWidth == 0f)
                    {
                        border.AllWidth = -1f;
                        border.AllStyle = BorderStyle.None;
                        border.AllColor = Color.Empty;
                    }
                    else if (border.AllStyle == BorderStyle.None)
                    {
                        border.AllStyle = BorderStyle.Outset;
                    }
                    break;
                case 1:
                    borderColor = ColorParser.ᜀ(attribute.Value);
                    break;
                case 2:
                    format.Paddings.All = Convert.ToSingle(ConvertLength(attribute.Value));
                    break;
                case 3:
                    format.CellSpacingEx = Convert.ToSingle(ConvertLength(attribute.Value));
                    break;
                case 4:
                    // The style attribute is held back and passed to ApplyStyleAttribute after the
                    // loop, so its values are applied after every other attribute.
                    styleAttribute = attribute;
                    break;
                case 5:
                    ApplyRowShading(format, attribute.Value);
                    break;
                case 6:
                // Cases 6 and 7 are two names with the same effect: the color goes on the table
                // format and is also passed to GetOrCreateState().
                case 7:
                    format.BackColor = ColorParser.ᜀ(attribute.Value);
                    GetOrCreateState().BackColor(format.BackColor);
                    break;
                case 8:
                    {
                        string alignment = attribute.Value.ToLower();
                        // A value matching none of the three strings leaves the current alignment
                        // unchanged.
                        if (alignment == ColumnCollection.b("", stringKey))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                        }
                        else if (alignment == ColumnCollection.b("", stringKey))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                        }
                        else if (alignment == ColumnCollection.b("", stringKey))
                        {
                            table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                        }
                    }
                    break;
                case 9:
                    // There are three forms of width. One fixed value makes the table auto-sized
                    // with width 0. A value without the marker substring is a length: its
                    // converted number goes to tracker.totalWidth and, times 20, to
                    // PreferredTableWidth, so 300 becomes 6000. Otherwise the substring is removed
                    // and the rest is read as a percentage.
                    if (attribute.Value.ToLower() == ColumnCollection.b("", stringKey))
                    {
                        table.TableFormat.IsAutoResized = true;
                        table.PreferredTableWidth.ᜀ(FtsWidth.Auto);
                        table.PreferredTableWidth.ᜀ(0f);
                    }
                    else if (!attribute.Value.Contains(ColumnCollection.b("", stringKey)))
                    {
                        tracker.totalWidth = Convert.ToSingle(ConvertLength(attribute.Value));
                        table.PreferredTableWidth.ᜀ(FtsWidth.Point);
                        table.PreferredTableWidth.ᜀ(Convert.ToSingle(ConvertLength(attribute.Value)) * 20f);
                        table.TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        table.PreferredTableWidth.ᜀ(FtsWidth.Percentage);
                        // Convert.ToSingle throws FormatException if what remains is not a number,
                        // and the exception propagates out of this method.
                        table.PreferredTableWidth.ᜀ(Convert.ToSingle(attribute.Value.Replace(ColumnCollection.b("", stringKey), string.Empty)));
                        table.TableFormat.IsAutoResized = false;
                        // ResolveTableWidth is called only in the percentage branch, after both
                        // PreferredTableWidth calls have been made.
                        ResolveTableWidth(table);
                    }
                    break;
                case 10:
                    // Either matching value sets Bidi and KeepWithNext together to the same
                    // boolean; any other value changes neither.
                    if (attribute.Value.ToLower() == ColumnCollection.b("", stringKey))
                    {
                        table.TableFormat.Bidi = true;
                        GetOrCreateState().KeepWithNext(true);
                    }
                    else if (attribute.Value.ToLower() == ColumnCollection.b("", stringKey))
                    {
                        table.TableFormat.Bidi = false;
                        GetOrCreateState().KeepWithNext(false);
                    }
                    break;
            }
        }

        // If a color was given, a width other than -1 gets style Single. If the width is -1 and no
        // border attribute was seen, the format's own borders get width 3 and style Single
        // instead. If a border attribute gave width 0, no style is set and only AllColor changes.
        if (!borderColor.IsEmpty)
        {
            border.AllColor = borderColor;
            if (border.AllWidth != -1f)
            {
                border.AllStyle = BorderStyle.Single;
            }
            else if (!hasBorderAttribute)
            {
                format.Borders.LineWidth = 3f;
                format.Borders.BorderType = BorderStyle.Single;
            }
        }

        string style = fieldConverter.ᜀ(node);
        // styleAttribute is null when the node had no such attribute. ApplyStyleAttribute also
        // receives the string from fieldConverter.ᜀ and the same border and tracker.
        ApplyStyleAttribute(styleAttribute, style, border, tracker);
        // Border values from the attributes and the style are copied to the table format in one
        // step at the end. Without this step they would stay only in the BorderFormat.
        border.ApplyTo(format);
    }
}
