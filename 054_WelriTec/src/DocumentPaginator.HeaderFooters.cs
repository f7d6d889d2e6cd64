/*
 * Finishes a laid-out page. It decides whether a break that closes the page makes the next page
 * continue from this one, then picks and lays out the header and footer bodies for the current
 * section and page. It also shifts margin-anchored floating objects and moves body content to
 * match the section's vertical alignment. The active item's nodes are read by position: node 0's
 * bottom and node 1's top bound the free space, and nodes from index 2 onward are the body
 * content. GetHeaderBody and GetFooterBody follow the same link-to-previous walk through earlier
 * sections.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Interface;

internal partial class DocumentPaginator : IDisposable
{
    /// <summary>
    /// Handles a page or column break that ends the last layout node of the page.
    /// </summary>
    private void RemoveTrailingPageBreak()
    {
        // With two nodes or fewer there is no node at index 2 or beyond, so nothing can end with a
        // break.
        if (GetActiveItem().GetNodes().Count <= 2)
        {
            return;
        }

        int count = GetActiveItem().GetNodes().Count;
        LayoutBlock last = GetActiveItem().GetNodes().ItemAt(count - 1);
        // Descends along last children to the deepest leaf, which is the element that actually
        // closes the page.
        while (last.GetChildren().Count != 0)
        {
            last = last.GetChildren().ItemAt(last.GetChildren().Count - 1);
        }

        if (last.Owner() is Break)
        {
            Break lastBreak = last.Owner() as Break;
            // A page break only marks the next page as a continuation; no bounds change.
            if (lastBreak.BreakType == BreakType.PageBreak)
            {
                ContinuesFromPrevious = true;
                return;
            }

            // Breaks other than page and column breaks leave the page untouched.
            if (lastBreak.BreakType != BreakType.ColumnBreak)
            {
                return;
            }

            // A column break's height is removed from every ancestor on the last-child path, but
            // not from the leaf itself, because the loop stops at a node without children.
            // Example: break height 12 and ancestors of height 300 and 40 become 288 and 28; their
            // locations stay the same.
            float breakHeight = last.GetBounds().Height;
            LayoutBlock node = GetActiveItem().GetNodes().ItemAt(count - 1);
            while (node.GetChildren().Count != 0)
            {
                RectangleF bounds = node.GetBounds();
                node.Bounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height - breakHeight)));
                node = node.GetChildren().ItemAt(node.GetChildren().Count - 1);
            }
            return;
        }

        // A split row's finished cell ends the page as an empty rest of its content (a collection slice),
        // which names no paragraph.
        IHasIdentity element = last.Owner() as IHasIdentity;
        // Resolves the paragraph behind the leaf. A text segment maps to its source item's owner,
        // a holder maps to its content if that is a paragraph or else to the content's owner, and
        // any other document object maps to its owner. An element of no listed kind leaves owner
        // null and the method returns.
        DocumentObject owner = null;
        if (element is Paragraph)
        {
            owner = element as Paragraph;
        }
        else if (element is TextSegment)
        {
            owner = ((element as TextSegment).GetSourceItem() as DocumentObject).Owner;
        }
        else if (element is ParagraphHolder)
        {
            ParagraphHolder holder = element as ParagraphHolder;
            if (holder.GetContent() is Paragraph)
            {
                owner = holder.GetContent() as DocumentObject;
            }
            else
            {
                owner = (holder.GetContent() as DocumentObject).Owner;
            }
        }
        else if (element is DocumentObject)
        {
            owner = (element as DocumentObject).Owner;
        }

        if (owner == null || !(owner is Paragraph))
        {
            return;
        }

        ParagraphLayoutInfo info = (owner as IHasIdentity).Identity() as ParagraphLayoutInfo;
        bool apply;
        // A split paragraph needs a split kind other than None plus a page break after it. An
        // unsplit one also needs the pending flag, so it qualifies at most once per pending mark.
        if (info.IsSplit())
        {
            apply = info.GetSplitKind() != ParagraphSplitKind.None && info.HasPageBreakAfter();
        }
        else
        {
            apply = info.HasPageBreakAfter() && info.IsPageBreakPending();
        }

        if (!apply)
        {
            return;
        }

        // Both branches of apply require HasPageBreakAfter, so this assigns true. Clearing the
        // pending flag stops the unsplit case from matching again on a later call.
        ContinuesFromPrevious = info.HasPageBreakAfter();
        if (info.IsPageBreakPending())
        {
            info.SetPageBreakPending(false);
        }
    }

    #region Render headers and footers

    /// <summary>
    /// Lay out the header and footer of the current page.
    /// </summary>
    private void BuildHeaderFooters()
    {
        Body body = GetHeaderBody();
        Body footer = GetFooterBody();
        // Each body is cast to HeaderFooter; a child count of zero counts as empty.
        bool headerEmpty = (body as HeaderFooter).ChildObjects.Count <= 0;
        bool footerEmpty = (footer as HeaderFooter).ChildObjects.Count <= 0;

        // When the header has content, the footer is empty, and the bottom margin exceeds the
        // footer distance beyond a 0.005 tolerance, one paragraph is added to the footer. It gets
        // the looked-up paragraph style only if that style exists, and the footer is recorded in
        // headerFooters.
        if (!headerEmpty && footerEmpty && GetSection() != null
            && FloatComparer.Compare(GetSection().PageSetup.Margins.Bottom, GetSection().PageSetup.FooterDistance, 0.005f) > 0)
        {
            Paragraph paragraph = (footer as HeaderFooter).AddParagraph();
            ParagraphStyle style = GetDocument().Styles.FindByName(BookmarkStart.DecodeString("", 8), StyleType.ParagraphStyle) as ParagraphStyle;
            if (style != null)
            {
                paragraph.SetStyle(style);
            }
            headerFooters.Add(footer as HeaderFooter);
        }

        PendingPage.CurrentPage.InitializeFloatingShapes();
        PendingPage.CurrentPage.CurrentHeaderFooter = body as HeaderFooter;

        // Header and footer are laid out in turn against the same PendingPage, with firstPass for
        // the header and footerSource for the footer. UpdateField is attached only for the span of
        // each LayoutContent call.
        SectionLayouter hb1 = new SectionLayouter();
        hb1.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));
        hb1.LayoutContent(body, firstPass, PendingPage);
        hb1.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));

        SectionLayouter hb2 = new SectionLayouter();
        hb2.AddLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));
        hb2.LayoutContent(footer, footerSource, PendingPage);
        hb2.RemoveLayoutHandler(new SectionLayouter.LayoutEventHandler(UpdateField));

        // Cleared only after both layouts have run.
        PendingPage.IsRunning = false;
    }

    /// <summary>
    /// Collect the floating pictures and text boxes of a layout node and move them by the given offset.
    /// </summary>
    internal void CollectFloatingObjects(LayoutBlock node, float boxTop, ref List<DocumentObject> dwds)
    {
        // Recursive walk over the subtree. A matching floating object is handled as a unit, and
        // its children are not visited.
        for (int i = 0; i < node.GetChildren().Count; i++)
        {
            LayoutBlock child = node.GetChildren().ItemAt(i);
            IHasIdentity docObj = (IHasIdentity)child.Owner();

            if (docObj is Table)
            {
                Table table = docObj as Table;
                // A text-box table qualifies when it is anchored vertically to the margin and is
                // not inline.
                if (table.IsTextBox
                    && table.TableFormat.Positioning.VertRelationTo == VerticalRelation.Margin
                    && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    // Under compatibility mode 15, only in-front and behind wrapping are moved and
                    // collected. In any other mode, every qualifying object is.
                    if (node.Section.GetSection().Document.Settings.GetCompatibilityMode() != 15
                        || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                        || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                    {
                        ShiftFloatingObjects(child, boxTop);
                        dwds.Add(table.TextBox as DocumentObject);
                    }
                    // Qualifying tables are skipped whether or not they were moved, so their
                    // content is never searched.
                    continue;
                }
            }

            if (docObj is DocPicture)
            {
                DocPicture picture = docObj as DocPicture;
                // A picture qualifies when its vertical origin is the margin, it is not inline,
                // and it has no vertical alignment set.
                if (picture.VerticalOrigin == VerticalOrigin.Margin
                    && picture.TextWrappingStyle != TextWrappingStyle.Inline
                    && picture.VerticalAlignment == ShapeVerticalAlignment.None)
                {
                    if (node.Section.GetSection().Document.Settings.GetCompatibilityMode() != 15
                        || picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                        || picture.TextWrappingStyle == TextWrappingStyle.Behind)
                    {
                        ShiftFloatingObjects(child, boxTop);
                        dwds.Add(picture);
                    }
                    continue;
                }
            }

            CollectFloatingObjects(child, boxTop, ref dwds);
        }
    }
    #endregion

    #region Relocation headers and footers
    /// <summary>
    /// Adds boxTop to the Y of the node and every descendant, keeping X and size. Example: Y 10
    /// with boxTop 50 becomes 60.
    /// </summary>
    internal void ShiftFloatingObjects(LayoutBlock node, float boxTop)
    {
        RectangleF bounds = node.GetBounds();
        node.Bounds(new RectangleF(bounds.X, bounds.Y + boxTop, bounds.Size.Width, bounds.Size.Height));
        if (node.GetChildren().Count <= 0)
        {
            return;
        }
        foreach (LayoutBlock child in node.GetChildren())
        {
            ShiftFloatingObjects(child, boxTop);
        }
    }

    /// <summary>
    /// Move the body content according to the section's vertical page alignment.
    /// </summary>
    private void ApplyVerticalAlignment()
    {
        float headerHeight;
        float footerHeight;

        // Needs an active item with a section, at least three nodes (header bound, footer bound,
        // body), and an alignment other than Top.
        int pagesCount = 0;
        if (GetActiveItem() != null)
        {
            pagesCount = GetActiveItem().GetNodes().Count;
        }
        else
        {
            return;
        }

        if (GetActiveItem().GetSection() == null || pagesCount < 3)
        {
            return;
        }

        PageAlignment alignment = GetActiveItem().GetSection().PageSetup.VerticalAlignment;
        if (alignment == PageAlignment.Top)
        {
            return;
        }

        RectangleF rectHead = GetActiveItem().GetNodes().ItemAt(0).GetBounds();
        headerHeight = rectHead.Bottom;

        RectangleF rectFoot = GetActiveItem().GetNodes().ItemAt(1).GetBounds();
        float temp = rectFoot.Top;
        RectangleF rectHF = GetActiveItem().GetNodes().ItemAt(2).GetBounds();
        footerHeight = rectHF.Height;

        // The free vertical space between node 0's bottom and node 1's top. The height compared
        // against it is node 2's.
        float disY = temp - headerHeight;

        // Nothing moves unless node 2 is strictly shorter than the free space.
        if (!(footerHeight < disY))
        {
            return;
        }
        float dy;
        switch (alignment)
        {
            case PageAlignment.Middle:
                // Example: node 0 bottom 72, node 1 top 720, node 2 height 400. That gives disY
                // 648, so Middle shifts by 124 and Bottom by 248.
                dy = (disY - footerHeight) / 2.0f;
                for (int i = 2; i < pagesCount; i++)
                {
                    // Each body node from index 2 moves by the same dy, so their relative
                    // positions hold.
                    GetActiveItem().GetNodes().ItemAt(i).Move(0d, dy, true);
                }
                break;
            case PageAlignment.Justified:
                // Justified causes no movement here.
                break;
            case PageAlignment.Bottom:
                dy = disY - footerHeight;
                for (int i = 2; i < pagesCount; i++)
                {
                    GetActiveItem().GetNodes().ItemAt(i).Move(0d, dy, true);
                }
                break;
            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// Get header body according to section's headerfooter's config.
    /// </summary>
    private Body GetHeaderBody()
    {
        HeadersFooters hf = GetSection().HeadersFooters;
        Section prevSection = null;
        // Starts from the section's own header; later matches replace it, so the last matching
        // rule wins.
        Body localBody = ResolveHeaderBody(GetSection(), hf.Header);

        if (hf.LinkToPrevious)
        {
            IDocumentObject current = GetSection();
            if (current != null && current.PreviousSibling is Section)
            {
                int sectionIndex = GetSection().Document.Sections.IndexOf(GetSection());
                // Walks back one section at a time, taking each earlier section's odd header, and
                // stops at the first section not linked to its predecessor or at the start of the
                // document.
                while (sectionIndex > 0)
                {
                    prevSection = GetSection().Document.Sections[sectionIndex - 1];
                    localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.OddHeader);
                    if (!prevSection.HeadersFooters.LinkToPrevious)
                    {
                        break;
                    }
                    sectionIndex--;
                }

                // Copies into the current section the LinkToPrevious of the section at the index
                // where the walk stopped.
                hf.LinkToPrevious = GetSection().Document.Sections[sectionIndex].HeadersFooters.LinkToPrevious;
            }

            // In the linked case, even and first-page headers come from the section reached by the
            // walk.
            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.EvenHeader);
            }

            // The first-page header wins over odd/even. It applies when the found section uses a
            // different first page and only one layout item exists, or when the current section
            // does and page numbering restarted.
            if ((prevSection.PageSetup.DifferentFirstPageHeaderFooter && GetLayoutItems().Count == 1)
                || (GetSection().PageSetup.DifferentFirstPageHeaderFooter && PageNumberRestarted))
            {
                localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.FirstPageHeader);
            }
        }
        else
        {
            // Unlinked sections use their own even and first-page headers, with first-page taking
            // precedence.
            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                localBody = ResolveHeaderBody(GetSection(), hf.EvenHeader);
            }

            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && PageNumberRestarted)
            {
                localBody = ResolveHeaderBody(GetSection(), hf.FirstPageHeader);
            }
        }
        return localBody;
    }

    /// <summary>
    /// Get footer body according to section's headerfooter's config.
    /// </summary>
    private Body GetFooterBody()
    {
        HeadersFooters hf = GetSection().HeadersFooters;
        Section prevSection = null;
        // Starts from the section's odd footer, unlike the header path, which starts from Header.
        Body localBody = ResolveHeaderBody(GetSection(), hf.OddFooter);

        if (hf.LinkToPrevious)
        {
            IDocumentObject current = GetSection();
            if (current != null && current.PreviousSibling is Section)
            {
                int sectionIndex = GetSection().Document.Sections.IndexOf(GetSection());
                // Same backward walk as the header path, but hf.LinkToPrevious is not rewritten
                // afterwards.
                while (sectionIndex > 0)
                {
                    prevSection = GetSection().Document.Sections[sectionIndex - 1];
                    localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.OddFooter);
                    if (!prevSection.HeadersFooters.LinkToPrevious)
                    {
                        break;
                    }
                    sectionIndex--;
                }
            }

            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.EvenFooter);
            }

            // First-page footer takes precedence under the same two conditions as the header.
            if ((prevSection.PageSetup.DifferentFirstPageHeaderFooter && GetLayoutItems().Count == 1)
                || (GetSection().PageSetup.DifferentFirstPageHeaderFooter && PageNumberRestarted))
            {
                localBody = ResolveHeaderBody(prevSection, prevSection.HeadersFooters.FirstPageFooter);
            }
        }
        else
        {
            if (GetSection().PageSetup.DifferentOddAndEvenPagesHeaderFooter && IsEvenPage())
            {
                localBody = ResolveHeaderBody(GetSection(), hf.EvenFooter);
            }

            // Unlinked sections resolve even and first-page footers from themselves, with
            // first-page applied last.
            if (GetSection().PageSetup.DifferentFirstPageHeaderFooter && PageNumberRestarted)
            {
                localBody = ResolveHeaderBody(GetSection(), hf.FirstPageFooter);
            }
        }
        return localBody;
    }
}
