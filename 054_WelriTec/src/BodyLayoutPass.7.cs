/*
 * Picks the next body element to lay out and wraps it in a layout object, skipping anything that
 * should not produce output. BuildFlowItem loops over the items returned by FindFieldRange and
 * MoveToNext. Hidden content, empty hyperlinks and redundant page breaks are passed over.
 * Paragraphs, tables and text ranges get their position, indent and layout parent prepared before
 * CreateLayout is called. A null return with IsFinished set means the body has no more items to
 * lay out.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
    /// <summary>
    /// Returns the layout for the first usable item at or after the current position, or null when
    /// the input runs out. Each skip follows one pattern: if MoveToNext succeeds the loop retries
    /// with the new item, otherwise IsFinished is set and null is returned. CurrentItem always
    /// holds the item last examined, including a skipped one.
    /// </summary>
    protected virtual LayoutBase2 BuildFlowItem()
    {
        while (true)
        {
            IHasIdentity currObj = FindFieldRange();
            CurrentItem = currObj;
            if (currObj == null)
            {
                IsFinished = true;
                return null;
            }
            // Hidden items are skipped unless the element after them is a table that wraps text
            // around it, since that table still needs the hidden anchor to position itself.
            if (currObj.Identity() != null && currObj.Identity().IsHidden()
                && !(GetNextElement() is WelriTec.Table && (GetNextElement() as WelriTec.Table).TableFormat.WrapTextAround))
            {
                if (MoveToNext())
                {
                    continue;
                }
                IsFinished = true;
                return null;
            }

            if (currObj is WelriTec.Break && ((WelriTec.Break)currObj).BreakType != BreakType.LineBreak)
            {
                WelriTec.Break currbrk = (WelriTec.Break)currObj;
                WelriTec.Documents.Paragraph brkparagraph = currbrk.GetOwnerParagraph();
                if (brkparagraph != null && (((IHasIdentity)brkparagraph).Identity() as ParagraphFormat2).IsHiddenParagraph())
                {
                    if (MoveToNext())
                    {
                        continue;
                    }
                    IsFinished = true;
                    return null;
                }
                // A page break that ends a paragraph which ends its section, or which is followed
                // only by an empty section-ending paragraph, is dropped if the next section
                // already starts on a new page. Otherwise two page breaks would produce a blank
                // page.
                if (brkparagraph != null && currbrk.BreakType == BreakType.PageBreak
                    && brkparagraph.ChildObjects.LastItem == currbrk && !brkparagraph.IsEndOfDocument)
                {
                    bool atSectionEnd = brkparagraph.IsEndOfSection;
                    if (!atSectionEnd && brkparagraph.NextSibling is WelriTec.Documents.Paragraph)
                    {
                        WelriTec.Documents.Paragraph nextPara = (WelriTec.Documents.Paragraph)brkparagraph.NextSibling;
                        atSectionEnd = nextPara.ChildObjects.Count == 0 && nextPara.IsEndOfSection;
                    }
                    if (atSectionEnd)
                    {
                        WelriTec.Section sect = brkparagraph.GetOwnerSection();
                        WelriTec.Section nextsect = sect.NextSibling as WelriTec.Section;
                        if (nextsect != null && nextsect.BreakCode == SectionBreakType.NewPage)
                        {
                            IsFinished = true;
                            return null;
                        }
                    }
                }
            }

            // A hyperlink field whose next sibling is its own field end mark has no visible text,
            // so it is skipped.
            if (currObj is WelriTec.Fields.Field
                && ((WelriTec.Fields.Field)currObj).Type == FieldType.FieldHyperlink
                && ((WelriTec.Fields.Field)currObj).NextSibling is WelriTec.Fields.FieldMark
                && ((WelriTec.Fields.FieldMark)((WelriTec.Fields.Field)currObj).NextSibling).Type == FieldMarkType.FieldEnd)
            {
                if (MoveToNext())
                {
                    continue;
                }
                IsFinished = true;
                return null;
            }

            // A shape that reports the text box object type but is not a TextBox is laid out
            // through its text collection. The method returns on the first entry, so only that
            // entry is used. With an empty collection it falls through to the generic shape
            // handling below.
            if (currObj is WelriTec.Fields.ShapeObject
                && !(currObj is WelriTec.Fields.TextBox)
                && ((WelriTec.Fields.ShapeObject)currObj).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextBox)
            {
                WelriTec.Fields.ShapeObject shape = (WelriTec.Fields.ShapeObject)currObj;
                foreach (object enumTB in shape.AutoShapeTextCollection)
                {
                    (enumTB as WelriTec.Fields.ParagraphBase).SetOwner(shape.OwnerBase);
                    return LayoutBase2.CreateLayout(enumTB as IHasIdentity, ParentLayout, (float)PageGeometry.GetAvailableWidth());
                }
            }

            // An XML item that carries a picture but no shape is replaced by the picture itself,
            // re-owned by the XML item's paragraph so later lookups find the right parent.
            if (currObj is XmlParagraphItem
                && ((XmlParagraphItem)currObj).GetPicture() != null
                && ((XmlParagraphItem)currObj).GetShape() == null)
            {
                WelriTec.Documents.Paragraph ownerParagraph = ((XmlParagraphItem)currObj).OwnerParagraph;
                currObj = ((XmlParagraphItem)currObj).GetPicture();
                (currObj as WelriTec.Fields.DocPicture).SetOwner(ownerParagraph);
            }
            AdjustBreakSpacing(currObj);

            if (currObj is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph para = (WelriTec.Documents.Paragraph)currObj;
                // The paragraph's hidden break flag, TOC flag and current client area are copied
                // onto its layout info before any skip decision, so they are recorded even for a
                // paragraph that ends up skipped.
                bool isCurrObjHidden = para.BreakCharacterFormat.Hidden;
                bool isTocPara = para.IsTocParagraph();
                ParagraphLayoutInfo para1 = currObj.Identity() as ParagraphLayoutInfo;
                para1.SetBreakHidden(isCurrObjHidden);
                para1.SetTocParagraph(isTocPara);
                para1.SetClientArea(PageGeometry.GetClientArea());
                IHasIdentity prevParaPara = para.PreviousSibling as IHasIdentity;
                IHasIdentity nextElement = GetNextElement();

                // A hidden TOC paragraph in a visible context without a fixed position is skipped,
                // unless a wrapping table follows it. It is still skipped if the previous sibling
                // is also a wrapping table and both tables allow overlap.
                bool updateTocState = false;
                if (isCurrObjHidden && isTocPara && !GetOwnerContext().GetFormat().IsHidden
                    && !(currObj.Identity() as ParagraphLayoutInfo).HasFixedPosition())
                {
                    if (!(nextElement is WelriTec.Table) || !((WelriTec.Table)nextElement).TableFormat.WrapTextAround)
                    {
                        updateTocState = true;
                    }
                    else if (prevParaPara is WelriTec.Table
                        && ((WelriTec.Table)prevParaPara).TableFormat.WrapTextAround
                        && ((WelriTec.Table)prevParaPara).TableFormat.AllowOverlap
                        && ((WelriTec.Table)nextElement).TableFormat.AllowOverlap)
                    {
                        updateTocState = true;
                    }
                }
                if (!updateTocState && !para.IsList)
                {
                    RectangleF containerBounds = PageGeometry.GetClientArea();
                    // A non-list paragraph is also skipped when its indents leave negative width.
                    // A negative first-line indent is subtracted and so adds room: width 100,
                    // LeftIndent 120, FirstLineIndent -30 gives 100 - 120 + 30 = 10, so the
                    // paragraph is kept.
                    if (containerBounds.Width - para.Format.LeftIndent - (para.Format.FirstLineIndent < 0f ? para.Format.FirstLineIndent : 0f) < 0f)
                    {
                        updateTocState = true;
                    }
                }

                if (updateTocState)
                {
                    if (para.OwnerTextBody != null && para.OwnerTextBody.TocState != null)
                    {
                        // The TOC state is marked hidden only when the skip came from the
                        // hidden-TOC rule, so a skip caused by width alone leaves it false.
                        para.OwnerTextBody.TocState.SetTocHidden(isCurrObjHidden && isTocPara && !GetOwnerContext().GetFormat().IsHidden);
                    }
                    if (MoveToNext())
                    {
                        continue;
                    }
                    IsFinished = true;
                    return null;
                }

                // Any paragraph that is laid out clears the TOC hidden state left by an earlier
                // skipped paragraph.
                if (para.OwnerTextBody != null && para.OwnerTextBody.TocState != null)
                {
                    para.OwnerTextBody.TocState.SetTocHidden(false);
                }

                // When the previous paragraph is the last node already laid out and was continued
                // without being split (or this paragraph is in a TOC), this paragraph continues on
                // that paragraph's last line.
                if ((!GetOwnerContext().GetFormat().IsHidden || para1.IsInToc())
                    && para.PreviousSibling is WelriTec.Documents.Paragraph)
                {
                    WelriTec.Documents.Paragraph prevPara = (WelriTec.Documents.Paragraph)para.PreviousSibling;
                    ParagraphLayoutInfo prevParaLayoutInfo = ((IHasIdentity)prevPara).Identity() as ParagraphLayoutInfo;
                    if (GetRootNode() != null
                        && GetRootNode().GetChildren().GetLast() != null
                        && GetRootNode().GetChildren().GetLast().GetElement() == prevPara
                        && ((prevParaLayoutInfo.IsContinued() && !prevParaLayoutInfo.IsSplit()) || para1.IsInToc()))
                    {
                        // The right indent becomes offset plus the gap between the previous
                        // paragraph's bounds and its margin box. With offset 10, width 200 and
                        // Right 250 it is 10 + (250 - 210) = 50.
                        para1.SetRightIndent((float)(prevParaLayoutInfo.GetMargins().GetOffset()
                            + (prevParaLayoutInfo.GetBounds().Right
                                - (prevParaLayoutInfo.GetMargins().GetOffset() + prevParaLayoutInfo.GetMargins().GetWidth()))));
                        LayoutNode lineNode = GetRootNode().GetChildren().GetLast();
                        lineNode.GetBounds();
                        // Descends through the last child at each level to reach the deepest node,
                        // which is the last laid-out line.
                        while (lineNode != null && lineNode.GetChildren().Count > 0)
                        {
                            lineNode = lineNode.GetChildren().GetLast();
                        }
                        if (lineNode != null)
                        {
                            RectangleF position = lineNode.GetBounds();
                            para1.SetLineBounds(position);
                            para1.SetLineHeight(lineNode.GetHeight());
                            RectangleF parentBounds = PageGeometry.GetClientArea();
                            // The client area keeps its left, width and bottom but now starts at
                            // the top of that last line, so the new paragraph's text begins on the
                            // same line.
                            ResizeClientArea(new RectangleF(new PointF(parentBounds.Left, position.Top), new SizeF(parentBounds.Width, parentBounds.Bottom - position.Top)));
                        }
                    }
                }

                // Plain cell paragraphs get their top and left from LayoutInArea; every other
                // paragraph simply starts at the top of the client area.
                if (IsPlainCellParagraph(para))
                {
                    RectangleF layoutArea = LayoutInArea(para, PageGeometry.GetClientArea());
                    (currObj.Identity() as ParagraphLayoutInfo).SetTop(layoutArea.Y);
                    (currObj.Identity() as ParagraphLayoutInfo).SetLeft(layoutArea.X);
                }
                else
                {
                    ParagraphLayoutInfo layoutInfo = currObj.Identity() as ParagraphLayoutInfo;
                    layoutInfo.SetTop(PageGeometry.GetClientArea().Y);
                }
            }

            // Top-level tables are placed within the client area before their layout object is
            // created.
            if (currObj is WelriTec.Table && IsTopLevelTable((WelriTec.Table)currObj))
            {
                LayoutInArea((WelriTec.Table)currObj, PageGeometry.GetClientArea());
            }

            if (currObj is WelriTec.Fields.TextRange)
            {
                WelriTec.Fields.TextRange textRange = (WelriTec.Fields.TextRange)currObj;
                bool hiddenOfContainingText = false;
                if (textRange.CharacterFormat != null)
                {
                    // A text form field counts as hidden if its own format is hidden, otherwise it
                    // takes the hidden flag of its inner text range. A field without an inner
                    // range counts as visible.
                    if (currObj is WelriTec.Fields.TextFormField)
                    {
                        if (textRange.CharacterFormat.Hidden)
                        {
                            hiddenOfContainingText = true;
                        }
                        else if (((WelriTec.Fields.TextFormField)currObj).TextRange != null)
                        {
                            hiddenOfContainingText = ((WelriTec.Fields.TextFormField)currObj).TextRange.CharacterFormat.Hidden;
                        }
                        else
                        {
                            hiddenOfContainingText = false;
                        }
                    }
                    else
                    {
                        hiddenOfContainingText = textRange.CharacterFormat.Hidden;
                    }
                }
                // Hidden text in a visible context is skipped. When nothing follows it, the hidden
                // range is still laid out at full width if its paragraph is followed by a wrapping
                // table, so that table keeps an anchor. Otherwise null ends the flow.
                if (hiddenOfContainingText && !GetOwnerContext().GetFormat().IsHidden)
                {
                    if (MoveToNext())
                    {
                        continue;
                    }
                    IsFinished = true;
                    WelriTec.Documents.Paragraph row;
                    // An empty owner paragraph, when present, takes priority over the regular
                    // owner paragraph for the wrapping-table check.
                    if (textRange.OwnerEmptyParagraph != null)
                    {
                        row = textRange.OwnerEmptyParagraph;
                    }
                    else
                    {
                        row = textRange.GetOwnerParagraph();
                    }
                    WelriTec.Documents.Paragraph add = row;
                    if (add != null && add.NextSibling is WelriTec.Table && ((WelriTec.Table)add.NextSibling).TableFormat.WrapTextAround)
                    {
                        return LayoutBase2.CreateLayout(currObj, ParentLayout, (float)PageGeometry.GetFullWidth());
                    }
                    return null;
                }
                // Visible text inherits the layout parent of its owning paragraph, or of the
                // pass's owner info when it has no paragraph.
                if (textRange.OwnerParagraph != null)
                {
                    currObj.Identity().LayoutParent(((IHasIdentity)textRange.OwnerParagraph).Identity().LayoutParent());
                }
                else
                {
                    currObj.Identity().LayoutParent(GetOwnerInfo().LayoutParent());
                }
            }

            // Shapes, groups and XML items are laid out with the available width and may split
            // across pages. Pictures, text boxes and OLE objects are excluded and use full width
            // like everything else.
            if (currObj is WelriTec.Fields.ShapeObject
                || currObj is WelriTec.Fields.ShapeGroup
                || currObj is XmlParagraphItem)
            {
                if (!(currObj is WelriTec.Fields.DocPicture
                    || currObj is WelriTec.Fields.TextBox
                    || currObj is WelriTec.Fields.DocOleObject))
                {
                    return LayoutBase2.CreateLayout(currObj, ParentLayout, (float)PageGeometry.GetAvailableWidth(), CanSplit());
                }
            }
            return LayoutBase2.CreateLayout(currObj, ParentLayout, (float)PageGeometry.GetFullWidth());
        }
    }

    /// <summary>
    /// Returns true when the paragraph holds only bookmark starts, bookmark ends and breaks,
    /// including when it has no children. It returns false as soon as it finds any other item.
    /// </summary>
    private bool HasPlainContent(WelriTec.Documents.Paragraph para)
    {
        foreach (WelriTec.Fields.ParagraphBase item in para.ChildObjects)
        {
            if (((item.DocumentObjectType == DocumentObjectType.BookmarkStart)
                        || (item.DocumentObjectType == DocumentObjectType.Break)))
                continue;
            if ((item.DocumentObjectType == DocumentObjectType.BookmarkEnd))
                continue;
            else
                return false;
        }

        return true;
    }
}
