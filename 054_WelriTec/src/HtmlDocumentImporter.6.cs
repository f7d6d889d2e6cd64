/*
 * Turns XML text nodes into runs of text in the document being built, opening new paragraphs when
 * the node or its parent calls for one. WriteNode is the main path: it decides whether to start a
 * paragraph, cleans and unescapes the node's text, sets indentation, and appends the text as a
 * styled range, wrapped in a bookmark when an attribute supplies a name. StartParagraph creates
 * each new paragraph, adds it to bodyRegions and copies formatting from currentState. The helpers
 * test tag names and sibling order, and they share the importer's flag stacks, currentParagraph
 * and currentState.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Settings;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    private void WriteNode(XmlNode textNode, XmlNode element)
    {
        if (this.IsTableStart)
        {
            if (textNode.ParentNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 16)
                || (textNode.ParentNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 16) && this.IsFirstInBlock(textNode.ParentNode)))
            {
                // Each new paragraph is indented by indentLevel times 36 on top of whatever
                // StartParagraph already set, so indentLevel 3 adds 108.
                this.StartParagraph();
                this.GetOrCreateParagraph().Format.LeftIndent = this.GetOrCreateParagraph().Format.LeftIndent + this.indentLevel * 36;
            }
        }
        if (this.IsBlockElement(element))
        {
            this.StartParagraph();
        }
        // An empty name means no bookmark, so both the start and end bookmark steps are skipped.
        string bookmarkName = string.Empty;
        if (!textNode.ParentNode.HasChildNodes)
        {
            bookmarkName = this.GetAttributeValue(textNode.ParentNode, WelriTec.BookmarkStart.b("", 16));
        }
        if (!string.IsNullOrEmpty(bookmarkName))
        {
            this.GetOrCreateParagraph().AppendBookmarkStart(bookmarkName);
        }
        string text = textNode.InnerText;
        // Line breaks become spaces only when no paragraph is pending, and the pattern replacement
        // is skipped when the text equals the compared value exactly.
        if (!this.HasPendingParagraph)
        {
            text = text.Replace('\n', ' ').Replace('\r', ' ');
            if (text != WelriTec.BookmarkStart.b("", 16))
            {
                text = this.BlockTagPattern.Replace(text, WelriTec.BookmarkStart.b("", 16));
            }
        }
        text = this.EscapeText(text);
        // Estimates how many lines the text fills from its length times smz() against smx(). For
        // example, 10 characters at 12 give 120, and 120 / 50 rounds up to 3 lines, so the height
        // is 36. That value is passed to smz only on the first run and only when it exceeds smy().
        if (this.currentState != null)
        {
            float textWidth = text.Length * this.currentState.smz();
            int lineCount = (int)Math.Ceiling((double)(textWidth / this.currentState.smx()));
            short requiredHeight = (short)(lineCount * this.currentState.smz());
            if (this.IsFirstRun && this.currentState.smy() < requiredHeight)
            {
                this.currentState.smz(requiredHeight);
            }
        }
        text = this.TrimParagraphText(text, this.GetOrCreateParagraph());
        // When there is one more block flag than inline flags, or the element name matches, the
        // indent is set to 36 per open block, replacing any earlier value: 2 open blocks give 72.
        if (this.BlockFlagStack.Count > 0)
        {
            if (this.BlockFlagStack.Count == this.InlineFlagStack.Count + 1
                || (element != null && (element.Name == WelriTec.BookmarkStart.b("", 16) || element.Name == WelriTec.BookmarkStart.b("", 16))))
            {
                this.GetOrCreateParagraph().Format.LeftIndent = this.BlockFlagStack.Count * 36f;
            }
        }
        // When a link is open, the text goes into StyleSheet and not into a new range. Returning
        // here means the AppendBookmarkEnd step at the end of the method does not run for this
        // node.
        if (this.IsLinkOpen)
        {
            if (this.IsScriptOpen)
            {
                // With a script also open, the text is set on the object returned by exa(), and
                // nothing is added to the paragraph.
                this.StyleSheet.exa().Text = text;
                this.ApplyRunProperties((WelriTec.Interface.ITextRange)this.StyleSheet.exa());
                return;
            }
            this.StyleSheet.Text = text;
            this.ApplyRunProperties((WelriTec.Interface.ITextRange)this.StyleSheet);
            this.GetOrCreateParagraph().Items.Add(this.StyleSheet);
            return;
        }
        // The first child text of a matching parent is appended straight away, without the list
        // restart or the paragraph style step below.
        if (textNode.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 16) && textNode.PreviousSibling == null)
        {
            WelriTec.Interface.ITextRange firstRange = this.GetOrCreateParagraph().AppendText(text);
            this.ApplyRunProperties(firstRange);
        }
        else
        {
            if (textNode.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 16) && this.IsInList)
            {
                // IsInList is set again after the new paragraph is started so that the list state
                // carries over to it.
                this.StartParagraph();
                this.IsInList = true;
            }
            if (textNode.ParentNode.LocalName == WelriTec.BookmarkStart.b("", 16))
            {
                this.ApplyParagraphStyle();
            }
            WelriTec.Interface.ITextRange pITextRange = this.GetOrCreateParagraph().AppendText(text);
            this.ApplyRunProperties(pITextRange);
        }
        if (!string.IsNullOrEmpty(bookmarkName))
        {
            this.GetOrCreateParagraph().AppendBookmarkEnd(bookmarkName);
        }
    }

    /// <summary>
    /// Replaces each matched entity string, turning two of them into a non-breaking space (char
    /// 160) and two into '&lt;' and '&gt;'.
    /// </summary>
    private string EscapeText(string text)
    {
        text = text.Replace(WelriTec.BookmarkStart.b("", 15), ((char)160).ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 15), ((char)160).ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 15), '<'.ToString());
        text = text.Replace(WelriTec.BookmarkStart.b("", 15), '>'.ToString());
        return text;
    }

    /// <summary>
    /// Returns true when the lower-cased local name equals any of the compared values, and false
    /// for a null node.
    /// </summary>
    private bool IsBlockElement(XmlNode node)
    {
        if (node == null)
        {
            return false;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        if (node.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 5))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the node's parent matches the compared name and every earlier sibling
    /// has the matching name. A node with no earlier siblings counts as first, and any non-matching
    /// earlier sibling gives false.
    /// </summary>
    private bool IsFirstInBlock(XmlNode node)
    {
        bool flag;
        if (node.ParentNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 10))
        {
            if (node.PreviousSibling != null)
            {
                if (node.PreviousSibling.Name != WelriTec.BookmarkStart.b("", 10))
                {
                    flag = false;
                    return flag;
                }
                while (node.PreviousSibling != null)
                {
                    if (node.PreviousSibling.Name == WelriTec.BookmarkStart.b("", 10))
                    {
                        node = node.PreviousSibling;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        flag = false;
        return flag;
    }

    /// <summary>
    /// Leading whitespace is removed only when the text starts with the compared value and the
    /// paragraph either ends in a Break or has no text yet. An empty char array makes TrimStart
    /// strip whitespace.
    /// </summary>
    private string TrimParagraphText(string text, WelriTec.Documents.Paragraph paragraph)
    {
        if (text.StartsWith(WelriTec.BookmarkStart.b("", 17)))
        {
            if (paragraph.ChildObjects.LastItem != null
                && paragraph.ChildObjects.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break)
            {
                text = text.TrimStart(new char[0]);
            }
            else if (paragraph.Text == "" || paragraph.Text == null)
            {
                text = text.TrimStart(new char[0]);
            }
        }
        return text;
    }

    private void StartParagraph()
    {
        this.currentParagraph = new WelriTec.Documents.Paragraph(this.bodyRegions.Document);
        this.bodyRegions.Add(this.currentParagraph);
        if (this.GetCurrentContext() != null)
        {
            // DivId is copied from the current context when no element is open, when the flag
            // stack is empty, or when its top flag is true.
            if (this.ElementOpenStack.Count == 0 || this.ParagraphFlagStack.Count == 0 || this.ParagraphFlagStack.Peek())
            {
                this.currentParagraph.Format.DivId = this.GetCurrentContext().nfy();
            }
        }
        this.ApplyParagraphFormat();
        this.ApplyParagraphStyle();
        // Properties from currentState are applied only on the first run. Each one is applied only
        // when sme reports its key as set.
        if (!this.IsFirstRun || this.currentState == null)
        {
            return;
        }
        ParagraphFormat paragraphFormat = this.currentParagraph.Format;
        if (this.currentState.sme(7))
        {
            paragraphFormat.BackColor = this.currentState.snl();
        }
        if (this.currentState.sme(12))
        {
            paragraphFormat.LeftIndent = this.currentState.snx();
        }
        // The check for key 25 runs after the one for key 12, so its offset adds to the indent
        // that key 12 may have just replaced.
        if (this.currentState.sme(25))
        {
            paragraphFormat.LeftIndent = paragraphFormat.LeftIndent + this.currentState.smo();
        }
        if (this.currentState.sme(27))
        {
            paragraphFormat.IsBidi = this.currentState.snv();
        }
        if (this.currentState.sme(10))
        {
            paragraphFormat.HorizontalAlignment = this.currentState.snw();
        }
    }

    /// <summary>
    /// The node's formatting is applied before its children. When that first call returns false, it
    /// is applied again after the children have been processed.
    /// </summary>
    private void ProcessElement(XmlNode node)
    {
        bool flag = this.ApplyNodeFormatting(node);
        this.ProcessNodes(node.ChildNodes);
        if (!flag)
        {
            this.ApplyNodeFormatting(node);
        }
        this.ApplyParagraphStyle();
    }

    private bool IsTrailingBreak(XmlNode node)
    {
        // Under a "ul" parent, the result is true only when every earlier sibling is an "li"
        // element.
        if (node.ParentNode.Name.ToLower() == "ul")
        {
            while (node.PreviousSibling != null)
            {
                if (node.PreviousSibling.Name != "li")
                {
                    return false;
                }
                node = node.PreviousSibling;
            }
            return true;
        }
        if (node.ParentNode.Name.ToLower() == WelriTec.BookmarkStart.b("", 9))
        {
            return true;
        }
        return false;
    }
}
