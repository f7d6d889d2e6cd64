internal class ListParagraphLayout : ColumnBalancer
{
    public ListParagraphLayout(DocumentSource source, ILayoutListener2 listener) : base(source, listener)
    {
        eit = true;
    }

    protected override void ProcessLayouter(LayoutBase layouter)
    {
        System.Drawing.RectangleF bounds = eiw.hvp();
        ParagraphLayoutInfo info = ejc() as ParagraphLayoutInfo;
        bool hasIndent = false;
        if (info != null)
        {
            hasIndent = info.ccz() != 0f;
        }
        if (eis.Children().Count == 0)
        {
            if (hasIndent && !(layouter.eji() is ChildWindow) && info.ccv() < 0)
            {
                bounds.X += info.ccz();
                bounds.Width -= info.ccz();
            }
            if (info.ccv() < 0)
            {
                bounds.X += info.cdh();
                bounds.Width -= info.cdh();
            }
            if (info.ccv() != -1)
            {
                if (!hasIndent)
                {
                    bounds.X += info.cdh();
                    bounds.Width -= info.cdh();
                }
                else if (!(layouter.eji() is ChildWindow))
                {
                    bounds.X += info.ccz() + info.cdh();
                    bounds.Width -= info.ccz() + info.cdh();
                }
            }
            ChildWindow window = layouter.eji() as ChildWindow;
            if (window != null)
            {
                WelriTec.Documents.Paragraph paragraph = window.Parent as WelriTec.Documents.Paragraph;
                if (paragraph != null)
                {
                    int count = paragraph.WidgetCollection.Count;
                    if (count > 1 && count != window.Count2)
                    {
                        WelriTec.Break lastBreak = paragraph.WidgetCollection[count - 1 - window.Count2] as WelriTec.Break;
                        if (lastBreak != null
                            && (lastBreak.BreakType == WelriTec.Documents.BreakType.PageBreak
                                || lastBreak.BreakType == WelriTec.Documents.BreakType.ColumnBreak))
                        {
                            bounds.X += info.ccz() + info.cdh();
                            bounds.Width -= info.ccz() + info.cdh();
                        }
                    }
                }
            }
        }
        hua = layouter.ejl(bounds);
        (eix as SectionLayouter).Options(new TabStopLayout.TabStopEntry());
        (eix as SectionLayouter).Spacing(0f);
    }

    protected override LayoutBase LayoutObject()
    {
        if (Document() == null)
        {
            return null;
        }
        return new ColumnBalancer(Document(), eix);
    }

    protected override void __n4e07408562bedb8b60ce05c1(LayoutBase layouter)
    {
        eiy = layouter.ejj();
        if (!hub)
        {
            eip = Spire.Layouting.LayoutState.NotFitted;
            return;
        }
        ParagraphLayoutInfo info = ejc() as ParagraphLayoutInfo;
        bool keepTogether = info != null && info.cdd();
        if (keepTogether)
        {
            eip = Spire.Layouting.LayoutState.NotFitted;
            return;
        }
        eiq = layouter.eja();
        eip = Spire.Layouting.LayoutState.Splitted;
    }

    protected override void ApplyFitResult(LayoutBase layouter)
    {
        RelayoutSections(layouter);
        eip = Spire.Layouting.LayoutState.Fitted;
        ParagraphLayoutInfo info = layouter.ejc() as ParagraphLayoutInfo;
        if (info != null && info.cct())
        {
            eiw.hvr();
            eip = Spire.Layouting.LayoutState.Breaked;
        }
    }

    protected override void LayoutRemainder(LayoutBase layouter)
    {
        RelayoutSections(layouter);
        eir = layouter.eja();
        hub = true;
    }

    protected override void ArrangeFramedParagraphs()
    {
        System.Drawing.RectangleF bounds = hua.Bounds();
        if (!eje().hzj().vkf())
        {
            if (eiw.hvo().X != eiw.hvp().X)
            {
                eiw.hvq();
            }
            bounds.Height -= (float)hua.Owner().GetLayoutInfo().__n4fc82b26aecb47d2868c4efb().udg();
            eiw.hvq(bounds.Bottom);
            return;
        }
        eiw.hvk(eje().hzj().vkh());
        eje().hzj().vkg(false);
        eje().hzj().vkg(0f);
        System.Collections.Generic.List<System.Drawing.RectangleF> pictureBounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
        int count = hua.Children().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutBlock child = hua.Children()[i];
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
        lowest.Height -= (float)hua.Owner().GetLayoutInfo().__n4fc82b26aecb47d2868c4efb().udg();
        WelriTec.Documents.Paragraph paragraph = GetParagraph();
        if (paragraph != null)
        {
            FontMetrics metrics = eje().rqz(eje().rrg(paragraph.BreakCharacterFormat));
            lowest.Height -= (float)metrics.rrt();
        }
        eiw.hvq(lowest.Bottom);
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        bool openFirstLine = false;
        bool skipAlignment = false;
        int childCount = hua.Children().Count;
        hua.LayoutParagraphs(eje());
        WelriTec.Documents.Paragraph ownerParagraph = hua.Owner() as WelriTec.Documents.Paragraph;
        if (ownerParagraph != null
            && ownerParagraph.Format.IsFrame
            && (hua.Owner().GetLayoutInfo() as WelriTec.Documents.Paragraph.k).cdn() != float.MinValue)
        {
            hua.Limit((hua.Owner().GetLayoutInfo() as WelriTec.Documents.Paragraph.k).cdn() + ownerParagraph.Format.FrameWidthEx);
        }
        else
        {
            hua.Limit(eiw.hvp().Right);
        }
        ParagraphLayoutInfo info = hua.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
        Spire.Layouting.HorizontalAlignment alignment = info != null
            ? (Spire.Layouting.HorizontalAlignment)info.ccx()
            : Spire.Layouting.HorizontalAlignment.Left;
        double offset = eje().rqx(hua);

        System.Drawing.PointF location;
        if (childCount > 0 && hua.Bounds().Location != hua.Children()[0].Bounds().Location)
        {
            location = hua.Children()[0].Bounds().Location;
        }
        else
        {
            location = hua.Bounds().Location;
        }
        System.Drawing.RectangleF area = new System.Drawing.RectangleF(location, new System.Drawing.SizeF((float)(hua.Bounds().Width + offset), hua.Bounds().Height));
        ShapeRegion region = eje().hzj().vkg(area, eis.Owner());
        if (!region.GetBounds().IsEmpty)
        {
            WelriTec.Documents.TextWrappingStyle style = region.GetStyle().icn();
            if (style != WelriTec.Documents.TextWrappingStyle.Inline
                && style != WelriTec.Documents.TextWrappingStyle.Behind
                && style != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && region.GetBounds().X > hua.Bounds().X)
            {
                offset = region.GetBounds().X - hua.Bounds().Right;
            }
        }

        WelriTec.Documents.Paragraph paragraph = GetParagraph();
        if (paragraph != null && __n4e07408562bedb8b60ce05c1(paragraph) && paragraph.Format.FrameWidth == 0)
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
                && hua.Label() != Spire.CompoundFile.Doc.ClipboardData.b("", 17)
                && hua.Children().Count > 0
                && !hua.Children()[0].IsOpen())
            {
                openFirstLine = true;
            }
            bool expandShiftReturn = paragraph.Document.Settings.lvs().lvv(WelriTec.Documents.CompatibilityOptions.ExpShRtn);
            if (alignment == Spire.Layouting.HorizontalAlignment.Justify
                && hua.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 17)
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
                    hua.Shift(offset, 0d, true);
                    break;
                case Spire.Layouting.HorizontalAlignment.Right:
                    hua.AdjustTrailing(eje(), offset);
                    break;
                case Spire.Layouting.HorizontalAlignment.Justify:
                case Spire.Layouting.HorizontalAlignment.Distributed:
                    hua.JustifyLines(eje(), offset);
                    for (int i = 0; i < hua.Children().Count; i++)
                    {
                        hua.Children()[i].Alignment(alignment);
                        LayoutBlock line = hua.Children()[i];
                        line.Bounds(line.Bounds());
                        if (i < hua.Children().Count - 1)
                        {
                            LayoutBlock nextLine = hua.Children()[i + 1];
                            nextLine.Bounds(nextLine.Bounds());
                        }
                    }
                    break;
            }
        }

        if (hua.Top() == float.MinValue || !(hua.Bounds().Y < hua.Top()) || !hua.ContainsBounds())
        {
            return;
        }
        float overlap = 0f;
        if (hua.Shift() == 0f)
        {
            overlap = hua.Top() - hua.Bounds().Y;
        }
        else if (hua.Shift() < 0f && hua.Bounds().Y - hua.Shift() != hua.Top())
        {
            overlap = hua.Top() - hua.Bounds().Y + hua.Shift();
        }
        if (overlap != 0f)
        {
            System.Drawing.RectangleF current = hua.Bounds();
            hua.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(current.X, hua.Top()), new System.Drawing.SizeF(current.Width, current.Height - overlap)));
        }
    }

    protected override void ShiftHorizontally(short alignment)
    {
        System.Drawing.RectangleF bounds = hua.Bounds();
        if (alignment == -16 || alignment == -8)
        {
            hua.Shift(-bounds.Width, 0d, false);
        }
        else if (alignment == -4)
        {
            hua.Shift(-bounds.Width / 2f, 0d, false);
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
        if (hua.Owner() is WelriTec.Documents.Paragraph)
        {
            return hua.Owner() as WelriTec.Documents.Paragraph;
        }
        ChildWindow window = hua.Owner() as ChildWindow;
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
        if ((eix as SectionLayouter).HasOverflow())
        {
            NotifyOutlineParagraph(paragraph);
        }
    }

    private void NotifyOutlineParagraph(WelriTec.Documents.Paragraph paragraph)
    {
        if ((eix as SectionLayouter).PageIndices().Count <= 0)
        {
            return;
        }
        int outlineLevel = paragraph.Format.OutlineLevelEx;
        if (!(eix as SectionLayouter).PageIndices().Contains(outlineLevel))
        {
            return;
        }
        if (!(eis.Bounds().Width > 0f))
        {
            return;
        }
        eix.__n5feceb66ffc86f38d952786c(eis);
    }
}
