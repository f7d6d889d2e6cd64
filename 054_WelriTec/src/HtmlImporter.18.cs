internal partial class HtmlImporter : FormatterBase, System.IDisposable
{
    /// <summary>
    /// Reads the table element's attributes into the current table's format and the shared borders
    /// object. Any attribute mapped to index 4 is held back until the loop ends. It is then merged
    /// with the node's extracted style text in ApplyTableAttribute, so style entries run after, and
    /// can overwrite, plain attributes. ApplyBorders runs last, so border values gathered from both
    /// sources reach the format.
    /// </summary>
    private void ApplyTableNode(System.Xml.XmlNode node, CellContext cell, BorderProperties borders)
    {
        // With no current table there is no format to write into, so the node is dropped and
        // borders and cell stay unchanged.
        if (this.currentTable == null)
        {
            return;
        }
        // format is the same object as currentTable.TableFormat, so writes through either name
        // land on one format.
        WelriTec.Formatting.RowFormat format = this.currentTable.TableFormat;
        // Holds at most one attribute. If two attributes differ only in case, both lowercase to
        // the same key and the later one is kept.
        System.Xml.XmlAttribute styleAttribute = null;
        foreach (System.Xml.XmlAttribute attribute in node.Attributes)
        {
            // The names are lowercased because the dictionary uses the default ordinal,
            // case-sensitive comparer, and lowercasing makes the match case-insensitive.
            string key = attribute.Name.ToLower();
            // The shared name-to-index map is built on the first attribute seen and reused by
            // every later call.
            if (AlignmentLookup.AlignmentIndex == null)
            {
                AlignmentLookup.AlignmentIndex = new System.Collections.Generic.Dictionary<string, int>(10)
                {
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 0 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 1 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 2 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 3 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 4 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 5 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 6 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 7 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 8 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 12), 9 }
                };
            }
            int index;
            // Attribute names that are not in the map are skipped without any effect.
            if (!AlignmentLookup.AlignmentIndex.TryGetValue(key, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    // A width that converts to exactly 0 points means no border. For example, a
                    // value of "0" sets width -1, style None and an empty colour. Any non-zero
                    // width keeps the style and colour already in borders.
                    borders.AllWidth = System.Convert.ToSingle(this.ConvertToPoints(attribute.Value));
                    if (borders.AllWidth == 0f)
                    {
                        borders.AllWidth = -1f;
                        borders.AllBorderStyle = WelriTec.Documents.BorderStyle.None;
                        borders.AllColor = System.Drawing.Color.Empty;
                    }
                    break;
                case 1:
                    borders.AllColor = ColorParser.ParseColor(attribute.Value);
                    break;
                case 2:
                    // One value sets the padding on all sides at once.
                    format.Paddings.All = System.Convert.ToSingle(this.ConvertToPoints(attribute.Value));
                    break;
                case 3:
                    format.CellSpacing = System.Convert.ToSingle(this.ConvertToPoints(attribute.Value));
                    break;
                case 4:
                    // Deferred rather than applied here, so that it is combined with the style
                    // text after every other attribute has been handled.
                    styleAttribute = attribute;
                    break;
                case 5:
                    this.ApplyRowShading(format, attribute.Value);
                    break;
                case 6:
                // Both keys are treated the same way and write the table's background colour.
                case 7:
                    format.BackColor = ColorParser.ParseColor(attribute.Value);
                    break;
                case 8:
                    {
                        // Only two lowercase values are matched. Any other value, including an
                        // empty one, gives Left alignment.
                        string alignment = attribute.Value.ToLower();
                        if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
                        {
                            this.currentTable.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Center;
                        }
                        else if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
                        {
                            this.currentTable.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Right;
                        }
                        else
                        {
                            this.currentTable.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Left;
                        }
                        break;
                    }
                case 9:
                    // The width value takes one of three paths. A match with the marker value
                    // makes the table auto-sized with width 0. A value without the marker
                    // substring is an absolute length. Anything else is a percentage with the
                    // marker stripped out.
                    if (attribute.Value.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
                    {
                        this.currentTable.TableFormat.IsAutoResized = true;
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Auto);
                        this.currentTable.PreferredTableWidth.SetWidth(0f);
                    }
                    else if (!attribute.Value.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 12)))
                    {
                        // cell.endWidth gets the width in plain points. The preferred table width
                        // stores the points multiplied by 20, so 36 points is stored as 720.
                        cell.endWidth = System.Convert.ToSingle(this.ConvertToPoints(attribute.Value));
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Point);
                        this.currentTable.PreferredTableWidth.SetWidth(System.Convert.ToSingle(this.ConvertToPoints(attribute.Value)) * 20f);
                        this.currentTable.TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Percentage);
                        // After the marker is removed, the remaining text must be numeric, so "50"
                        // gives 50. Convert.ToSingle uses the current culture and throws
                        // FormatException for non-numeric text.
                        this.currentTable.PreferredTableWidth.SetWidth(System.Convert.ToSingle(attribute.Value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 12), string.Empty)));
                        this.currentTable.TableFormat.IsAutoResized = false;
                    }
                    break;
            }
        }
        string style = this.OutputWriter.ExtractStyle(node);
        // styleAttribute may still be null here. ApplyTableAttribute then uses only the extracted
        // style text.
        this.ApplyTableAttribute(styleAttribute, style, borders, cell);
        borders.ApplyBorders(format);
    }

    /// <summary>
    /// Joins the style text with the deferred attribute's value when its name matches, then reads
    /// the result as alternating key and value items. Known keys change the table format, borders,
    /// visibility, spacing or the current element's foreground colour. Unknown keys are handed to
    /// borders.ParseBorderSpec.
    /// </summary>
    private void ApplyTableAttribute(System.Xml.XmlAttribute attribute, string style, BorderProperties borders, CellContext cell)
    {
        string text = style;
        if (attribute != null && attribute.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
        {
            // The value is added with no separator in between, so the pairing depends on how the
            // style text ends.
            text += attribute.Value;
        }
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // Text made only of whitespace is treated like empty text, and nothing is changed.
        if ((text = text.Trim()).Length == 0)
        {
            return;
        }
        WelriTec.Formatting.RowFormat format = this.currentTable.TableFormat;
        // Both characters split the text, so "a:b;c:d" becomes a, b, c, d. Keys sit at even
        // indexes and values at odd ones. A value containing either character shifts all later
        // pairs.
        char[] separator = new char[]
        {
            ';',
            ':'
        };
        string[] array = text.Split(separator);
        int count = array.Length;
        // The loop stops at count - 1, so an unpaired last item is ignored. For example, "a:b;"
        // splits into three items, and only a and b are read.
        for (int num = 0; num < count - 1; num += 2)
        {
            string key = array[num].ToLower().Trim();
            string value = array[num + 1].ToLower().Trim();
            // Pairs whose value equals this marker are skipped entirely, even when the key is
            // known.
            if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
            {
                continue;
            }
            if (AlignmentLookup.BorderIndex == null)
            {
                AlignmentLookup.BorderIndex = new System.Collections.Generic.Dictionary<string, int>(15)
                {
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 0 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 1 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 2 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 3 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 4 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 5 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 6 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 7 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 8 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 9 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 10 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 11 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 12 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 13 },
                    { Spire.CompoundFile.Doc.ClipboardData.b("", 4), 14 }
                };
            }
            int index;
            // Keys missing from the map are not lost: BorderProperties gets the chance to
            // interpret them.
            if (!AlignmentLookup.BorderIndex.TryGetValue(key, out index))
            {
                borders.ParseBorderSpec(key, value);
                continue;
            }
            switch (index)
            {
                case 0:
                    this.ApplyRowShading(format, value);
                    break;
                case 1:
                case 2:
                    format.BackColor = ColorParser.ParseColor(value);
                    break;
                case 3:
                    // The three-way width rule mirrors the one in ApplyTableNode. Auto sets width
                    // 0, a value without the marker is points multiplied by 20, and a value with
                    // the marker is a percentage.
                    if (value.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
                    {
                        this.currentTable.TableFormat.IsAutoResized = true;
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Auto);
                        this.currentTable.PreferredTableWidth.SetWidth(0f);
                    }
                    else if (!value.Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 4)))
                    {
                        float width = System.Convert.ToSingle(this.ConvertToPoints(value));
                        cell.endWidth = width;
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Point);
                        this.currentTable.PreferredTableWidth.SetWidth(width * 20f);
                        this.currentTable.TableFormat.IsAutoResized = false;
                    }
                    else
                    {
                        this.currentTable.PreferredTableWidth.SetWidthType(WelriTec.FtsWidth.Percentage);
                        this.currentTable.PreferredTableWidth.SetWidth(System.Convert.ToSingle(value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 4), string.Empty)));
                    }
                    break;
                case 4:
                    // Sets the line width on the format's whole border set, not on one side.
                    format.Borders.LineWidth = System.Convert.ToSingle(this.ConvertToPoints(value));
                    break;
                case 5:
                    format.Borders.Color = ColorParser.ParseColor(value);
                    break;
                case 6:
                    // Each side-specific key parses its value only into that side's Border.
                    this.ApplyBorderAttribute(key, value, format.Borders.Bottom);
                    break;
                case 7:
                    this.ApplyBorderAttribute(key, value, format.Borders.Top);
                    break;
                case 8:
                    this.ApplyBorderAttribute(key, value, format.Borders.Left);
                    break;
                case 9:
                    this.ApplyBorderAttribute(key, value, format.Borders.Right);
                    break;
                case 10:
                    {
                        // The tokens follow a one-to-four shorthand. "a" sets all sides. "a b"
                        // sets top and bottom to a, and left and right to b. "a b c" sets top to
                        // a, left and right to b, and bottom to c. Four tokens set top, right,
                        // bottom and left in that order. Zero tokens, or more than four, change
                        // nothing.
                        string[] styles = value.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                        switch (styles.Length)
                        {
                            case 1:
                                format.Borders.Left.BorderType = format.Borders.Right.BorderType = format.Borders.Top.BorderType = format.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[0]);
                                break;
                            case 2:
                                format.Borders.Top.BorderType = format.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[0]);
                                format.Borders.Left.BorderType = format.Borders.Right.BorderType = this.ParseBorderStyle(styles[1]);
                                break;
                            case 3:
                                format.Borders.Top.BorderType = this.ParseBorderStyle(styles[0]);
                                format.Borders.Left.BorderType = format.Borders.Right.BorderType = this.ParseBorderStyle(styles[1]);
                                format.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[2]);
                                break;
                            case 4:
                                format.Borders.Top.BorderType = this.ParseBorderStyle(styles[0]);
                                format.Borders.Right.BorderType = this.ParseBorderStyle(styles[1]);
                                format.Borders.Bottom.BorderType = this.ParseBorderStyle(styles[2]);
                                format.Borders.Left.BorderType = this.ParseBorderStyle(styles[3]);
                                break;
                        }
                        break;
                    }
                case 11:
                    // The same full value is parsed separately into each of the four sides.
                    this.ApplyBorderAttribute(key, value, format.Borders.Left);
                    this.ApplyBorderAttribute(key, value, format.Borders.Right);
                    this.ApplyBorderAttribute(key, value, format.Borders.Top);
                    this.ApplyBorderAttribute(key, value, format.Borders.Bottom);
                    break;
                case 12:
                    if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
                    {
                        // Only the marker value hides the table. Other values leave Hidden as it
                        // was.
                        format.Hidden = true;
                    }
                    break;
                case 13:
                    if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
                    {
                        // The matching value sets cell spacing to -1. Any other value leaves the
                        // spacing unchanged.
                        format.CellSpacing = -1f;
                    }
                    break;
                case 14:
                    // The colour goes to the current element's foreground, not to the table
                    // format.
                    this.GetCurrentElement().ForeColor(ColorParser.ParseColor(value));
                    break;
                default:
                    borders.ParseBorderSpec(key, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Splits the value on single spaces and sorts each token into one of four kinds. A token with
    /// the prefix is a hex colour. A token with a unit suffix is a line width. A token matching one
    /// of styleNames is a border style. Anything else is read as a colour, and a later token
    /// overwrites an earlier one of the same kind.
    /// </summary>
    private void ApplyBorderAttribute(string name, string value, WelriTec.Formatting.Border border)
    {
        // This list is rebuilt on every call. A token equal to any entry is treated as a border
        // style instead of a colour.
        string[] styleNames = new string[]
        {
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16),
            Spire.CompoundFile.Doc.ClipboardData.b("", 16)
        };
        string[] array = value.Split(new char[]
        {
            ' '
        });
        for (int i = 0; i < array.Length; i++)
        {
            // The prefix is removed from the token, and the next six characters are read as hex
            // pairs for red, green and blue. For example, 1A2B3C gives 26, 43 and 60. Replace
            // removes every occurrence of the prefix, not just the first. Fewer than six
            // characters left makes Substring throw.
            if (array[i].StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 16)))
            {
                array[i] = array[i].Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 16), string.Empty);
                int r = int.Parse(array[i].Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int g = int.Parse(array[i].Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int b = int.Parse(array[i].Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                border.Color = System.Drawing.Color.FromArgb(r, g, b);
                continue;
            }
            // Tokens recognised by HasUnitSuffix become the border's line width.
            if (this.HasUnitSuffix(array[i]))
            {
                border.LineWidth = this.ParseBorderWidth(array[i]);
                continue;
            }
            // IsUnderlineActive is an instance field used here as a per-token flag. It must be
            // false when a token arrives for that token to be read as a colour.
            for (int j = 0; j < styleNames.Length; j++)
            {
                if (array[i] == styleNames[j])
                {
                    this.IsUnderlineActive = true;
                }
            }
            if (!this.IsUnderlineActive)
            {
                border.Color = ColorParser.ParseColor(array[i]);
            }
            else
            {
                border.BorderType = this.ParseBorderStyle(array[i]);
                // The flag is cleared right after use, so the next token starts again from the
                // colour default.
                this.IsUnderlineActive = false;
            }
        }
    }

    /// <summary>
    /// Strips the two-character suffix if present, then converts the number from pixels to points.
    /// Text that is not a number makes Convert.ToSingle throw FormatException.
    /// </summary>
    private float ParsePoints(string value)
    {
        if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 15)))
        {
            value = value.Substring(0, value.Length - 2);
        }
        return WelriTec.Documents.PointsConverter.FromPixel(System.Convert.ToSingle(value));
    }

    /// <summary>
    /// Compares the lowercased value against four keys. Two of the keys give Middle. The first key
    /// and any unmatched value, including an empty one, give Top.
    /// </summary>
    private WelriTec.Documents.VerticalAlignment ParseVerticalAlignment(string value)
    {
        string key = value.ToLower();
        if (key == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            return WelriTec.Documents.VerticalAlignment.Top;
        }
        if (key == Spire.CompoundFile.Doc.ClipboardData.b("", 18) || key == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            return WelriTec.Documents.VerticalAlignment.Middle;
        }
        if (key == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            return WelriTec.Documents.VerticalAlignment.Bottom;
        }
        return WelriTec.Documents.VerticalAlignment.Top;
    }
}
