/*
 * Turns the inline style declarations of an HTML node into a StyleInfo and into reader flags.
 * ParseStyle joins the text from HtmlStyleHelper.GetStyle with an attribute value, splits it into
 * name/value pairs, and looks each name up in a lazily built static table that maps names to
 * indices 0 through 44. Each index selects a switch branch that normalizes the value and calls a
 * StyleInfo setter or a helper parser such as ParseFontSize, ParseBorder, ParseBorderWidth,
 * ParseBorderStyle, HtmlColorConverter.Parse or ToPointString. Some branches set the instance
 * fields isPreformatted, hasListMarker, isHidden and pageBreakFound instead, and this method only
 * ever sets them to true. One branch also reports a page break back to the caller through the ref
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlReader : HtmlReaderBase, IDisposable
{
    /// <summary>
    /// Shared by every HtmlReader instance, this maps a lowercased, trimmed declaration name to the
    /// index that picks a branch of the switch in ParseStyle. It stays null until the first call
    /// whose style text yields at least one name/value pair, and it is then kept for the life of
    /// the process.
    /// </summary>
    private static Dictionary<string, int> styleNameIndex;

    /// <summary>
    /// Returns false without creating a style when the combined style text is empty. Otherwise it
    /// builds a StyleInfo, applies each recognized declaration in the order it appears, and returns
    /// true even if no name was recognized. A later declaration overwrites an earlier one that
    /// touches the same setting. Parse failures from Convert.ToSingle, float.Parse or
    /// Image.FromFile are not caught here and propagate to the caller. pageBreakBefore is only ever
    /// set to true, never cleared.
    /// </summary>
    private bool ParseStyle(XmlNode node, ref bool pageBreakBefore)
    {
        // The same key accompanies every BookmarkStart.DecodeString call in this method.
        int stringKey = 11;
        // The two sources are joined with no separator inserted. When the first part does not end
        // in a semicolon, its last value runs into the next name: "a:1" followed by "b:2" becomes
        // "a:1b:2", which splits into three parts.
        string styleText = string.Concat(HtmlStyleHelper.GetStyle(node), GetAttribute(node, BookmarkStart.DecodeString("", stringKey)));
        // nodeName guards against a null element name. It is compared only in the left-margin and
        // margin-shorthand branches, to decide whether the left indent is recomputed.
        string nodeName = node.Name != null ? node.Name.ToLower() : string.Empty;
        // An empty result leaves pageBreakBefore and all reader flags untouched.
        if (styleText.Length == 0)
        {
            return false;
        }

        // Borders gets a new BorderInfo here, so every border branch below writes into the
        // instance created for this style.
        StyleInfo style = NewStyle();
        style.Borders = new BorderInfo(null);
        // Splitting on both characters makes the parts alternate name, value, name, value. For
        // example, "a:1;b:2;" gives the five parts ["a","1","b","2",""], and the loop visits i = 0
        // and i = 2. A colon inside a value is also a split point and shifts the pairing of every
        // part after it.
        string[] parts = styleText.Split(new char[] { ';', ':' });
        // This space separator is shared by the shorthand branches. Cases 21 and 44 keep empty
        // entries, so "1  2" with two spaces yields three values, while cases 31 and 36 drop empty
        // entries.
        char[] separators = new char[] { ' ' };
        int count = parts.Length;

        // Stepping by two with the bound count - 1 keeps parts[i + 1] in range. An odd trailing
        // part, such as the empty one after a final semicolon, is ignored.
        for (int i = 0; i < count - 1; i += 2)
        {
            // Both halves are lowercased and trimmed, so the name lookup is case-insensitive and
            // every value that reaches the branches below is already lowercase.
            string name = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();

            // The table is filled in a local and only then stored in the field. Dictionary.Add
            // throws ArgumentException on a repeated key, which would leave styleNameIndex null.
            if (styleNameIndex == null)
            {
                // A capacity of 45 matches the 45 entries added below, indices 0 through 44, and
                // each index equals the case label it leads to.
                Dictionary<string, int> index = new Dictionary<string, int>(45);
                index.Add(BookmarkStart.DecodeString("", stringKey), 0);
                index.Add(BookmarkStart.DecodeString("", stringKey), 1);
                index.Add(BookmarkStart.DecodeString("", stringKey), 2);
                index.Add(BookmarkStart.DecodeString("", stringKey), 3);
                index.Add(BookmarkStart.DecodeString("", stringKey), 4);
                index.Add(BookmarkStart.DecodeString("", stringKey), 5);
                index.Add(BookmarkStart.DecodeString("", stringKey), 6);
                index.Add(BookmarkStart.DecodeString("", stringKey), 7);
                index.Add(BookmarkStart.DecodeString("", stringKey), 8);
                index.Add(BookmarkStart.DecodeString("", stringKey), 9);
                index.Add(BookmarkStart.DecodeString("", stringKey), 10);
                index.Add(BookmarkStart.DecodeString("", stringKey), 11);
                index.Add(BookmarkStart.DecodeString("", stringKey), 12);
                index.Add(BookmarkStart.DecodeString("", stringKey), 13);
                index.Add(BookmarkStart.DecodeString("", stringKey), 14);
                index.Add(BookmarkStart.DecodeString("", stringKey), 15);
                index.Add(BookmarkStart.DecodeString("", stringKey), 16);
                index.Add(BookmarkStart.DecodeString("", stringKey), 17);
                index.Add(BookmarkStart.DecodeString("", stringKey), 18);
                index.Add(BookmarkStart.DecodeString("", stringKey), 19);
                index.Add(BookmarkStart.DecodeString("", stringKey), 20);
                index.Add(BookmarkStart.DecodeString("", stringKey), 21);
                index.Add(BookmarkStart.DecodeString("", stringKey), 22);
                index.Add(BookmarkStart.DecodeString("", stringKey), 23);
                index.Add(BookmarkStart.DecodeString("", stringKey), 24);
                index.Add(BookmarkStart.DecodeString("", stringKey), 25);
                index.Add(BookmarkStart.DecodeString("", stringKey), 26);
                index.Add(BookmarkStart.DecodeString("", stringKey), 27);
                index.Add(BookmarkStart.DecodeString("", stringKey), 28);
                index.Add(BookmarkStart.DecodeString("", stringKey), 29);
                index.Add(BookmarkStart.DecodeString("", stringKey), 30);
                index.Add(BookmarkStart.DecodeString("", stringKey), 31);
                index.Add(BookmarkStart.DecodeString("", stringKey), 32);
                index.Add(BookmarkStart.DecodeString("", stringKey), 33);
                index.Add(BookmarkStart.DecodeString("", stringKey), 34);
                index.Add(BookmarkStart.DecodeString("", stringKey), 35);
                index.Add(BookmarkStart.DecodeString("", stringKey), 36);
                index.Add(BookmarkStart.DecodeString("", stringKey), 37);
                index.Add(BookmarkStart.DecodeString("", stringKey), 38);
                index.Add(BookmarkStart.DecodeString("", stringKey), 39);
                index.Add(BookmarkStart.DecodeString("", stringKey), 40);
                index.Add(BookmarkStart.DecodeString("", stringKey), 41);
                index.Add(BookmarkStart.DecodeString("", stringKey), 42);
                index.Add(BookmarkStart.DecodeString("", stringKey), 43);
                index.Add(BookmarkStart.DecodeString("", stringKey), 44);
                styleNameIndex = index;
            }

            int property;
            // Names not in the table are skipped without error, so unsupported declarations leave
            // the style as it is.
            if (!styleNameIndex.TryGetValue(name, out property))
            {
                continue;
            }

            // values and elementName are declared once here because the sections of a C# switch
            // share one scope. Each branch that uses them assigns them first.
            string[] values;
            string elementName;
            switch (property)
            {
                // Many branches first remove every occurrence of a given substring from the value
                // when it is present, so the setter or parser sees the value without it. This
                // branch then passes the remaining lowercase text to SetFontFamily.
                case 0:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetFontFamily(value);
                    break;

                // Two distinct values turn italic on and a third turns strikeout on. Any other
                // value changes nothing, and nothing here turns either setting off.
                case 1:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value == BookmarkStart.DecodeString("", stringKey) || value == BookmarkStart.DecodeString("", stringKey))
                        style.SetItalic(true);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                        style.SetStrikeout(true);
                    break;

                // Exactly one value turns bold off. Every other value, including unrecognized
                // ones, turns it on.
                case 2:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                        style.SetBold(false);
                    else
                        style.SetBold(true);
                    break;

                // When GetSubSuperScript reports a non-zero setting, the parsed size is doubled: a
                // ParseFontSize result of 6 becomes 12, while without it the size stays 6. In both
                // branches one particular value sets a fixed size of 10 instead of parsing. The
                // current font size is passed to ParseFontSize as its second argument.
                case 3:
                    if (style.GetSubSuperScript() == 0)
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        if (value == BookmarkStart.DecodeString("", stringKey))
                            style.SetFontSize(10f);
                        else
                            style.SetFontSize(ParseFontSize(value, style.GetFontSize()));
                    }
                    else
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        if (value == BookmarkStart.DecodeString("", stringKey))
                            style.SetFontSize(10f);
                        else
                            style.SetFontSize(ParseFontSize(value, style.GetFontSize()) * 2f);
                    }
                    break;

                // Convert.ToSingle(string) parses with the current culture, and the cast to short
                // then drops the fraction, so "2.7" becomes 2.
                case 4:
                    style.SetWidows((short)Convert.ToSingle(ToPointString(value)));
                    break;

                // Applies the same conversion as the previous branch, this time to SetOrphans.
                case 5:
                    style.SetOrphans((short)Convert.ToSingle(ToPointString(value)));
                    break;

                // Either of two values sets the reader field isPreformatted. No value resets it,
                // so it stays true after this style is parsed.
                case 6:
                    if (value == BookmarkStart.DecodeString("", stringKey) || value == BookmarkStart.DecodeString("", stringKey))
                        isPreformatted = true;
                    break;

                // Any value, even an empty one, sets hasListMarker.
                case 7:
                    hasListMarker = true;
                    break;

                // Unlike the other numeric branches, this one parses with the invariant culture.
                // One value selects normal line spacing instead of a number.
                case 8:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value != BookmarkStart.DecodeString("", stringKey))
                        style.SetLineSpacing(float.Parse(ToPointString(value), CultureInfo.InvariantCulture));
                    else
                        style.SetLineSpacingNormal(true);
                    break;

                // The current character spacing is passed to ParseCharacterSpacing along with the
                // value.
                case 9:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetCharacterSpacing(ParseCharacterSpacing(value, style.GetCharacterSpacing()));
                    break;

                // The value goes to ParseAlignment without any substring removal.
                case 10:
                    style.SetAlignment(ParseAlignment(value));
                    break;

                // One value turns underline on and another turns strikeout on. Neither is ever
                // turned off here.
                case 11:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                        style.SetUnderline(true);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                        style.SetStrikeout(true);
                    break;

                // The color string is handed to HtmlColorConverter.Parse after substring removal.
                case 12:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetTextColor(HtmlColorConverter.Parse(value));
                    break;

                // This branch is skipped when the element's lowercased name is one of three names.
                // Otherwise ParseFontShorthand breaks the value down and writes into style
                // directly.
                case 13:
                    elementName = node.Name.ToLower();
                    if (elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey))
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        ParseFontShorthand(style, value);
                    }
                    break;

                // Uses the same element filter as the font shorthand branch. The path from
                // ResolveImagePath is loaded with Image.FromFile, which throws if the file is
                // missing or is not a readable image. The Image is handed to the style and is not
                // disposed here.
                case 14:
                    elementName = node.Name.ToLower();
                    if (elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey))
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        style.SetBackgroundImage(Image.FromFile(ResolveImagePath(value)));
                    }
                    break;

                // Uses the same element filter again, and the background color comes from
                // HtmlColorConverter.Parse.
                case 15:
                    elementName = node.Name.ToLower();
                    if (elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey)
                        && elementName != BookmarkStart.DecodeString("", stringKey))
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        style.SetBackgroundColor(HtmlColorConverter.Parse(value));
                    }
                    break;

                // For three element names, the left indent is recomputed as the left margin plus
                // the first-line indent held at this moment, for example 20 + 5 = 25. A first-line
                // declaration that appears later in the text does not update that sum.
                case 16:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetLeftMargin(Convert.ToSingle(ToPointString(value)));
                    if (nodeName == BookmarkStart.DecodeString("", stringKey)
                        || nodeName == BookmarkStart.DecodeString("", stringKey)
                        || nodeName == BookmarkStart.DecodeString("", stringKey))
                        style.SetLeftIndent(style.GetLeftMargin() + style.GetFirstLineIndent());
                    break;

                // Only the first-line indent is stored here; the left indent is not recomputed.
                case 17:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetFirstLineIndent(Convert.ToSingle(ToPointString(value)));
                    break;

                case 18:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.SetRightMargin(Convert.ToSingle(ToPointString(value)));
                    break;

                // One value stores -1 as the top margin instead of a parsed number. That
                // comparison is made on the value before substring removal.
                case 19:
                    if (value.ToLower() != BookmarkStart.DecodeString("", stringKey))
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        style.SetTopMargin(Convert.ToSingle(ToPointString(value)));
                    }
                    else
                    {
                        style.SetTopMargin(-1f);
                    }
                    break;

                // Mirrors the top-margin branch for the bottom margin, including the -1 value.
                case 20:
                    if (value.ToLower() != BookmarkStart.DecodeString("", stringKey))
                    {
                        if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                            value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                        style.SetBottomMargin(Convert.ToSingle(ToPointString(value)));
                    }
                    else
                    {
                        style.SetBottomMargin(-1f);
                    }
                    break;

                // Margin shorthand uses top, right, bottom, left order. One value sets all four
                // sides, two set vertical then horizontal, three set top, both sides, then bottom,
                // and four set each side. For "4 8", top and bottom get 4 while left and right get
                // 8. Any other count sets no margin. The left indent is then recomputed for the
                // same three element names as in the left-margin branch.
                case 21:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    values = value.Split(separators);
                    switch (values.Length)
                    {
                        case 1:
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetRightMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetBottomMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[0])));
                            break;
                        case 2:
                            float vertical = Convert.ToSingle(ToPointString(values[0]));
                            style.SetBottomMargin(vertical);
                            style.SetTopMargin(vertical);
                            float horizontal = Convert.ToSingle(ToPointString(values[1]));
                            style.SetRightMargin(horizontal);
                            style.SetLeftMargin(horizontal);
                            break;
                        case 3:
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[0])));
                            float sides = Convert.ToSingle(ToPointString(values[1]));
                            style.SetRightMargin(sides);
                            style.SetLeftMargin(sides);
                            style.SetBottomMargin(Convert.ToSingle(ToPointString(values[2])));
                            break;
                        case 4:
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetRightMargin(Convert.ToSingle(ToPointString(values[1])));
                            style.SetBottomMargin(Convert.ToSingle(ToPointString(values[2])));
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[3])));
                            break;
                    }
                    if (nodeName == BookmarkStart.DecodeString("", stringKey)
                        || nodeName == BookmarkStart.DecodeString("", stringKey)
                        || nodeName == BookmarkStart.DecodeString("", stringKey))
                        style.SetLeftIndent(style.GetLeftMargin() + style.GetFirstLineIndent());
                    break;

                // ParseBorder receives one side's color, width and style fields by reference and
                // writes into them directly. The four single-side branches differ only in which
                // side they pass.
                case 22:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    ParseBorder(value, ref style.Borders.BottomColor, ref style.Borders.BottomWidth, ref style.Borders.BottomStyle);
                    break;

                case 23:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    ParseBorder(value, ref style.Borders.TopColor, ref style.Borders.TopWidth, ref style.Borders.TopStyle);
                    break;

                case 24:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    ParseBorder(value, ref style.Borders.LeftColor, ref style.Borders.LeftWidth, ref style.Borders.LeftStyle);
                    break;

                case 25:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    ParseBorder(value, ref style.Borders.RightColor, ref style.Borders.RightWidth, ref style.Borders.RightStyle);
                    break;

                // Borders.Color is set as a whole here, while the next four branches each set one
                // side.
                case 26:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.Color = HtmlColorConverter.Parse(value);
                    break;

                case 27:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.LeftColor = HtmlColorConverter.Parse(value);
                    break;

                case 28:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.RightColor = HtmlColorConverter.Parse(value);
                    break;

                case 29:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.TopColor = HtmlColorConverter.Parse(value);
                    break;

                case 30:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.BottomColor = HtmlColorConverter.Parse(value);
                    break;

                // Border-width shorthand drops empty entries. For "1 2", top and bottom get
                // ParseBorderWidth("1") while left and right get ParseBorderWidth("2"). A single
                // value goes to Borders.Width, and a count above four sets nothing.
                case 31:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    values = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    switch (values.Length)
                    {
                        case 1:
                            style.Borders.Width = ParseBorderWidth(values[0]);
                            break;
                        case 2:
                            style.Borders.TopWidth = style.Borders.BottomWidth = ParseBorderWidth(values[0]);
                            style.Borders.LeftWidth = style.Borders.RightWidth = ParseBorderWidth(values[1]);
                            break;
                        case 3:
                            style.Borders.TopWidth = ParseBorderWidth(values[0]);
                            style.Borders.LeftWidth = style.Borders.RightWidth = ParseBorderWidth(values[1]);
                            style.Borders.BottomWidth = ParseBorderWidth(values[2]);
                            break;
                        case 4:
                            style.Borders.TopWidth = ParseBorderWidth(values[0]);
                            style.Borders.RightWidth = ParseBorderWidth(values[1]);
                            style.Borders.BottomWidth = ParseBorderWidth(values[2]);
                            style.Borders.LeftWidth = ParseBorderWidth(values[3]);
                            break;
                    }
                    break;

                case 32:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.LeftWidth = ParseBorderWidth(value);
                    break;

                case 33:
                    style.Borders.RightWidth = ParseBorderWidth(value);
                    break;

                case 34:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.TopWidth = ParseBorderWidth(value);
                    break;

                case 35:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.BottomWidth = ParseBorderWidth(value);
                    break;

                // Border-style shorthand, assigned with the same one-to-four value pattern as the
                // width shorthand above.
                case 36:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    values = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    switch (values.Length)
                    {
                        case 1:
                            style.Borders.Style = ParseBorderStyle(values[0]);
                            break;
                        case 2:
                            style.Borders.TopStyle = style.Borders.BottomStyle = ParseBorderStyle(values[0]);
                            style.Borders.LeftStyle = style.Borders.RightStyle = ParseBorderStyle(values[1]);
                            break;
                        case 3:
                            style.Borders.TopStyle = ParseBorderStyle(values[0]);
                            style.Borders.LeftStyle = style.Borders.RightStyle = ParseBorderStyle(values[1]);
                            style.Borders.BottomStyle = ParseBorderStyle(values[2]);
                            break;
                        case 4:
                            style.Borders.TopStyle = ParseBorderStyle(values[0]);
                            style.Borders.RightStyle = ParseBorderStyle(values[1]);
                            style.Borders.BottomStyle = ParseBorderStyle(values[2]);
                            style.Borders.LeftStyle = ParseBorderStyle(values[3]);
                            break;
                    }
                    break;

                case 37:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.LeftStyle = ParseBorderStyle(value);
                    break;

                case 38:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.RightStyle = ParseBorderStyle(value);
                    break;

                case 39:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.TopStyle = ParseBorderStyle(value);
                    break;

                case 40:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    style.Borders.BottomStyle = ParseBorderStyle(value);
                    break;

                // The whole border value goes to ParseBorder four times, once per side in the
                // order right, left, bottom, top, so each side is parsed from the same text
                // independently.
                case 41:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    ParseBorder(value, ref style.Borders.RightColor, ref style.Borders.RightWidth, ref style.Borders.RightStyle);
                    ParseBorder(value, ref style.Borders.LeftColor, ref style.Borders.LeftWidth, ref style.Borders.LeftStyle);
                    ParseBorder(value, ref style.Borders.BottomColor, ref style.Borders.BottomWidth, ref style.Borders.BottomStyle);
                    ParseBorder(value, ref style.Borders.TopColor, ref style.Borders.TopWidth, ref style.Borders.TopStyle);
                    break;

                // Only one value sets the reader field isHidden, and no value clears it.
                case 42:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                        isHidden = true;
                    break;

                // One value records the break in three places: the reader's pageBreakFound field,
                // the style's page-break setting, and the caller's pageBreakBefore through the ref
                // parameter. Other values change none of them.
                case 43:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    if (value == BookmarkStart.DecodeString("", stringKey))
                    {
                        pageBreakFound = true;
                        style.SetPageBreak(HtmlPageBreak.Always);
                        pageBreakBefore = true;
                    }
                    break;

                // Unlike the margin shorthand, values here are applied in left, top, right, bottom
                // order, so "4 8" sets left to 4 and top to 8. Empty entries are kept, and more
                // than four values set nothing.
                case 44:
                    if (value.ToLower().Contains(BookmarkStart.DecodeString("", stringKey)))
                        value = value.Replace(BookmarkStart.DecodeString("", stringKey), string.Empty);
                    values = value.Split(separators);
                    switch (values.Length)
                    {
                        case 1:
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[0])));
                            break;
                        case 2:
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[1])));
                            break;
                        case 3:
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[1])));
                            style.SetRightMargin(Convert.ToSingle(ToPointString(values[2])));
                            break;
                        case 4:
                            style.SetLeftMargin(Convert.ToSingle(ToPointString(values[0])));
                            style.SetTopMargin(Convert.ToSingle(ToPointString(values[1])));
                            style.SetRightMargin(Convert.ToSingle(ToPointString(values[2])));
                            style.SetBottomMargin(Convert.ToSingle(ToPointString(values[3])));
                            break;
                    }
                    break;
            }
        }

        // Reached for any non-empty style text, whether or not any declaration matched.
        return true;
    }
}
