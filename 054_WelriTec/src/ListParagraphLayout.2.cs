internal class ListParagraphLayout : ColumnBalancer
{
    public ListParagraphLayout(IIndexedCollection source, ILayoutListener2 listener) : base(source, listener)
    {
        UseSimpleLayout = true;
    }

    protected override void ProcessLayouter(LayoutBase layouter)
    {
        System.Drawing.RectangleF bounds = eiw.hvp();
        ParagraphLayoutInfo info = ejc() as ParagraphLayoutInfo;
        bool hasIndent = false;
        if (info != null)
        {
            hasIndent = info.IndentOffset != 0f;
        }
        if (PageBounds.Children().Count == 0)
        {
            if (hasIndent && !(layouter.GetOwner() is ChildWindow) && info.ListLevelNumber < 0)
            {
                bounds.X += info.IndentOffset;
                bounds.Width -= info.IndentOffset;
            }
            if (info != null && info.ListLevelNumber < 0)
            {
                bounds.X += info.FirstLineIndent;
                bounds.Width -= info.FirstLineIndent;
            }
            if (info != null && info.ListLevelNumber != -1)
            {
                if (!hasIndent)
                {
                    bounds.X += info.FirstLineIndent;
                    bounds.Width -= info.FirstLineIndent;
                }
                else if (!(layouter.GetOwner() is ChildWindow))
                {
                    bounds.X += info.IndentOffset + info.FirstLineIndent;
                    bounds.Width -= info.IndentOffset + info.FirstLineIndent;
                }
            }
            ChildWindow window = layouter.GetOwner() as ChildWindow;
            if (window != null)
            {
                WelriTec.Documents.Paragraph paragraph = window.Parent as WelriTec.Documents.Paragraph;
                if (paragraph != null)
                {
                    int count = paragraph.WidgetCollection.Count;
                    if (count > 1 && count != window.Count2)
                    {
                        WelriTec.Break lastBreak = paragraph.WidgetCollection[count - 1 - window.Count2] as WelriTec.Break;
                        if (lastBreak != null && info != null
                            && (lastBreak.BreakType == WelriTec.Documents.BreakType.PageBreak
                                || lastBreak.BreakType == WelriTec.Documents.BreakType.ColumnBreak))
                        {
                            bounds.X += info.IndentOffset + info.FirstLineIndent;
                            bounds.Width -= info.IndentOffset + info.FirstLineIndent;
                        }
                    }
                }
            }
        }
        CurrentBlock = layouter.Relayout(bounds);
        (eix as SectionLayouter).Options = new TabStopLayout.TabStop();
        (eix as SectionLayouter).Spacing = 0f;
    }

    protected override LayoutBase LayoutObject()
    {
        if (Document == null)
        {
            return null;
        }
        return new ColumnBalancer(Document, eix);
    }

    protected override void LayoutRemainingItems(LayoutBase layouter)
    {
        eiy = layouter.ejj();
        if (!hub)
        {
            eip = LayoutState.NotFitted;
            return;
        }
        ParagraphLayoutInfo info = ejc() as ParagraphLayoutInfo;
        bool keepTogether = info != null && info.KeepLines;
        if (keepTogether)
        {
            eip = LayoutState.NotFitted;
            return;
        }
        // The line that did not fit was not split: its rest is the whole item it was made over (055 OnNotFitted item.Source).
        eic = layouter.GetOwner();
        eip = LayoutState.Splitted;
    }

    protected override void SplitElement(LayoutBase layouter)
    {
        RelayoutSections(layouter);
        eip = LayoutState.Fitted;
        ParagraphLayoutInfo info = layouter.ejc() as ParagraphLayoutInfo;
        if (info != null && info.HasPageBreakAfter())
        {
            eiw.hvr();
            eip = LayoutState.Breaked;
        }
    }

    protected override void LayoutRemainder(LayoutBase layouter)
    {
        RelayoutSections(layouter);
        eir = layouter.eja();
        hub = true;
    }

    protected override void LayoutFieldsAndFrames()
    {
        System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
#if WELRITEC_UNSETTLED_FLOATING_TOP // the page's floating-top flag and start (hzj().vkf/vkh/vkg; ParagraphFrameLayout HasFloatingTop) are held and set by no built file
        if (!eje().hzj().vkf())
#endif
        {
            if (eiw.hvo().X != eiw.hvp().X)
            {
                eiw.hvq();
            }
            bounds.Height -= (float)(CurrentBlock.Owner().GetLayoutInfo() as LayoutContainer2).GetMargins().GetBottom();
            eiw.hvq(bounds.Bottom);
            return;
        }
#if WELRITEC_UNSETTLED_FLOATING_TOP
        eiw.hvk(eje().hzj().vkh());
        eje().hzj().vkg(false);
        eje().hzj().vkg(0f);
        System.Collections.Generic.List<System.Drawing.RectangleF> pictureBounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
        int count = CurrentBlock.Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = CurrentBlock.Children()[i];
            WelriTec.Fields.DocPicture picture = child.Owner() as WelriTec.Fields.DocPicture;
            if (picture != null && picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                pictureBounds.Add(child.Bounds());
            }
        }
        if (pictureBounds.Count <= 0)
        {
            return;
        }
        System.Drawing.RectangleF lowest = default(System.Drawing.RectangleF);
        foreach (System.Drawing.RectangleF rect in pictureBounds)
        {
            lowest = lowest.Bottom > rect.Bottom ? lowest : rect;
        }
        if (lowest.IsEmpty)
        {
            return;
        }
        lowest.Height -= (float)(CurrentBlock.Owner().GetLayoutInfo() as LayoutContainer2).GetMargins().GetBottom();
        WelriTec.Documents.Paragraph paragraph = GetParagraph();
        if (paragraph != null)
        {
            FontMetrics metrics = eje().GetFontMetrics(eje().GetFont(paragraph.BreakCharacterFormat));
            lowest.Height -= (float)metrics.GetHeight();
        }
        eiw.hvq(lowest.Bottom);
#endif
    }

    protected override void FinishLayout()
    {
        bool openFirstLine = false;
        bool skipAlignment = false;
        int childCount = CurrentBlock.Children().Count;
        CurrentBlock.LayoutPage(eje());
        WelriTec.Documents.Paragraph ownerParagraph = CurrentBlock.Owner() as WelriTec.Documents.Paragraph;
#if WELRITEC_UNSETTLED_PARAGRAPH_FRAME_X // the frame's left position in the paragraph layout info (Paragraph.k cdn) is held by no built file
        if (ownerParagraph != null
            && ownerParagraph.Format.IsFrame
            && (CurrentBlock.Owner().GetLayoutInfo() as WelriTec.Documents.Paragraph.k).cdn() != float.MinValue)
        {
            CurrentBlock.RightEdge = (CurrentBlock.Owner().GetLayoutInfo() as WelriTec.Documents.Paragraph.k).cdn() + ownerParagraph.Format.FrameWidthEx;
        }
        else
#endif
        {
            CurrentBlock.RightEdge = eiw.hvp().Right;
        }
        ParagraphLayoutInfo info = CurrentBlock.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        Spire.Layouting.HorizontalAlignment alignment = info != null
            ? info.HorizontalAlignment
            : Spire.Layouting.HorizontalAlignment.Left;
        double offset = eje().MeasureRemainingSpace(CurrentBlock);

        System.Drawing.PointF location;
        if (childCount > 0 && CurrentBlock.Bounds().Location != CurrentBlock.Children()[0].Bounds().Location)
        {
            location = CurrentBlock.Children()[0].Bounds().Location;
        }
        else
        {
            location = CurrentBlock.Bounds().Location;
        }
        System.Drawing.RectangleF area = new System.Drawing.RectangleF(location, new System.Drawing.SizeF((float)(CurrentBlock.Bounds().Width + offset), CurrentBlock.Bounds().Height));
        WrapShape region = eje().GetActiveItem().FindTopLayoutItem(area, PageBounds.Owner());
        if (!region.GetBounds().IsEmpty)
        {
            WelriTec.Documents.TextWrappingStyle style = region.GetStyle().icn();
            if (style != WelriTec.Documents.TextWrappingStyle.Inline
                && style != WelriTec.Documents.TextWrappingStyle.Behind
                && style != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && region.GetBounds().X > CurrentBlock.Bounds().X)
            {
                offset = region.GetBounds().X - CurrentBlock.Bounds().Right;
            }
        }

        WelriTec.Documents.Paragraph paragraph = GetParagraph();
        if (paragraph != null && IsFloatingFrameParagraph(paragraph) && paragraph.Format.FrameWidth == 0)
        {
            offset = 0d;
        }
        if (offset < 0d)
        {
            offset = 0d;
        }

        if (paragraph != null)
        {
            WelriTec.Section section = GetOwnerSection(paragraph);
            if (section != null)
            {
                _ = section.PageSetup.CharacterSpacingControl;
            }
            if (alignment == Spire.Layouting.HorizontalAlignment.Justify
                && CurrentBlock.Label != Spire.CompoundFile.Doc.ClipboardData.b("", 17)
                && CurrentBlock.Children().Count > 0
                && !CurrentBlock.Children()[0].IsPageBreak)
            {
                openFirstLine = true;
            }
            bool expandShiftReturn = paragraph.Document.Settings.lvs().lvv(WelriTec.Documents.CompatibilityOptions.ExpShRtn);
            if (alignment == Spire.Layouting.HorizontalAlignment.Justify
                && CurrentBlock.Label == Spire.CompoundFile.Doc.ClipboardData.b("", 17)
                && !expandShiftReturn)
            {
                skipAlignment = true;
            }
        }

        if (!IsHyperlinkOrTocParagraph(paragraph) && !openFirstLine && !skipAlignment)
        {
            switch (alignment)
            {
                case Spire.Layouting.HorizontalAlignment.Center:
                    offset /= 2d;
                    CurrentBlock.Move(offset, 0d, true);
                    break;
                case Spire.Layouting.HorizontalAlignment.Right:
                    CurrentBlock.ApplyOffset(eje(), offset);
                    break;
                case Spire.Layouting.HorizontalAlignment.Justify:
                case Spire.Layouting.HorizontalAlignment.Distributed:
                    int breakIndex = 0;
                    CurrentBlock.JustifyParagraph(eje(), offset, ref breakIndex);
                    for (int i = 0; i < CurrentBlock.Children().Count; i++)
                    {
                        CurrentBlock.Children()[i].Alignment = alignment;
                        LayoutBlock line = CurrentBlock.Children()[i];
                        line.Bounds(line.Bounds());
                        if (i < CurrentBlock.Children().Count - 1)
                        {
                            LayoutBlock nextLine = CurrentBlock.Children()[i + 1];
                            nextLine.Bounds(nextLine.Bounds());
                        }
                    }
                    break;
            }
        }

#if WELRITEC_UNSETTLED_LINE_TOP // the line's anchored top, its shift and the bounds test (LayoutBlock Top/Shift/ContainsBounds) are held by no built file
        if (CurrentBlock.Top() == float.MinValue || !(CurrentBlock.Bounds().Y < CurrentBlock.Top()) || !CurrentBlock.ContainsBounds())
        {
            return;
        }
        float overlap = 0f;
        if (CurrentBlock.Shift() == 0f)
        {
            overlap = CurrentBlock.Top() - CurrentBlock.Bounds().Y;
        }
        else if (CurrentBlock.Shift() < 0f && CurrentBlock.Bounds().Y - CurrentBlock.Shift() != CurrentBlock.Top())
        {
            overlap = CurrentBlock.Top() - CurrentBlock.Bounds().Y + CurrentBlock.Shift();
        }
        if (overlap != 0f)
        {
            System.Drawing.RectangleF current = CurrentBlock.Bounds();
            CurrentBlock.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(current.X, CurrentBlock.Top()), new System.Drawing.SizeF(current.Width, current.Height - overlap)));
        }
#endif
    }

    protected override void ResetFrameOffset(short alignment)
    {
        System.Drawing.RectangleF bounds = CurrentBlock.Bounds();
        if (alignment == -16 || alignment == -8)
        {
            CurrentBlock.Move(-bounds.Width, 0d, false);
        }
        else if (alignment == -4)
        {
            CurrentBlock.Move(-bounds.Width / 2f, 0d, false);
        }
    }

    private WelriTec.Section GetOwnerSection(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        while (!(current is WelriTec.Section) && current.Owner != null)
        {
            current = current.Owner;
        }
        return current as WelriTec.Section;
    }

    private WelriTec.Documents.Paragraph GetParagraph()
    {
        if (CurrentBlock.Owner() is WelriTec.Documents.Paragraph)
        {
            return CurrentBlock.Owner() as WelriTec.Documents.Paragraph;
        }
        ChildWindow window = CurrentBlock.Owner() as ChildWindow;
        if (window == null)
        {
            return null;
        }
        return window.Parent as WelriTec.Documents.Paragraph;
    }

    internal bool IsHyperlinkOrTocParagraph(WelriTec.Documents.Paragraph paragraph)
    {
        if (paragraph == null)
        {
            return false;
        }
        if (paragraph.ChildObjects.FirstItem == null)
        {
            return false;
        }
        if (paragraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
        {
            return true;
        }
        WelriTec.Fields.Field field = paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field;
        if (field == null)
        {
            return false;
        }
        if (field.Type != WelriTec.FieldType.FieldHyperlink)
        {
            return false;
        }
        WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
        if (hyperlink.BookmarkName == null)
        {
            return false;
        }
        return hyperlink.BookmarkName.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 15));
    }

    protected override void BalanceColumns()
    {
        ejc();
        WelriTec.Documents.Paragraph paragraph = GetParagraph();
        if ((eix as SectionLayouter).HasOverflow && paragraph != null)
        {
            NotifyOutlineParagraph(paragraph);
        }
    }

    private void NotifyOutlineParagraph(WelriTec.Documents.Paragraph paragraph)
    {
        if ((eix as SectionLayouter).PageIndices.Count <= 0)
        {
            return;
        }
        int outlineLevel = paragraph.Format.OutlineLevelEx;
        if (!(eix as SectionLayouter).PageIndices.Contains(outlineLevel))
        {
            return;
        }
        if (!(PageBounds.Bounds().Width > 0f))
        {
            return;
        }
        eix.__n5feceb66ffc86f38d952786c(PageBounds);
    }
}
