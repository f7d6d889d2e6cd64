/*
 * Turns HTML nodes into document-model content: horizontal rules become shapes, line breaks become
 * breaks or new paragraphs, and a text rewriter inserts marker strings around regex matches. The
 * methods share state on the converter. An element stack is popped to step back out of nested
 * nodes, a context stack restores `currentStyle`, `nodeMap` records ancestors already handled, and
 * two pending flags can turn the next break into a page break. `sgv()` supplies the current
 * formatting that most steps read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable {

    private void ApplyHorizontalRule(ShapeObject shape, XmlNode node) {
        bool flag = this.IsTrackedChangeNode(node);
        // Key 7 is moved onto the shape's fill and removed before `sgw` runs, so it is not passed
        // on to the character format with the other values.
        if (this.sgv().HasKey(7))
        {
            shape.FillColor = this.sgv().smq();
            this.sgv().RemoveKey(7);
        }
        this.sgw(this.sgv(), shape.CharacterFormat);
        foreach (XmlAttribute attribute in node.Attributes)
        {
            string lower = attribute.Name.ToLower();
            // Attribute names are lower-cased before matching. Attributes that match no branch are
            // ignored.
            if (lower == BookmarkStart.b("", 17))
            {
                string value = attribute.Value.ToLower();
                if (value == BookmarkStart.b("", 17))
                {
                    shape.HorizontalRule.pjx(ShapeHorizontalAlignment.Left);
                }
                else if (value == BookmarkStart.b("", 17))
                {
                    shape.HorizontalRule.pjx(ShapeHorizontalAlignment.Right);
                }
            }
            else if (lower == BookmarkStart.b("", 17))
            {
                shape.HorizontalRule.pjz(true);
                // The 1.5 default height applies only when `ShapePr` holds no key 4132, so an
                // explicitly set height is kept.
                if (!shape.ShapePr.HasKey(4132))
                {
                    shape.Height = 1.5;
                }
            }
            else if (lower == BookmarkStart.b("", 17))
            {
                float height = 0f;
                // If the value fails to parse, the height is left unchanged. Example: a value of
                // "4" gives a height of 3.
                if (float.TryParse(attribute.Value, out height))
                {
                    shape.Height = height * 0.75f;
                }
            }
            else if (lower == BookmarkStart.b("", 17))
            {
                float size = 0f;
                // A value ending in the suffix with a numeric remainder goes to `pkb`. Anything
                // else is treated as a length and passed to `NormalizeLength`.
                if (attribute.Value.EndsWith(BookmarkStart.b("", 17)) && float.TryParse(attribute.Value.Replace(BookmarkStart.b("", 17), string.Empty), out size))
                {
                    shape.HorizontalRule.pkb((double)size);
                }
                else
                {
                    shape.Width = Convert.ToSingle(this.NormalizeLength(attribute.Value));
                }
            }
        }
        // For nodes that `IsTrackedChangeNode` accepts, alignment and shading are read again from
        // `sgv()` after the attributes, so these settings override what the attributes set.
        if (flag)
        {
            if (this.sgv().GetLeftIndent() == 0f && !this.sgv().HasKey(14))
            {
                shape.HorizontalRule.pjx(ShapeHorizontalAlignment.Left);
            }
            else if (this.sgv().GetFirstLineIndent() == 0f && !this.sgv().HasKey(12))
            {
                shape.HorizontalRule.pjx(ShapeHorizontalAlignment.Right);
            }
            // A single border whose colour equals the fill chosen above is handled like the
            // shading attribute: `pjz(true)` plus the 1.5 default height.
            if (this.sgv().Borders.DefaultStyle == BorderStyle.Single && this.sgv().Borders.Color == shape.FillColor)
            {
                shape.HorizontalRule.pjz(true);
                if (!shape.ShapePr.HasKey(4132))
                {
                    shape.Height = 1.5;
                }
            }
            this.elementStack.Pop();
        }
    }

    /// <summary>
    /// `slg` and `slm` are always set to opposite values, so exactly one of them is true after this
    /// call.
    /// </summary>
    private void SetNodeFlags(XmlNode node, bool flag) {
        this.ReadStyleNode(node);
        if (flag)
        {
            this.sgv().slg(true);
            this.sgv().slm(false);
        }
        else
        {
            this.sgv().slm(true);
            this.sgv().slg(false);
        }
        int count = this.elementStack.Count;
        this.ProcessNodes(node.ChildNodes);
        // One entry is popped only when processing the children left the stack at the depth it had
        // before them and the stack is not empty.
        if (this.elementStack.Count > 0 && count == this.elementStack.Count)
        {
            this.elementStack.Pop();
        }
    }

    /// <summary>
    /// Returns true when the parent's lower-cased name matches one of the compared names, or when
    /// an adjacent sibling found by the pattern finders is a text node.
    /// </summary>
    private bool IsWithinSpan(XmlNode node) {
        if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 2))
        {
            return true;
        }
        if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 2))
        {
            return true;
        }
        if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 2))
        {
            return true;
        }
        if (this.FindPreviousSiblingByPattern(node) != null && this.FindPreviousSiblingByPattern(node).NodeType == XmlNodeType.Text)
        {
            return true;
        }
        if (this.FindNextSiblingByPattern(node) != null && this.FindNextSiblingByPattern(node).NodeType == XmlNodeType.Text)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks up the ancestors and stops at the first one that matches a stop name, the first regex
    /// or the second regex. Only a first-regex match has an effect.
    /// </summary>
    private void RegisterNode(XmlNode node) {
        Regex regex = new Regex(BookmarkStart.b("", 1), RegexOptions.IgnoreCase);
        Regex regex2 = new Regex(BookmarkStart.b("", 1), RegexOptions.IgnoreCase);
        for (XmlNode parentNode = node.ParentNode; parentNode != null; parentNode = parentNode.ParentNode)
        {
            if (parentNode.Name.ToLower() == BookmarkStart.b("", 1))
            {
                return;
            }
            if (regex.IsMatch(parentNode.Name))
            {
                if (!this.nodeMap.ContainsValue(parentNode))
                {
                    // Keys are the map's count at insertion, so with no removals they run 0, 1, 2
                    // and so on. An ancestor already stored is not added again and does not
                    // trigger the pops.
                    this.nodeMap.Add(this.nodeMap.Count, parentNode);
                    this.PopNodesUntil(node, parentNode);
                }
                return;
            }
            if (regex2.IsMatch(parentNode.Name))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Pops one element-stack entry for each level climbed from `node` up to `stopNode`. Example:
    /// when `stopNode` is the grandparent, two entries are popped. `stopNode` must be an ancestor
    /// of `node`; otherwise the walk reaches a null parent and `node.Name` throws.
    /// </summary>
    private void PopNodesUntil(XmlNode node, XmlNode stopNode) {
        while (node != stopNode)
        {
            this.elementStack.Pop();
            node = node.ParentNode;
            if (node.Name.ToLower() == BookmarkStart.b("", 0) || node.Name.ToLower() == BookmarkStart.b("", 0))
            {
                // Leaving either named element also restores the style that was saved on the
                // context stack.
                this.currentStyle = this.contextStack.Pop();
            }
        }
    }

    private void ImportLineBreak(XmlNode node) {
        if (node.ParentNode != null && (node.ParentNode.Name == BookmarkStart.b("", 1) || node.ParentNode.Name == BookmarkStart.b("", 1)))
        {
            return;
        }
        this.ReadStyleNode(node);
        Regex regex = new Regex(BookmarkStart.b("", 1));
        XmlNode previousSibling = this.FindPreviousSiblingByPattern(node);
        XmlNode nextSibling = this.FindNextSiblingByPattern(node);
        BreakType lineBreak = BreakType.LineBreak;
        // A pending flag whose matching `sgv()` setting is `Always` turns this break into a page
        // break. Both flags are then cleared, so only one break is affected.
        if ((this.isFlagPending && this.sgv().smh() == BorderSource.Always) || (this.isBreakPending && this.sgv().smi() == BorderSource.Always))
        {
            lineBreak = BreakType.PageBreak;
            this.isFlagPending = false;
            this.isBreakPending = false;
        }
        bool startParagraph = false;
        // The branches are checked in order. Depending on the siblings, the node becomes a plain
        // break, a new paragraph, a formatted break, or nothing, for example when a previous
        // sibling exists and the next one has the compared name.
        if ((previousSibling != null) && (previousSibling.Name == BookmarkStart.b("", 1)) && (lineBreak == BreakType.LineBreak))
        {
            if ((nextSibling != null) && (nextSibling.Name != BookmarkStart.b("", 1)))
            {
                // This break gets no character format, unlike the one in the last branch.
                this.sgx().AppendBreak(lineBreak);
            }
            else
            {
                startParagraph = true;
            }
        }
        else if ((previousSibling == null) && (nextSibling == null) && regex.IsMatch(node.ParentNode.Name))
        {
            startParagraph = true;
        }
        else if ((previousSibling == null) && (nextSibling != null) && (nextSibling.Name == BookmarkStart.b("", 1)) && (lineBreak == BreakType.LineBreak))
        {
            startParagraph = true;
        }
        else if ((previousSibling == null) || (nextSibling == null) || (nextSibling.Name != BookmarkStart.b("", 1)))
        {
            Break break2 = this.sgx().AppendBreak(lineBreak);
            this.ApplyCharacterFormat(break2.TextRange);
        }
        if (startParagraph)
        {
            if (this.currentStyle != null)
            {
                this.StartParagraph();
            }
            else
            {
                // With no current style, a copy of `sgv()` is used only for `StartParagraph`, and
                // `currentStyle` is then set back to null.
                this.currentStyle = this.sgv().Copy();
                this.StartParagraph();
                this.currentStyle = null;
            }
        }
        this.PopLevels(true);
    }

    private string ReplaceMatchedSpans(string text) {
        string pattern = BookmarkStart.b("", 16);
        string str2 = BookmarkStart.b("", 16);
        MatchCollection matchs = Regex.Matches(text, pattern);
        MatchCollection matchs2 = Regex.Matches(text, str2);
        // The text is returned unchanged unless the first pattern matches at least once and both
        // patterns match the same number of times.
        if ((matchs.Count <= 0) || (matchs.Count != matchs2.Count))
        {
            return text;
        }
        List<SortableItem> item = new List<SortableItem>();
        for (int i = 0; i < matchs2.Count; i++)
        {
            Match match = matchs2[i];
            if (i == 0)
            {
                // A first closing match at index 0 adds no item.
                if (match.Index != 0)
                {
                    SortableItem startItem = new SortableItem();
                    startItem.Index(0);
                    startItem.Priority(0);
                    startItem.IsActive(true);
                    item.Add(startItem);
                    SortableItem closeItem = new SortableItem();
                    closeItem.Index(match.Index);
                    closeItem.Priority(match.Length);
                    closeItem.IsActive(false);
                    item.Add(closeItem);
                }
            }
            else
            {
                SortableItem closeItem = new SortableItem();
                closeItem.Index(match.Index);
                closeItem.Priority(match.Length);
                closeItem.IsActive(false);
                item.Add(closeItem);
            }
        }
        int num2 = 0;
        int count = matchs.Count;
        while (num2 < count)
        {
            Match match2 = matchs[num2];
            // Every opening match except the last adds an item. The last one is used only if it
            // ends before the end of the text, and then it brings an end item at `text.Length`.
            if (num2 < (count - 1))
            {
                SortableItem openItem = new SortableItem();
                openItem.Index(match2.Index);
                openItem.Priority(match2.Length);
                openItem.IsActive(true);
                item.Add(openItem);
            }
            else if ((match2.Index + match2.Length) < text.Length)
            {
                SortableItem openItem = new SortableItem();
                openItem.Index(match2.Index);
                openItem.Priority(match2.Length);
                openItem.IsActive(true);
                item.Add(openItem);
                SortableItem endItem = new SortableItem();
                endItem.Index(text.Length);
                endItem.Priority(0);
                endItem.IsActive(false);
                item.Add(endItem);
            }
            num2++;
        }
        // The order of the loop below depends on how `SortableItem` compares.
        item.Sort();
        StringBuilder builder = new StringBuilder();
        int startIndex = 0;
        // An active item copies text through the end of its match and then a marker. An inactive
        // item copies only up to its position, so its matched text is emitted later. Example: text
        // of length 20, an opening match at 5 (length 3), a closing match at 12 (length 4), in
        // position order: marker; text[0..8]+marker; text[8..12]+marker; text[12..20]+marker.
        foreach (SortableItem entry in item)
        {
            if (entry.Index() == 0 && entry.IsActive())
            {
                builder.Append(BookmarkStart.b("", 16));
            }
            else if (entry.IsActive())
            {
                // `Substring` needs each item's position to be at least `startIndex`; a smaller
                // one throws `ArgumentOutOfRangeException`.
                string str4 = text.Substring(startIndex, (entry.Index() + entry.Priority()) - startIndex);
                builder.Append(str4);
                builder.Append(BookmarkStart.b("", 16));
                startIndex = entry.Index() + entry.Priority();
            }
            else
            {
                string str3 = text.Substring(startIndex, entry.Index() - startIndex);
                builder.Append(str3);
                builder.Append(BookmarkStart.b("", 16));
                startIndex = entry.Index();
            }
        }
        if (startIndex < text.Length)
        {
            string str5 = text.Substring(startIndex, text.Length - startIndex);
            builder.Append(str5);
        }
        return builder.ToString();
    }
}
