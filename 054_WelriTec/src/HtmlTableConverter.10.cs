/*
 * Turns parsed markup nodes into paragraph structure and formatting on the paragraph being built,
 * and rearranges comment and bookmark-end items inside the owner paragraph. For a paragraph node,
 * ApplyParagraphNode starts or reuses currentParagraph, then ApplyParagraphStyle, then
 * ProcessParagraphNode, and only then processes the child nodes. ProcessParagraphNode applies the
 * style again and copies the CssPropertyReader values through CopyParagraphFormat. The methods
 * share instance state: currentParagraph, paragraphStyle, the pending page-break flags, listLevel
 * and indentLevel. The reader's keep-together and keep-with-next flags are also changed, so
 * repeated calls do not repeat the same work.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Moves a comment's end mark, the comment and the item two places after the mark so they sit
    /// at the end mark of commentId, in the order mark, comment, bookmark end. It then recurses for
    /// the last comment in the paragraph if that comment has another id.
    /// </summary>
    private void MoveBookmarkEnd(WelriTec.Fields.Comment comment, int commentId, string bookmarkName)
    {
        CommentMark mark = null;
        int index = 0;
        int endIndex = 0;
        int targetIndex = 0;
        // Scans every item, keeping the last matching CommentEnd index for each id. An id that is
        // not found leaves its index at 0.
        for (int i = 0; i < GetOwnerParagraph().Items.Count; i++)
        {
            if (!(GetOwnerParagraph().Items[i] is WelriTec.Documents.CommentMark))
            {
                continue;
            }
            if ((GetOwnerParagraph().Items[i] as WelriTec.Documents.CommentMark).Type != WelriTec.Documents.CommentMarkType.CommentEnd)
            {
                continue;
            }
            if ((GetOwnerParagraph().Items[i] as WelriTec.Documents.CommentMark).CommentId == commentId)
            {
                targetIndex = i;
            }
            else if ((GetOwnerParagraph().Items[i] as WelriTec.Documents.CommentMark).CommentId == comment.Format.CommentId)
            {
                endIndex = i;
            }
        }
        mark = GetOwnerParagraph().Items[endIndex] as CommentMark;
        // Adds a bookmark end when the paragraph has no item at endIndex + 2. For example, with 5
        // items and endIndex 3, the new item becomes index 5.
        if (GetOwnerParagraph().Items.Count < (endIndex + 3))
        {
            BookmarkEnd item = new BookmarkEnd(GetOwnerParagraph().Document, bookmarkName);
            GetOwnerParagraph().Items.Add(item);
        }
        // The as-cast yields null when the item at that position is not a BookmarkEnd.
        BookmarkEnd end2 = GetOwnerParagraph().Items[endIndex + 2] as BookmarkEnd;
        GetOwnerParagraph().Items.Remove(end2);
        GetOwnerParagraph().Items.Remove(mark);
        GetOwnerParagraph().Items.Remove(comment);
        // The three inserts share one index, so the last one inserted ends up first. The indices
        // were taken before the removals, which shift any later items down by one for each item
        // removed ahead of them.
        GetOwnerParagraph().Items.Insert(targetIndex, end2);
        GetOwnerParagraph().Items.Insert(targetIndex, comment);
        GetOwnerParagraph().Items.Insert(targetIndex, mark);
        // Only the last Comment in the paragraph is examined. The method returns after it whether
        // or not it recurses, and it stops recursing once that comment has commentId.
        for (index = GetOwnerParagraph().Items.Count - 1; index >= 0; index--)
        {
            if (!(GetOwnerParagraph().Items[index] is WelriTec.Fields.Comment))
            {
                continue;
            }
            int currentId = (GetOwnerParagraph().Items[index] as WelriTec.Fields.Comment).Format.CommentId;
            if (currentId != commentId)
            {
                this.MoveBookmarkEnd(GetOwnerParagraph().Items[index] as WelriTec.Fields.Comment, commentId, bookmarkName);
            }
            return;
        }
    }

    /// <summary>
    /// True when the parent has the tag name from BookmarkStart.b and this node is its only child,
    /// or when this node has exactly one child with that name. The names are compared in lower
    /// case.
    /// </summary>
    private bool IsSoleChildOfWrapper(XmlNode node)
    {
        if ((node.ParentNode.Name.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 13)) && (node.ParentNode.ChildNodes.Count == 1))
        {
            return true;
        }
        if ((node.ChildNodes.Count == 1) && (node.ChildNodes[0].Name.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 13)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a markup font size, absolute or relative to base 3, onto points through the table
    /// 1→7.5, 2→10, 3→12, 4→13.5, 5→18, 6→24, 7→36.
    /// </summary>
    private void ApplyFontSizeSpec(string sizeText, CssPropertyReader reader)
    {
        bool isIncrease = false;
        bool isDecrease = false;
        bool hasNonDigit = false;
        // A matching prefix marks the value as relative, and its first character is dropped before
        // parsing.
        if (sizeText.StartsWith(BookmarkStart.b(@"Ĉࠈ倊夌巎瀐縒簔籖簘籚籜簞簠簢籤簦簨粪簬粮籰簴粶簸簺粼簾紀簠紂籄簸簼紆簾素簺簼簸粀紈簾是系糀紆簾簸粀紈簾", 16)))
        {
            isIncrease = true;
            sizeText = sizeText.Substring(1, sizeText.Length - 1);
        }
        else if (sizeText.StartsWith(BookmarkStart.b(@"Ĉࠈ倊夌巎瀐縒簔籖簘籚籜簞簠簢籤簦簨粪簬粮籰簴粶簸簺粼簾紀簠紂籄簸簼紆簾素簺簼簸粀紈簾是系糀紆簾簸粀紈簾", 16)))
        {
            isDecrease = true;
            sizeText = sizeText.Substring(1, sizeText.Length - 1);
        }
        // Any non-digit, such as a sign or a unit, ends the parse and gives the 12pt default. An
        // empty remainder passes this check and goes on to Convert.ToInt32.
        for (int i = 0; i < sizeText.Length; i++)
        {
            if (!char.IsDigit(sizeText[i]))
            {
                hasNonDigit = true;
                break;
            }
        }
        if (hasNonDigit)
        {
            reader.SetFontSize(12f);
            return;
        }
        // A digit string longer than Int32 can hold makes Convert.ToInt32 throw OverflowException.
        int size = System.Convert.ToInt32(sizeText);
        // Relative sizes add to base 3. For example, digits "2" with the increase prefix give 5,
        // which maps to 18pt.
        if (isIncrease)
        {
            size = 3 + size;
        }
        else if (isDecrease)
        {
            size = 3 - size;
        }
        // Out-of-range results are clamped, so 0 or below is treated like 1 and 9 like 7.
        if (size <= 1)
        {
            reader.SetFontSize(7.5f);
            return;
        }
        if (size >= 7)
        {
            reader.SetFontSize(36f);
            return;
        }
        switch (size)
        {
            case 2:
                reader.SetFontSize(10f);
                return;

            case 3:
                reader.SetFontSize(12f);
                return;

            case 4:
                reader.SetFontSize(13.5f);
                return;

            case 5:
                reader.SetFontSize(18f);
                return;

            case 6:
                reader.SetFontSize(24f);
                return;
        }
    }

    /// <summary>
    /// Only ever sets IsVisible or IsLocked to true and never clears either one.
    /// </summary>
    private void ApplyNodeFlags(bool visible, XmlNode node, CssPropertyReader reader)
    {
        if (visible)
        {
            reader.IsVisible = true;
        }
        else
        {
            reader.IsLocked = true;
        }
        // A parent with one of the tag names from BookmarkStart.b resets listLevel to -1.
        if ((node.ParentNode != null) && (node.ParentNode.Name != null))
        {
            if ((node.ParentNode.Name.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 17)) || (node.ParentNode.Name.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 17)))
            {
                listLevel = -1;
            }
        }
    }

    /// <summary>
    /// Starts a new paragraph unless HasLeadingBreak reports one that can be reused. Formatting is
    /// applied before the children are processed, so their runs land in an already styled
    /// paragraph.
    /// </summary>
    private void ApplyParagraphNode(XmlNode node)
    {
        if (!HasLeadingBreak(node))
        {
            StartParagraph();
        }
        if (currentParagraph != null)
        {
            ApplyListIndent(currentParagraph.Format, GetCurrentStyle(), node);
            // Key 25 together with an active list level adds the reader's list indent on top of
            // the indent ApplyListIndent just set.
            if (GetCurrentStyle().HasKey(25) && (currentParagraph.ListFormat.CurrentListLevel != null))
            {
                currentParagraph.Format.LeftIndent += GetCurrentStyle().GetListIndent();
            }
        }
        ApplyParagraphStyle();
        // When the first child has the tag name from BookmarkStart.b, ProcessParagraphNode is
        // skipped.
        if (!(node.HasChildNodes && (node.FirstChild.Name.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 11))))
        {
            ProcessParagraphNode(node);
        }
        ProcessNodes(node.ChildNodes);
    }

    /// <summary>
    /// Applies the style from paragraphStyle, NormalWeb, or the reader's builtin style.
    /// Keep-together turns the chosen style into a centered, bold clone and then clears the flag so
    /// it is used only once.
    /// </summary>
    private void ApplyParagraphStyle()
    {
        CssPropertyReader reader = GetCurrentStyle();
        if (currentParagraph == null)
        {
            return;
        }
        if (paragraphStyle != null)
        {
            if (reader.GetKeepTogether())
            {
                currentParagraph.ApplyStyle(this.CloneParagraphStyle(paragraphStyle).Name);
                reader.SetKeepTogether(false);
                return;
            }
            currentParagraph.SetParagraphStyle(paragraphStyle);
            return;
        }
        // The reader's Normal is shown as NormalWeb.
        if (reader.BuiltinStyle == BuiltinStyle.Normal)
        {
            currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
            if (reader.GetKeepTogether())
            {
                currentParagraph.ApplyStyle(this.CloneParagraphStyle((IParagraphStyle)currentParagraph.ParaStyle).Name);
                reader.SetKeepTogether(false);
            }
            return;
        }
        currentParagraph.ApplyStyle(reader.BuiltinStyle);
        // Keep-with-next acts as a marker that this reader's values were already copied into the
        // builtin style, so the document style is not changed again.
        if (reader.GetKeepWithNext())
        {
            return;
        }
        BuiltinStyle style = reader.BuiltinStyle;
        string styleName = Style.GetBuiltinStyleName(style);
        IParagraphStyle istyle = currentParagraph.Document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
        // Nothing more is done when the style found by name is missing or is not a ParagraphStyle.
        if (!(istyle is ParagraphStyle))
        {
            return;
        }
        this.CopyParagraphFormat(reader, (istyle as ParagraphStyle).ParagraphFormat);
        this.ApplyCharacterFormat(reader, (istyle as ParagraphStyle).CharacterFormat);
        GetCurrentStyle().BuiltinStyle = style;
        // Sets the marker checked above after writing the reader's paragraph and character values
        // into the shared document style.
        GetCurrentStyle().SetKeepWithNext(true);
        if (reader.GetKeepTogether())
        {
            currentParagraph.ApplyStyle(this.CloneParagraphStyle(istyle).Name);
            reader.SetKeepTogether(false);
        }
    }

    /// <summary>
    /// Needs a non-null currentParagraph. The name prefix plus a new GUID keeps each clone's name
    /// unique in the document's style collection.
    /// </summary>
    private ParagraphStyle CloneParagraphStyle(IParagraphStyle source)
    {
        ParagraphStyle item = new ParagraphStyle(currentParagraph.Document);
        item.Name = BookmarkStart.b(@"Ȩࠪ倬央細簲系簴籶簸籺簼籾籶簸粽籼精簸粲糖粤精糀粶糂簱簸粽籼精簸粲糖粤精糀粶糂簱簸粽", 13) + Guid.NewGuid().ToString();
        source.ParagraphFormat.CopyPropertiesTo(item.ParagraphFormat);
        source.CharacterFormat.CopyPropertiesTo(item.CharacterFormat);
        // After copying, the clone is forced to centered alignment and bold, whatever the source
        // had.
        item.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
        item.CharacterFormat.Bold = true;
        currentParagraph.Document.Styles.Add(item);
        return item;
    }

    /// <summary>
    /// Returns false only when there is no current paragraph. Otherwise it formats that paragraph
    /// from the node and the reader and returns true.
    /// </summary>
    private bool ProcessParagraphNode(XmlNode node)
    {
        if (currentParagraph == null)
        {
            return false;
        }
        // ApplyParagraphStyle2 is skipped only for a hyperlink field inside a table cell.
        if (!inHyperlinkField || !currentParagraph.IsInCell)
        {
            ApplyParagraphStyle2();
        }
        if (listNestingActive)
        {
            ApplyFallbackFormat();
        }
        ParagraphFormat format = currentParagraph.Format;
        CssPropertyReader reader = GetCurrentStyle();
        // The style is applied here and again just below, after the borders. Whatever the later
        // step applies is the one that remains.
        ApplyParagraphStyle();
        this.ApplyBorders(format, reader);
        if (reader.BuiltinStyle == BuiltinStyle.Normal)
        {
            if (paragraphStyle == null)
            {
                currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
            }
            else
            {
                currentParagraph.SetParagraphStyle(paragraphStyle);
            }
        }
        else
        {
            currentParagraph.ApplyStyle(reader.BuiltinStyle);
        }
        this.CopyParagraphFormat(reader, format);
        // The pending break goes to this paragraph only and is then cleared.
        if (isBreakPending)
        {
            format.PageBreakBefore = true;
            isBreakPending = false;
        }
        // Inside a cell the page-break-after flag stays pending and is used by the next paragraph
        // outside a cell.
        if (isFlagPending && !currentParagraph.IsInCell)
        {
            format.PageBreakAfter = true;
            isFlagPending = false;
        }
        // Nodes with this tag name get a 36pt indent, written to both LeftIndent and LeftIndentBi.
        if (node.LocalName.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 14))
        {
            currentParagraph.Format.LeftIndent = 36f;
            currentParagraph.Format.LeftIndentBi = 36f;
        }
        SetAlignment(node);
        if (reader.HasKey(37) && reader.GetMarkHidden())
        {
            currentParagraph.BreakCharacterFormat.Hidden = reader.GetMarkHidden();
        }
        // In a run of sibling nodes with the same name, auto spacing after is set only on the last
        // node and auto spacing before only on the first.
        if ((node.LocalName.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 14)) && ((node.NextSibling == null) || (node.NextSibling.LocalName.ToLower() != BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 14))))
        {
            format.AfterAutoSpacing = true;
        }
        if ((node.LocalName.ToLower() == BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 14)) && ((node.PreviousSibling == null) || (node.PreviousSibling.LocalName.ToLower() != BookmarkStart.b(@"Ȧࠢ値夦紨簪紮簰簲簴簶簴簸簸簺簼簾簺簬粮簠簼籢簸粦簶簳粱簻簳粱簻簳Ƚ", 14))))
        {
            format.BeforeAutoSpacing = true;
        }
        // Indents 36pt per level from the owner paragraph. For example, an owner indent of 18 with
        // indentLevel 2 gives 90.
        if (isLastNode)
        {
            format.LeftIndent = GetOwnerParagraph().Format.LeftIndent + (((float)indentLevel) * 36f);
        }
        return true;
    }

    /// <summary>
    /// Copies the reader's values into format. IsBidi is set first because the indent branches
    /// below mirror left and right by its value.
    /// </summary>
    private void CopyParagraphFormat(CssPropertyReader reader, ParagraphFormat format)
    {
        // When key 27 is absent, IsBidi keeps the value the format already had.
        if (reader.HasKey(27))
        {
            format.IsBidi = reader.GetHidden();
        }
        if (reader.HasKey(10))
        {
            format.HorizontalAlignment = reader.GetAlignment();
        }
        if (reader.GetAutoSpacing())
        {
            format.AfterAutoSpacing = true;
            format.BeforeAutoSpacing = true;
        }
        if (reader.HasKey(8))
        {
            format.LineSpacingRule = reader.GetLineSpacingRule();
            format.LineSpacing = reader.GetLineSpacing();
        }
        // In right-to-left paragraphs the left-indent value is written to RightIndent instead of
        // LeftIndent.
        if (reader.GetLeftIndent() > 0f)
        {
            if (format.IsBidi)
            {
                format.RightIndent = reader.GetLeftIndent();
            }
            else
            {
                format.LeftIndent = reader.GetLeftIndent();
            }
        }
        // Any non-zero value, negative ones included, is copied into FirstLineIndent.
        if (reader.GetRightIndent() != 0f)
        {
            format.FirstLineIndent = reader.GetRightIndent();
        }
        if (reader.GetFirstLineIndent() > 0f)
        {
            if (format.IsBidi)
            {
                format.LeftIndent = reader.GetFirstLineIndent();
            }
            else
            {
                format.RightIndent = reader.GetFirstLineIndent();
            }
        }
        // A negative value leaves the spacing unchanged, while zero is written.
        if (reader.GetSpaceAfter() >= 0f)
        {
            format.AfterSpacing = reader.GetSpaceAfter();
        }
        if (reader.GetSpaceBefore() >= 0f)
        {
            format.BeforeSpacing = reader.GetSpaceBefore();
        }
        // BackColor is always overwritten, even when the reader holds no color of its own.
        format.BackColor = reader.GetBackColor();
    }
}
