/*
 * Reads the inline style text of an HTML node and applies each recognised declaration to the
 * importer's current format snapshot, its border set, or the importer's row, cell and flag state.
 * The style text is split into alternating property and value pieces. Each property is looked up
 * in a static table, built on first use, whose position gives a handler number; unknown properties
 * are skipped. Handlers convert lengths through ConvertToPoints, colours through ColorParser, and
 * border pieces through ParseBorder, ParseBorderWidth and ParseBorderStyle, writing into the
 * snapshot returned by GetOrCreateContext. Declarations are applied in the order written, so a
 * later one overwrites an earlier one that sets the same value, and some handlers read state left
 * by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// Maps inline style property names to the index of their handler.
    /// </summary>
    private static Dictionary<string, int> stylePropertyIndices;

    /// <summary>
    /// Applies the inline style of the specified node to the current format.
    /// </summary>
    /// <param name="node">HTML node</param>
    /// <param name="pageBreak">Set to true when the style requests a page break</param>
    /// <returns>false if the node has no style; otherwise true</returns>
    private bool ApplyXmlNodeStyle(XmlNode node, ref bool pageBreak)
    {
        // The style text is the helper's result for the node followed directly by one attribute
        // value, with no separator added between them, so both sources are parsed as one
        // declaration list.
        string style = string.Concat(XmlNodeHelper2.fcu(node), GetAttributeValue(node, ClipboardData.b("", 5)));
        // The lower-cased element name is kept for the spacing handlers below, which raise line
        // spacing only for three particular element names; a null name becomes empty and so
        // matches none of them.
        string name = node.Name != null ? node.Name.ToLower() : string.Empty;
        // Returning before GetOrCreateContext means a node without style leaves the current format
        // and its borders untouched; the false result tells the caller that nothing was applied.
        if (style.Length == 0)
            return false;

        // All later handlers write into this one snapshot, so every declaration in the style
        // builds up the same format.
        FormatSnapshot format = GetOrCreateContext();
        // The border set is replaced on every styled node before any declaration is read, so
        // border colours, widths and styles from an earlier call on this snapshot do not carry
        // over; a style with no border declarations ends up with this fresh border set.
        format.borders = new BorderProperties(null);
        // Splitting on both ';' and ':' flattens the text into property, value, property, value,
        // and so on. For example "a:b;c:d" gives ["a","b","c","d"], read as the pairs (a,b) and
        // (c,d). A trailing ';' adds an empty last piece: "a:b;c:d;" has five pieces, the loop
        // runs only for i = 0 and 2, and the extra piece is ignored.
        string[] declarations = style.Split(new char[] { ';', ':' });
        // Used to split multi-part values into their space-separated items.
        char[] separator = new char[] { ' ' };
        // The index steps by two so that i always points at a property and i + 1 at its value; the
        // bound Length - 1 drops an odd trailing piece instead of reading past the array.
        for (int i = 0; i < declarations.Length - 1; i += 2)
        {
            string property = declarations[i].ToLower().Trim();
            string value = declarations[i + 1].ToLower().Trim();

            // The lookup table is built once, on the first declaration seen by any instance, and
            // then shared through the static field. The position of each name in the array is the
            // case number used by the switch below, so reordering or inserting names changes which
            // handler runs for every later name.
            if (stylePropertyIndices == null)
            {
                string[] names = new string[]
                {
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5),
                    ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5)
                };
                // Dictionary.Add throws on a repeated key, so every name in the array must be
                // distinct.
                Dictionary<string, int> indices = new Dictionary<string, int>(names.Length);
                for (int n = 0; n < names.Length; n++)
                    indices.Add(names[n], n);
                stylePropertyIndices = indices;
            }

            int index;
            // A property that is not in the table is ignored without error, and parsing goes on
            // with the next pair.
            if (!stylePropertyIndices.TryGetValue(property, out index))
                continue;

            string[] items;
            string tagName;
            // Most handlers first remove one fixed token from the value when it is present and
            // then interpret what is left. Handlers that take several values split the rest on
            // spaces and choose a mapping by the item count.
            switch (index)
            {
                case 0:
                    // The value is already lower-cased, so this test and the Replace match the
                    // token in lower case only; the stripped value is passed to FontName unchanged
                    // otherwise.
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.FontName(value);
                    break;
                case 1:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // Two different values turn underline on and a third turns strikethrough on;
                    // any other value changes neither, and nothing here turns either one off.
                    if (value == ClipboardData.b("", 5) || value == ClipboardData.b("", 5))
                        format.Underline(true);
                    if (value == ClipboardData.b("", 5))
                        format.Strikethrough(true);
                    break;
                case 2:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // One specific value clears bold and every other value, including an
                    // unrecognised one, sets it.
                    if (value == ClipboardData.b("", 5))
                        format.Bold(false);
                    else
                        format.Bold(true);
                    break;
                case 3:
                    // The choice depends on the vertical alignment already in the snapshot, so a
                    // sub/superscript declaration must come before the size in the same style to
                    // affect it. With sub/superscript set, a parsed size of 6 is stored as 12;
                    // without it, 6 is stored as 6. In both branches one special value sets a
                    // fixed size of 10.
                    if (format.VerticalAlignment() == SubSuperScript.None)
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        // ParseRoundedSize is given the current font size as its second argument,
                        // which it can use when working out the new size.
                        if (value == ClipboardData.b("", 5))
                            format.FontSize(10f);
                        else
                            format.FontSize(ParseRoundedSize(value, format.FontSize()));
                    }
                    else
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        if (value == ClipboardData.b("", 5))
                            format.FontSize(10f);
                        else
                            format.FontSize(ParseRoundedSize(value, format.FontSize()) * 2f);
                    }
                    break;
                case 4:
                    // ConvertToPoints returns text, which is converted to a float and then cast to
                    // short, so any fraction is cut off: 12.7 becomes an indent of 12.
                    format.FirstLineIndent((short)Convert.ToSingle(ConvertToPoints(value)));
                    break;
                case 5:
                    format.LeftIndent((short)Convert.ToSingle(ConvertToPoints(value)));
                    break;
                case 6:
                    // Only two particular values open a row; any other value leaves IsRowOpen as
                    // it was. These flags are instance state, so their effect shows up wherever
                    // the importer reads them later.
                    if (value == ClipboardData.b("", 5) || value == ClipboardData.b("", 5))
                        IsRowOpen = true;
                    break;
                case 7:
                    // Any value at all opens a cell, since the value is never examined here.
                    IsCellOpen = true;
                    break;
                case 8:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // Every value except one special value is read as a character spacing length,
                    // parsed with the invariant culture so that the decimal separator is always
                    // '.'; the special value hides the text instead.
                    if (value != ClipboardData.b("", 5))
                        format.CharacterSpacing(float.Parse(ConvertToPoints(value), CultureInfo.InvariantCulture));
                    else
                        format.Hidden(true);
                    break;
                case 9:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // ParseAlignment is given the current alignment as its second argument
                    // alongside the cleaned value.
                    format.SetAlignment(ParseAlignment(value, format.GetAlignment()));
                    break;
                case 10:
                    format.VerticalAlignment(ParseSubSuperScript(value));
                    break;
                case 11:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    if (value == ClipboardData.b("", 5))
                        format.Italic(true);
                    if (value == ClipboardData.b("", 5))
                        format.Strikethrough(true);
                    break;
                case 12:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.ForeColor(ColorParser.ParseColor(value));
                    break;
                case 13:
                    tagName = node.Name.ToLower();
                    // The picture handlers and the background-colour handler are skipped entirely
                    // for three element names, so styles on those elements never load images or
                    // set a background here.
                    if (tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5))
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        LoadImage(format, value);
                    }
                    break;
                case 14:
                    tagName = node.Name.ToLower();
                    if (tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5))
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        // The file name is taken from between markers in the value, and the
                        // picture is set only when that path exists on disk; a missing file leaves
                        // the current picture as it was.
                        string imagePath = ExtractBetweenMarkers(value);
                        if (System.IO.File.Exists(imagePath))
                            format.Picture(Image.FromFile(imagePath));
                    }
                    break;
                case 15:
                    tagName = node.Name.ToLower();
                    if (tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5) && tagName != ClipboardData.b("", 5))
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        format.BackColor(ColorParser.ParseColor(value));
                    }
                    break;
                case 16:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // Spacing is set first, and then for three element names that spacing is added
                    // to the current line spacing. For example, a line spacing of 12 and a spacing
                    // of 6 give 18, and a second such declaration on the same node would add
                    // again, giving 24.
                    format.SetSpacing(Convert.ToSingle(ConvertToPoints(value)));
                    if (name == ClipboardData.b("", 5) || name == ClipboardData.b("", 5) || name == ClipboardData.b("", 5))
                        format.LineSpacing(format.LineSpacing() + format.GetSpacing());
                    break;
                case 17:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.SetPadding(Convert.ToSingle(ConvertToPoints(value)));
                    break;
                case 18:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.SetMargin(Convert.ToSingle(ConvertToPoints(value)));
                    break;
                case 19:
                    // One special value stores -1 as the width instead of a converted length; the
                    // height handler below does the same for its own special value.
                    if (value.ToLower() != ClipboardData.b("", 5))
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        format.SetWidth(Convert.ToSingle(ConvertToPoints(value)));
                    }
                    else
                        format.SetWidth(-1f);
                    break;
                case 20:
                    if (value.ToLower() != ClipboardData.b("", 5))
                    {
                        if (value.ToLower().Contains(ClipboardData.b("", 5)))
                            value = value.Replace(ClipboardData.b("", 5), string.Empty);
                        format.SetHeight(Convert.ToSingle(ConvertToPoints(value)));
                    }
                    else
                        format.SetHeight(-1f);
                    break;
                case 21:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // This split keeps empty items, unlike the border splits further down, so two
                    // spaces in a row produce an empty item and change the count used below. With
                    // more than four items, none of the four setters run.
                    items = value.Split(separator);
                    switch (items.Length)
                    {
                        // A single item sets width, margin, height and spacing to the same
                        // converted length.
                        case 1:
                            format.SetWidth(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetMargin(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetHeight(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[0])));
                            break;
                        // With two items, the first sets height and width and the second sets
                        // margin and spacing; the second item is converted after the first has
                        // already been applied.
                        case 2:
                            {
                                float vertical = Convert.ToSingle(ConvertToPoints(items[0]));
                                format.SetHeight(vertical);
                                format.SetWidth(vertical);
                                float horizontal = Convert.ToSingle(ConvertToPoints(items[1]));
                                format.SetMargin(horizontal);
                                format.SetSpacing(horizontal);
                                break;
                            }
                        // With three items, the middle one sets both margin and spacing; the first
                        // sets width and the last sets height.
                        case 3:
                            {
                                format.SetWidth(Convert.ToSingle(ConvertToPoints(items[0])));
                                float horizontal = Convert.ToSingle(ConvertToPoints(items[1]));
                                format.SetMargin(horizontal);
                                format.SetSpacing(horizontal);
                                format.SetHeight(Convert.ToSingle(ConvertToPoints(items[2])));
                                break;
                            }
                        // With four items, each one sets one value, in the order width, margin,
                        // height, spacing.
                        case 4:
                            format.SetWidth(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetMargin(Convert.ToSingle(ConvertToPoints(items[1])));
                            format.SetHeight(Convert.ToSingle(ConvertToPoints(items[2])));
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[3])));
                            break;
                    }
                    // This uses the spacing just set by the positional mapping, or the earlier
                    // spacing when the item count matched no case, and adds it to the line spacing
                    // for the same three element names as the single-value handler.
                    if (name == ClipboardData.b("", 5) || name == ClipboardData.b("", 5) || name == ClipboardData.b("", 5))
                        format.LineSpacing(format.LineSpacing() + format.GetSpacing());
                    break;
                case 22:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // ParseBorder writes the colour, width and style of one side directly into the
                    // border fields through ref, so it can change one, two or all three of them
                    // from a single value.
                    ParseBorder(value, ref format.borders.BottomColor, ref format.borders.BottomWidth, ref format.borders.BottomBorderStyle);
                    break;
                case 23:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    ParseBorder(value, ref format.borders.TopColor, ref format.borders.TopWidth, ref format.borders.TopBorderStyle);
                    break;
                case 24:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    ParseBorder(value, ref format.borders.LeftColor, ref format.borders.LeftWidth, ref format.borders.LeftBorderStyle);
                    break;
                case 25:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    ParseBorder(value, ref format.borders.RightColor, ref format.borders.RightWidth, ref format.borders.RightBorderStyle);
                    break;
                case 26:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // The colour handlers each overwrite one side, or all sides at once, so a
                    // side-specific colour that comes after the all-sides colour in the same style
                    // takes its place for that side.
                    format.borders.AllColor = ColorParser.ParseColor(value);
                    break;
                case 27:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.LeftColor = ColorParser.ParseColor(value);
                    break;
                case 28:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.RightColor = ColorParser.ParseColor(value);
                    break;
                case 29:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.TopColor = ColorParser.ParseColor(value);
                    break;
                case 30:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.BottomColor = ColorParser.ParseColor(value);
                    break;
                case 31:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // Empty items are dropped, so extra spaces do not change the count; an empty
                    // value or more than four items sets no width.
                    items = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    switch (items.Length)
                    {
                        // The mapping follows the usual top, right, bottom, left shorthand: one
                        // item sets all four sides.
                        case 1:
                            format.borders.AllWidth = ParseBorderWidth(items[0]);
                            break;
                        // Two items set top and bottom from the first, and left and right from the
                        // second.
                        case 2:
                            format.borders.TopWidth = format.borders.BottomWidth = ParseBorderWidth(items[0]);
                            format.borders.LeftWidth = format.borders.RightWidth = ParseBorderWidth(items[1]);
                            break;
                        // Three items set top from the first, left and right from the middle one,
                        // and bottom from the last.
                        case 3:
                            format.borders.TopWidth = ParseBorderWidth(items[0]);
                            format.borders.LeftWidth = format.borders.RightWidth = ParseBorderWidth(items[1]);
                            format.borders.BottomWidth = ParseBorderWidth(items[2]);
                            break;
                        // Four items go clockwise from top: top, right, bottom, left.
                        case 4:
                            format.borders.TopWidth = ParseBorderWidth(items[0]);
                            format.borders.RightWidth = ParseBorderWidth(items[1]);
                            format.borders.BottomWidth = ParseBorderWidth(items[2]);
                            format.borders.LeftWidth = ParseBorderWidth(items[3]);
                            break;
                    }
                    break;
                case 32:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.LeftWidth = ParseBorderWidth(value);
                    break;
                case 33:
                    // Unlike the other width handlers, this one passes the value to
                    // ParseBorderWidth without first removing the token.
                    format.borders.RightWidth = ParseBorderWidth(value);
                    break;
                case 34:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.TopWidth = ParseBorderWidth(value);
                    break;
                case 35:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.BottomWidth = ParseBorderWidth(value);
                    break;
                case 36:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // The border styles use the same count-based top, right, bottom, left mapping
                    // as the widths above, with the same behaviour for empty values and for more
                    // than four items.
                    items = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    switch (items.Length)
                    {
                        case 1:
                            format.borders.AllBorderStyle = ParseBorderStyle(items[0]);
                            break;
                        case 2:
                            format.borders.TopBorderStyle = format.borders.BottomBorderStyle = ParseBorderStyle(items[0]);
                            format.borders.LeftBorderStyle = format.borders.RightBorderStyle = ParseBorderStyle(items[1]);
                            break;
                        case 3:
                            format.borders.TopBorderStyle = ParseBorderStyle(items[0]);
                            format.borders.LeftBorderStyle = format.borders.RightBorderStyle = ParseBorderStyle(items[1]);
                            format.borders.BottomBorderStyle = ParseBorderStyle(items[2]);
                            break;
                        case 4:
                            format.borders.TopBorderStyle = ParseBorderStyle(items[0]);
                            format.borders.RightBorderStyle = ParseBorderStyle(items[1]);
                            format.borders.BottomBorderStyle = ParseBorderStyle(items[2]);
                            format.borders.LeftBorderStyle = ParseBorderStyle(items[3]);
                            break;
                    }
                    break;
                case 37:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.LeftBorderStyle = ParseBorderStyle(value);
                    break;
                case 38:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.RightBorderStyle = ParseBorderStyle(value);
                    break;
                case 39:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.TopBorderStyle = ParseBorderStyle(value);
                    break;
                case 40:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    format.borders.BottomBorderStyle = ParseBorderStyle(value);
                    break;
                case 41:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // The same value is parsed once for each of the four sides, so all sides get
                    // the same colour, width and style from it, with each side's fields passed by
                    // ref.
                    ParseBorder(value, ref format.borders.RightColor, ref format.borders.RightWidth, ref format.borders.RightBorderStyle);
                    ParseBorder(value, ref format.borders.LeftColor, ref format.borders.LeftWidth, ref format.borders.LeftBorderStyle);
                    ParseBorder(value, ref format.borders.BottomColor, ref format.borders.BottomWidth, ref format.borders.BottomBorderStyle);
                    ParseBorder(value, ref format.borders.TopColor, ref format.borders.TopWidth, ref format.borders.TopBorderStyle);
                    break;
                case 42:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // Only one particular value sets IsBoldActive; nothing here clears the flag,
                    // and the format snapshot is not changed.
                    if (value == ClipboardData.b("", 5))
                        IsBoldActive = true;
                    break;
                case 43:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // When this one value matches, three effects happen together: IsItalicActive
                    // is set, the format requests a page break before, and the caller's pageBreak
                    // flag is raised.
                    if (value == ClipboardData.b("", 5))
                    {
                        IsItalicActive = true;
                        // pageBreak is only ever set to true here and never reset, so the caller's
                        // value is left alone unless this branch runs.
                        format.PageBreakBefore(HtmlPageBreak.Always);
                        pageBreak = true;
                    }
                    break;
                case 44:
                    if (value.ToLower().Contains(ClipboardData.b("", 5)))
                        value = value.Replace(ClipboardData.b("", 5), string.Empty);
                    // This split also keeps empty items. Each extra item adds one more setter, in
                    // the fixed order spacing, width, margin, height, so one item sets spacing
                    // only and four items set all four values.
                    items = value.Split(separator);
                    switch (items.Length)
                    {
                        case 1:
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[0])));
                            break;
                        case 2:
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetWidth(Convert.ToSingle(ConvertToPoints(items[1])));
                            break;
                        case 3:
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetWidth(Convert.ToSingle(ConvertToPoints(items[1])));
                            format.SetMargin(Convert.ToSingle(ConvertToPoints(items[2])));
                            break;
                        case 4:
                            format.SetSpacing(Convert.ToSingle(ConvertToPoints(items[0])));
                            format.SetWidth(Convert.ToSingle(ConvertToPoints(items[1])));
                            format.SetMargin(Convert.ToSingle(ConvertToPoints(items[2])));
                            format.SetHeight(Convert.ToSingle(ConvertToPoints(items[3])));
                            break;
                    }
                    break;
            }
        }
        // True means only that the style text was not empty; it is returned even when no property
        // matched the table.
        return true;
    }
}
