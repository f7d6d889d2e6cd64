internal partial class HtmlTableConverter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Builds the style level for one XML node from its inline style text. It joins the text from
    /// nodeConverter.GetStyle with one attribute value of the node, splits the result into
    /// declarations, and writes each recognised declaration onto a new level returned by PushLevel.
    /// Returns false, without pushing a level, when the combined text is empty. Otherwise it
    /// returns true, even when no declaration is recognised. Besides the level, it can write
    /// converter fields (page breaks, the pending break and flag markers, the current shape and the
    /// current run) and the hasStyle parameter.
    /// </summary>
    private bool ParseStyleNode(System.Xml.XmlNode node, ref bool hasStyle)
    {
        // string.Concat treats a null argument as empty, so either source may be missing. Only
        // both being empty makes the check below fail.
        string styleText = string.Concat(nodeConverter.GetStyle(node), GetAttributeValue(node, WelriTec.BookmarkStart.b("", 2)));
        // The node name is lowered once here for the indent and padding cases further down. A null
        // name becomes an empty string.
        string nodeName = node.Name != null ? node.Name.ToLower() : string.Empty;
        if (styleText.Length == 0)
            return false;

        // PushLevel is reached only after the empty check, so a false result never leaves an extra
        // level behind.
        CssPropertyReader style = PushLevel();
        // The level's borders, indents and layout keys are reset before any declaration is
        // applied. Values in these groups therefore come only from this node's own declarations.
        style.Borders = new BorderFormat(null);
        style.ClearIndents();
        style.ClearLayoutKeys();
        // Empty pieces are dropped, so "a:1;;b:2;" gives two declarations, not four.
        string[] declarations = styleText.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        // The single-space separator is shared by the shorthand cases. Only the border width and
        // border style shorthands split with RemoveEmptyEntries.
        char[] separators = new char[] { ' ' };
        // The pattern is compiled once per call and applied to every value to strip matching text
        // regardless of case.
        System.Text.RegularExpressions.Regex cleanup = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 2), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        for (int index = 0; index < declarations.Length; index++)
        {
            // Only parts[0] is used from this split. It is the text before the first colon and
            // becomes the property name.
            string[] parts = declarations[index].Split(':');
            string propertyName = parts[0].ToLower().Trim();
            if (string.IsNullOrEmpty(propertyName))
                continue;

            // The value is the whole declaration minus the name prefix, so colons inside the value
            // survive. For " Left:  12PT " the name is "left"; removing the 5-character prefix
            // leaves ":  12PT ", which lowers and trims to "12pt".
            string value = declarations[index].Remove(0, parts[0].Length).ToLower().Trim(' ', ':');
            // After the pattern is removed, outer spaces are trimmed again, because removal can
            // expose new leading or trailing blanks.
            value = cleanup.Replace(value, string.Empty).Trim(separators);
            // Declarations whose cleaned value equals one fixed string are skipped entirely and
            // change nothing on the level.
            if (value == WelriTec.BookmarkStart.b("", 2))
                continue;

            // The name-to-index table is built on first use and kept in
            // LookupTables.StylePropertyIndex, so later declarations and later calls reuse it.
            if (LookupTables.StylePropertyIndex == null)
            {
                // Capacity 65 matches the 65 entries below. Each index from 0 to 64 has a case in
                // the switch.
                System.Collections.Generic.Dictionary<string, int> d = new System.Collections.Generic.Dictionary<string, int>(65);
                d.Add(WelriTec.BookmarkStart.b("", 2), 0);
                d.Add(WelriTec.BookmarkStart.b("", 2), 1);
                d.Add(WelriTec.BookmarkStart.b("", 2), 2);
                d.Add(WelriTec.BookmarkStart.b("", 2), 3);
                d.Add(WelriTec.BookmarkStart.b("", 2), 4);
                d.Add(WelriTec.BookmarkStart.b("", 2), 5);
                d.Add(WelriTec.BookmarkStart.b("", 2), 6);
                d.Add(WelriTec.BookmarkStart.b("", 2), 7);
                d.Add(WelriTec.BookmarkStart.b("", 2), 8);
                d.Add(WelriTec.BookmarkStart.b("", 2), 9);
                d.Add(WelriTec.BookmarkStart.b("", 2), 10);
                d.Add(WelriTec.BookmarkStart.b("", 2), 11);
                d.Add(WelriTec.BookmarkStart.b("", 2), 12);
                d.Add(WelriTec.BookmarkStart.b("", 2), 13);
                d.Add(WelriTec.BookmarkStart.b("", 2), 14);
                d.Add(WelriTec.BookmarkStart.b("", 2), 15);
                d.Add(WelriTec.BookmarkStart.b("", 2), 16);
                d.Add(WelriTec.BookmarkStart.b("", 2), 17);
                d.Add(WelriTec.BookmarkStart.b("", 2), 18);
                d.Add(WelriTec.BookmarkStart.b("", 2), 19);
                d.Add(WelriTec.BookmarkStart.b("", 2), 20);
                d.Add(WelriTec.BookmarkStart.b("", 2), 21);
                d.Add(WelriTec.BookmarkStart.b("", 2), 22);
                d.Add(WelriTec.BookmarkStart.b("", 2), 23);
                d.Add(WelriTec.BookmarkStart.b("", 2), 24);
                d.Add(WelriTec.BookmarkStart.b("", 2), 25);
                d.Add(WelriTec.BookmarkStart.b("", 2), 26);
                d.Add(WelriTec.BookmarkStart.b("", 2), 27);
                d.Add(WelriTec.BookmarkStart.b("", 2), 28);
                d.Add(WelriTec.BookmarkStart.b("", 2), 29);
                d.Add(WelriTec.BookmarkStart.b("", 2), 30);
                d.Add(WelriTec.BookmarkStart.b("", 2), 31);
                d.Add(WelriTec.BookmarkStart.b("", 2), 32);
                d.Add(WelriTec.BookmarkStart.b("", 2), 33);
                d.Add(WelriTec.BookmarkStart.b("", 2), 34);
                d.Add(WelriTec.BookmarkStart.b("", 2), 35);
                d.Add(WelriTec.BookmarkStart.b("", 2), 36);
                d.Add(WelriTec.BookmarkStart.b("", 2), 37);
                d.Add(WelriTec.BookmarkStart.b("", 2), 38);
                d.Add(WelriTec.BookmarkStart.b("", 2), 39);
                d.Add(WelriTec.BookmarkStart.b("", 2), 40);
                d.Add(WelriTec.BookmarkStart.b("", 2), 41);
                d.Add(WelriTec.BookmarkStart.b("", 2), 42);
                d.Add(WelriTec.BookmarkStart.b("", 2), 43);
                d.Add(WelriTec.BookmarkStart.b("", 2), 44);
                d.Add(WelriTec.BookmarkStart.b("", 2), 45);
                d.Add(WelriTec.BookmarkStart.b("", 2), 46);
                d.Add(WelriTec.BookmarkStart.b("", 2), 47);
                d.Add(WelriTec.BookmarkStart.b("", 2), 48);
                d.Add(WelriTec.BookmarkStart.b("", 2), 49);
                d.Add(WelriTec.BookmarkStart.b("", 2), 50);
                d.Add(WelriTec.BookmarkStart.b("", 2), 51);
                d.Add(WelriTec.BookmarkStart.b("", 2), 52);
                d.Add(WelriTec.BookmarkStart.b("", 2), 53);
                d.Add(WelriTec.BookmarkStart.b("", 2), 54);
                d.Add(WelriTec.BookmarkStart.b("", 2), 55);
                d.Add(WelriTec.BookmarkStart.b("", 2), 56);
                d.Add(WelriTec.BookmarkStart.b("", 2), 57);
                d.Add(WelriTec.BookmarkStart.b("", 2), 58);
                d.Add(WelriTec.BookmarkStart.b("", 2), 59);
                d.Add(WelriTec.BookmarkStart.b("", 2), 60);
                d.Add(WelriTec.BookmarkStart.b("", 2), 61);
                d.Add(WelriTec.BookmarkStart.b("", 2), 62);
                d.Add(WelriTec.BookmarkStart.b("", 2), 63);
                d.Add(WelriTec.BookmarkStart.b("", 2), 64);
                LookupTables.StylePropertyIndex = d;
            }

            // The name was lowered above, so the lookup sees lower-case names. Any name not in the
            // table is skipped without effect.
            int propertyIndex;
            if (!LookupTables.StylePropertyIndex.TryGetValue(propertyName, out propertyIndex))
                continue;

            // These locals are scratch values shared by several cases. Each case assigns them
            // before reading them.
            string[] values;
            string elementName;
            switch (propertyIndex)
            {
            case 0:
                // Only the first comma-separated entry is used, so "a, b" gives "a" before a fixed
                // substring is removed from it.
                style.SetFontName(value.Split(',')[0].Replace(WelriTec.BookmarkStart.b("", 2), string.Empty));
                break;

            case 1:
                // Index 1 is recognised, so it is not treated as unknown, but it has no effect.
                break;

            case 2:
                style.SetListStyleType(value);
                break;

            case 3:
                style.SetListMarker(value);
                break;

            case 4:
                style.SetListId(value);
                break;

            case 5:
                style.SetStyleName(value);
                break;

            case 6:
                style.SetLanguage(value);
                break;

            case 7:
                // These are separate tests on the whole value. Two values turn underline on, one
                // turns strikeout on and one turns underline off. Any other value, including a
                // combination of words, changes nothing.
                if (value == WelriTec.BookmarkStart.b("", 2) || value == WelriTec.BookmarkStart.b("", 2))
                    style.SetUnderline(true);

                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.SetStrikeout(true);

                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.SetUnderline(false);

                break;

            case 8:
                // One value copies the bold state from PeekLevel(), and two values turn bold off.
                // Any other value turns bold on.
                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.SetBold(PeekLevel().IsBold());
                else if (value == WelriTec.BookmarkStart.b("", 2) || value == WelriTec.BookmarkStart.b("", 2))
                    style.SetBold(false);
                else
                    style.SetBold(true);

                break;

            case 9:
                // GetScript reflects only what was set before this declaration. A script
                // declaration later in the same list does not affect a size already applied.
                if (style.GetScript() == 0)
                {
                    // One fixed value gives 10 in both branches and is never doubled. Other values
                    // go through RoundFontSize with the current size as its fallback.
                    if (value == WelriTec.BookmarkStart.b("", 2))
                        style.SetFontSize(10f);
                    else
                        style.SetFontSize(RoundFontSize(value, style.GetFontSize()));
                }
                else
                {
                    if (value == WelriTec.BookmarkStart.b("", 2))
                        style.SetFontSize(10f);
                    else
                        style.SetFontSize(RoundFontSize(value, style.GetFontSize()) * 2f);
                }

                break;

            case 10:
                // The cast to short truncates toward zero, so 99.7 becomes 99. Convert.ToSingle
                // parses with the current culture and throws FormatException on text it cannot
                // read. That exception is not caught here, so the remaining declarations are not
                // applied.
                style.SetCharacterScale((short)System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 11:
                // With a current shape and a value ending in one suffix, the suffix is removed and
                // the number sets the shape's horizontal rule width percent. Every other case goes
                // to the style width as a truncated short.
                if (currentShape != null && value.EndsWith(WelriTec.BookmarkStart.b("", 2)))
                    currentShape.HorizontalRule.SetWidthPercent((short)System.Convert.ToSingle(value.Replace(WelriTec.BookmarkStart.b("", 2), string.Empty)));
                else
                    style.SetWidth((short)System.Convert.ToSingle(NormalizeLength(value)));

                break;

            case 12:
                style.SetWordSpacing((short)System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 13:
                // A current shape takes the height as a float. The style height is truncated to
                // short.
                if (currentShape != null)
                    currentShape.Height = System.Convert.ToSingle(NormalizeLength(value));
                else
                    style.SetHeight((short)System.Convert.ToSingle(NormalizeLength(value)));

                break;

            case 14:
                if (!string.IsNullOrEmpty(value))
                {
                    // Three values map to LinesOnly, CharsAndLine and SnapToChars. Any other value
                    // leaves the grid pitch unchanged.
                    if (value == WelriTec.BookmarkStart.b("", 2))
                        style.SetGridPitch(WelriTec.Documents.GridPitchType.LinesOnly);
                    else if (value == WelriTec.BookmarkStart.b("", 2))
                        style.SetGridPitch(WelriTec.Documents.GridPitchType.CharsAndLine);
                    else if (value == WelriTec.BookmarkStart.b("", 2))
                        style.SetGridPitch(WelriTec.Documents.GridPitchType.SnapToChars);
                }

                break;

            case 15:
                // This value is parsed with InvariantCulture, so '.' is its decimal separator
                // whatever the thread culture is.
                style.SetLetterSpacing(float.Parse(NormalizeLength(value), System.Globalization.CultureInfo.InvariantCulture));
                break;

            case 16:
                // pageBreakBefore is a converter field, not level state. It is set only for two
                // values and never cleared here.
                if (value == WelriTec.BookmarkStart.b("", 2) || value == WelriTec.BookmarkStart.b("", 2))
                    pageBreakBefore = true;

                break;

            case 17:
                // Any value at all sets pageBreakAfter.
                pageBreakAfter = true;
                break;

            case 18:
                // One value switches to automatic line spacing. Any other value goes through
                // ConvertLength, which reports through isLength whether the result was a length.
                if (value == WelriTec.BookmarkStart.b("", 2))
                {
                    style.SetAutoLineSpacing(true);
                }
                else
                {
                    bool isLength = true;
                    style.SetLineSpacing(float.Parse(ConvertLength(value, true, ref isLength), System.Globalization.CultureInfo.InvariantCulture));
                    // A result that is not a length is treated as a multiple of a 12-point line.
                    // For example, 1.5 becomes 18 with the Multiple rule.
                    if (!isLength)
                    {
                        style.SetLineSpacing(style.GetLineSpacing() * 12f);
                        style.SetLineSpacingRule(WelriTec.LineSpacingRule.Multiple);
                    }
                }

                break;

            case 19:
                // The level's current alignment is passed in as the fallback for ParseAlignment.
                style.SetAlignment(ParseAlignment(value, style.GetAlignment()));
                break;

            case 20:
                style.SetScript(ParseScript(value));
                break;

            case 21:
                // One value turns italic on and another turns strikeout on. Italic is never turned
                // off by this case.
                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.SetItalic(true);

                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.SetStrikeout(true);

                break;

            case 22:
                style.SetTextColor(ColorParser.Parse(value));
                break;

            case 23:
                // Unlike nodeName, this reads node.Name directly. Images are loaded for every
                // element except three names.
                elementName = node.Name.ToLower();
                if (elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2))
                    LoadImages(style, value);

                break;

            case 24:
                elementName = node.Name.ToLower();
                if (elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2))
                {
                    // The image is loaded from disk only when the path taken from between the
                    // delimiters names an existing file.
                    string imagePath = ExtractBetweenDelimiters(value);
                    if (System.IO.File.Exists(imagePath))
                        style.SetBackgroundImage(System.Drawing.Image.FromFile(ExtractBetweenDelimiters(value)));
                }

                break;

            case 25:
                elementName = node.Name.ToLower();
                // The background colour is skipped for the same kind of three-name exclusion as
                // the image cases.
                if (elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2) && elementName != WelriTec.BookmarkStart.b("", 2))
                    style.SetBackColor(ColorParser.Parse(value));

                break;

            case 26:
                // The left indent is replaced. For three node names the left padding becomes extra
                // indent plus left indent, so 10 and 20 give 30.
                style.SetLeftIndent(System.Convert.ToSingle(NormalizeLength(value)));
                if (nodeName == WelriTec.BookmarkStart.b("", 2) || nodeName == WelriTec.BookmarkStart.b("", 2) || nodeName == WelriTec.BookmarkStart.b("", 2))
                    style.SetPaddingLeft(style.GetExtraIndent() + style.GetLeftIndent());

                break;

            case 27:
                // The right indent is added to the current value rather than replacing it. A
                // current 5 and a value of 10 give 15, and repeated declarations keep adding.
                style.SetRightIndent(style.GetRightIndent() + System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 28:
                style.SetFirstLineIndent(System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 29:
                // One value stores -1 instead of a converted length. The same rule holds for the
                // space after in the next case.
                if (value.ToLower() != WelriTec.BookmarkStart.b("", 2))
                    style.SetSpaceBefore(System.Convert.ToSingle(NormalizeLength(value)));
                else
                    style.SetSpaceBefore(-1f);

                break;

            case 30:
                if (value.ToLower() != WelriTec.BookmarkStart.b("", 2))
                    style.SetSpaceAfter(System.Convert.ToSingle(NormalizeLength(value)));
                else
                    style.SetSpaceAfter(-1f);

                break;

            case 31:
                // This split keeps empty items, so a double space adds an item and changes which
                // case runs. More than four items set nothing here.
                values = value.Split(separators);
                switch (values.Length)
                {
                // One part sets space before, space after, first-line indent and left indent to
                // the same value.
                case 1:
                    style.SetSpaceBefore(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetFirstLineIndent(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetSpaceAfter(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetLeftIndent(System.Convert.ToSingle(NormalizeLength(values[0])));
                    break;

                case 2:
                {
                    // With two parts, the first sets both vertical spaces and the second sets both
                    // the first-line and the left indent.
                    float vertical = System.Convert.ToSingle(NormalizeLength(values[0]));
                    style.SetSpaceAfter(vertical);
                    style.SetSpaceBefore(vertical);
                    float horizontal = System.Convert.ToSingle(NormalizeLength(values[1]));
                    style.SetFirstLineIndent(horizontal);
                    style.SetLeftIndent(horizontal);
                    break;
                }

                case 3:
                {
                    // With three parts, the parts are before, horizontal (first-line and left
                    // indent) and after.
                    style.SetSpaceBefore(System.Convert.ToSingle(NormalizeLength(values[0])));
                    float horizontal = System.Convert.ToSingle(NormalizeLength(values[1]));
                    style.SetFirstLineIndent(horizontal);
                    style.SetLeftIndent(horizontal);
                    style.SetSpaceAfter(System.Convert.ToSingle(NormalizeLength(values[2])));
                    break;
                }

                case 4:
                    // With four parts, in order: space before, first-line indent, space after,
                    // left indent. The right indent is never set by this shorthand.
                    style.SetSpaceBefore(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetFirstLineIndent(System.Convert.ToSingle(NormalizeLength(values[1])));
                    style.SetSpaceAfter(System.Convert.ToSingle(NormalizeLength(values[2])));
                    style.SetLeftIndent(System.Convert.ToSingle(NormalizeLength(values[3])));
                    break;
                }

                // This recomputes the left padding from whatever left indent results from the
                // shorthand. It runs even when no item count matched.
                if (nodeName == WelriTec.BookmarkStart.b("", 2) || nodeName == WelriTec.BookmarkStart.b("", 2) || nodeName == WelriTec.BookmarkStart.b("", 2))
                    style.SetPaddingLeft(style.GetExtraIndent() + style.GetLeftIndent());

                break;

            case 32:
                // Each single-side shorthand lets ParseBorder write that side's colour, width and
                // style fields through ref.
                ParseBorder(value, ref style.Borders.BottomColor, ref style.Borders.BottomWidth, ref style.Borders.BottomStyle);
                break;

            case 33:
                ParseBorder(value, ref style.Borders.TopColor, ref style.Borders.TopWidth, ref style.Borders.TopStyle);
                break;

            case 34:
                ParseBorder(value, ref style.Borders.LeftColor, ref style.Borders.LeftWidth, ref style.Borders.LeftStyle);
                break;

            case 35:
                ParseBorder(value, ref style.Borders.RightColor, ref style.Borders.RightWidth, ref style.Borders.RightStyle);
                break;

            case 36:
                // Borders.Color is a single colour separate from the four per-side colour fields
                // set below.
                style.Borders.Color = ColorParser.Parse(value);
                break;

            case 37:
                style.Borders.LeftColor = ColorParser.Parse(value);
                break;

            case 38:
                style.Borders.RightColor = ColorParser.Parse(value);
                break;

            case 39:
                style.Borders.TopColor = ColorParser.Parse(value);
                break;

            case 40:
                style.Borders.BottomColor = ColorParser.Parse(value);
                break;

            case 41:
                // Empty items are dropped, so extra spaces do not change the count. One part sets
                // DefaultWidth rather than the four side widths.
                values = value.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                switch (values.Length)
                {
                case 1:
                    style.Borders.DefaultWidth = ParseLengthValue(values[0]);
                    break;

                case 2:
                    // Two parts give top/bottom, then left/right. Three parts give top,
                    // left/right, bottom. Four parts go clockwise from the top.
                    style.Borders.TopWidth = style.Borders.BottomWidth = ParseLengthValue(values[0]);
                    style.Borders.LeftWidth = style.Borders.RightWidth = ParseLengthValue(values[1]);
                    break;

                case 3:
                    style.Borders.TopWidth = ParseLengthValue(values[0]);
                    style.Borders.LeftWidth = style.Borders.RightWidth = ParseLengthValue(values[1]);
                    style.Borders.BottomWidth = ParseLengthValue(values[2]);
                    break;

                case 4:
                    style.Borders.TopWidth = ParseLengthValue(values[0]);
                    style.Borders.RightWidth = ParseLengthValue(values[1]);
                    style.Borders.BottomWidth = ParseLengthValue(values[2]);
                    style.Borders.LeftWidth = ParseLengthValue(values[3]);
                    break;
                }

                break;

            case 42:
                style.Borders.LeftWidth = ParseLengthValue(value);
                break;

            case 43:
                style.Borders.RightWidth = ParseLengthValue(value);
                break;

            case 44:
                style.Borders.TopWidth = ParseLengthValue(value);
                break;

            case 45:
                style.Borders.BottomWidth = ParseLengthValue(value);
                break;

            case 46:
                // Border styles follow the same one-to-four part rules as the widths above. One
                // part sets DefaultStyle.
                values = value.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                switch (values.Length)
                {
                case 1:
                    style.Borders.DefaultStyle = ParseBorderStyle(values[0]);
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

            case 47:
                style.Borders.LeftStyle = ParseBorderStyle(value);
                break;

            case 48:
                style.Borders.RightStyle = ParseBorderStyle(value);
                break;

            case 49:
                style.Borders.TopStyle = ParseBorderStyle(value);
                break;

            case 50:
                style.Borders.BottomStyle = ParseBorderStyle(value);
                break;

            case 51:
                // One value is parsed four times, once for each side, in the order right, left,
                // bottom, top.
                ParseBorder(value, ref style.Borders.RightColor, ref style.Borders.RightWidth, ref style.Borders.RightStyle);
                ParseBorder(value, ref style.Borders.LeftColor, ref style.Borders.LeftWidth, ref style.Borders.LeftStyle);
                ParseBorder(value, ref style.Borders.BottomColor, ref style.Borders.BottomWidth, ref style.Borders.BottomStyle);
                ParseBorder(value, ref style.Borders.TopColor, ref style.Borders.TopWidth, ref style.Borders.TopStyle);
                break;

            case 52:
                // Only one value sets the pending break field and marks the level's break source
                // as Inline.
                if (value == WelriTec.BookmarkStart.b("", 2))
                {
                    isBreakPending = true;
                    style.SetBreakSource(BorderSource.Inline);
                }

                break;

            case 53:
                // Only one value sets the pending flag and the Inline flag source. This is the
                // only place hasStyle is written; otherwise the caller's value stays as it was.
                if (value == WelriTec.BookmarkStart.b("", 2))
                {
                    isFlagPending = true;
                    style.SetFlagSource(BorderSource.Inline);
                    hasStyle = true;
                }

                break;

            case 54:
                // Padding keeps empty items like the spacing shorthand does. One to four parts map
                // to all sides, vertical/horizontal, top/horizontal/bottom, and clockwise from the
                // top.
                values = value.Split(separators);
                switch (values.Length)
                {
                case 1:
                    style.SetPaddingLeft(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingRight(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingTop(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingBottom(System.Convert.ToSingle(NormalizeLength(values[0])));
                    break;

                case 2:
                    style.SetPaddingTop(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingBottom(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingLeft(System.Convert.ToSingle(NormalizeLength(values[1])));
                    style.SetPaddingRight(System.Convert.ToSingle(NormalizeLength(values[1])));
                    break;

                case 3:
                    style.SetPaddingTop(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingLeft(System.Convert.ToSingle(NormalizeLength(values[1])));
                    style.SetPaddingRight(System.Convert.ToSingle(NormalizeLength(values[1])));
                    style.SetPaddingBottom(System.Convert.ToSingle(NormalizeLength(values[2])));
                    break;

                case 4:
                    style.SetPaddingTop(System.Convert.ToSingle(NormalizeLength(values[0])));
                    style.SetPaddingRight(System.Convert.ToSingle(NormalizeLength(values[1])));
                    style.SetPaddingBottom(System.Convert.ToSingle(NormalizeLength(values[2])));
                    style.SetPaddingLeft(System.Convert.ToSingle(NormalizeLength(values[3])));
                    break;
                }

                break;

            case 55:
                style.SetPaddingLeft(System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 56:
                // Right padding is applied only when the node has one particular name.
                if (nodeName == WelriTec.BookmarkStart.b("", 2))
                    style.SetPaddingRight(System.Convert.ToSingle(NormalizeLength(value)));

                break;

            case 57:
                style.SetPaddingTop(System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 58:
                style.SetPaddingBottom(System.Convert.ToSingle(NormalizeLength(value)));
                break;

            case 59:
                // The alignment goes to the current run directly rather than onto the pushed
                // level.
                currentRun.ApplyAlignment(ParseImageAlignment(value));
                break;

            case 60:
                // No-wrap, right-to-left and widow control are only ever turned on by their
                // values. No case here turns them off.
                if (value.ToLower() == WelriTec.BookmarkStart.b("", 2))
                    style.SetNoWrap(true);

                break;

            case 61:
                if (value == WelriTec.BookmarkStart.b("", 2))
                    style.RightToLeft = true;

                break;

            case 62:
                // One value hides, another unhides, and any other value leaves the hidden state
                // unchanged.
                if (value.ToLower() == WelriTec.BookmarkStart.b("", 2))
                    style.SetHidden(true);
                else if (value.ToLower() == WelriTec.BookmarkStart.b("", 2))
                    style.SetHidden(false);

                break;

            case 63:
                if (value.ToLower() == WelriTec.BookmarkStart.b("", 2))
                    style.SetWidowControl(true);

                break;

            case 64:
                // The two tests are independent, so a value containing both markers is set twice
                // and the second result wins. The second form drops the last two characters and
                // parses the rest with float.Parse, so "36xx" becomes 36.
                if (value.ToLower().Contains(WelriTec.BookmarkStart.b("", 2)))
                    style.SetTabStop(System.Convert.ToSingle(NormalizeLength(value)));

                if (value.ToLower().Contains(WelriTec.BookmarkStart.b("", 2)))
                    style.SetTabStop(float.Parse(value.Substring(0, value.Length - 2)));

                break;
            }
        }

        // True means a level was pushed. It does not mean any declaration was recognised.
        return true;
    }
}
