/*
 * Turns the inline style of one XML node into formatting on a new style context. ParseNode joins
 * the text that styleResolver.mxh resolves for the node with one attribute of the node. It then
 * splits that text into property/value declarations and maps each property through a static table
 * built once. The mapped index picks a handler that sets font, spacing, margin, border, ruby,
 * picture or visibility fields on the pushed context, or flags on the importer itself.
 * Declarations run in order, so a later one overrides or adds to what an earlier one set in the
 * same style.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class HtmlImporter : ConverterBase, System.IDisposable {
    /// <summary>
    /// Returns false without pushing a context when the combined style text is empty, and true once
    /// PushStyle has run, so the result tells the caller whether a new context is on the style
    /// stack. hasPageBreak is only ever set to true here, never cleared, so a caller can pass one
    /// flag through several nodes and collect them.
    /// </summary>
    private bool ParseNode(System.Xml.XmlNode node, ref bool hasPageBreak) {
        // The resolver's text comes first and the attribute text second, so when both name the
        // same property the attribute's declaration is handled later and wins.
        string style = string.Concat(styleResolver.mxh(node), this.GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 13)));
        string nodeName;
        // nodeName is the lower-cased name, or empty for a null name; it is used for the node-name
        // checks in the margin, padding and ruby handlers.
        if (node.Name != null) {
            nodeName = node.Name.ToLower();
        } else {
            nodeName = string.Empty;
        }
        // The empty check comes before PushStyle, so a node with no style leaves the context stack
        // as it was.
        if (style.Length == 0) {
            return false;
        }
        // The pushed context gets a new BorderSettings and cleared cell and row keys, so border
        // and key values from the parent context do not carry into this one.
        HtmlImporter.ElementContext context = PushStyle();
        context.Borders = new HtmlImporter.BorderSettings(null);
        context.ResetCellKeys();
        context.ResetRowKeys();
        // Splitting on ';' with RemoveEmptyEntries drops the empty pieces left by a trailing or
        // doubled semicolon, so "a:1;;b:2;" yields two declarations.
        string[] declarations = style.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        char[] separators = new char[] { ' ' };
        // The cleanup pattern is compiled once per call and used below to strip matching text from
        // every value before it is handled.
        System.Text.RegularExpressions.Regex cleanup = new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("", 14), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        for (int i = 0; (i < declarations.Length); i++) {
            // Only pair[0] is used from this split; the value is rebuilt from the whole
            // declaration below, so colons inside a value are kept.
            string[] pair = declarations[i].Split(new char[] {
                            ':'
                        });
            // Property names are lower-cased and trimmed before the lookup, so the table keys must
            // be lower-case to match.
            string property = pair[0].ToLower().Trim();
            if (string.IsNullOrEmpty(property)) {
                continue;
            }
            // Removing pair[0].Length characters leaves the text from the first colon on, and
            // trimming spaces and colons removes that colon. For "Src: C:\x" this yields "c:\x". A
            // declaration with no colon gives an empty value.
            string value = declarations[i].Remove(0, pair[0].Length).ToLower().Trim(new char[] { ' ', ':' });
            // Matches of the cleanup pattern are removed, and spaces that this exposes at either
            // end are trimmed again.
            value = cleanup.Replace(value, string.Empty).Trim(separators);
            // The property table is built lazily on the first declaration and then reused by every
            // later call, since it is stored in the static LookupTables.afvx. It holds 58 keys
            // mapped to indices 0 to 57, which are the case labels of the switch below.
            if (LookupTables.afvx == null) {
                Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(58);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 85), 0);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 86), 1);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 87), 2);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 88), 3);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 89), 4);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 90), 5);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 91), 6);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 92), 7);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 93), 8);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 94), 9);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 95), 10);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 96), 11);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 97), 12);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 98), 13);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 99), 14);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 100), 15);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 101), 16);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 102), 17);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 103), 18);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 104), 19);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 105), 20);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 106), 21);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 107), 22);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 108), 23);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 109), 24);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 110), 25);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 111), 26);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 112), 27);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 113), 28);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 114), 29);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 115), 30);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 116), 31);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 117), 32);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 118), 33);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 119), 34);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 120), 35);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 121), 36);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 122), 37);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 123), 38);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 124), 39);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 125), 40);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 126), 41);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 127), 42);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 128), 43);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 129), 44);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 130), 45);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 131), 46);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 132), 47);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 133), 48);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 134), 49);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 135), 50);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 136), 51);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 137), 52);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 138), 53);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 139), 54);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 140), 55);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 141), 56);
                table.Add(WelriTec.Collections.ColumnCollection.b("", 142), 57);
                LookupTables.afvx = table;
            }
            int index;
            // A property missing from the table is skipped without any effect, so unknown or
            // misspelled properties are ignored.
            if (!LookupTables.afvx.TryGetValue(property, out index)) {
                continue;
            }
            string[] parts;
            string elementName;
            float number;
            switch (index) {
            case 0: context.SetFontName(value); break;
            // Two values set italic and a third sets strikethrough; any other value changes
            // nothing, and nothing here turns italic off.
            case 1:
                if ((value == WelriTec.Collections.ColumnCollection.b("", 15)) || (value == WelriTec.Collections.ColumnCollection.b("", 16))) {
                    context.SetIsItalic(true);
                }
                if (value == WelriTec.Collections.ColumnCollection.b("", 17)) {
                    context.SetIsStrikethrough(true);
                }
                break;
            case 2:
                // Only the one value compared here clears bold; every other value, including ones
                // that do not name a weight, sets bold.
                if (value == WelriTec.Collections.ColumnCollection.b("", 18)) {
                    context.SetIsBold(false);
                } else {
                    context.SetIsBold(true);
                }
                break;
            case 3:
                // The script position is read when this declaration is handled, so a
                // script-position declaration (case 14) placed later in the same style does not
                // affect this size.
                if (context.GetScriptPosition() == WelriTec.Documents.SubSuperScript.None) {
                    if (value == WelriTec.Collections.ColumnCollection.b("", 19)) {
                        context.SetFontSize(10f);
                    } else {
                        // ParseRoundedPoints gets the current size as well as the value, so its
                        // result can be derived from the size already in effect.
                        context.SetFontSize(this.ParseRoundedPoints(value, context.GetFontSize()));
                    }
                } else {
                    if (value == WelriTec.Collections.ColumnCollection.b("", 20)) {
                        context.SetFontSize(10f);
                    } else {
                        // With a subscript or superscript in effect, the parsed size is doubled: a
                        // value that parses to 6 is stored as 12. The one literal checked above
                        // still sets exactly 10 without doubling.
                        context.SetFontSize(this.ParseRoundedPoints(value, context.GetFontSize()) * 2f);
                    }
                }
                break;
            // Each of these four measures is converted to float and then cast to short, which
            // drops the fraction, so 3.7 is stored as 3. If NormalizeMeasure returns text that is
            // not a number, Convert.ToSingle throws and the rest of the declarations are not
            // handled.
            case 4: context.SetKerning((short)System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 5: context.SetOffset((short)System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 6: context.SetScaling((short)System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 7: context.SetIndent((short)System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 8:
                // An empty value or one that matches none of the three literals leaves the grid
                // pitch unchanged.
                if (!string.IsNullOrEmpty(value)) {
                    if (value == WelriTec.Collections.ColumnCollection.b("", 21)) {
                        context.SetGridPitch(WelriTec.Documents.GridPitchType.LinesOnly);
                    } else if (value == WelriTec.Collections.ColumnCollection.b("", 22)) {
                        context.SetGridPitch(WelriTec.Documents.GridPitchType.CharsAndLine);
                    } else if (value == WelriTec.Collections.ColumnCollection.b("", 23)) {
                        context.SetGridPitch(WelriTec.Documents.GridPitchType.SnapToChars);
                    }
                }
                break;
            // This case parses with the invariant culture, while the Convert.ToSingle cases use
            // the current culture of the thread.
            case 9: context.SetCharacterSpacing(float.Parse(NormalizeMeasure(value), System.Globalization.CultureInfo.InvariantCulture)); break;
            case 10:
                if ((value == WelriTec.Collections.ColumnCollection.b("", 24)) || (value == WelriTec.Collections.ColumnCollection.b("", 25))) {
                    // IsSpanOpen, IsLinkOpen, IsFirstRow, IsBoldText and IsLocalized belong to the
                    // importer or context rather than the border or font values, and this method
                    // only ever sets them to true.
                    IsSpanOpen = true;
                }
                break;
            // Any value for this property, even an empty one, sets IsLinkOpen.
            case 11: IsLinkOpen = true; break;
            case 12:
                if (value == WelriTec.Collections.ColumnCollection.b("", 26)) {
                    context.SetAllCaps(true);
                } else {
                    // ConvertMeasure reports through isAbsolute whether the value was an absolute
                    // measure. When it is relative, the number is multiplied by 12 and the line
                    // rule becomes Multiple, so a relative result of 1.5 is stored as 18.
                    bool isAbsolute = true;
                    context.SetScale((float)float.Parse(this.ConvertMeasure(value, true, ref isAbsolute), System.Globalization.CultureInfo.InvariantCulture));
                    if (!isAbsolute) {
                        context.SetScale(context.GetScale() * 12f);
                        context.SetLineRule(WelriTec.LineSpacingRule.Multiple);
                    }
                }
                break;
            case 13: context.SetAlignment(this.ParseAlignment(value, context.GetAlignment())); break;
            case 14: context.SetScriptPosition(ParseSubSuperScript(value)); break;
            case 15:
                if (value == WelriTec.Collections.ColumnCollection.b("", 27)) {
                    context.SetIsUnderlined(true);
                }
                if (value == WelriTec.Collections.ColumnCollection.b("", 28)) {
                    context.SetIsStrikethrough(true);
                }
                break;
            // ColorParser.ewr turns the value into the color that is stored; the same parser is
            // used for the highlight and border colors below.
            case 16: context.SetColor(ColorParser.ewr(value)); break;
            case 17:
                elementName = node.Name.ToLower();
                // For three element names this declaration is ignored. LoadImages gets the context
                // and the raw value for all other elements.
                if ((elementName != WelriTec.Collections.ColumnCollection.b("", 29)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 30)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 31))) {
                    this.LoadImages(context, value);
                }
                break;
            case 18:
                elementName = node.Name.ToLower();
                if ((elementName != WelriTec.Collections.ColumnCollection.b("", 32)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 33)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 34))) {
                    // The path comes from ExtractInnerText on the value. A path that does not name
                    // an existing file is skipped without error, and no picture is set.
                    string imagePath = ExtractInnerText(value);
                    if (System.IO.File.Exists(imagePath)) {
                        context.SetPicture(System.Drawing.Image.FromFile(imagePath));
                    }
                }
                break;
            case 19:
                elementName = node.Name.ToLower();
                if ((elementName != WelriTec.Collections.ColumnCollection.b("", 35)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 36)) && (elementName != WelriTec.Collections.ColumnCollection.b("", 37))) {
                    context.SetHighlightColor(ColorParser.ewr(value));
                }
                break;
            case 20:
                // The left margin is replaced rather than added to. For three node names it is
                // also added to the ruby font size, so a margin of 4 on a ruby size of 10 gives
                // 14.
                context.SetLeftMargin(System.Convert.ToSingle(NormalizeMeasure(value)));
                if ((nodeName == WelriTec.Collections.ColumnCollection.b("", 38)) || (nodeName == WelriTec.Collections.ColumnCollection.b("", 39)) || (nodeName == WelriTec.Collections.ColumnCollection.b("", 40))) {
                    context.SetRubyFontSize(context.GetRubyFontSize() + context.GetLeftMargin());
                }
                break;
            // Unlike the left margin, the right margin is added to the value already on the
            // context, so two such declarations in one style add up.
            case 21: context.SetRightMargin(context.GetRightMargin() + System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 22: context.SetPadding(System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 23:
                // One literal stores -1 as a marker instead of a measure; any other value must
                // convert to a number.
                if (value.ToLower() != WelriTec.Collections.ColumnCollection.b("", 41)) {
                    context.SetSpaceBefore(System.Convert.ToSingle(NormalizeMeasure(value)));
                } else {
                    context.SetSpaceBefore(-1f);
                }
                break;
            case 24:
                if (value.ToLower() != WelriTec.Collections.ColumnCollection.b("", 42)) {
                    context.SetSpaceAfter(System.Convert.ToSingle(NormalizeMeasure(value)));
                } else {
                    context.SetSpaceAfter(-1f);
                }
                break;
            case 25:
                // Handles the shorthand form. The split keeps empty entries, so two adjacent
                // spaces add an empty part, and a value with five or more parts runs none of the
                // setters below.
                parts = value.Split(separators);
                switch (parts.Length) {
                case 1:
                    // One part sets space before, padding, space after and left margin to the same
                    // value.
                    context.SetSpaceBefore(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetPadding(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetSpaceAfter(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetLeftMargin(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    break;
                case 2:
                    // With two parts, the first goes to space after and space before, and the
                    // second to padding and left margin; for "2 5" that is 2, 2, 5, 5.
                    context.SetSpaceAfter(number = System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetSpaceBefore(number);
                    context.SetPadding(number = System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetLeftMargin(number);
                    break;
                case 3:
                    // With three parts, the first is space before, the second is padding and left
                    // margin, and the third is space after.
                    context.SetSpaceBefore(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetPadding(number = System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetLeftMargin(number);
                    context.SetSpaceAfter(System.Convert.ToSingle(NormalizeMeasure(parts[2])));
                    break;
                case 4:
                    // With four parts the order is space before, padding, space after, left
                    // margin.
                    context.SetSpaceBefore(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetPadding(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetSpaceAfter(System.Convert.ToSingle(NormalizeMeasure(parts[2])));
                    context.SetLeftMargin(System.Convert.ToSingle(NormalizeMeasure(parts[3])));
                    break;
                }
                // As in case 20, for three node names the resulting left margin is added to the
                // ruby font size. When no setter ran, the left margin already on the context is
                // added.
                if ((nodeName == WelriTec.Collections.ColumnCollection.b("", 43)) || (nodeName == WelriTec.Collections.ColumnCollection.b("", 44)) || (nodeName == WelriTec.Collections.ColumnCollection.b("", 45))) {
                    context.SetRubyFontSize(context.GetRubyFontSize() + context.GetLeftMargin());
                }
                break;
            // Each single-side border is handed by reference to ParseBorder, which can update that
            // side's color, width and style in one call.
            case 26: this.ParseBorder(value, ref context.Borders.BottomColor, ref context.Borders.BottomWidth, ref context.Borders.BottomStyle); break;
            case 27: this.ParseBorder(value, ref context.Borders.TopColor, ref context.Borders.TopWidth, ref context.Borders.TopStyle); break;
            case 28: this.ParseBorder(value, ref context.Borders.LeftColor, ref context.Borders.LeftWidth, ref context.Borders.LeftStyle); break;
            case 29: this.ParseBorder(value, ref context.Borders.RightColor, ref context.Borders.RightWidth, ref context.Borders.RightStyle); break;
            case 30: context.Borders.AllColor = ColorParser.ewr(value); break;
            case 31: context.Borders.LeftColor = ColorParser.ewr(value); break;
            case 32: context.Borders.RightColor = ColorParser.ewr(value); break;
            case 33: context.Borders.TopColor = ColorParser.ewr(value); break;
            case 34: context.Borders.BottomColor = ColorParser.ewr(value); break;
            case 35:
                // The width split drops empty entries, so extra spaces do not change the part
                // count. One part sets AllWidth; two give top/bottom then left/right; three give
                // top, left/right, bottom; four give top, right, bottom, left. Five or more set
                // nothing.
                parts = value.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                switch (parts.Length) {
                case 1:
                    context.Borders.AllWidth = ParseBorderWidth(parts[0]);
                    break;
                case 2:
                    context.Borders.TopWidth = context.Borders.BottomWidth = ParseBorderWidth(parts[0]);
                    context.Borders.LeftWidth = context.Borders.RightWidth = ParseBorderWidth(parts[1]);
                    break;
                case 3:
                    context.Borders.TopWidth = ParseBorderWidth(parts[0]);
                    context.Borders.LeftWidth = context.Borders.RightWidth = ParseBorderWidth(parts[1]);
                    context.Borders.BottomWidth = ParseBorderWidth(parts[2]);
                    break;
                case 4:
                    context.Borders.TopWidth = ParseBorderWidth(parts[0]);
                    context.Borders.RightWidth = ParseBorderWidth(parts[1]);
                    context.Borders.BottomWidth = ParseBorderWidth(parts[2]);
                    context.Borders.LeftWidth = ParseBorderWidth(parts[3]);
                    break;
                }
                break;
            case 36: context.Borders.LeftWidth = ParseBorderWidth(value); break;
            case 37: context.Borders.RightWidth = ParseBorderWidth(value); break;
            case 38: context.Borders.TopWidth = ParseBorderWidth(value); break;
            case 39: context.Borders.BottomWidth = ParseBorderWidth(value); break;
            case 40:
                // Border styles use the same 1 to 4 part layout as the widths above: for "a b c",
                // top is a, left and right are b, and bottom is c.
                parts = value.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                switch (parts.Length) {
                case 1:
                    context.Borders.AllStyle = ParseBorderStyle(parts[0]);
                    break;
                case 2:
                    context.Borders.TopStyle = context.Borders.BottomStyle = ParseBorderStyle(parts[0]);
                    context.Borders.LeftStyle = context.Borders.RightStyle = ParseBorderStyle(parts[1]);
                    break;
                case 3:
                    context.Borders.TopStyle = ParseBorderStyle(parts[0]);
                    context.Borders.LeftStyle = context.Borders.RightStyle = ParseBorderStyle(parts[1]);
                    context.Borders.BottomStyle = ParseBorderStyle(parts[2]);
                    break;
                case 4:
                    context.Borders.TopStyle = ParseBorderStyle(parts[0]);
                    context.Borders.RightStyle = ParseBorderStyle(parts[1]);
                    context.Borders.BottomStyle = ParseBorderStyle(parts[2]);
                    context.Borders.LeftStyle = ParseBorderStyle(parts[3]);
                    break;
                }
                break;
            case 41: context.Borders.LeftStyle = ParseBorderStyle(value); break;
            case 42: context.Borders.RightStyle = ParseBorderStyle(value); break;
            case 43: context.Borders.TopStyle = ParseBorderStyle(value); break;
            case 44: context.Borders.BottomStyle = ParseBorderStyle(value); break;
            case 45:
                // The same value is parsed once for each of the four sides, in the order right,
                // left, bottom, top.
                this.ParseBorder(value, ref context.Borders.RightColor, ref context.Borders.RightWidth, ref context.Borders.RightStyle);
                this.ParseBorder(value, ref context.Borders.LeftColor, ref context.Borders.LeftWidth, ref context.Borders.LeftStyle);
                this.ParseBorder(value, ref context.Borders.BottomColor, ref context.Borders.BottomWidth, ref context.Borders.BottomStyle);
                this.ParseBorder(value, ref context.Borders.TopColor, ref context.Borders.TopWidth, ref context.Borders.TopStyle);
                break;
            case 46:
                // Only the one literal sets IsFirstRow; other values leave it as it was.
                if (value == WelriTec.Collections.ColumnCollection.b("", 46)) {
                    IsFirstRow = true;
                }
                break;
            case 47:
                // One literal sets IsBoldText, gives the context an Always page break, and raises
                // the caller's hasPageBreak flag; any other value does nothing.
                if (value == WelriTec.Collections.ColumnCollection.b("", 47)) {
                    IsBoldText = true;
                    context.SetPageBreak(HtmlPageBreak.Always);
                    hasPageBreak = true;
                }
                break;
            case 48:
                // The ruby shorthand keeps empty split entries as in case 25. One part sets all
                // four ruby fields; two give scale and spacing, then size and offset; three give
                // scale, then size and offset, then spacing; four give scale, offset, spacing,
                // size.
                parts = value.Split(separators);
                switch (parts.Length) {
                case 1:
                    context.SetRubyFontSize(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyOffset(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyFontScale(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyTextSpacing(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    break;
                case 2:
                    context.SetRubyFontScale(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyTextSpacing(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyFontSize(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetRubyOffset(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    break;
                case 3:
                    context.SetRubyFontScale(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyFontSize(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetRubyOffset(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetRubyTextSpacing(System.Convert.ToSingle(NormalizeMeasure(parts[2])));
                    break;
                case 4:
                    context.SetRubyFontScale(System.Convert.ToSingle(NormalizeMeasure(parts[0])));
                    context.SetRubyOffset(System.Convert.ToSingle(NormalizeMeasure(parts[1])));
                    context.SetRubyTextSpacing(System.Convert.ToSingle(NormalizeMeasure(parts[2])));
                    context.SetRubyFontSize(System.Convert.ToSingle(NormalizeMeasure(parts[3])));
                    break;
                }
                break;
            case 49: context.SetRubyFontSize(System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 50:
                // The ruby offset is only taken when the node has one particular name; on other
                // nodes this declaration is ignored.
                if (nodeName == WelriTec.Collections.ColumnCollection.b("", 48)) {
                    context.SetRubyOffset(System.Convert.ToSingle(NormalizeMeasure(value)));
                }
                break;
            case 51: context.SetRubyFontScale(System.Convert.ToSingle(NormalizeMeasure(value))); break;
            case 52: context.SetRubyTextSpacing(System.Convert.ToSingle(NormalizeMeasure(value))); break;
            // Unlike the other ruby values, the parsed alignment is passed to ResourceCatalog.adby
            // instead of being stored on this context.
            case 53: ResourceCatalog.adby(GetRubyAlign(value)); break;
            case 54:
                // The value is lower-cased again before the comparison, although it was already
                // lower-cased when it was read.
                if (value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 49)) {
                    context.SetIsSmallCaps(true);
                }
                break;
            case 55:
                if (value == WelriTec.Collections.ColumnCollection.b("", 50)) {
                    context.IsLocalized = true;
                }
                break;
            case 56:
                // Of the two literals, one hides and the other unhides; any other value leaves the
                // hidden state inherited from the parent context.
                if (value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 51)) {
                    context.SetIsHidden(true);
                } else if (value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 52)) {
                    context.SetIsHidden(false);
                }
                break;
            case 57:
                // Only one literal sets IsEnabled to true; this method never sets it to false.
                if (value.ToLower() == WelriTec.Collections.ColumnCollection.b("", 53)) {
                    context.SetIsEnabled(true);
                }
                break;
            }
        }
        // Reaching this point means a context was pushed, even when no declaration matched the
        // table.
        return true;
    }
}
