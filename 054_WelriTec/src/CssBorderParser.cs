/*
 * Turns an HTML table element's attributes and its CSS style text into settings on the table at
 * the top of tableStack. ApplyTableAttributes handles the element's own attributes and the align
 * of a parent div. It then hands the style attribute, plus the style text contentReader gives for
 * the node, to ApplyInlineStyle. ApplyInlineStyle splits that text into key/value pairs and writes
 * row format, the shared BorderSet, widthState and the state returned by method_3(). The two
 * border-value parsers share the expectingBorderStyle field, and percent widths are pushed out to
 * enclosing tables by UpdateEnclosingTableWidths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CssBorderParser : IDisposable, ITextInserter
{
    /// <summary>
    /// Works on whatever table is on top of tableStack and does nothing if the stack is empty. The
    /// style attribute is only remembered during the attribute loop and is applied last through
    /// ApplyInlineStyle, so style declarations can override the plain attributes handled here.
    /// </summary>
    private void ApplyTableAttributes(XmlNode tableNode, TableWidthState widthState, BorderSet borders)
    {
        Table table = ((tableStack.Count <= 0) ? null : tableStack.Peek());
        if (table == null)
        {
            return;
        }

        RowFormat rowFormat = table.TableFormat;
        XmlAttribute styleAttribute = null;
        bool hasBorderAttribute = false;
        Color borderColor = Color.Empty;
        string align = string.Empty;
        // A parent div's align is used only when method_107 returns nothing for the div's style.
        // Alignment values other than center, right or left leave HorizontalAlignment as it was,
        // but method_68(false) is still called for any non-empty align.
        if (tableNode.ParentNode.Name == "div")
        {
            if (string.IsNullOrEmpty(method_107(tableNode.ParentNode, "style")))
            {
                align = method_107(tableNode.ParentNode, "align");
            }

            if (!string.IsNullOrEmpty(align))
            {
                switch (align.ToLower())
                {
                    case "center":
                        table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                        break;
                    case "right":
                        table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                        break;
                    case "left":
                        table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                        break;
                }

                table.TableFormat.method_68(false);
            }
        }

        // Attribute names are compared in lower case. Unknown attributes are ignored, and a later
        // attribute overwrites an earlier one that sets the same property.
        foreach (XmlAttribute attribute in tableNode.Attributes)
        {
            switch (attribute.Name.ToLower())
            {
                case "align":
                    switch (attribute.Value.ToLower())
                    {
                        case "center":
                            table.TableFormat.HorizontalAlignment = RowAlignment.Center;
                            break;
                        case "right":
                            table.TableFormat.HorizontalAlignment = RowAlignment.Right;
                            break;
                        case "left":
                            table.TableFormat.HorizontalAlignment = RowAlignment.Left;
                            break;
                    }

                    break;
                case "background":
                    method_98(rowFormat, attribute.Value);
                    break;
                // After borders.ApplyDeclaration, a zero overall width is turned into the -1 "no
                // width" marker with style None and no colour. A non-zero width whose style is
                // still None becomes Outset on all four sides. For example, border="1" gives
                // Outset borders and border="0" gives none.
                case "border":
                    borders.ApplyDeclaration(attribute.Name, attribute.Value);
                    hasBorderAttribute = true;
                    if (borders.AllWidth == 0f)
                    {
                        borders.AllWidth = -1f;
                        borders.AllStyle = BorderStyle.None;
                        borders.AllColor = Color.Empty;
                    }
                    else if (borders.AllStyle == BorderStyle.None)
                    {
                        borders.AllStyle = BorderStyle.Outset;
                        borders.TopStyle = (borders.BottomStyle = (borders.LeftStyle = (borders.RightStyle = BorderStyle.Outset)));
                    }

                    break;
                case "bordercolor":
                    // The colour is only held here and merged after the loop, so bordercolor has
                    // the same effect whether it comes before or after border.
                    borderColor = ColorParser2.smethod_0(attribute.Value);
                    break;
                case "cellpadding":
                    // method_87 is applied to the value first, and the result is then parsed with
                    // the invariant culture, so a decimal point is always read as '.'.
                    rowFormat.Paddings.All = Convert.ToSingle(method_87(attribute.Value), CultureInfo.InvariantCulture);
                    break;
                case "width":
                    // For "auto" the table is marked auto-resized and its preferred width is reset
                    // with LineStyle.Value1 and 0.
                    if (attribute.Value.ToLower() == "auto")
                    {
                        table.TableFormat.IsAutoResized = true;
                        table.PreferredTableWidth.method_75(LineStyle.Value1, 0);
                    }
                    else if (attribute.Value.Contains("%"))
                    {
                        // Anything after the first '%' is cut off, and the attribute value itself
                        // is rewritten. For example "50%x" becomes "50" and the table gets a
                        // preferred width of 50 percent.
                        if (attribute.Value.IndexOf("%") != attribute.Value.Length - 1)
                        {
                            attribute.Value = attribute.Value.Substring(0, attribute.Value.IndexOf("%"));
                        }

                        table.PreferredTableWidth.method_76(Convert.ToSingle(attribute.Value.Replace("%", string.Empty), CultureInfo.InvariantCulture));
                        table.TableFormat.IsAutoResized = false;
                        // A percent width inside a cell may require the tables around it to get a
                        // percent width too.
                        UpdateEnclosingTableWidths(table);
                    }
                    else
                    {
                        // An absolute width is recorded in widthState.float_1 as well as being set
                        // as the table's preferred width.
                        widthState.float_1 = Convert.ToSingle(method_87(attribute.Value), CultureInfo.InvariantCulture);
                        table.PreferredTableWidth.method_77(Convert.ToSingle(method_87(attribute.Value), CultureInfo.InvariantCulture));
                        table.TableFormat.IsAutoResized = false;
                    }

                    break;
                case "background-color":
                case "bgcolor":
                    rowFormat.BackColor = ColorParser2.smethod_0(attribute.Value);
                    // The background colour is copied to the method_3() state as well as to the
                    // row format.
                    method_3().SetBackgroundColor(rowFormat.BackColor);
                    break;
                case "cellspacing":
                    rowFormat.CellSpacingEx = Convert.ToSingle(method_87(attribute.Value), CultureInfo.InvariantCulture);
                    break;
                case "style":
                    styleAttribute = attribute;
                    break;
                case "title":
                    table.TableFormat.SetAttr(5000, attribute.Value);
                    break;
                case "dir":
                    // Only "rtl" and "ltr" are acted on, in any letter case. Each sets Bidi and
                    // the matching SetIsKeepWithNext value.
                    if (attribute.Value.ToLower() == "rtl")
                    {
                        table.TableFormat.Bidi = true;
                        method_3().SetIsKeepWithNext(true);
                    }
                    else if (attribute.Value.ToLower() == "ltr")
                    {
                        table.TableFormat.Bidi = false;
                        method_3().SetIsKeepWithNext(false);
                    }

                    break;
            }
        }

        // A bordercolor sets the colour on all sides. With no border attribute and no width yet
        // (AllWidth is -1), the row borders become 3-point Single lines. If a width already
        // exists, the style is forced to Single.
        if (!borderColor.IsEmpty)
        {
            borders.AllColor = borderColor;
            if (borders.AllWidth == -1f && !hasBorderAttribute)
            {
                rowFormat.Borders.LineWidth = 3f;
                rowFormat.Borders.BorderType = BorderStyle.Single;
            }
            else if (borders.AllWidth != -1f)
            {
                borders.AllStyle = BorderStyle.Single;
            }
        }

        // The style text from contentReader comes first and the element's own style is appended
        // after it.
        string inheritedStyle = contentReader.method_7(tableNode);
        ApplyInlineStyle(styleAttribute, inheritedStyle, borders, widthState);
    }

    /// <summary>
    /// Merges the inherited style text with the style attribute, trims it, and returns early if
    /// nothing is left. Declarations are then handled in order, so later ones win. Some effects
    /// depend on flags set by earlier declarations, such as spire-textbox and the margin auto
    /// flags.
    /// </summary>
    private void ApplyInlineStyle(XmlAttribute styleAttribute, string inheritedStyle, BorderSet borders, TableWidthState widthState)
    {
        string style = inheritedStyle;
        if (styleAttribute != null && styleAttribute.Name.ToLower() == "style")
        {
            style += styleAttribute.Value;
        }

        if (string.IsNullOrEmpty(style))
        {
            return;
        }

        style = style.Trim();
        if (style.Length == 0)
        {
            return;
        }

        Table table = ((tableStack.Count > 0) ? tableStack.Peek() : null);
        RowFormat rowFormat = table.TableFormat;
        // The text is split on both ';' and ':' to form alternating key/value entries. When this
        // gives the same count as SplitStyleDeclarations, the declarations list is copied into an
        // array one slot longer and used instead.
        string[] parts = style.Split(';', ':');
        string[] declarations = SplitStyleDeclarations(style);
        if (parts.Length == declarations.Length)
        {
            parts = new string[parts.Length + 1];
            Array.Copy(declarations, 0, parts, 0, declarations.Length);
        }

        // Starts at -1 and becomes 3 the first time border-style is seen. It is used as a fallback
        // line width when no side has a width yet.
        float defaultBorderWidth = -1f;
        // Matches one or more '!' followed by optional spaces and "important", in any letter case.
        // It is removed from values before they are parsed.
        Regex importantRegex = new Regex("\\!+\\ *important", RegexOptions.IgnoreCase);
        Regex msoRegex = new Regex("\\!+\\ *msorm", RegexOptions.IgnoreCase);
        bool leftAuto = false;
        bool rightAuto = false;
        bool rightAutoAllowed = true;
        bool leftAutoAllowed = true;
        bool isTextBox = false;
        // Reads entries two at a time as key then value. Both are lower-cased and trimmed, and a
        // value of "inherit" skips the declaration entirely.
        for (int i = 0; i < parts.Length - 1; i += 2)
        {
            string key = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            if (value == "inherit")
            {
                continue;
            }

            switch (key)
            {
                // Each side of the row borders goes through method_158. The top side's results are
                // then copied to all four sides of the BorderSet. The overall All* fields are
                // reset so that only the per-side values apply. Style None together with a zero
                // top width stores the -1 marker instead of 0.
                case "border":
                    method_158(key, value, rowFormat.Borders.Left);
                    method_158(key, value, rowFormat.Borders.Right);
                    method_158(key, value, rowFormat.Borders.Top);
                    method_158(key, value, rowFormat.Borders.Bottom);
                    borders.LeftColor = (borders.RightColor = (borders.TopColor = (borders.BottomColor = rowFormat.Borders.Top.Color)));
                    borders.LeftStyle = (borders.RightStyle = (borders.TopStyle = (borders.BottomStyle = rowFormat.Borders.Top.BorderType)));
                    if (borders.LeftStyle == BorderStyle.None && rowFormat.Borders.Top.LineWidth == 0f)
                    {
                        borders.LeftWidth = (borders.RightWidth = (borders.TopWidth = (borders.BottomWidth = -1f)));
                    }
                    else
                    {
                        borders.LeftWidth = (borders.RightWidth = (borders.TopWidth = (borders.BottomWidth = rowFormat.Borders.Top.LineWidth)));
                    }

                    borders.AllColor = Color.Empty;
                    borders.AllStyle = BorderStyle.None;
                    borders.AllWidth = -1f;
                    break;
                case "color":
                    method_3().SetTextColor(ColorParser2.smethod_0(value));
                    break;
                case "margin-top":
                    // Used only if a spire-textbox declaration came earlier in the same style
                    // text. Otherwise margin-top is ignored.
                    if (isTextBox)
                    {
                        rowFormat.Positioning.VertPosition = Convert.ToSingle(method_87(value), CultureInfo.InvariantCulture);
                    }

                    break;
                case "margin-right":
                    // Once a right margin has been marked important, a later "auto" cannot set
                    // rightAuto. A margin that converts to 0 and is not auto right-aligns the row.
                    rightAutoAllowed = rightAutoAllowed && !importantRegex.IsMatch(value);
                    value = importantRegex.Replace(value, string.Empty).Trim();
                    if (value == "auto" && rightAutoAllowed)
                    {
                        rightAuto = true;
                    }

                    if (!(Convert.ToSingle(method_87(value), CultureInfo.InvariantCulture) == 0f) || rightAuto)
                    {
                        break;
                    }

                    rowFormat.HorizontalAlignment = RowAlignment.Right;
                    break;
                case "display":
                    // Only "none" hides the row. Other display values change nothing.
                    if (value == "none")
                    {
                        rowFormat.Hidden = true;
                    }

                    break;
                case "spire-position-horizantal-relative":
                    rowFormat.Positioning.HorizRelationTo = PositionParser.smethod_8(value);
                    break;
                case "spire-position-vertical-relative":
                    rowFormat.Positioning.VertRelationTo = PositionParser.smethod_16(value);
                    break;
                case "margin-left":
                    // In text-box mode the left margin becomes a horizontal position. Otherwise it
                    // follows the same important/auto rules as margin-right. A non-zero value
                    // becomes the left indent, so margin-left:0 leaves any existing indent
                    // unchanged.
                    if (isTextBox)
                    {
                        rowFormat.Positioning.HorizPosition = Convert.ToSingle(method_87(value), CultureInfo.InvariantCulture);
                        break;
                    }

                    leftAutoAllowed = leftAutoAllowed && !importantRegex.IsMatch(value);
                    value = importantRegex.Replace(value, string.Empty).Trim();
                    if (value == "auto" && leftAutoAllowed)
                    {
                        leftAuto = true;
                    }

                    float leftIndent = Convert.ToSingle(method_87(value), CultureInfo.InvariantCulture);
                    if (!(leftIndent == 0f))
                    {
                        rowFormat.LeftIndent = leftIndent;
                    }

                    break;
                case "background":
                    method_98(rowFormat, value);
                    break;
                case "border-top":
                case "border-right":
                case "border-bottom":
                case "border-left":
                    borders.ApplyDeclaration(key, value);
                    break;
                // Sets the overall colour, each side's colour and the row border colour all at
                // once.
                case "border-color":
                    {
                        borders.AllColor = (borders.TopColor = (borders.BottomColor = (borders.LeftColor = (borders.RightColor = ColorParser2.smethod_0(value)))));
                        rowFormat.Borders.Color = borders.AllColor;
                        break;
                    }
                case "width":
                    if (value.ToLower() == "auto")
                    {
                        table.TableFormat.IsAutoResized = true;
                        table.PreferredTableWidth.method_75(LineStyle.Value1, 0);
                    }
                    else if (value.Contains("%"))
                    {
                        // A lone "%" is ignored. Otherwise both the important and msoRegex markers
                        // are removed before parsing, so "80% !important" gives a preferred width
                        // of 80 percent.
                        if (value.Length > 1)
                        {
                            value = importantRegex.Replace(value, string.Empty).Trim();
                            value = msoRegex.Replace(value, string.Empty).Trim();
                            float percent = Convert.ToSingle(value.Replace("%", string.Empty), CultureInfo.InvariantCulture);
                            table.PreferredTableWidth.method_76(percent);
                            table.TableFormat.IsAutoResized = false;
                            UpdateEnclosingTableWidths(table);
                        }
                    }
                    else
                    {
                        float width = Convert.ToSingle(method_87(value), CultureInfo.InvariantCulture);
                        widthState.float_1 = width;
                        table.PreferredTableWidth.method_77(width);
                        table.TableFormat.IsAutoResized = false;
                    }

                    break;
                case "background-color":
                case "bgcolor":
                    rowFormat.BackColor = ColorParser2.smethod_0(value);
                    method_3().SetBackgroundColor(rowFormat.BackColor);
                    break;
                case "border-style":
                    {
                        // If all four row border widths are 0, they first get defaultBorderWidth
                        // (3) so that the style can show. The number of space-separated values
                        // follows CSS order. For example, "solid dashed" sets top and bottom to
                        // solid and left and right to dashed. With 0 or more than 4 values, no
                        // side's style changes.
                        string[] styles = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (defaultBorderWidth == -1f)
                        {
                            defaultBorderWidth = 3f;
                        }

                        if (rowFormat.Borders.Top.LineWidth == rowFormat.Borders.Right.LineWidth && rowFormat.Borders.Right.LineWidth == rowFormat.Borders.Left.LineWidth && rowFormat.Borders.Left.LineWidth == rowFormat.Borders.Bottom.LineWidth && rowFormat.Borders.Bottom.LineWidth == 0f)
                        {
                            rowFormat.Borders.Top.LineWidth = (rowFormat.Borders.Right.LineWidth = (rowFormat.Borders.Bottom.LineWidth = (rowFormat.Borders.Left.LineWidth = defaultBorderWidth)));
                        }

                        switch (styles.Length)
                        {
                            case 1:
                                {
                                    rowFormat.Borders.Left.BorderType = (rowFormat.Borders.Bottom.BorderType = (rowFormat.Borders.Right.BorderType = (rowFormat.Borders.Top.BorderType = method_103(styles[0]))));
                                    break;
                                }
                            case 2:
                                rowFormat.Borders.Bottom.BorderType = (rowFormat.Borders.Top.BorderType = method_103(styles[0]));
                                rowFormat.Borders.Right.BorderType = (rowFormat.Borders.Left.BorderType = method_103(styles[1]));
                                break;
                            case 3:
                                rowFormat.Borders.Top.BorderType = method_103(styles[0]);
                                rowFormat.Borders.Right.BorderType = (rowFormat.Borders.Left.BorderType = method_103(styles[1]));
                                rowFormat.Borders.Bottom.BorderType = method_103(styles[2]);
                                break;
                            case 4:
                                rowFormat.Borders.Top.BorderType = method_103(styles[0]);
                                rowFormat.Borders.Right.BorderType = method_103(styles[1]);
                                rowFormat.Borders.Bottom.BorderType = method_103(styles[2]);
                                rowFormat.Borders.Left.BorderType = method_103(styles[3]);
                                break;
                        }

                        // If an overall style was in effect, it is replaced by the per-side styles
                        // just written, and AllStyle goes back to None.
                        if (borders.AllStyle != BorderStyle.None)
                        {
                            borders.AllStyle = BorderStyle.None;
                            borders.LeftStyle = rowFormat.Borders.Left.BorderType;
                            borders.RightStyle = rowFormat.Borders.Right.BorderType;
                            borders.TopStyle = rowFormat.Borders.Top.BorderType;
                            borders.BottomStyle = rowFormat.Borders.Bottom.BorderType;
                        }

                        break;
                    }
                case "border-width":
                    {
                        // A single value goes straight to the row borders. It updates AllWidth
                        // only if an overall width is already set, and is ignored if neither
                        // AllWidth nor the top width is set. Two to four values fill the BorderSet
                        // per side and are then copied to the row. For example, "1px 2px 3px"
                        // gives top 1, left and right 2, bottom 3, as converted by method_101.
                        string[] widths = value.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        switch (widths.Length)
                        {
                            case 1:
                                {
                                    float lineWidth = method_101(widths[0]);
                                    if (borders.AllWidth != -1f)
                                    {
                                        rowFormat.Borders.LineWidth = (borders.AllWidth = lineWidth);
                                    }
                                    else if (!(rowFormat.Borders.Top.LineWidth == 0f))
                                    {
                                        rowFormat.Borders.LineWidth = lineWidth;
                                    }

                                    break;
                                }
                            case 2:
                                borders.TopWidth = (borders.BottomWidth = method_101(widths[0]));
                                borders.LeftWidth = (borders.RightWidth = method_101(widths[1]));
                                break;
                            case 3:
                                borders.TopWidth = method_101(widths[0]);
                                borders.LeftWidth = (borders.RightWidth = method_101(widths[1]));
                                borders.BottomWidth = method_101(widths[2]);
                                break;
                            case 4:
                                borders.TopWidth = method_101(widths[0]);
                                borders.RightWidth = method_101(widths[1]);
                                borders.BottomWidth = method_101(widths[2]);
                                borders.LeftWidth = method_101(widths[3]);
                                break;
                        }

                        if (widths.Length != 1)
                        {
                            rowFormat.Borders.Top.LineWidth = borders.TopWidth;
                            rowFormat.Borders.Bottom.LineWidth = borders.BottomWidth;
                            rowFormat.Borders.Left.LineWidth = borders.LeftWidth;
                            rowFormat.Borders.Right.LineWidth = borders.RightWidth;
                        }

                        break;
                    }
                case "border-collapse":
                    // Collapsed borders are shown by setting cell spacing to -1. Other values
                    // leave the spacing unchanged.
                    if (value == "collapse")
                    {
                        rowFormat.CellSpacingEx = -1f;
                    }

                    break;
                case "font-size":
                    {
                        // The current font size from method_3() is passed to method_109 together
                        // with the value.
                        value = importantRegex.Replace(value, string.Empty).Trim();
                        method_3().SetFontSize(method_109(value, method_3().GetFontSize()));
                        break;
                    }
                case "table-layout":
                    // Only honoured when the element's own style attribute contains
                    // "table-layout". A table-layout that comes only from the inherited style text
                    // is ignored.
                    if (styleAttribute != null && styleAttribute.Value.Contains("table-layout"))
                    {
                        rowFormat.LayoutType = ParseLayoutType(value);
                    }

                    break;
                case "text-transform":
                    // Only "uppercase" is acted on, and it sets SetIsKeepTogether(true) on the
                    // method_3() state.
                    if (value.ToLower() == "uppercase")
                    {
                        method_3().SetIsKeepTogether(true);
                    }

                    break;
                case "margin":
                    {
                        // Only a two-value margin whose second value is "auto" is used, and it
                        // centers the row. For example, "0 auto" centers it.
                        string[] margins = value.Split(' ');
                        if (margins.Length == 2 && "auto".Equals(margins[1]))
                        {
                            rowFormat.HorizontalAlignment = RowAlignment.Center;
                        }

                        break;
                    }
                case "text-align":
                    method_3().SetAlignment(method_162(value));
                    break;
                // Sets text-box mode for the margin-top and margin-left declarations that follow
                // it.
                case "spire-textbox":
                    isTextBox = true;
                    break;
                default:
                    // Any key not listed above, including an empty one, goes to the BorderSet.
                    borders.ApplyDeclaration(key, value);
                    break;
            }
        }

        // Both side margins auto centers the row. Only a left auto right-aligns it. Only a right
        // auto changes nothing here.
        if (leftAuto && rightAuto)
        {
            rowFormat.HorizontalAlignment = RowAlignment.Center;
        }
        else if (leftAuto)
        {
            rowFormat.HorizontalAlignment = RowAlignment.Right;
        }
    }

    /// <summary>
    /// "fixed" in any letter case gives Fixed; any other value gives AutoFit.
    /// </summary>
    private LayoutType ParseLayoutType(string value)
    {
        if (value.Equals("fixed", StringComparison.InvariantCultureIgnoreCase))
        {
            return LayoutType.Fixed;
        }

        return LayoutType.AutoFit;
    }

    /// <summary>
    /// Returns a flat list of alternating keys and values. Null or empty text gives an empty array,
    /// and empty declarations between semicolons are dropped.
    /// </summary>
    private string[] SplitStyleDeclarations(string style)
    {
        if (string.IsNullOrEmpty(style))
        {
            return new string[0];
        }

        List<string> result = new List<string>();
        string[] declarations = style.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string declaration in declarations)
        {
            string[] pair = declaration.Split(':');
            // A declaration with an even number of colon-separated parts is added as it is. For
            // example, "color:red;width:10px" yields color, red, width, 10px.
            if (pair.Length % 2 == 0)
            {
                result.AddRange(pair);
                continue;
            }

            string token = string.Empty;
            // Otherwise the declaration is scanned one character at a time, and each colon closes
            // a token. If the total list count is odd (a value is pending) and the token contains
            // a space, the token is split on spaces. For example, "k:v w:x" yields k, v, w, x. At
            // the last character, the final token is added only when the count is odd.
            for (int index = 0; index < declaration.Length; index++)
            {
                char c = declaration[index];
                if (c == ':')
                {
                    if (result.Count % 2 != 0 && token.Contains(" "))
                    {
                        result.AddRange(token.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        token = string.Empty;
                    }
                    else
                    {
                        result.Add(token);
                        token = string.Empty;
                    }
                }
                else
                {
                    token += c;
                }

                if (index == declaration.Length - 1 && result.Count % 2 != 0)
                {
                    result.Add(token);
                }
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Walks outward through the tables that contain this one, as long as each is inside a cell.
    /// Any enclosing table whose method_65 gives LineStyle.Value1 (the value passed by the
    /// auto-width branches) or the default LineStyle is set to 100 percent and marked not
    /// auto-resized. Tables with other width types are left alone, but the walk still continues
    /// through them.
    /// </summary>
    private void UpdateEnclosingTableWidths(Table table)
    {
        Table current = table;
        while (current != null && current.IsInCell)
        {
            Table outer = (current.Owner as TableCell).OwnerRow.OwnerTable;
            if (outer.PreferredTableWidth.method_65() == LineStyle.Value1 || outer.PreferredTableWidth.method_65() == default(LineStyle))
            {
                outer.PreferredTableWidth.method_76(100.0);
                outer.TableFormat.IsAutoResized = false;
            }

            current = (outer.IsInCell ? outer : null);
        }
    }

    /// <summary>
    /// Breaks the value into space-separated tokens and writes the colour, width or style to a
    /// single Border. Tokens are taken in any order, and a later token of the same kind overwrites
    /// an earlier one.
    /// </summary>
    private void ParseBorderShorthand(string name, string value, WelriTec.Formatting.Border border)
    {
        string[] styleNames = new string[10] { "dashed", "dotted", "double", "groove", "inset", "outset", "ridge", "solid", "hidden", "none" };
        char[] separator = new char[1] { ' ' };
        string[] tokens = value.Split(separator);
        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].StartsWith("#"))
            {
                border.Color = ColorParser2.smethod_0(tokens[i]);
                continue;
            }

            // A space-split rgb() colour is joined back together up to the token ending in ')'.
            // For example, "rgb(1," "2," "3)" becomes "rgb(1,2,3)". The loop index moves forward
            // past the tokens it used.
            if (tokens[i].StartsWith("rgb("))
            {
                string colorText = string.Empty;
                for (; i < tokens.Length; i++)
                {
                    colorText += tokens[i];
                    if (tokens[i].EndsWith(")"))
                    {
                        break;
                    }
                }

                border.Color = ColorParser2.smethod_0(colorText);
                continue;
            }

            if (method_100(tokens[i]))
            {
                border.LineWidth = method_101(tokens[i]);
                continue;
            }

            // A token that is one of the ten style keywords sets the shared expectingBorderStyle
            // field. Any other token is treated as a colour. The field is cleared after each use,
            // so it does not carry over to the next token.
            foreach (string styleName in styleNames)
            {
                if (tokens[i] == styleName)
                {
                    expectingBorderStyle = true;
                }
            }

            if (expectingBorderStyle)
            {
                border.BorderType = method_103(tokens[i]);
                expectingBorderStyle = false;
            }
            else
            {
                border.Color = ColorParser2.smethod_0(tokens[i]);
            }
        }
    }

    /// <summary>
    /// Uses the same token rules as ParseBorderShorthand but writes into ref variables. A width of
    /// 0 at the end, whether parsed or passed in and left as is, resets the result to the -1 marker
    /// with style None and no colour.
    /// </summary>
    private void ParseBorderValue(string name, string value, ref Color color, ref BorderStyle style, ref float width)
    {
        string[] styleNames = new string[10] { "dashed", "dotted", "double", "groove", "inset", "outset", "ridge", "solid", "hidden", "none" };
        char[] separator = new char[1] { ' ' };
        string[] tokens = value.Split(separator);
        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].StartsWith("#"))
            {
                color = ColorParser2.smethod_0(tokens[i]);
                continue;
            }

            if (tokens[i].StartsWith("rgb("))
            {
                string colorText = string.Empty;
                for (; i < tokens.Length; i++)
                {
                    colorText += tokens[i];
                    if (tokens[i].EndsWith(")"))
                    {
                        break;
                    }
                }

                color = ColorParser2.smethod_0(colorText);
                continue;
            }

            if (method_100(tokens[i]))
            {
                width = method_101(tokens[i]);
                continue;
            }

            foreach (string styleName in styleNames)
            {
                if (tokens[i] == styleName)
                {
                    expectingBorderStyle = true;
                }
            }

            if (expectingBorderStyle)
            {
                style = method_103(tokens[i]);
                expectingBorderStyle = false;
            }
            else
            {
                color = ColorParser2.smethod_0(tokens[i]);
            }
        }

        if (width == 0f)
        {
            width = -1f;
            style = BorderStyle.None;
            color = Color.Empty;
        }
    }

    /// <summary>
    /// A trailing "px" is removed before the number is converted from pixels. Other units are not
    /// stripped.
    /// </summary>
    private float ToPoints(string value)
    {
        if (value.EndsWith("px"))
        {
            value = value.Substring(0, value.Length - 2);
        }

        return PointsConverter.FromPixel(Convert.ToSingle(value));
    }

    /// <summary>
    /// Case-insensitive. "middle" and "center" both give Middle, "bottom" gives Bottom, and
    /// anything else gives Top.
    /// </summary>
    private VerticalAlignment ParseVerticalAlignment(string value)
    {
        switch (value.ToLower())
        {
            case "top":
                return VerticalAlignment.Top;
            default:
                return VerticalAlignment.Top;
            case "middle":
            case "center":
                return VerticalAlignment.Middle;
            case "bottom":
                return VerticalAlignment.Bottom;
        }
    }
}
