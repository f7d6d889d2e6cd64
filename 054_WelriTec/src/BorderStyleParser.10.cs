/*
 * Reads an XML node's inline style text, splits it into name and value entries, and applies each
 * recognized entry to a new element context obtained from EnterContext. Each name is matched
 * against a static table of 45 names that is built on first use, and the name's index selects a
 * switch branch; names not in the table are skipped. Most branches normalize the value and then
 * set font, paragraph, indent, spacing or border settings on the context. Some set parser flags
 * that outlive the context (IsFirstChild, IsLastChild, SkipWhitespace, InPreformatted), and one
 * can report a page break to the caller through the ref argument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    /// <summary>
    /// Returns false without entering a context when the node gives no style text. Otherwise it
    /// returns true after the loop, whether or not any entry was recognized. pageBreak is only ever
    /// set to true here, never cleared, so the caller's earlier value survives when no entry asks
    /// for a break.
    /// </summary>
    private bool ParseElementStyle(XmlNode node, ref bool pageBreak)
    {
        int textKey = 1;
        // The node's style text comes first and the attribute value is appended after it. When
        // both name the same setting, the attribute's entry is processed later and its assignment
        // replaces the earlier one. Steps that add rather than assign, such as adding left indent
        // to Spacing, apply once per entry instead.
        string styleText = string.Concat(HtmlTextReader.GetStyleText(node), GetAttributeValue(node, ClipboardData.GetString("", textKey)));
        // tagName guards against a null name. The indent branches compare it to decide whether the
        // left indent also feeds Spacing.
        string tagName = node.Name != null ? node.Name.ToLower() : string.Empty;
        if (styleText.Length == 0)
        {
            return false;
        }
        // The context is entered only after the empty check, so a false return means EnterContext
        // was not called for this node.
        ElementContext context = EnterContext();
        // The border branches below write into this new BorderSet. Sides that no entry mentions
        // keep whatever the BorderSet constructor gave them.
        context.Borders = new BorderSet(null);
        // Splitting on both ';' and ':' flattens name:value;name:value text into alternating
        // entries. An even index holds a name and the next index holds its value.
        string[] parts = styleText.Split(new char[]
        {
            ';',
            ':'
        });
        char[] separator = new char[]
        {
            ' '
        };
        int count = parts.Length;
        // Steps two entries at a time and stops unless a full pair remains. Example: "a:1;b:2;"
        // splits into five entries, the last one empty, so count - 1 is 4. i takes only 0 and 2,
        // and the trailing empty entry is never read as a name.
        for (int i = 0; i < count - 1; i += 2)
        {
            // Both halves are lowercased and trimmed because the lookup uses the dictionary's
            // default comparer, which matches exactly and by case. Every branch therefore sees
            // lowercase text, including font names and colors.
            string name = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            if (name == null)
            {
                continue;
            }
            // The table is built on the first pass and kept in a static field, so later entries
            // and later calls reuse it. Each name maps to its insertion position, 0 through 44,
            // and that number is the case label that handles it.
            if (LookupTables.NamedValues == null)
            {
                // The capacity of 45 matches the number of Add calls, so filling the table does
                // not need to grow it.
                Dictionary<string, int> names = new Dictionary<string, int>(45);
                names.Add(ClipboardData.GetString("", textKey), 0);
                names.Add(ClipboardData.GetString("", textKey), 1);
                names.Add(ClipboardData.GetString("", textKey), 2);
                names.Add(ClipboardData.GetString("", textKey), 3);
                names.Add(ClipboardData.GetString("", textKey), 4);
                names.Add(ClipboardData.GetString("", textKey), 5);
                names.Add(ClipboardData.GetString("", textKey), 6);
                names.Add(ClipboardData.GetString("", textKey), 7);
                names.Add(ClipboardData.GetString("", textKey), 8);
                names.Add(ClipboardData.GetString("", textKey), 9);
                names.Add(ClipboardData.GetString("", textKey), 10);
                names.Add(ClipboardData.GetString("", textKey), 11);
                names.Add(ClipboardData.GetString("", textKey), 12);
                names.Add(ClipboardData.GetString("", textKey), 13);
                names.Add(ClipboardData.GetString("", textKey), 14);
                names.Add(ClipboardData.GetString("", textKey), 15);
                names.Add(ClipboardData.GetString("", textKey), 16);
                names.Add(ClipboardData.GetString("", textKey), 17);
                names.Add(ClipboardData.GetString("", textKey), 18);
                names.Add(ClipboardData.GetString("", textKey), 19);
                names.Add(ClipboardData.GetString("", textKey), 20);
                names.Add(ClipboardData.GetString("", textKey), 21);
                names.Add(ClipboardData.GetString("", textKey), 22);
                names.Add(ClipboardData.GetString("", textKey), 23);
                names.Add(ClipboardData.GetString("", textKey), 24);
                names.Add(ClipboardData.GetString("", textKey), 25);
                names.Add(ClipboardData.GetString("", textKey), 26);
                names.Add(ClipboardData.GetString("", textKey), 27);
                names.Add(ClipboardData.GetString("", textKey), 28);
                names.Add(ClipboardData.GetString("", textKey), 29);
                names.Add(ClipboardData.GetString("", textKey), 30);
                names.Add(ClipboardData.GetString("", textKey), 31);
                names.Add(ClipboardData.GetString("", textKey), 32);
                names.Add(ClipboardData.GetString("", textKey), 33);
                names.Add(ClipboardData.GetString("", textKey), 34);
                names.Add(ClipboardData.GetString("", textKey), 35);
                names.Add(ClipboardData.GetString("", textKey), 36);
                names.Add(ClipboardData.GetString("", textKey), 37);
                names.Add(ClipboardData.GetString("", textKey), 38);
                names.Add(ClipboardData.GetString("", textKey), 39);
                names.Add(ClipboardData.GetString("", textKey), 40);
                names.Add(ClipboardData.GetString("", textKey), 41);
                names.Add(ClipboardData.GetString("", textKey), 42);
                names.Add(ClipboardData.GetString("", textKey), 43);
                names.Add(ClipboardData.GetString("", textKey), 44);
                // The table is published only after every name has been added, so
                // LookupTables.NamedValues never points to a half-filled dictionary.
                LookupTables.NamedValues = names;
            }
            int index;
            // An unrecognized name leaves the context untouched, and the loop moves on to the next
            // pair.
            if (!LookupTables.NamedValues.TryGetValue(name, out index))
            {
                continue;
            }
            // elementName, values and size are declared outside the switch so that several
            // branches can share them. Each branch assigns them before reading them.
            string elementName;
            string[] values;
            float size;
            switch (index)
            {
                case 0:
                    // Most branches repeat this pattern: when the value contains a fixed token,
                    // every occurrence of that token is removed before the value is interpreted.
                    // Here the remaining text, already lowercased, becomes the font name.
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.FontName(value);
                    break;
                case 1:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Either of two values hides the text, and a third value sets strikethrough
                    // instead. A value that matches none of them leaves both settings as they
                    // were.
                    if (value == ClipboardData.GetString("", textKey) || value == ClipboardData.GetString("", textKey))
                    {
                        context.Hidden(true);
                    }
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        context.Strikethrough(true);
                    }
                    break;
                case 2:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Only one exact value turns bold off. Any other value, including one that
                    // nothing recognizes, turns bold on.
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        context.Bold(false);
                    }
                    else
                    {
                        context.Bold(true);
                    }
                    break;
                case 3:
                    // The result depends on the vertical alignment the context holds when this
                    // entry is reached. An entry handled by case 10 earlier in the same style text
                    // therefore changes how this size is stored.
                    if (context.VerticalAlignment() == SubSuperScript.None)
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        // One particular value stores a fixed size of 10 without calling
                        // ParseRoundedFontSize. Any other value is passed to it together with the
                        // context's current size.
                        if (value == ClipboardData.GetString("", textKey))
                        {
                            context.FontSize(10f);
                        }
                        else
                        {
                            context.FontSize(ParseRoundedFontSize(value, context.FontSize()));
                        }
                    }
                    else
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        if (value == ClipboardData.GetString("", textKey))
                        {
                            context.FontSize(10f);
                        }
                        else
                        {
                            // Doubling happens only while a sub or superscript alignment is set.
                            // For example, if ParseRoundedFontSize returns 7, the context receives
                            // 14.
                            context.FontSize(ParseRoundedFontSize(value, context.FontSize()) * 2f);
                        }
                    }
                    break;
                case 4:
                    // Convert.ToSingle parses the text that ConvertMeasurement returns, and the
                    // cast to short drops the fraction toward zero. So 12.7 becomes 12 and -3.9
                    // becomes -3; case 5 converts its value the same way.
                    context.Scale((short)Convert.ToSingle(ConvertMeasurement(value)));
                    break;
                case 5:
                    context.Position((short)Convert.ToSingle(ConvertMeasurement(value)));
                    break;
                case 6:
                    // IsFirstChild and IsLastChild are parser members, not context settings. They
                    // persist after this element's context and are not reset anywhere in this
                    // method.
                    if (value == ClipboardData.GetString("", textKey) || value == ClipboardData.GetString("", textKey))
                    {
                        IsFirstChild = true;
                    }
                    break;
                case 7:
                    // Any value sets IsLastChild, because the value is not inspected.
                    IsLastChild = true;
                    break;
                case 8:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // One exact value turns on shadow. Every other value is treated as a
                    // measurement for character scale and parsed with the invariant culture, so
                    // the decimal separator is a dot whatever the thread culture.
                    if (value != ClipboardData.GetString("", textKey))
                    {
                        context.CharacterScale(float.Parse(ConvertMeasurement(value), CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        context.Shadow(true);
                    }
                    break;
                case 9:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // ParseHorizontalAlignment receives the context's current alignment along with
                    // the stripped value.
                    context.SetAlignment(ParseHorizontalAlignment(value, context.GetAlignment()));
                    break;
                case 10:
                    // The alignment set here affects only font size entries processed after it,
                    // through the check in case 3.
                    context.VerticalAlignment(ParseSubSuperScript(value));
                    break;
                case 11:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // As in case 1, there are two independent checks: one value turns on italic
                    // and another turns on strikethrough.
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        context.Italic(true);
                    }
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        context.Strikethrough(true);
                    }
                    break;
                case 12:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Color(ColorParser.Parse(value));
                    break;
                case 13:
                    // Background image, image path and highlight entries are ignored for three
                    // specific element names, compared against the node's own name lowercased.
                    elementName = node.Name.ToLower();
                    if (elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey))
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        // LoadImageSource receives the context and applies the result itself;
                        // nothing is returned here.
                        LoadImageSource(context, value);
                    }
                    break;
                case 14:
                    elementName = node.Name.ToLower();
                    if (elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey))
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        // The path is taken from the value by ExtractBetweenDelimiters, and the
                        // image loads only when that path names an existing file, so a missing
                        // file leaves the picture unset. Image.FromFile keeps the file open while
                        // the image lives, and the image is handed to the context without being
                        // disposed here.
                        string imagePath = ExtractBetweenDelimiters(value);
                        if (System.IO.File.Exists(imagePath))
                        {
                            context.Picture(System.Drawing.Image.FromFile(imagePath));
                        }
                    }
                    break;
                case 15:
                    elementName = node.Name.ToLower();
                    if (elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey) && elementName != ClipboardData.GetString("", textKey))
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        // The highlight color is parsed from the stripped, lowercased value in the
                        // same way as the text color in case 12.
                        context.HighlightColor(ColorParser.Parse(value));
                    }
                    break;
                case 16:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // The length goes through ConvertMeasurement before Convert.ToSingle, so the
                    // stored indent is in whatever unit ConvertMeasurement produces.
                    context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(value)));
                    // For three tag names, the new left indent is also added to Spacing. Because
                    // this adds rather than assigns, entries accumulate: two such entries
                    // converting to 10 and 20 raise Spacing by 30 above its previous value.
                    if (tagName == ClipboardData.GetString("", textKey) || tagName == ClipboardData.GetString("", textKey) || tagName == ClipboardData.GetString("", textKey))
                    {
                        context.Spacing(context.Spacing() + context.GetLeftIndent());
                    }
                    break;
                case 17:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.SetRightIndent(Convert.ToSingle(ConvertMeasurement(value)));
                    break;
                case 18:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.SetFirstLineIndent(Convert.ToSingle(ConvertMeasurement(value)));
                    break;
                case 19:
                    // One exact value stores -1 instead of a converted length; any other value is
                    // stripped and converted. Case 20 does the same for space after.
                    if (value.ToLower() == ClipboardData.GetString("", textKey))
                    {
                        context.SetSpaceBefore(-1f);
                    }
                    else
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(value)));
                    }
                    break;
                case 20:
                    if (value.ToLower() == ClipboardData.GetString("", textKey))
                    {
                        context.SetSpaceAfter(-1f);
                    }
                    else
                    {
                        if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                        {
                            value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                        }
                        context.SetSpaceAfter(Convert.ToSingle(ConvertMeasurement(value)));
                    }
                    break;
                case 21:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // This split does not use RemoveEmptyEntries, unlike cases 31 and 36, so
                    // repeated spaces produce extra entries. More than four entries match no case
                    // and leave the settings unchanged.
                    values = value.Split(separator);
                    switch (values.Length)
                    {
                        // One value sets space before, first-line indent, space after and left
                        // indent all at once. With two values, the first drives both spacings and
                        // the second drives both indents, so "6 12" gives 6 before and after and
                        // 12 for both indents after conversion. With three, the middle value
                        // drives both indents. With four, each value goes to its own setting.
                        case 1:
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetFirstLineIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetSpaceAfter(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            break;
                        case 2:
                            size = Convert.ToSingle(ConvertMeasurement(values[0]));
                            context.SetSpaceAfter(size);
                            context.SetSpaceBefore(size);
                            size = Convert.ToSingle(ConvertMeasurement(values[1]));
                            context.SetFirstLineIndent(size);
                            context.SetLeftIndent(size);
                            break;
                        case 3:
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[0])));
                            size = Convert.ToSingle(ConvertMeasurement(values[1]));
                            context.SetFirstLineIndent(size);
                            context.SetLeftIndent(size);
                            context.SetSpaceAfter(Convert.ToSingle(ConvertMeasurement(values[2])));
                            break;
                        case 4:
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetFirstLineIndent(Convert.ToSingle(ConvertMeasurement(values[1])));
                            context.SetSpaceAfter(Convert.ToSingle(ConvertMeasurement(values[2])));
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[3])));
                            break;
                    }
                    // This adds to Spacing as in case 16, using the left indent just set by
                    // whichever count branch ran, or the earlier left indent if none ran.
                    if (tagName == ClipboardData.GetString("", textKey) || tagName == ClipboardData.GetString("", textKey) || tagName == ClipboardData.GetString("", textKey))
                    {
                        context.Spacing(context.Spacing() + context.GetLeftIndent());
                    }
                    break;
                case 22:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // The side's members are passed by reference, so ParseBorder writes the color,
                    // width and style straight into this context's BorderSet. Cases 23 to 25 do
                    // the same for the top, left and right sides.
                    ParseBorder(value, ref context.Borders.BottomColor, ref context.Borders.BottomWidth, ref context.Borders.BottomStyle);
                    break;
                case 23:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    ParseBorder(value, ref context.Borders.TopColor, ref context.Borders.TopWidth, ref context.Borders.TopStyle);
                    break;
                case 24:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    ParseBorder(value, ref context.Borders.LeftColor, ref context.Borders.LeftWidth, ref context.Borders.LeftStyle);
                    break;
                case 25:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    ParseBorder(value, ref context.Borders.RightColor, ref context.Borders.RightWidth, ref context.Borders.RightStyle);
                    break;
                case 26:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Cases 26 to 30 differ only in which BorderSet member receives the parsed
                    // color.
                    context.Borders.AllColor = ColorParser.Parse(value);
                    break;
                case 27:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.LeftColor = ColorParser.Parse(value);
                    break;
                case 28:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.RightColor = ColorParser.Parse(value);
                    break;
                case 29:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.TopColor = ColorParser.Parse(value);
                    break;
                case 30:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.BottomColor = ColorParser.Parse(value);
                    break;
                case 31:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Empty entries are dropped, and widths follow the CSS box-shorthand order.
                    // One value goes to all sides. Two values go to top and bottom, then left and
                    // right. Three go to top, left and right, then bottom. Four go to top, right,
                    // bottom and left. Example: "1 3" gives top and bottom
                    // ParseLengthToPoints("1") and left and right ParseLengthToPoints("3").
                    values = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    switch (values.Length)
                    {
                        case 1:
                            // A single value is stored through AllWidth rather than by setting the
                            // four sides one by one.
                            context.Borders.AllWidth = ParseLengthToPoints(values[0]);
                            break;
                        case 2:
                            context.Borders.TopWidth = context.Borders.BottomWidth = ParseLengthToPoints(values[0]);
                            context.Borders.LeftWidth = context.Borders.RightWidth = ParseLengthToPoints(values[1]);
                            break;
                        case 3:
                            context.Borders.TopWidth = ParseLengthToPoints(values[0]);
                            context.Borders.LeftWidth = context.Borders.RightWidth = ParseLengthToPoints(values[1]);
                            context.Borders.BottomWidth = ParseLengthToPoints(values[2]);
                            break;
                        case 4:
                            context.Borders.TopWidth = ParseLengthToPoints(values[0]);
                            context.Borders.RightWidth = ParseLengthToPoints(values[1]);
                            context.Borders.BottomWidth = ParseLengthToPoints(values[2]);
                            context.Borders.LeftWidth = ParseLengthToPoints(values[3]);
                            break;
                    }
                    break;
                case 32:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Cases 32 to 35 each set a single side's width from the whole value through
                    // ParseLengthToPoints.
                    context.Borders.LeftWidth = ParseLengthToPoints(value);
                    break;
                case 33:
                    context.Borders.RightWidth = ParseLengthToPoints(value);
                    break;
                case 34:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.TopWidth = ParseLengthToPoints(value);
                    break;
                case 35:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.BottomWidth = ParseLengthToPoints(value);
                    break;
                case 36:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Styles use the same one-to-four ordering as the widths in case 31, converted
                    // through ParseBorderStyle, with a single value going to AllBorderStyle.
                    values = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    switch (values.Length)
                    {
                        case 1:
                            context.Borders.AllBorderStyle = ParseBorderStyle(values[0]);
                            break;
                        case 2:
                            context.Borders.TopStyle = context.Borders.BottomStyle = ParseBorderStyle(values[0]);
                            context.Borders.LeftStyle = context.Borders.RightStyle = ParseBorderStyle(values[1]);
                            break;
                        case 3:
                            context.Borders.TopStyle = ParseBorderStyle(values[0]);
                            context.Borders.LeftStyle = context.Borders.RightStyle = ParseBorderStyle(values[1]);
                            context.Borders.BottomStyle = ParseBorderStyle(values[2]);
                            break;
                        case 4:
                            context.Borders.TopStyle = ParseBorderStyle(values[0]);
                            context.Borders.RightStyle = ParseBorderStyle(values[1]);
                            context.Borders.BottomStyle = ParseBorderStyle(values[2]);
                            context.Borders.LeftStyle = ParseBorderStyle(values[3]);
                            break;
                    }
                    break;
                case 37:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Cases 37 to 40 each set a single side's style from the whole value.
                    context.Borders.LeftStyle = ParseBorderStyle(value);
                    break;
                case 38:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.RightStyle = ParseBorderStyle(value);
                    break;
                case 39:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.TopStyle = ParseBorderStyle(value);
                    break;
                case 40:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    context.Borders.BottomStyle = ParseBorderStyle(value);
                    break;
                case 41:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // The same value is parsed four times, once for each side, in the order right,
                    // left, bottom, top, so every side receives the same color, width and style.
                    ParseBorder(value, ref context.Borders.RightColor, ref context.Borders.RightWidth, ref context.Borders.RightStyle);
                    ParseBorder(value, ref context.Borders.LeftColor, ref context.Borders.LeftWidth, ref context.Borders.LeftStyle);
                    ParseBorder(value, ref context.Borders.BottomColor, ref context.Borders.BottomWidth, ref context.Borders.BottomStyle);
                    ParseBorder(value, ref context.Borders.TopColor, ref context.Borders.TopWidth, ref context.Borders.TopStyle);
                    break;
                case 42:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Only an exact match sets SkipWhitespace, a parser member that this method
                    // sets but never clears.
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        SkipWhitespace = true;
                    }
                    break;
                case 43:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    if (value == ClipboardData.GetString("", textKey))
                    {
                        // An exact match sets three things together: the parser's InPreformatted
                        // flag, an Always page break on the context, and the caller's pageBreak
                        // argument.
                        InPreformatted = true;
                        context.PageBreak(HtmlPageBreak.Always);
                        pageBreak = true;
                    }
                    break;
                case 44:
                    if (value.ToLower().Contains(ClipboardData.GetString("", textKey)))
                    {
                        value = value.Replace(ClipboardData.GetString("", textKey), string.Empty);
                    }
                    // Like case 21, this split keeps empty entries, but the order differs: left
                    // indent, space before, first-line indent, space after. With fewer values, the
                    // later settings are left untouched.
                    values = value.Split(separator);
                    switch (values.Length)
                    {
                        case 1:
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            break;
                        case 2:
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[1])));
                            break;
                        case 3:
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[1])));
                            context.SetFirstLineIndent(Convert.ToSingle(ConvertMeasurement(values[2])));
                            break;
                        case 4:
                            context.SetLeftIndent(Convert.ToSingle(ConvertMeasurement(values[0])));
                            context.SetSpaceBefore(Convert.ToSingle(ConvertMeasurement(values[1])));
                            context.SetFirstLineIndent(Convert.ToSingle(ConvertMeasurement(values[2])));
                            context.SetSpaceAfter(Convert.ToSingle(ConvertMeasurement(values[3])));
                            break;
                    }
                    break;
            }
        }
        // Reached after every complete pair has been examined, whether or not any of them matched
        // a table name.
        return true;
    }
}
