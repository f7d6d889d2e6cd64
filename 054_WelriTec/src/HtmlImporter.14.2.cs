internal partial class HtmlImporter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Matches the ValidationEventHandler signature and turns every schema validation event,
    /// warnings included, into a NotSupportedException that keeps the event's message and its
    /// exception as the inner exception, so validation stops at the first reported problem.
    /// </summary>
    private void HandleValidationError(object sender, System.Xml.Schema.ValidationEventArgs e)
    {
        throw new System.NotSupportedException(e.Message, e.Exception);
    }

    /// <summary>
    /// Maps a border-style keyword to a BorderStyle, ignoring case because the input is lowercased
    /// before the lookup. The value must not be null, since ToLower is called on it. Keys that are
    /// not in the table, and table indexes 8 and 9, all give BorderStyle.None.
    /// </summary>
    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        string key = default(string);
        int index = default(int);
        // The keyword table is built only on the first call and kept in the shared static
        // LookupTables.afvz, so later calls reuse it. The switch below depends on the order of
        // these Add calls, because each key's position becomes the index it switches on.
        if (LookupTables.afvz == null)
        {
            System.Collections.Generic.Dictionary<string, int> styles = new System.Collections.Generic.Dictionary<string, int>(10);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 0);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 1);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 2);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 3);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 4);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 5);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 6);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 7);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 8);
            styles.Add(WelriTec.Collections.ColumnCollection.b("", 13), 9);
            LookupTables.afvz = styles;
        }

        if ((key = value.ToLower()) != null && LookupTables.afvz.TryGetValue(key, out index))
        {
            switch (index)
            {
                case 0:
                    return WelriTec.Documents.BorderStyle.DashLargeGap;
                case 1:
                    return WelriTec.Documents.BorderStyle.Dot;
                case 2:
                    return WelriTec.Documents.BorderStyle.Double;
                case 3:
                    return WelriTec.Documents.BorderStyle.Engrave3D;
                case 4:
                    return WelriTec.Documents.BorderStyle.Inset;
                case 5:
                    return WelriTec.Documents.BorderStyle.Outset;
                case 6:
                    return WelriTec.Documents.BorderStyle.Emboss3D;
                case 7:
                    return WelriTec.Documents.BorderStyle.Single;
                case 8:
                    return WelriTec.Documents.BorderStyle.None;
                case 9:
                    return WelriTec.Documents.BorderStyle.None;
                default:
                    return WelriTec.Documents.BorderStyle.None;
            }
        }
        else
        {
            return WelriTec.Documents.BorderStyle.None;
        }
    }

    /// <summary>
    /// Undoes a PushStyle only when the caller passes true. This lets a caller that pushed a
    /// context only in some cases pass the same condition here, so ElementStack stays balanced.
    /// </summary>
    private void PopStyle(bool pop)
    {
        if (pop)
        {
            ElementStack.Pop();
        }
    }

    /// <summary>
    /// Does nothing when there is no current paragraph. In a bidi paragraph that already has an
    /// alignment, the alignment is mirrored: Left becomes Right, Right becomes Left, Center is
    /// kept, and other values such as Justify are left unchanged. When the attribute is empty or
    /// the node name matches the compared string, the alignment comes from the current element
    /// context, but only if that context has flag 10 set.
    /// </summary>
    private void ApplyAlignment(System.Xml.XmlNode node)
    {
        WelriTec.Formatting.ParagraphFormat format = default(WelriTec.Formatting.ParagraphFormat);
        string align = default(string);
        WelriTec.Documents.HorizontalAlignment current = default(WelriTec.Documents.HorizontalAlignment);
        if (currentParagraph != null)
        {
            format = currentParagraph.Format;
            align = GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 7)).ToLower();
            if (align != string.Empty && node.Name.ToLower() != WelriTec.Collections.ColumnCollection.b("", 7))
            {
                if (format.IsBidi)
                {
                    current = format.HorizontalAlignment;
                    switch (current)
                    {
                        case WelriTec.Documents.HorizontalAlignment.Left:
                            format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
                            return;
                        case WelriTec.Documents.HorizontalAlignment.Center:
                            return;
                        case WelriTec.Documents.HorizontalAlignment.Right:
                            format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
                            return;
                        default:
                            break;
                    }
                }
                else if (align == WelriTec.Collections.ColumnCollection.b("", 7))
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                else if (align == WelriTec.Collections.ColumnCollection.b("", 7))
                    format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
            }
            else if (GetOrCreateCurrentElement().HasFlag(10))
                format.HorizontalAlignment = GetOrCreateCurrentElement().GetAlignment();
        }
    }

    /// <summary>
    /// Starts a new formatting context for a nested element. It clones the top of ElementStack, or
    /// the top of OpenElements if ElementStack is empty, or creates a fresh ElementContext if both
    /// are empty. The context is pushed before it is returned, so changes the caller makes to it
    /// apply only until the matching PopStyle.
    /// </summary>
    private HtmlImporter.ElementContext PushStyle()
    {
        HtmlImporter.ElementContext context = default(HtmlImporter.ElementContext);
        if (ElementStack.Count > 0 && ElementStack.Peek() != null)
        {
            context = ElementStack.Peek().Clone();
        }
        else if (OpenElements.Count > 0 && OpenElements.Peek() != null)
        {
            context = OpenElements.Peek().Clone();
        }
        else
        {
            context = new HtmlImporter.ElementContext();
        }

        ElementStack.Push(context);
        return context;
    }

    /// <summary>
    /// The attribute name is compared case-insensitively against each attribute's LocalName, so
    /// prefixes are ignored and the first match wins. A missing attribute gives string.Empty rather
    /// than null, which is why callers test with string.IsNullOrEmpty or compare to string.Empty.
    /// </summary>
    private string GetAttributeValue(System.Xml.XmlNode node, string name)
    {
        name = name.ToLower();
        System.Xml.XmlAttribute attribute = null;
        for (int i = 0; i < node.Attributes.Count; i++)
        {
            if (node.Attributes[i].LocalName.ToLower() == name)
            {
                attribute = node.Attributes[i];
                break;
            }
        }

        if (attribute == null)
            return string.Empty;
        return attribute.Value;
    }

    /// <summary>
    /// Rounds to one decimal using Math.Round's default midpoint-to-even rule. For example, 13.46
    /// becomes 13.5.
    /// </summary>
    private float ParseRoundedPoints(string value, float baseSize)
    {
        return (float) System.Math.Round(ConvertToPoints(value, baseSize), 1);
    }

    /// <summary>
    /// Converts a length string to points. Exact keywords are looked up first. Next, the suffix
    /// tests run in order and the first one that matches decides the conversion. A bare number is
    /// treated as pixels. For the suffix tests, the number in front of the suffix is read with
    /// ParseLeadingFloat.
    /// </summary>
    private double ConvertToPoints(string value, float baseSize)
    {
        int index = default(int);
        System.Drawing.Font font;
        float size;
        value = value.Trim();
        // A negative base size is replaced by 3 before any relative branch uses it.
        if (baseSize < 0f)
        {
            baseSize = 3f;
        }

        if (value != null)
        {
            if (LookupTables.afwa == null)
            {
                System.Collections.Generic.Dictionary<string, int> sizes = new System.Collections.Generic.Dictionary<string, int>(10);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 0);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 1);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 2);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 3);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 4);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 5);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 6);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 7);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 8);
                sizes.Add(WelriTec.Collections.ColumnCollection.b("", 7), 9);
                LookupTables.afwa = sizes;
            }

            // This keyword lookup compares the trimmed value exactly, without changing case,
            // unlike the lookup in ParseBorderStyle.
            if (LookupTables.afwa.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return 7.5;
                    case 1:
                        return 10;
                    case 2:
                        return 12;
                    case 3:
                        return 13.5;
                    case 4:
                        return 18;
                    case 5:
                        return 24;
                    case 6:
                        return 36;
                    case 7:
                        return 10;
                    case 8:
                        return 12;
                    case 9:
                        return 13.5;
                }
            }
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // Scales the base size by the number divided by 100. For example, a base of 12 and a
            // number of 150 give 12 * 150 / 100 = 18.
            return baseSize * ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)) / 100f;
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            return baseSize * ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7));
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // Uses half the base size per unit. For example, a base of 12 and a number of 3 give 6
            // * 3 = 18.
            return baseSize / 2f * ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7));
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            return ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7));
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // System.Drawing.Font converts the size to points through SizeInPoints. At 72 points
            // per inch, a number of 1.5 gives 108.
            font = new System.Drawing.Font("", ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)), System.Drawing.GraphicsUnit.Inch);
            return font.SizeInPoints;
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // The number is divided by 10 before it is converted as millimetres. For example, 254
            // becomes 25.4 mm, which is 72 points.
            font = new System.Drawing.Font("", ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)) / 10f, System.Drawing.GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            font = new System.Drawing.Font("", ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)), System.Drawing.GraphicsUnit.Millimeter);
            return font.SizeInPoints;
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            // The number is multiplied by 12 and used directly as points. For example, 2 gives 24.
            font = new System.Drawing.Font("", ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)) * 12f, System.Drawing.GraphicsUnit.Point);
            return font.SizeInPoints;
        }

        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 7)))
        {
            font = new System.Drawing.Font("", ParseLeadingFloat(value, WelriTec.Collections.ColumnCollection.b("", 7)), System.Drawing.GraphicsUnit.Pixel);
            return font.SizeInPoints;
        }

        // Any value that matches no keyword or suffix must be a plain invariant-culture number,
        // otherwise float.Parse throws FormatException. The number is taken as pixels.
        size = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        font = new System.Drawing.Font("", size, System.Drawing.GraphicsUnit.Pixel);
        return font.SizeInPoints;
    }

    /// <summary>
    /// The value is trimmed and lowercased before it is compared, so spacing and case do not
    /// matter. Anything that does not match returns the caller's defaultAlignment.
    /// </summary>
    private WelriTec.Documents.HorizontalAlignment ParseAlignment(string value, WelriTec.Documents.HorizontalAlignment defaultAlignment)
    {
        string key = default(string);
        value = value.Trim().ToLower();
        if ((key = value) != null)
        {
            if (key == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return WelriTec.Documents.HorizontalAlignment.Center;
            }

            if (key == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return WelriTec.Documents.HorizontalAlignment.Justify;
            }

            if (key == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return WelriTec.Documents.HorizontalAlignment.Left;
            }

            if (key == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return WelriTec.Documents.HorizontalAlignment.Right;
            }
        }

        return defaultAlignment;
    }

    /// <summary>
    /// The value is compared exactly, with no trimming or case change. A null value or any
    /// unmatched value gives SubSuperScript.None.
    /// </summary>
    private WelriTec.Documents.SubSuperScript ParseSubSuperScript(string value)
    {
        string key = default(string);
        if ((key = value) != null)
        {
            if (key == WelriTec.Collections.ColumnCollection.b("", 17))
            {
                return WelriTec.Documents.SubSuperScript.SuperScript;
            }

            if (key == WelriTec.Collections.ColumnCollection.b("", 17))
            {
                return WelriTec.Documents.SubSuperScript.SubScript;
            }
        }

        return WelriTec.Documents.SubSuperScript.None;
    }

    /// <summary>
    /// Parses the text before the first occurrence of the suffix with the invariant culture, so the
    /// decimal separator must be a dot. If the suffix is absent, IndexOf returns -1 and Substring
    /// throws. The callers in ConvertToPoints check EndsWith first to avoid this.
    /// </summary>
    private float ParseLeadingFloat(string value, string suffix)
    {
        value = value.Substring(0, value.IndexOf(suffix));
        return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Begins a new list one level deeper. ListDepth is incremented before it is used as the
    /// paragraph's list level. Numbering is restarted, and the resolved style is pushed so that
    /// later items can continue the list through PeekListStyle.
    /// </summary>
    private void StartList(WelriTec.Documents.ListPatternType patternType, System.Xml.XmlNode node)
    {
        ListDepth++;
        WelriTec.Documents.ListStyle style = ResolveListStyle(patternType, node);
        currentParagraph.ListFormat.ApplyStyle(style.Name);
        currentParagraph.ListFormat.ListLevelNumber = ListDepth;
        currentParagraph.ListFormat.IsRestartNumbering = true;
        EnsureListStyleStack().Push(style);
    }

    /// <summary>
    /// Decides whether the current item starts a new list or continues the list on top of the style
    /// stack.
    /// </summary>
    private void ApplyListStyle(WelriTec.Documents.ListPatternType patternType, System.Xml.XmlNode node)
    {
        WelriTec.Documents.ListStyle style;
        // A preceding sibling found by HasPrecedingNamedSibling always starts a new list, and none
        // of the checks below run.
        if (HasPrecedingNamedSibling(node))
        {
            StartList(patternType, node);
            return;
        }

        // When this attribute is present, the style on top of the stack is replaced by a freshly
        // resolved one. The list depth stays the same.
        if (!string.IsNullOrEmpty(GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 19))))
        {
            EnsureListStyleStack().Pop();
            style = ResolveListStyle(patternType, node);
            EnsureListStyleStack().Push(style);
        }

        // A new list is started if there is no style on the stack, if its name is empty, or if the
        // document has no list style with that name. Otherwise the existing style is reapplied at
        // the current depth without restarting the numbering, so the numbering carries on.
        if (PeekListStyle() == null)
        {
            StartList(patternType, node);
        }
        else if (string.IsNullOrEmpty(PeekListStyle().Name))
        {
            StartList(patternType, node);
        }
        else if (currentParagraph.Document.ListStyles.FindByName(PeekListStyle().Name) == null)
        {
            StartList(patternType, node);
        }
        else
        {
            currentParagraph.ListFormat.ApplyStyle(PeekListStyle().Name);
            currentParagraph.ListFormat.ListLevelNumber = ListDepth;
        }
    }
}
