/*
 * Turns inline style text, optionally extended by an attribute's value, into formatting for the
 * table on top of tableStack, into per-side and all-side entries of a BorderSettings object, and
 * into character settings on the current element. ApplyStyleAttribute splits the text into
 * name/value pairs and sends each pair to one branch. A percentage width calls ApplyTableWidth,
 * which gives enclosing tables a percentage width. Single-side and all-side border keys go through
 * ApplyBorderStyle, which sorts each space-separated token into a color, a width or a border type.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    private void ApplyStyleAttribute(XmlAttribute attribute, string style, BorderSettings borders, BitTables tables)
    {
        string styleText = style;
        // The attribute name is lowercased before the comparison, so its case does not matter. On
        // a match, the attribute's value is appended directly after the style text passed in, and
        // both are parsed as one string.
        if (attribute != null && attribute.Name.ToLower() == ColumnCollection.b("", 14))
        {
            styleText += attribute.Value;
        }

        if (string.IsNullOrEmpty(styleText))
        {
            return;
        }

        // The trimmed text is assigned back, so the split below works on trimmed input. Text that
        // is only whitespace stops here.
        if ((styleText = styleText.Trim()).Length == 0)
        {
            return;
        }

        Table table = tableStack.Count > 0 ? tableStack.Peek() : null;
        RowFormat format = table.TableFormat;
        // Splitting on both ';' and ':' yields alternating names and values. For example,
        // "a:b;c:d" becomes [a,b,c,d], giving the pairs (a,b) and (c,d).
        string[] parts = styleText.Split(new char[] { ';', ':' });
        // -1 means no width has been read yet in this string. A width-key pair earlier in the text
        // sets it, and the multi-value border-style branch later reads it, so the order of pairs
        // matters.
        float borderWidth = -1f;

        // The bound Length - 1 skips a trailing element that has no partner. For example, "a:b;"
        // splits into [a,b,""], which has length 3, so only i = 0 runs.
        for (int i = 0; i < parts.Length - 1; i += 2)
        {
            string name = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            // A value equal to this constant skips the pair entirely, whatever its name.
            if (value == ColumnCollection.b("", 14))
            {
                continue;
            }

            if (name == ColumnCollection.b("", 14))
            {
                ApplyRowShading(format, value);
            }
            else if (name == ColumnCollection.b("", 14) || name == ColumnCollection.b("", 14))
            {
                format.BackColor = ColorParser.ewr(value);
                // The same parsed back color is also set as the highlight color of the current
                // element.
                GetOrCreateCurrentElement().SetHighlightColor(format.BackColor);
            }
            else if (name == ColumnCollection.b("", 14))
            {
                if (value.ToLower() == ColumnCollection.b("", 14))
                {
                    table.TableFormat.IsAutoResized = true;
                    // aewq is called twice, first with the unit type and then with the amount.
                    // Here that means Auto with 0.
                    table.PreferredTableWidth.aewq(FtsWidth.Auto);
                    table.PreferredTableWidth.aewq(0f);
                }
                else if (value.Contains(ColumnCollection.b("", 14)))
                {
                    table.PreferredTableWidth.aewq(FtsWidth.Percentage);
                    // The constant is removed from the value and the rest is converted to a
                    // number. ApplyTableWidth then updates the enclosing tables.
                    table.PreferredTableWidth.aewq(Convert.ToSingle(value.Replace(ColumnCollection.b("", 14), string.Empty)));
                    table.TableFormat.IsAutoResized = false;
                    ApplyTableWidth(table);
                }
                else
                {
                    float width = Convert.ToSingle(NormalizeMeasure(value));
                    tables.MaxWidth = width;
                    table.PreferredTableWidth.aewq(FtsWidth.Point);
                    // The point amount is stored times 20. For example, a value that normalizes to
                    // 100 is stored as 2000, while tables.MaxWidth keeps the unscaled 100.
                    table.PreferredTableWidth.aewq(width * 20f);
                    table.TableFormat.IsAutoResized = false;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                borderWidth = Convert.ToSingle(NormalizeMeasure(value));
                // -1 marks AllWidth as unset. A width is copied to all sides only when an all-side
                // width already exists, or otherwise when the top border already has a nonzero
                // width.
                if (borders.AllWidth != -1f)
                {
                    borders.AllWidth = borderWidth;
                    format.Borders.LineWidth = borderWidth;
                }
                else if (format.Borders.Top.LineWidth != 0f)
                {
                    format.Borders.LineWidth = borderWidth;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                borders.AllColor = ColorParser.ewr(value);
                format.Borders.Color = borders.AllColor;
            }
            else if (name == ColumnCollection.b("", 14))
            {
                ApplyBorderStyle(name, value, format.Borders.Bottom);
            }
            else if (name == ColumnCollection.b("", 14))
            {
                ApplyBorderStyle(name, value, format.Borders.Top);
            }
            else if (name == ColumnCollection.b("", 14))
            {
                ApplyBorderStyle(name, value, format.Borders.Left);
            }
            else if (name == ColumnCollection.b("", 14))
            {
                ApplyBorderStyle(name, value, format.Borders.Right);
            }
            else if (name == ColumnCollection.b("", 14))
            {
                string[] styles = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // If no width appeared earlier in the string, this branch uses a default of 3.
                if (borderWidth == -1f)
                {
                    borderWidth = 3f;
                }

                // The width is filled in only when all four sides are still 0, so widths that were
                // set earlier are kept.
                if (format.Borders.Top.LineWidth == format.Borders.Right.LineWidth
                    && format.Borders.Right.LineWidth == format.Borders.Left.LineWidth
                    && format.Borders.Left.LineWidth == format.Borders.Bottom.LineWidth
                    && format.Borders.Bottom.LineWidth == 0f)
                {
                    format.Borders.Top.LineWidth = format.Borders.Right.LineWidth =
                        format.Borders.Bottom.LineWidth = format.Borders.Left.LineWidth = borderWidth;
                }

                // One to four tokens map to sides in top, right, bottom, left order. For example,
                // "solid dotted" sets top and bottom from the first token and left and right from
                // the second. Any other count changes no border type.
                switch (styles.Length)
                {
                    case 1:
                        format.Borders.Top.BorderType = format.Borders.Right.BorderType =
                            format.Borders.Bottom.BorderType = format.Borders.Left.BorderType = ParseBorderStyle(styles[0]);
                        break;
                    case 2:
                        format.Borders.Top.BorderType = format.Borders.Bottom.BorderType = ParseBorderStyle(styles[0]);
                        format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                        break;
                    case 3:
                        format.Borders.Top.BorderType = ParseBorderStyle(styles[0]);
                        format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                        format.Borders.Bottom.BorderType = ParseBorderStyle(styles[2]);
                        break;
                    case 4:
                        format.Borders.Top.BorderType = ParseBorderStyle(styles[0]);
                        format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                        format.Borders.Bottom.BorderType = ParseBorderStyle(styles[2]);
                        format.Borders.Left.BorderType = ParseBorderStyle(styles[3]);
                        break;
                }

                // When an all-side style was recorded, it is cleared and replaced by the four
                // per-side types just set.
                if (borders.AllStyle != BorderStyle.None)
                {
                    borders.AllStyle = BorderStyle.None;
                    borders.LeftStyle = format.Borders.Left.BorderType;
                    borders.RightStyle = format.Borders.Right.BorderType;
                    borders.TopStyle = format.Borders.Top.BorderType;
                    borders.BottomStyle = format.Borders.Bottom.BorderType;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                ApplyBorderStyle(name, value, format.Borders.Left);
                ApplyBorderStyle(name, value, format.Borders.Right);
                ApplyBorderStyle(name, value, format.Borders.Top);
                ApplyBorderStyle(name, value, format.Borders.Bottom);
                // The top side stands for all four sides here, because the same value was applied
                // to each of them above.
                borders.LeftColor = borders.RightColor = borders.TopColor = borders.BottomColor = format.Borders.Top.Color;
                borders.LeftStyle = borders.RightStyle = borders.TopStyle = borders.BottomStyle = format.Borders.Top.BorderType;
                if (borders.LeftStyle != BorderStyle.None || format.Borders.Top.LineWidth != 0f)
                {
                    borders.LeftWidth = borders.RightWidth = borders.TopWidth = borders.BottomWidth = format.Borders.Top.LineWidth;
                }
                else
                {
                    // -1 is written when the style is None and the width is 0, which marks the
                    // per-side widths as unset.
                    borders.LeftWidth = borders.RightWidth = borders.TopWidth = borders.BottomWidth = -1f;
                }

                // The all-side fields go back to their unset values: Color.Empty, None and -1.
                borders.AllColor = Color.Empty;
                borders.AllStyle = BorderStyle.None;
                borders.AllWidth = -1f;
            }
            else if (name == ColumnCollection.b("", 14))
            {
                if (value == ColumnCollection.b("", 14))
                {
                    // Only one specific value sets CellSpacingEx to -1. Any other value changes
                    // nothing.
                    format.CellSpacingEx = -1f;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                if (value == ColumnCollection.b("", 14))
                {
                    format.Hidden = true;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                GetOrCreateCurrentElement().SetColor(ColorParser.ewr(value));
            }
            else if (name == ColumnCollection.b("", 14))
            {
                GetOrCreateCurrentElement().SetAlignment(ParseHorizontalAlignment(value));
            }
            else if (name == ColumnCollection.b("", 14))
            {
                // Matches of a constant pattern are removed before the value is normalized and
                // converted to a number.
                Regex regex = new Regex(ColumnCollection.b("", 14), RegexOptions.IgnoreCase);
                value = regex.Replace(value, string.Empty).Trim();
                float indent = Convert.ToSingle(NormalizeMeasure(value));
                // An indent of 0 leaves LeftIndent unchanged rather than resetting it.
                if (indent != 0f)
                {
                    format.LeftIndent = indent;
                }
            }
            else if (name == ColumnCollection.b("", 14))
            {
                if (value.ToLower() == ColumnCollection.b("", 14))
                {
                    GetOrCreateCurrentElement().SetIsSmallCaps(true);
                }
            }
            else
            {
                // Any name that matches no branch above is handed to borders.ParseBorders together
                // with its value.
                borders.ParseBorders(name, value);
            }
        }
    }

    /// <summary>
    /// Walks outward from a table nested in a cell. Each enclosing table whose preferred width is
    /// Auto or None gets 100 percent with auto-resize off. For example, if table A is in a cell of
    /// B, and B is in a cell of C, then B and then C are checked.
    /// </summary>
    private void ApplyTableWidth(Table table)
    {
        Table current = table;
        while (current != null && current.IsInCell)
        {
            // The path goes from the owning cell to its row and then to that row's table, which is
            // the next table outward.
            Table outer = (current.Owner as TableCell).OwnerRow.OwnerTable;
            if (outer.PreferredTableWidth.aewr() == FtsWidth.Auto || outer.PreferredTableWidth.aewr() == FtsWidth.None)
            {
                outer.PreferredTableWidth.aewq(FtsWidth.Percentage);
                outer.PreferredTableWidth.aewq(100f);
                outer.TableFormat.IsAutoResized = false;
            }

            // The loop continues only while the outer table is itself inside a cell.
            current = outer.IsInCell ? outer : null;
        }
    }

    /// <summary>
    /// Reads a space-separated border value into one Border, handling each token in turn. The
    /// property argument is passed through by callers.
    /// </summary>
    private void ApplyBorderStyle(string property, string value, Border border)
    {
        string[] styleNames = new string[]
        {
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2),
            ColumnCollection.b("", 2)
        };
        // Splitting on single spaces without removing empty entries means a double space yields an
        // empty token. That token reaches the final else branch.
        string[] tokens = value.Split(new char[] { ' ' });

        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].StartsWith(ColumnCollection.b("", 2)))
            {
                border.Color = ColorParser.ewr(tokens[i]);
            }
            else if (tokens[i].StartsWith(ColumnCollection.b("", 2)))
            {
                // Tokens are joined without their spaces until one ends with a constant. The
                // joined text is then parsed as one color, and the outer loop continues after the
                // token that ended it.
                string colorText = string.Empty;
                while (i < tokens.Length)
                {
                    colorText += tokens[i];
                    if (tokens[i].EndsWith(ColumnCollection.b("", 2)))
                    {
                        break;
                    }

                    i++;
                }

                border.Color = ColorParser.ewr(colorText);
            }
            else if (IsLengthValue(tokens[i]))
            {
                border.LineWidth = ParseBorderWidth(tokens[i]);
            }
            else
            {
                // IsItalicText serves as the match flag here. It is set when the token equals any
                // of the ten names and reset right after the border type is applied, so it stays
                // false between tokens.
                for (int j = 0; j < styleNames.Length; j++)
                {
                    if (tokens[i] == styleNames[j])
                    {
                        IsItalicText = true;
                    }
                }

                if (IsItalicText)
                {
                    border.BorderType = ParseBorderStyle(tokens[i]);
                    IsItalicText = false;
                }
                else
                {
                    // A token that is not a prefixed color, not a length and not a known style
                    // name is parsed as a color.
                    border.Color = ColorParser.ewr(tokens[i]);
                }
            }
        }
    }
}
