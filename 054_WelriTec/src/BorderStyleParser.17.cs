/*
 * Maps the attributes and inline style text of a table element onto the current table: its row
 * format, preferred width, the column layout's maximum width and a shared border set.
 * ApplyTableNode walks the node's attributes through a lazily built name-to-case index and keeps
 * the style attribute aside. It then passes that attribute and the node's style text to
 * ApplyCssProperty, which splits them into property/value pairs. Border side values go to
 * ApplyBorderProperty, and unknown properties go to the border set. The border set is copied onto
 * the row format only at the very end, and nothing happens unless currentTable is already set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    /// <summary>
    /// Reads each attribute of the table node in turn, so when an attribute name repeats, the later
    /// one wins. Width, color, padding, spacing, shading, background and alignment are written at
    /// once, but the style attribute is only remembered and handled after the loop.
    /// </summary>
    private void ApplyTableNode(XmlNode node, ColumnLayout layout, BorderSet borders)
    {
        // Every branch below writes through currentTable, so a node seen outside a table is
        // ignored.
        if (currentTable == null)
        {
            return;
        }

        RowFormat format = currentTable.TableFormat;
        XmlAttribute styleAttribute = null;
        foreach (XmlAttribute attribute in node.Attributes)
        {
            // Names are lowercased before lookup, so only lowercase index keys can ever match.
            string name = attribute.Name.ToLower();
            // The index is built once, on the first attribute processed, and then shared through
            // LookupTables by later calls. Dictionary.Add throws on a duplicate key, so the ten
            // keys must stay distinct.
            if (LookupTables.TableAttributeIndex == null)
            {
                Dictionary<string, int> index = new Dictionary<string, int>(10);
                index.Add(ClipboardData.b("", 13), 0);
                index.Add(ClipboardData.b("", 13), 1);
                index.Add(ClipboardData.b("", 13), 2);
                index.Add(ClipboardData.b("", 13), 3);
                index.Add(ClipboardData.b("", 13), 4);
                index.Add(ClipboardData.b("", 13), 5);
                index.Add(ClipboardData.b("", 13), 6);
                index.Add(ClipboardData.b("", 13), 7);
                index.Add(ClipboardData.b("", 13), 8);
                index.Add(ClipboardData.b("", 13), 9);
                LookupTables.TableAttributeIndex = index;
            }

            int key;
            if (!LookupTables.TableAttributeIndex.TryGetValue(name, out key))
            {
                // Attributes not in the index are skipped entirely; they do not reach the border
                // set.
                continue;
            }

            switch (key)
            {
                case (0):
                {
                    borders.AllWidth = Convert.ToSingle(ConvertMeasurement(attribute.Value));
                    // A converted width of exactly zero is replaced by -1 with style None and an
                    // empty color, rather than being kept as a zero width.
                    if (borders.AllWidth == 0f)
                    {
                        borders.AllWidth = -1f;
                        borders.AllBorderStyle = BorderStyle.None;
                        borders.AllColor = Color.Empty;
                    }

                    break; 
                }
                case (1):
                {
                    borders.AllColor = ColorParser.Parse(attribute.Value);
                    break; 
                }
                case (2):
                {
                    format.Paddings.All = Convert.ToSingle(ConvertMeasurement(attribute.Value));
                    break; 
                }
                case (3):
                {
                    format.CellSpacing = Convert.ToSingle(ConvertMeasurement(attribute.Value));
                    break; 
                }
                case (4):
                {
                    // Only the reference is kept; ApplyCssProperty reads it after the loop, so its
                    // value is applied after all plain attributes.
                    styleAttribute = attribute;
                    break; 
                }
                case (5):
                {
                    ApplyRowShading(format, attribute.Value);
                    break; 
                }
                // Two different attribute names share this branch and both set the row background
                // color.
                case (6):
                case (7):
                {
                    format.BackColor = ColorParser.Parse(attribute.Value);
                    break; 
                }
                case (8):
                {
                    // Any value other than the two recognized ones, including an empty one, falls
                    // through to left alignment.
                    string align = attribute.Value.ToLower();
                    if (align == ClipboardData.b("", 13))
                    {
                        currentTable.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    }
                    else if (align == ClipboardData.b("", 13))
                    {
                        currentTable.TableFormat.HorizontalAlignment = RowAlignment.Right;
                    }
                    else
                    {
                        currentTable.TableFormat.HorizontalAlignment = RowAlignment.Left;
                    }

                    break; 
                }
                case (9):
                {
                    // There are three width forms. An exact match turns on auto-resize with an
                    // Auto width of 0. A value containing the marker becomes a percentage.
                    // Anything else is treated as a measurement. SetWidth is called with the unit
                    // type first and then with the number.
                    if (attribute.Value.ToLower() == ClipboardData.b("", 13))
                    {
                        currentTable.TableFormat.IsAutoResized = true;
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Auto);
                        currentTable.PreferredTableWidth.SetWidth(0f);
                    }
                    else if (attribute.Value.Contains(ClipboardData.b("", 13)))
                    {
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Percentage);
                        // The marker is removed and the rest is parsed as the percentage, so a
                        // value made of 50 plus the marker gives 50. A non-numeric remainder makes
                        // Convert.ToSingle throw.
                        currentTable.PreferredTableWidth.SetWidth(Convert.ToSingle(attribute.Value.Replace(ClipboardData.b("", 13), string.Empty)));
                        currentTable.TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        // The measurement is stored as the layout's maximum width and, multiplied
                        // by 20, as the preferred width; a converted value of 36 becomes 720.
                        layout.MaxWidth = Convert.ToSingle(ConvertMeasurement(attribute.Value));
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Point);
                        currentTable.PreferredTableWidth.SetWidth(Convert.ToSingle(ConvertMeasurement(attribute.Value)) * 20f);
                        currentTable.TableFormat.IsAutoResized = false;
                    }

                    break; 
                }
            }
        }

        // The node's style text is combined with the saved style attribute. The border set is
        // applied to the row last, so it holds both attribute-derived and style-derived border
        // values.
        string style = FragmentWriter.GetStyle(node);
        ApplyCssProperty(styleAttribute, style, borders, layout);
        borders.ApplyToRow(format);
    }

    /// <summary>
    /// Joins the given style text with the saved attribute's value, but only when that attribute's
    /// name matches, then applies each property/value pair to the row format, the table width, the
    /// layout or the border set.
    /// </summary>
    private void ApplyCssProperty(XmlAttribute styleAttribute, string style, BorderSet borders, ColumnLayout layout)
    {
        string text = style;
        if (styleAttribute != null && styleAttribute.Name.ToLower() == ClipboardData.b("", 14))
        {
            text += styleAttribute.Value;
        }

        // Null, empty or whitespace-only text leaves everything unchanged.
        if (string.IsNullOrEmpty(text) || (text = text.Trim()).Length == 0)
        {
            return;
        }

        RowFormat format = currentTable.TableFormat;
        // Splitting on both ';' and ':' makes the parts alternate between property and value. For
        // example, "a:b;c:d;" becomes ["a","b","c","d",""], and the loop bound drops the trailing
        // unpaired part. A value that itself contains ':' shifts every later pair.
        string[] parts = text.Split(new char[] {
                    ';',
                    ':'
                });
        for (int i = 0; i < parts.Length - 1; i += 2)
        {
            string property = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            // Values equal to this particular string are skipped before the property is looked up.
            if (value == ClipboardData.b("", 14))
            {
                continue;
            }

            // Built lazily and shared like the attribute index, with fifteen keys that must be
            // distinct.
            if (LookupTables.TableStyleIndex == null)
            {
                Dictionary<string, int> index = new Dictionary<string, int>(15);
                index.Add(ClipboardData.b("", 14), 0);
                index.Add(ClipboardData.b("", 14), 1);
                index.Add(ClipboardData.b("", 14), 2);
                index.Add(ClipboardData.b("", 14), 3);
                index.Add(ClipboardData.b("", 14), 4);
                index.Add(ClipboardData.b("", 14), 5);
                index.Add(ClipboardData.b("", 14), 6);
                index.Add(ClipboardData.b("", 14), 7);
                index.Add(ClipboardData.b("", 14), 8);
                index.Add(ClipboardData.b("", 14), 9);
                index.Add(ClipboardData.b("", 14), 10);
                index.Add(ClipboardData.b("", 14), 11);
                index.Add(ClipboardData.b("", 14), 12);
                index.Add(ClipboardData.b("", 14), 13);
                index.Add(ClipboardData.b("", 14), 14);
                LookupTables.TableStyleIndex = index;
            }

            int key;
            if (!LookupTables.TableStyleIndex.TryGetValue(property, out key))
            {
                // Properties not in the index are handed to the border set to interpret.
                borders.ParseAttributes(property, value);
                continue;
            }

            switch (key)
            {
                case (0):
                {
                    ApplyRowShading(format, value);
                    break; 
                }
                case (1):
                case (2):
                {
                    format.BackColor = ColorParser.Parse(value);
                    break; 
                }
                // This follows the same three width forms as the attribute path, except that the
                // percentage branch leaves IsAutoResized as it was.
                case (3):
                {
                    if (value.ToLower() == ClipboardData.b("", 14))
                    {
                        currentTable.TableFormat.IsAutoResized = true;
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Auto);
                        currentTable.PreferredTableWidth.SetWidth(0f);
                    }
                    else if (!value.Contains(ClipboardData.b("", 14)))
                    {
                        float width = Convert.ToSingle(ConvertMeasurement(value));
                        layout.MaxWidth = width;
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Point);
                        // The width is converted once and reused, so MaxWidth gets the converted
                        // value and the preferred width gets that value times 20.
                        currentTable.PreferredTableWidth.SetWidth(width * 20f);
                        currentTable.TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        currentTable.PreferredTableWidth.SetWidth(FtsWidth.Percentage);
                        currentTable.PreferredTableWidth.SetWidth(Convert.ToSingle(value.Replace(ClipboardData.b("", 14), string.Empty)));
                    }

                    break; 
                }
                case (4):
                {
                    // These write straight to the row's borders, not to the border set that
                    // ApplyTableNode copies onto the row afterwards.
                    format.Borders.LineWidth = Convert.ToSingle(ConvertMeasurement(value));
                    break; 
                }
                case (5):
                {
                    format.Borders.Color = ColorParser.Parse(value);
                    break; 
                }
                case (6):
                {
                    ApplyBorderProperty(property, value, format.Borders.Bottom);
                    break; 
                }
                case (7):
                {
                    ApplyBorderProperty(property, value, format.Borders.Top);
                    break; 
                }
                case (8):
                {
                    ApplyBorderProperty(property, value, format.Borders.Left);
                    break; 
                }
                case (9):
                {
                    ApplyBorderProperty(property, value, format.Borders.Right);
                    break; 
                }
                case (10):
                {
                    // Space-separated style values are assigned to the sides in box order. One
                    // value sets all four sides. Two values set top/bottom, then left/right. Three
                    // set top, then left/right, then bottom. Four set top, right, bottom and left.
                    // For "a b", top and bottom get a while left and right get b, and any other
                    // count changes nothing.
                    string[] styles = value.Split(new char[] {
                                ' '
                            }, StringSplitOptions.RemoveEmptyEntries);
                    switch (styles.Length)
                    {
                        case (1):
                        {
                            format.Borders.Top.BorderType = format.Borders.Right.BorderType = format.Borders.Bottom.BorderType = format.Borders.Left.BorderType = ParseBorderStyle(styles[0]);
                            break; 
                        }
                        case (2):
                        {
                            format.Borders.Top.BorderType = format.Borders.Bottom.BorderType = ParseBorderStyle(styles[0]);
                            format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                            break; 
                        }
                        case (3):
                        {
                            format.Borders.Top.BorderType = ParseBorderStyle(styles[0]);
                            format.Borders.Left.BorderType = format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                            format.Borders.Bottom.BorderType = ParseBorderStyle(styles[2]);
                            break; 
                        }
                        case (4):
                        {
                            format.Borders.Top.BorderType = ParseBorderStyle(styles[0]);
                            format.Borders.Right.BorderType = ParseBorderStyle(styles[1]);
                            format.Borders.Bottom.BorderType = ParseBorderStyle(styles[2]);
                            format.Borders.Left.BorderType = ParseBorderStyle(styles[3]);
                            break; 
                        }
                    }

                    break; 
                }
                case (11):
                {
                    // The same value is parsed once for each of the four sides, so every side ends
                    // up with identical color, width and type.
                    ApplyBorderProperty(property, value, format.Borders.Left);
                    ApplyBorderProperty(property, value, format.Borders.Right);
                    ApplyBorderProperty(property, value, format.Borders.Top);
                    ApplyBorderProperty(property, value, format.Borders.Bottom);
                    break; 
                }
                case (12):
                {
                    // Only this exact value changes cell spacing, setting it to -1; every other
                    // value is ignored.
                    if (value == ClipboardData.b("", 14))
                    {
                        format.CellSpacing = -1f;
                    }

                    break; 
                }
                case (13):
                {
                    if (value == ClipboardData.b("", 14))
                    {
                        format.Hidden = true;
                    }

                    break; 
                }
                case (14):
                {
                    // This one sets the color on the current element, not on the table's row
                    // format.
                    GetCurrentElement().Color(ColorParser.Parse(value));
                    break; 
                }
                default:
                {
                    borders.ParseAttributes(property, value);
                    break; 
                }
            }
        }
    }

    /// <summary>
    /// Classifies each space-separated token of value and writes it to the given side. A token with
    /// the prefix is a hex color, a token with a length unit is a width, a listed style name sets
    /// the border type, and any other token is parsed as a color. Tokens are applied in order, so a
    /// later token of the same kind overwrites an earlier one.
    /// </summary>
    private void ApplyBorderProperty(string property, string value, Border border)
    {
        string[] styleNames = new string[10] {
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13),
                            ClipboardData.b("", 13)
                        };
        // There is no RemoveEmptyEntries, so consecutive spaces produce empty tokens, and these
        // reach the final branch.
        string[] parts = value.Split(new char[] {
                        ' '
                    });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].StartsWith(ClipboardData.b("", 13)))
            {
                parts[i] = parts[i].Replace(ClipboardData.b("", 13), string.Empty);
                // After the prefix is removed, three two-digit hex pairs give red, green and blue;
                // "ff8000" gives 255, 128 and 0. Fewer than six remaining characters make
                // Substring throw.
                int red = int.Parse(parts[i].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
                    green = int.Parse(parts[i].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
                    blue = int.Parse(parts[i].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                border.Color = Color.FromArgb(red, green, blue);
            }
            else if (HasLengthUnit(parts[i]))
            {
                border.LineWidth = ParseLengthToPoints(parts[i]);
            }
            else
            {
                // InHeading serves here as a temporary match flag. It is set when the token equals
                // a style name and cleared once the border type is applied.
                foreach (string styleName in styleNames)
                {
                    if (parts[i] == styleName)
                    {
                        InHeading = true;
                    }
                }

                if (!InHeading)
                {
                    border.Color = ColorParser.Parse(parts[i]);
                }
                else
                {
                    border.BorderType = ParseBorderStyle(parts[i]);
                    InHeading = false;
                }
            }
        }
    }

    private float ConvertPixelStringToPoints(string value)
    {
        // A matching two-character suffix is removed before the rest is parsed as a float pixel
        // count and converted.
        if (value.EndsWith(ClipboardData.b("", 19)))
        {
            value = value.Substring(0, value.Length - 2);
        }

        float pixels = Convert.ToSingle(value);
        return PointsConverter.FromPixel(pixels);
    }

    /// <summary>
    /// Four lowercase comparisons map to Top, Middle (two of them) and Bottom. Any unmatched value
    /// returns Top.
    /// </summary>
    private VerticalAlignment ParseVerticalAlignment(string value)
    {
        string alignment = value.ToLower();
        if (alignment == null)
        {
            return VerticalAlignment.Top;
        }

        if (alignment == ClipboardData.b("", 13))
        {
            return VerticalAlignment.Top;
        }

        if (alignment == ClipboardData.b("", 13))
        {
            return VerticalAlignment.Middle;
        }

        if (alignment == ClipboardData.b("", 13))
        {
            return VerticalAlignment.Middle;
        }

        if (alignment == ClipboardData.b("", 13))
        {
            return VerticalAlignment.Bottom;
        }

        return VerticalAlignment.Top;
    }
}
