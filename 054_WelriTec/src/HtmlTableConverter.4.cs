/*
 * Converts XML text nodes into paragraph text for a document. ConvertNode decides whether the text
 * needs a fresh paragraph, optionally wraps it in a bookmark, cleans its whitespace and encoded
 * characters, trims leading spaces, sets the left indent and then appends it, either into the
 * text-box run or as a formatted text range. StartParagraph creates and registers each new
 * paragraph and, inside a hyperlink field, copies block values from currentStyle into it. The
 * small predicates compare node names against fixed names to pick these cases. The shared state
 * (the current paragraph, currentStyle, the indent stacks and several flags) carries context
 * between calls.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Converts a text node and writes it into the current paragraph.
    /// </summary>
    private void ConvertNode(XmlNode node, XmlNode nextNode)
    {
        // When isLastNode is set and the parent has a matching name, the text starts a new
        // paragraph indented 36 per indentLevel; for example, indentLevel 2 adds 72 to the
        // existing left indent.
        if (this.isLastNode)
        {
            if (node.ParentNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 8)
                || (node.ParentNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 8) && this.IsAfterBreak(node.ParentNode)))
            {
                this.StartParagraph();
                this.GetCurrentParagraph().Format.LeftIndent = this.GetCurrentParagraph().Format.LeftIndent + this.indentLevel * 36;
            }
        }

        // StartParagraph runs before the append below, so this node's text lands in the new
        // paragraph when the next sibling is one of the names IsTargetElement accepts.
        if (this.IsTargetElement(nextNode))
        {
            this.StartParagraph();
        }

        string bookmarkName = string.Empty;
        if (!node.ParentNode.HasChildNodes)
        {
            bookmarkName = this.GetAttributeValue(node.ParentNode, WelriTec.BookmarkStart.b("", 8));
        }
        // A non-empty name opens a bookmark here, and the matching end is appended after the text.
        if (!string.IsNullOrEmpty(bookmarkName))
        {
            this.GetCurrentParagraph().AppendBookmarkStart(bookmarkName);
        }

        string text = node.InnerText;
        // Outside list nesting, line breaks become spaces and whitespace runs matching
        // whitespacePattern are collapsed; inside list nesting the raw line breaks are kept.
        if (!this.listNestingActive)
        {
            text = text.Replace('\n', ' ').Replace('\r', ' ');
            if (text != WelriTec.BookmarkStart.b("", 8))
            {
                text = this.whitespacePattern.Replace(text, WelriTec.BookmarkStart.b("", 8));
            }
        }
        text = this.NormalizeText(text);

        if (this.currentStyle != null)
        {
            // Estimates the wrapped height: width is characters times font height, lines is the
            // ceiling of width over content width, and height is lines times font height. For
            // example, 20 characters at font height 12 in width 100 gives 240, then 3 lines, then
            // 36.
            float width = text.Length * this.currentStyle.GetFontHeight();
            int lines = (int)Math.Ceiling(width / this.currentStyle.GetContentWidth());
            short height = (short)(lines * this.currentStyle.GetFontHeight());
            if (this.inHyperlinkField && this.currentStyle.GetMinimumHeight() < height)
            {
                this.currentStyle.RemoveKey(height);
            }
        }

        // Runs after normalization, so any leading characters produced by the replacements above
        // are trimmed as well.
        text = this.TrimLeadingSpaces(text, this.GetCurrentParagraph());

        // The indent follows the stack depth, at 36 per level (depth 3 gives 108), when exactly
        // one entry more is open than closed, or when the next sibling has one of two names.
        if (this.indentStack.Count > 0
            && (this.indentStack.Count == this.closedStack.Count + 1
                || (nextNode != null
                    && (nextNode.Name == WelriTec.BookmarkStart.b("", 8) || nextNode.Name == WelriTec.BookmarkStart.b("", 8)))))
        {
            this.GetCurrentParagraph().Format.LeftIndent = this.indentStack.Count * 36f;
        }

        // Text-box content goes into currentRun, and the method returns here without reaching the
        // paragraph append below.
        if (this.inTextBox)
        {
            // In a nested section, the text and formatting go to the run's base range. Otherwise
            // the run itself is filled, formatted and added to the paragraph's items.
            if (this.inNestedSection)
            {
                this.currentRun.BaseRange().Text = text;
                this.ApplyCharacterFormat(this.currentRun.BaseRange());
            }
            else
            {
                this.currentRun.Text = text;
                this.ApplyCharacterFormat(this.currentRun);
                this.GetCurrentParagraph().Items.Add(this.currentRun);
            }
            return;
        }

        // The first child of a matching parent is appended straight away. Later text may first
        // open a new paragraph when restartParagraph is set, and it restores the style before
        // appending.
        if (node.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 8) && node.PreviousSibling == null)
        {
            ITextRange firstRange = this.GetCurrentParagraph().AppendText(text);
            this.ApplyCharacterFormat(firstRange);
        }
        else
        {
            if (node.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 8) && this.restartParagraph)
            {
                this.StartParagraph();
                this.restartParagraph = true;
            }
            if (node.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 8))
            {
                this.RestoreStyle();
            }
            ITextRange range = this.GetCurrentParagraph().AppendText(text);
            this.ApplyCharacterFormat(range);
        }

        if (!string.IsNullOrEmpty(bookmarkName))
        {
            this.GetCurrentParagraph().AppendBookmarkEnd(bookmarkName);
        }
    }

    /// <summary>
    /// Replaces encoded spaces and angle brackets with their characters.
    /// </summary>
    private string NormalizeText(string text)
    {
        text = text.Replace(WelriTec.BookmarkStart.b("", 6), '\u00A0'.ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 6), '\u00A0'.ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 6), '<'.ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 6), '>'.ToString());
        return text;
    }

    /// <summary>
    /// Returns false for null; otherwise it compares the lowercased local name against a fixed list
    /// of names.
    /// </summary>
    private bool IsTargetElement(XmlNode node)
    {
        if (node == null)
        {
            return false;
        }
        string name = node.LocalName.ToLower();
        return name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8)
            || name == WelriTec.BookmarkStart.b("", 8);
    }

    /// <summary>
    /// Returns false unless the parent's lowercased name matches. It then walks back through the
    /// preceding siblings and returns true only if each has one of two names, or if there are none.
    /// </summary>
    private bool IsAfterBreak(XmlNode node)
    {
        if (node.ParentNode.LocalName.ToLower() != WelriTec.BookmarkStart.b("", 12))
        {
            return false;
        }
        while (node.PreviousSibling != null)
        {
            if (node.PreviousSibling.Name != WelriTec.BookmarkStart.b("", 12)
                && node.PreviousSibling.Name != WelriTec.BookmarkStart.b("", 12))
            {
                return false;
            }
            node = node.PreviousSibling;
        }
        return true;
    }

    /// <summary>
    /// Text without the fixed prefix is returned unchanged. Otherwise, TrimStart with an empty
    /// array strips leading whitespace when the paragraph ends in a Break or its text is empty or
    /// null.
    /// </summary>
    private string TrimLeadingSpaces(string text, Paragraph paragraph)
    {
        if (!text.StartsWith(WelriTec.BookmarkStart.b("", 10)))
        {
            return text;
        }
        if (paragraph.ChildObjects.LastItem != null
            && paragraph.ChildObjects.LastItem.DocumentObjectType == DocumentObjectType.Break)
        {
            return text.TrimStart(new char[0]);
        }
        if (paragraph.Text == "" || paragraph.Text == null)
        {
            text = text.TrimStart(new char[0]);
        }
        return text;
    }

    /// <summary>
    /// Adds a new paragraph to the body and applies the current block style.
    /// </summary>
    private void StartParagraph()
    {
        this.currentParagraph = new Paragraph(this.bodyRegions.Document);
        this.bodyRegions.Add(this.currentParagraph);

        // DivId is copied from the current div when there is one and either stack is empty or the
        // top pending flag is true.
        if (this.GetCurrentDiv() != null
            && (this.autoFitStack.Count == 0 || this.pendingFlagStack.Count == 0 || this.pendingFlagStack.Peek()))
        {
            this.currentParagraph.Format.DivId = this.GetCurrentDiv().GetDivId();
        }

        this.ResetPendingState();
        this.RestoreStyle();

        // Block-level values from currentStyle apply only inside a hyperlink field. Each HasKey
        // check guards one copy, and the text indent is added on top of the left indent (20 plus
        // 10 gives 30).
        if (!this.inHyperlinkField || this.currentStyle == null)
        {
            return;
        }

        ParagraphFormat format = this.currentParagraph.Format;
        if (this.currentStyle.HasKey(7))
        {
            format.BackColor = this.currentStyle.GetBackColor();
        }
        if (this.currentStyle.HasKey(12))
        {
            format.LeftIndent = this.currentStyle.GetLeftIndent();
        }
        if (this.currentStyle.HasKey(25))
        {
            format.LeftIndent += this.currentStyle.GetTextIndent();
        }
        if (this.currentStyle.HasKey(27))
        {
            format.IsBidi = this.currentStyle.GetHidden();
        }
        if (this.currentStyle.HasKey(10))
        {
            format.HorizontalAlignment = this.currentStyle.GetAlignment();
        }
    }

    /// <summary>
    /// Applies the node's style around its children and restores it afterwards, so the child
    /// formatting does not carry over to the siblings that follow.
    /// </summary>
    private void ConvertChildren(XmlNode node)
    {
        bool applied = this.ApplyNodeStyle(node);
        this.ProcessNodes(node.ChildNodes);
        if (!applied)
        {
            this.ApplyNodeStyle(node);
        }
        this.RestoreStyle();
    }

    /// <summary>
    /// When the parent's lowercased name matches, returns true only if every preceding sibling has
    /// the fixed name. Otherwise it returns the result of comparing the parent name again.
    /// </summary>
    private bool HasLeadingBreak(XmlNode node)
    {
        if (node.ParentNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 10))
        {
            while (node.PreviousSibling != null)
            {
                if (node.PreviousSibling.Name != WelriTec.BookmarkStart.b("", 10))
                {
                    return false;
                }
                node = node.PreviousSibling;
            }
            return true;
        }
        return node.ParentNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 10);
    }
}
