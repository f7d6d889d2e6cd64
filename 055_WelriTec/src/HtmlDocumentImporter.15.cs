/*
 * Converts HTML list and table nodes into document list styles and tables. CreateListStyle reuses
 * an active or inherited list style when one fits, or else registers a new bulleted or numbered
 * style; bullet styles get their symbols from ApplyBulletSymbols, and start values that are not
 * numeric go through ParseAlphaIndex. ConvertTable closes any open row of an enclosing table,
 * pushes the new table with its row, cell and format state onto shared stacks, converts the child
 * nodes, and then finishes the table. The sibling and ancestor helpers decide on context by
 * comparing node names.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

using WelriTec.Collections;

using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec;

internal partial class HtmlDocumentImporter : sprᾧ, IDisposable {
    private ListStyle CreateListStyle(ListPatternType A_0, XmlNode A_1) {
        string a = null;
        ListStyle b = null;
        const int mnc = 9;
        // An already active list style always wins, so items of one list share a single style.
        if (CurrentListStyle != null) {
            return CurrentListStyle;
        }
        // An inherited paragraph list format is reused only when its kind matches the request:
        // Bulleted for a Bullet pattern, Numbered for any other pattern.
        if (CurrentParagraphStyle != null && CurrentParagraphStyle is ParagraphStyle && (CurrentParagraphStyle as ParagraphStyle).ListFormat != null && (CurrentParagraphStyle as ParagraphStyle).ListFormat.ListType != ListType.NoList) {
            ListType currentType = (CurrentParagraphStyle as ParagraphStyle).ListFormat.ListType;
            if ((currentType == ListType.Bulleted && A_0 == ListPatternType.Bullet) || (currentType == ListType.Numbered && A_0 != ListPatternType.Bullet)) {
                return (CurrentParagraphStyle as ParagraphStyle).ListFormat.CurrentListStyle;
            }
        }
        if (A_0 == ListPatternType.Bullet) {
            // The name ends with the current style count, so each new style gets a different
            // suffix; with 3 styles already registered, the suffix is "3".
            a = ColumnCollection.b("", mnc) + currentParagraph.Document.ListStyles.Count;
            b = currentParagraph.Document.AddListStyle(ListType.Bulleted, a);
            string bulletStyle = string.Empty;
            foreach (XmlAttribute htmlAttribute in A_1.ParentNode.Attributes) {
                if (htmlAttribute.Name == ColumnCollection.b("", mnc)) {
                    bulletStyle = htmlAttribute.Value;
                }
            }
            // The attribute value read from the parent list node is prefixed with fieldConverter's
            // result for that node, and the combined string is parsed as name:value pairs.
            bulletStyle = fieldConverter.ᜀ(A_1.ParentNode) + bulletStyle;
            ApplyBulletSymbols(b, bulletStyle);
        } else {

            a = ColumnCollection.b("", mnc) + currentParagraph.Document.ListStyles.Count;
            b = currentParagraph.Document.AddListStyle(ListType.Numbered, a);
        }
        // Only the level at the current listLevel is configured; any other levels keep their
        // defaults.
        ListLevel n = b.Levels[listLevel];
        n.PatternType = A_0;
        n.TabSpaceAfter = 10;
        n.FollowCharacter = FollowCharacterType.Tab;

        // A start value on the item node takes priority, and the parent's value is used only when
        // the item has none.
        string startValue = GetAttributeValue(A_1, ColumnCollection.b("", mnc)), parentStartValue = GetAttributeValue(A_1.ParentNode, ColumnCollection.b("", mnc));
        if (!string.IsNullOrEmpty(startValue)) {
            try {
                n.StartAt = Convert.ToInt32(startValue);
            }
            catch {
                n.StartAt = ParseAlphaIndex(startValue, GetAttributeValue(A_1.ParentNode, ColumnCollection.b("", mnc)));
            }

        } else if (!string.IsNullOrEmpty(parentStartValue)) {
            try {
                n.StartAt = Convert.ToInt32(parentStartValue);
            }
            catch {
                n.StartAt = ParseAlphaIndex(parentStartValue, GetAttributeValue(A_1.ParentNode, ColumnCollection.b("", mnc)));
            }

        }
        return b;
    }
    private void ApplyBulletSymbols(ListStyle A_0, string A_1) {
        const int mnc = 1;
        // Splitting on both ';' and ':' flattens "a:b;c:d" into [a, b, c, d], so even indexes are
        // names and odd indexes are values.
        string[] parts = A_1.Split(';', ':');
        // The bound Length - 1 skips an unpaired trailing part: "a:b;" splits into three parts and
        // only index 0 is read.
        for (int index = 0; index < parts.Length - 1; index += 2) {

            string sym = parts[index].ToLower().Trim();
            string pfon = parts[index + 1].ToLower().Trim();
            if (sym == ColumnCollection.b("", mnc)) {
                ListLevel l = A_0.Levels[listLevel];
                if (pfon == ColumnCollection.b("", mnc)) {
                    l.BulletCharacter = ColumnCollection.b("", mnc);
                    l.CharacterFormat.FontName = ColumnCollection.b("", mnc);
                } else if (pfon == ColumnCollection.b("", mnc)) {
                    l.BulletCharacter = ColumnCollection.b("", mnc);
                    l.CharacterFormat.FontName = ColumnCollection.b("", mnc);
                }
            }
        }
    }
    /// <summary>
    /// Returns a 1-based index. A parent attribute that matches routes the value to RomanToInt;
    /// otherwise only the first character counts.
    /// </summary>
    private int ParseAlphaIndex(string A_0, string A_1) {
        const int mnc = 14;
        byte code = 0;
        if (A_1 == ColumnCollection.b("", mnc))
            return RomanToInt(A_0);
        code = (byte)A_0.ToCharArray()[0];
        // '@' sits just before 'A', so 'A' gives 1 and 'C' gives 3; likewise '`' sits before 'a',
        // so 'c' gives 3.
        if (code >= 'A' && code <= 'Z')
            return code - '@';
        if (code >= 'a' && code <= 'z')
            return code - '`';
        // Any first character that is not a Latin letter falls back to a start of 1.
        return 1;
    }
    /// <summary>
    /// Returns true when the node has no next siblings or when all of them have the compared name,
    /// and false at the first sibling that differs.
    /// </summary>
    private bool HasMatchingNextSibling(XmlNode A_0) {
        const int mnc = 3;
        while (A_0.NextSibling != null) {
            if (A_0.NextSibling.Name != ColumnCollection.b("", mnc))
                return false;
            A_0 = A_0.NextSibling;
        }
        return true;
    }
    /// <summary>
    /// Walks backward while the previous sibling matches. A second rule also lets the walk continue
    /// when the current node has one of the listed names and its predecessor matches. It returns
    /// false at the first sibling that fits neither rule.
    /// </summary>
    private bool HasMatchingPreviousSibling(XmlNode A_0) {
        const int mnc = 7;
        while (A_0.PreviousSibling != null) {
            if (A_0.PreviousSibling.Name == ColumnCollection.b("", mnc)) {
                A_0 = A_0.PreviousSibling;
                continue;
            }
            if (A_0.Name == ColumnCollection.b("", mnc) || A_0.Name == ColumnCollection.b("", mnc)) {
                if (A_0.PreviousSibling.Name == ColumnCollection.b("", mnc)) {
                    A_0 = A_0.PreviousSibling;
                    continue;
                }
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns false only when both the parent and the grandparent have matching upper-cased names.
    /// A missing parent or grandparent gives true.
    /// </summary>
    private bool IsInsideTableCell(XmlNode A_0) {
        const int mnc = 2;
        if (A_0.ParentNode == null)
            return true;
        if (A_0.ParentNode.Name.ToUpper() != ColumnCollection.b("", mnc) && A_0.ParentNode.Name.ToUpper() != ColumnCollection.b("", mnc))
            return true;
        if (A_0.ParentNode.ParentNode == null)
            return true;
        if (A_0.ParentNode.ParentNode.Name.ToUpper() == ColumnCollection.b("", mnc) || A_0.ParentNode.ParentNode.Name.ToUpper() == ColumnCollection.b("", mnc))
            return false;
        return true;
    }
    /// <summary>
    /// Climbs element ancestors only and stops at the document node. Whichever name check matches
    /// first decides the result, so the order of the two checks matters.
    /// </summary>
    private bool HasTableAncestor(XmlNode A_0) {
        const int mnc = 2;
        XmlNode parent = A_0.ParentNode;
        while (parent != null && parent.NodeType == XmlNodeType.Element) {
            if (parent.Name.ToLower() == ColumnCollection.b("", mnc))
                return true;
            if (parent.Name.ToLower() == ColumnCollection.b("", mnc))
                return false;
            parent = parent.ParentNode;
        }
        return false;
    }
    private void ConvertTable(XmlNode A_0) {
        ElementState a = null;
        ElementState b = null;
        BorderFormat c = null;
        ColumnWidthTracker d = null;
        Table p;
        // A table that starts while another table is open but no cell is open first closes the
        // enclosing table's current row. An empty row is dropped together with its cell state, and
        // a row with cells is merged before the enclosing table is processed.
        if (tableStack.Count > 0 && cellStack.Count == 0) {
            if (rowStack.Count > 0) {
                if (rowStack.Peek().Cells.Count == 0) {
                    cellStateStack.Pop();
                    tableStack.Peek().Rows.Remove(rowStack.Peek());
                    rowStack.Pop();
                } else {
                    this.MergeRowCells(rowStack.Peek(), tableStack.Peek());
                }
            }
            this.ProcessTableElement(xmlNodeStack.Peek(), rowStateStack.Peek(), tableStack.Peek());
        }
        if (cellAttributeRows != null) {
            attributeRowsStack.Push(cellAttributeRows);
        }
        // Only the outermost table pushes a format frame. It takes back color (key 7), left indent
        // (key 12) and font name (key 1) from the surrounding states.
        if (tableStack.Count == 0) {
            if (currentFrame != null) {
                a = currentFrame.Clone();
            } else {
                a = new ElementState();
            }
            if (HasTableAncestor(A_0)) {
                // Under a table ancestor, the top saved state is popped so the back color is read
                // from the state beneath it, and it is then pushed back, leaving the stack
                // unchanged.
                if (savedStates.Count > 1) {
                    b = savedStates.Pop();
                    if (savedStates.Peek().HasKey(7)) {
                        a.BackColor(savedStates.Peek().BackColor());
                    }
                    savedStates.Push(b);
                }
            } else if (savedStates.Count > 0) {
                if (savedStates.Peek().HasKey(7)) {
                    a.BackColor(savedStates.Peek().BackColor());
                }
            }
            if (GetOrCreateState().HasKey(12)) {
                a.LeftIndent(GetOrCreateState().LeftIndent());
            }
            if (GetOrCreateState().HasKey(1)) {
                a.FontName(GetOrCreateState().FontName());
            }
            formatStack.Push(a);
        }
        cellAttributeRows = null;
        c = new BorderFormat(null);
        d = new ColumnWidthTracker();
        // The same row-span dictionary is stored on the tracker and pushed onto the conversion
        // state's span stack, so both refer to one map.
        d.RowSpanMap(new Dictionary<int, ArrayList>());
        conversionState.SpanStack().Push(d.RowSpanMap());
        p = new Table(bodyRegions.Document, false);
        if (PeekDivContext() != null) {
            p.TableFormat.DivId = PeekDivContext().CharsPerLine();
        }
        if (bodyRegions.Count > 0) {
            // When the last body item is already a table, a hidden paragraph is added so the new
            // table does not come directly after it.
            if (bodyRegions.LastItem.DocumentObjectType == DocumentObjectType.Table) {
                Paragraph r = new Paragraph(bodyRegions.Document);
                r.BreakCharacterFormat.Hidden = true;
                bodyRegions.Add(r);
            }
        }
        tableStack.Push(p);
        xmlNodeStack.Push(A_0);
        p.TableFormat.IsAutoResized = true;
        PushListState();
        GetOrCreateState().RemoveValue(10);
        GetOrCreateState().Borders = new BorderFormat(null);
        GetOrCreateState().RemoveValue(25);
        // Back color, left indent and alignment are copied to the table only when
        // HasPrecedingElement is true. Center and Right map directly, and any other alignment
        // becomes Left.
        if (HasPrecedingElement(A_0)) {
            p.TableFormat.BackColor = GetOrCreateState().BackColor();
            p.TableFormat.LeftIndent = GetOrCreateState().LeftIndent();
            switch (GetOrCreateState().Alignment()) {
                case HorizontalAlignment.Center:
                    p.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    p.TableFormat.HorizontalAlignment = RowAlignment.Right;
                    break;
                default:
                    p.TableFormat.HorizontalAlignment = RowAlignment.Left;
                    break;
            }
        }
        // These keys are removed before currentState is replaced by a clone of this state, so the
        // state that child nodes start from lacks them.
        GetOrCreateState().RemoveValue(12);
        GetOrCreateState().RemoveValue(14);
        GetOrCreateState().RemoveValue(11);
        GetOrCreateState().RemoveValue(13);
        this.ProcessTable(A_0, d, c);
        savedStates.Push(currentState);
        currentState = GetOrCreateState().Clone();
        // The cell and row trackers are pushed before ConvertNodes, so child rows and cells are
        // converted with this table's state on top of the stacks. ProcessTableElement then
        // finishes the table.
        cellStateStack.Push(c);
        rowStateStack.Push(d);
        this.ConvertNodes(A_0.ChildNodes);
        this.ProcessTableElement(A_0, d, p);
    }
    /// <summary>
    /// Returns false as soon as any previous sibling element has the compared local name, and true
    /// otherwise, including when there are no previous siblings.
    /// </summary>
    private bool HasPrecedingElement(XmlNode A_0) {
        bool result = true;
        XmlNode a = A_0.PreviousSibling;
        while (a != null)
            if (a.NodeType == XmlNodeType.Element && a.LocalName == ColumnCollection.b("", 4))
                return false;
            else a = a.PreviousSibling;
        return result;
    }
}
