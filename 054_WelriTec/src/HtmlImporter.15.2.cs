internal partial class HtmlImporter : ConverterBase, System.IDisposable
{
    /// <summary>
    /// Picks the list style for a list item. It returns CurrentListStyle when one is set. Failing
    /// that, it uses the paragraph style's list format when the list type fits the pattern: a
    /// bulleted format for the Bullet pattern, or a numbered format for any other pattern.
    /// Otherwise it adds a new list style to the document and sets up its level at ListDepth and
    /// its start number.
    /// </summary>
    private WelriTec.Documents.ListStyle ResolveListStyle(WelriTec.Documents.ListPatternType patternType, System.Xml.XmlNode node)
    {
        if (CurrentListStyle != null)
        {
            return CurrentListStyle;
        }

        WelriTec.Documents.ParagraphStyle style = paragraphStyle as WelriTec.Documents.ParagraphStyle;
        if (style != null && style.ListFormat != null && style.ListFormat.ListType != WelriTec.Documents.ListType.NoList)
        {
            WelriTec.Documents.ListType listType = style.ListFormat.ListType;
            if (listType == WelriTec.Documents.ListType.Bulleted && patternType == WelriTec.Documents.ListPatternType.Bullet)
            {
                return style.ListFormat.CurrentListStyle;
            }
            if (listType == WelriTec.Documents.ListType.Numbered && patternType != WelriTec.Documents.ListPatternType.Bullet)
            {
                return style.ListFormat.CurrentListStyle;
            }
        }

        string name;
        WelriTec.Documents.ListStyle listStyle;
        if (patternType != WelriTec.Documents.ListPatternType.Bullet)
        {
            // The name suffix is the count of list styles before the add, so a document with 3
            // styles gets suffix "3", and each style created here gets a distinct suffix.
            name = WelriTec.Collections.ColumnCollection.b("", 0) + currentParagraph.Document.ListStyles.Count.ToString();
            listStyle = currentParagraph.Document.AddListStyle(WelriTec.Documents.ListType.Numbered, name);
        }
        else
        {
            name = WelriTec.Collections.ColumnCollection.b("", 0) + currentParagraph.Document.ListStyles.Count.ToString();
            listStyle = currentParagraph.Document.AddListStyle(WelriTec.Documents.ListType.Bulleted, name);
            string bulletStyle = string.Empty;
            // The loop does not break, so if more than one attribute matches, the last one's value
            // is kept.
            foreach (System.Xml.XmlAttribute attribute in node.ParentNode.Attributes)
            {
                if (attribute.Name == WelriTec.Collections.ColumnCollection.b("", 0))
                {
                    bulletStyle = attribute.Value;
                }
            }
            // The mxh text for the parent goes before the attribute value. Because
            // ApplyBulletFormat lets later matching pairs overwrite earlier ones, declarations
            // from the attribute win.
            bulletStyle = styleResolver.mxh(node.ParentNode) + bulletStyle;
            ApplyBulletFormat(listStyle, bulletStyle);
        }

        // Only the level at ListDepth is configured. It gets the pattern, a tab as the follow
        // character and a tab space of 10.
        WelriTec.Documents.ListLevel level = listStyle.Levels[ListDepth];
        level.PatternType = patternType;
        level.TabSpaceAfter = 10f;
        level.FollowCharacter = WelriTec.Documents.FollowCharacterType.Tab;
        // A start value on the node itself takes precedence over one on its parent. If neither has
        // one, StartAt is left as it is.
        string start = GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 0));
        string parentStart = GetAttributeValue(node.ParentNode, WelriTec.Collections.ColumnCollection.b("", 0));
        if (!string.IsNullOrEmpty(start))
        {
            try
            {
                // Convert.ToInt32 throws on text such as "c" or on a value too large for an int.
                // The catch then reads it through ParseAlphaNumber, using the parent's attribute
                // as the number type.
                level.StartAt = System.Convert.ToInt32(start);
            }
            catch
            {
                level.StartAt = ParseAlphaNumber(start, GetAttributeValue(node.ParentNode, WelriTec.Collections.ColumnCollection.b("", 0)));
            }
        }
        else if (!string.IsNullOrEmpty(parentStart))
        {
            try
            {
                level.StartAt = System.Convert.ToInt32(parentStart);
            }
            catch
            {
                level.StartAt = ParseAlphaNumber(parentStart, GetAttributeValue(node.ParentNode, WelriTec.Collections.ColumnCollection.b("", 0)));
            }
        }
        return listStyle;
    }

    private void ApplyBulletFormat(WelriTec.Documents.ListStyle listStyle, string style)
    {
        // Splits on ';' and ':' alike and reads consecutive parts as name/value pairs. For
        // example, "a:b;c:d" gives (a,b) and (c,d). With an odd count, the last part is skipped
        // because the loop stops at Length - 1.
        string[] parts = style.Split(new char[] { ';', ':' });
        for (int i = 0; i < parts.Length - 1; i += 2)
        {
            // Lower-casing and trimming make the match ignore case and surrounding spaces.
            string name = parts[i].ToLower().Trim();
            string value = parts[i + 1].ToLower().Trim();
            if (name != WelriTec.Collections.ColumnCollection.b("", 13))
            {
                continue;
            }
            // Each recognised value sets both the bullet character and its font on the ListDepth
            // level. Unrecognised values leave the level unchanged.
            WelriTec.Documents.ListLevel level = listStyle.Levels[ListDepth];
            if (value == WelriTec.Collections.ColumnCollection.b("", 13))
            {
                level.BulletCharacter = WelriTec.Collections.ColumnCollection.b("", 13);
                level.CharacterFormat.FontName = WelriTec.Collections.ColumnCollection.b("", 13);
            }
            else if (value == WelriTec.Collections.ColumnCollection.b("", 13))
            {
                level.BulletCharacter = WelriTec.Collections.ColumnCollection.b("", 13);
                level.CharacterFormat.FontName = WelriTec.Collections.ColumnCollection.b("", 13);
            }
        }
    }

    /// <summary>
    /// Converts a start value that is not a plain integer. For the roman number types it defers to
    /// ParseRomanNumeral. Otherwise it uses only the first character's alphabet position: 'A' or
    /// 'a' gives 1 and 'C' (67) gives 67 - 64 = 3. Any other first character gives 1. The callers
    /// pass only non-empty text, so index 0 exists.
    /// </summary>
    private int ParseAlphaNumber(string text, string numberType)
    {
        if (numberType == WelriTec.Collections.ColumnCollection.b("", 9) || numberType == WelriTec.Collections.ColumnCollection.b("", 9))
        {
            return ParseRomanNumeral(text);
        }
        byte character = (byte)text.ToCharArray()[0];
        if (character >= 65 && character <= 90)
        {
            return character - 64;
        }
        if (character >= 97 && character <= 122)
        {
            return character - 96;
        }
        return 1;
    }

    /// <summary>
    /// Walks forward through the siblings. It returns false at the first sibling whose name differs
    /// and true when every following sibling matches, including when there are none.
    /// </summary>
    private bool IsFollowedByNamedSibling(System.Xml.XmlNode node)
    {
        while (node.NextSibling != null)
        {
            if (node.NextSibling.Name != WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return false;
            }
            node = node.NextSibling;
        }
        return true;
    }

    /// <summary>
    /// Walks backward through the siblings. The inner test repeats the outer one, so the walk ends
    /// with false at the first preceding sibling whose name differs. It returns true when all
    /// preceding siblings match or there are none.
    /// </summary>
    private bool HasPrecedingNamedSibling(System.Xml.XmlNode node)
    {
        while (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name != WelriTec.Collections.ColumnCollection.b("", 8))
            {
                if (node.Name != WelriTec.Collections.ColumnCollection.b("", 8) && node.Name != WelriTec.Collections.ColumnCollection.b("", 8))
                {
                    return false;
                }
                if (node.PreviousSibling.Name != WelriTec.Collections.ColumnCollection.b("", 8))
                {
                    return false;
                }
            }
            node = node.PreviousSibling;
        }
        return true;
    }

    /// <summary>
    /// Compares upper-cased names. It returns false only when the parent matches one of the tested
    /// names and the grandparent also matches one. A missing parent or grandparent, or a parent
    /// that doesn't match, gives true.
    /// </summary>
    private bool IsWithinExcludedAncestor(System.Xml.XmlNode node)
    {
        if (node.ParentNode == null)
        {
            return true;
        }
        if (node.ParentNode.Name.ToUpper() != WelriTec.Collections.ColumnCollection.b("", 14)
            && node.ParentNode.Name.ToUpper() != WelriTec.Collections.ColumnCollection.b("", 14))
        {
            return true;
        }
        if (node.ParentNode.ParentNode == null)
        {
            return true;
        }
        if (node.ParentNode.ParentNode.Name.ToUpper() == WelriTec.Collections.ColumnCollection.b("", 14)
            || node.ParentNode.ParentNode.Name.ToUpper() == WelriTec.Collections.ColumnCollection.b("", 14))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Climbs element ancestors only. It returns true at the first lower-cased name that equals the
    /// tested value, and false on reaching a non-element node such as the document node.
    /// </summary>
    private bool HasAncestorWithName(System.Xml.XmlNode node)
    {
        System.Xml.XmlNode current = node.ParentNode;
        while (current != null && current.NodeType == System.Xml.XmlNodeType.Element)
        {
            if (current.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return true;
            }
            if (current.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 8))
            {
                return false;
            }
            current = current.ParentNode;
        }
        return false;
    }

    /// <summary>
    /// Converts a table element. If a table is already open but no cell is, the pending row is
    /// closed first. An empty row is removed along with its entry on RunStack; otherwise its column
    /// spans are applied. The outer table's state is then processed. After that it pushes a new
    /// element context and a new table with its per-table stacks, converts the children, and
    /// finishes the table.
    /// </summary>
    private void ConvertNode(System.Xml.XmlNode node)
    {
        if (tableStack.Count > 0 && cellStack.Count == 0)
        {
            if (rowStack.Count > 0)
            {
                if (rowStack.Peek().Cells.Count == 0)
                {
                    RunStack.Pop();
                    tableStack.Peek().Rows.Remove(rowStack.Peek());
                    rowStack.Pop();
                }
                else
                {
                    ApplyColumnSpans(rowStack.Peek(), tableStack.Peek());
                }
            }
            ProcessTableNode(nodeStack.Peek(), NoteStack.Peek(), tableStack.Peek());
        }

        // Any pending AttributeSets move onto min and are cleared further down, so they are used
        // exactly once.
        if (AttributeSets != null)
        {
            min.Push(AttributeSets);
        }

        if (tableStack.Count == 0)
        {
            // Starts from a clone of RootElement so that changes here do not alter the root
            // itself.
            ElementContext context = RootElement != null ? RootElement.Clone() : new ElementContext();
            if (HasAncestorWithName(node))
            {
                // Inside the named ancestor, the highlight colour comes from the second entry of
                // SavedElements. The top is popped, the entry below is read, and the top is pushed
                // back, which needs at least two entries.
                if (SavedElements.Count > 1)
                {
                    ElementContext saved = SavedElements.Pop();
                    if (SavedElements.Peek().HasFlag(7))
                    {
                        context.SetHighlightColor(SavedElements.Peek().GetHighlightColor());
                    }
                    SavedElements.Push(saved);
                }
            }
            else if (SavedElements.Count > 0 && SavedElements.Peek().HasFlag(7))
            {
                context.SetHighlightColor(SavedElements.Peek().GetHighlightColor());
            }
            // Left margin (flag 12) and font name (flag 1) from the current element carry into the
            // new context.
            if (GetOrCreateCurrentElement().HasFlag(12))
            {
                context.SetLeftMargin(GetOrCreateCurrentElement().GetLeftMargin());
            }
            if (GetOrCreateCurrentElement().HasFlag(1))
            {
                context.SetFontName(GetOrCreateCurrentElement().GetFontName());
            }
            ElementStack.Push(context);
        }

        AttributeSets = null;
        BorderSettings borders = new BorderSettings(null);
        BitTables bitTables = new BitTables();
        bitTables.SpanMap(new System.Collections.Generic.Dictionary<int, System.Collections.ArrayList>());
        // Each table gets its own span map. The same map object is kept in bitTables and pushed
        // onto TextState.Spans().
        TextState.Spans().Push(bitTables.SpanMap());
        WelriTec.Table table = new WelriTec.Table((WelriTec.Interface.IDocument)bodyRegions.Document, false);
        if (CurrentSection() != null)
        {
            table.TableFormat.DivId = CurrentSection().dkw();
        }
        // When the body already ends in a table, a hidden paragraph is placed between it and the
        // new table.
        if (bodyRegions.Count > 0 && bodyRegions.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
        {
            WelriTec.Documents.Paragraph separator = new WelriTec.Documents.Paragraph(bodyRegions.Document);
            separator.BreakCharacterFormat.Hidden = true;
            bodyRegions.Add(separator);
        }

        // tableStack and nodeStack are pushed here, and RunStack and NoteStack below. The guard at
        // the top of the next call peeks all of them together, so they must stay in step.
        tableStack.Push(table);
        nodeStack.Push(node);
        table.TableFormat.IsAutoResized = true;
        PushStyle();
        GetOrCreateCurrentElement().RemoveKey(10);
        GetOrCreateCurrentElement().Borders = new BorderSettings(null);
        GetOrCreateCurrentElement().RemoveKey(25);

        // Back colour, left indent and alignment are copied only when no earlier sibling element
        // has the tested name. Center and Right map directly; every other alignment becomes Left.
        if (IsLeadingSibling(node))
        {
            table.TableFormat.BackColor = GetOrCreateCurrentElement().GetHighlightColor();
            table.TableFormat.LeftIndent = GetOrCreateCurrentElement().GetLeftMargin();
            WelriTec.Documents.HorizontalAlignment alignment = GetOrCreateCurrentElement().GetAlignment();
            switch (alignment)
            {
                case WelriTec.Documents.HorizontalAlignment.Center:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Center;
                    break;
                case WelriTec.Documents.HorizontalAlignment.Right:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Right;
                    break;
                default:
                    table.TableFormat.HorizontalAlignment = WelriTec.Documents.RowAlignment.Left;
                    break;
            }
        }

        // These keys are removed only after the table has read its alignment and margin, so the
        // values are not applied again below the table.
        GetOrCreateCurrentElement().RemoveKey(12);
        GetOrCreateCurrentElement().RemoveKey(14);
        GetOrCreateCurrentElement().RemoveKey(11);
        GetOrCreateCurrentElement().RemoveKey(13);
        ApplyTableAttributes(node, bitTables, borders);
        // The outer context is saved, and children then see a clone of the table's element as
        // currentContext.
        SavedElements.Push(currentContext);
        currentContext = GetOrCreateCurrentElement().Clone();
        RunStack.Push(borders);
        NoteStack.Push(bitTables);
        // Children are converted before ProcessTableNode runs with this table's bitTables and
        // table.
        ProcessChildNodes(node.ChildNodes);
        ProcessTableNode(node, bitTables, table);
    }

    /// <summary>
    /// Returns true when no earlier sibling element has the tested local name. Non-element siblings
    /// such as text are skipped.
    /// </summary>
    private bool IsLeadingSibling(System.Xml.XmlNode node)
    {
        System.Xml.XmlNode sibling = node.PreviousSibling;
        while (sibling != null)
        {
            if (sibling.NodeType == System.Xml.XmlNodeType.Element
                && sibling.LocalName == WelriTec.Collections.ColumnCollection.b("", 9))
            {
                return false;
            }
            sibling = sibling.PreviousSibling;
        }
        return true;
    }
}
