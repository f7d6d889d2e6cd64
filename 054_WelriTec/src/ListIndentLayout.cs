/*
 * Lays out one paragraph line by line on top of the FloatingObjectLayouter base, with
 * RangeNavigator as the shared state for the current line. __nef2d127de37b942baad06145 narrows the
 * column rectangle by indents on a paragraph's first line and creates RangeNavigator from it, so
 * it must run before ozt, AlignLine and the other line methods read RangeNavigator.
 * LayoutWrappedTables, LayoutTableContent and the one-argument __n4e07408562bedb8b60ce05c1 record
 * the outcome in oxp as Fitted, Splitted, NotFitted or Breaked and keep any remainder in oxq or
 * oxr. The parameterless __n4e07408562bedb8b60ce05c1 aligns the finished line through AlignLine
 * and may move its children into another container, while ozt moves the PageMetrics bottom past
 * the line.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Declares no fields of its own; everything it reads and writes (RangeNavigator, PageMetrics, oxp,
/// oxx, oyx and the rest) comes from the base layouter.
/// </summary>
internal class ListIndentLayout : FloatingObjectLayouter
{
    public ListIndentLayout(ContentNode node, LayoutElement2 element)
        : base(node, element)
    {
        this.oxt = true;
    }

    /// <summary>
    /// Decides whether a paragraph's list level or first-line indent moves its text: true when the
    /// resolved list level has a nonzero NumberPosition, otherwise true only when FirstLineIndent
    /// is nonzero.
    /// </summary>
    private bool HasListIndent(LayoutBase2 item)
    {
        WelriTec.Documents.Paragraph paragraph = item.oyk() as WelriTec.Documents.Paragraph;
        if (paragraph == null)
        {
            return false;
        }

        WelriTec.Documents.ParagraphStyle style = paragraph.GetStyle();
        WelriTec.Formatting.ListFormat listFormat;
        // The paragraph style's list format is used only when the paragraph has no list level of
        // its own, the style has one, and the style's ListFormat has key 0; otherwise the
        // paragraph's own format is checked.
        if (paragraph.ListFormat.CurrentListLevel == null && style != null && style.ListFormat.CurrentListLevel != null && style.ListFormat.HasKey(0))
        {
            listFormat = style.ListFormat;
        }
        else
        {
            listFormat = paragraph.ListFormat;
        }

        // Items that are not in a list, or have no current level, return false before any list
        // style lookup.
        if (listFormat == null || listFormat.ListType == WelriTec.Documents.ListType.NoList || listFormat.CurrentListLevel == null)
        {
            return false;
        }

        WelriTec.Collections.ListStyleCollection listStyles = paragraph.Document.ListStyles;
        int listLevelNumber;
        WelriTec.Documents.ListStyle listStyle;
        // The level number and custom style name come from the paragraph style under the same
        // fallback as above, minus the HasKey(0) condition.
        if (paragraph.ListFormat.CurrentListLevel == null && style != null && style.ListFormat.CurrentListLevel != null)
        {
            listLevelNumber = style.ListFormat.ListLevelNumber;
            listStyle = listStyles.FindByName(style.ListFormat.CustomStyleName);
        }
        else
        {
            listLevelNumber = paragraph.ListFormat.ListLevelNumber;
            listStyle = listStyles.FindByName(paragraph.ListFormat.CustomStyleName);
        }

        // GetNearLevel resolves the level number against the named list style, and only that
        // level's NumberPosition is tested before falling back to the paragraph indent.
        WelriTec.Documents.ListLevel nearLevel = listStyle.GetNearLevel(listLevelNumber);
        if (nearLevel.NumberPosition != 0f)
        {
            return true;
        }
        return paragraph.Format.FirstLineIndent != 0f;
    }

    /// <summary>
    /// Starts a new line: it copies the column rectangle from PageMetrics.tnq(), shifts its left
    /// edge right by the BoxMetrics indents on the first line of the context, builds RangeNavigator
    /// over the result and resets the page's tab stop and vertical offset.
    /// </summary>
    protected override void __nef2d127de37b942baad06145(LayoutBase2 item)
    {
        System.Drawing.RectangleF wr = this.PageMetrics.tnq();
        BoxMetrics a = this.oye() as BoxMetrics;
        bool b = false;
        if (a != null)
        {
            // b records whether the pbu() indent is nonzero; it stays false when there are no
            // BoxMetrics.
            b = a.pbu() != 0f;
        }

        // The indents apply only while the context has no children yet, that is, to its first
        // line; every later line uses the full column width.
        if (this.CurrentLayoutContext.Children().Count == 0)
        {
            // For pbu 10 and pcz 5 on an item that is not an ElementWrapper, pbp -1 runs the first
            // two blocks and pbp 0 runs only the third; either way X moves right by 15 and Width
            // shrinks by 15.
            if (b && a.pbp() < 0 && !(item.oyk() is ElementWrapper))
            {
                wr.X += a.pbu();
                wr.Width -= a.pbu();
            }
            if (a.pbp() < 0)
            {
                wr.X += a.pcz();
                wr.Width -= a.pcz();
            }
            if (a.pbp() != -1 && !(item.oyk() is ElementWrapper))
            {
                if (b)
                {
                    wr.X += a.pbu() + a.pcz();
                    wr.Width -= a.pbu() + a.pcz();
                }
                else
                {
                    wr.X += a.pcz();
                    wr.Width -= a.pcz();
                }
            }

            // For a wrapped paragraph, the widget counted back from the end by the wrapper's
            // __n4e07408562bedb8b60ce05c1 value is checked; with 5 widgets and a value of 1, index
            // 3 is read, and a page or column break there adds the full pbu plus pcz indent.
            if (item.oyk() is ElementWrapper && (item.oyk() as ElementWrapper).crh() is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraphOwnerParagraph = (item.oyk() as ElementWrapper).crh() as WelriTec.Documents.Paragraph;
                int paW = paragraphOwnerParagraph.WidgetCollection.Count;
                if (paW > 1 && paW != (item.oyk() as ElementWrapper).__n4e07408562bedb8b60ce05c1())
                {
                    WelriTec.DocumentObject documentObject = paragraphOwnerParagraph.WidgetCollection[paW - 1 - (item.oyk() as ElementWrapper).__n4e07408562bedb8b60ce05c1()];
                    if (documentObject is WelriTec.Break)
                    {
                        WelriTec.Documents.BreakType breakType = (documentObject as WelriTec.Break).BreakType;
                        if (breakType == WelriTec.Documents.BreakType.PageBreak || breakType == WelriTec.Documents.BreakType.ColumnBreak)
                        {
                            wr.X += a.pbu() + a.pcz();
                            wr.Width -= a.pbu() + a.pcz();
                        }
                    }
                }
            }
        }

        // RangeNavigator is built from the narrowed rectangle, so every later line method measures
        // against these bounds.
        this.RangeNavigator = item.oyn(wr);
        (this.oxx as LayoutPage).Style2(new TabLayout.TabStop());
        (this.oxx as LayoutPage).VerticalOffset2(0f);
    }

    /// <summary>
    /// Returns a new FloatingObjectLayouter over ozb() and oxx on each call, or null when ozb() is
    /// null, which ends processing.
    /// </summary>
    protected override LayoutBase2 ProcessLayoutItem()
    {
        if (this.ozb() == null)
        {
            return null;
        }
        return new FloatingObjectLayouter(this.ozb(), this.oxx);
    }

    /// <summary>
    /// Sets oxp to Fitted at once when oyx is false; oyx becomes true only after the one-argument
    /// __n4e07408562bedb8b60ce05c1 has laid out a body.
    /// </summary>
    protected override void LayoutWrappedTables(LayoutBase2 item)
    {
        this.oxy = item.oyl();
        if (!this.oyx)
        {
            this.oxp = LayoutState.Fitted;
            return;
        }

        BoxMetrics metrics = this.oye() as BoxMetrics;
        // The fit flag starts from the BoxMetrics pcn() value and is false without BoxMetrics.
        bool flag = metrics != null ? metrics.pcn() : false;
        if (flag && this.ozc() is WelriTec.Fields.ShapeObject && (this.ozc() as WelriTec.Fields.ShapeObject).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            WelriTec.Documents.Paragraph hd = (this.ozc() as WelriTec.Fields.ShapeObject).hd();
            // For an inline shape in a table cell, the current line box width is added to the
            // shape's measured width and compared with oyf().tng(); a positive cnw result at
            // tolerance 0.0005 clears the flag and forces a split.
            if (hd != null && hd.IsInCell && this.oyh() != null)
            {
                System.Drawing.RectangleF rectangleF = this.oyh().Box();
                float left = rectangleF.Width + ((this.ozc() as LayoutElement).__nd4735e3a265e16eee03f5971(this.oyg())).Width;
                if (FloatComparer.cnw((double)left, this.oyf().tng(), 0.0005000000237487257) > 0)
                {
                    flag = false;
                }
            }
        }

        if (flag)
        {
            this.oxp = LayoutState.Fitted;
            return;
        }
        // When the item does not fit, its remainder from oyc() is kept in oxq and the state
        // becomes Splitted.
        this.oxq = item.oyc();
        this.oxp = LayoutState.Splitted;
    }

    /// <summary>
    /// Lays out the body and marks it NotFitted; when the BoxMetrics pcl() value is true,
    /// PageMetrics.tnr() is called and the state becomes Breaked instead.
    /// </summary>
    protected override void LayoutTableContent(LayoutBase2 item)
    {
        this.LayoutBody(item);
        this.oxp = LayoutState.NotFitted;
        BoxMetrics metrics = item.oye() as BoxMetrics;
        bool keepWithNext = metrics != null ? metrics.pcl() : false;
        if (keepWithNext)
        {
            this.PageMetrics.tnr();
            this.oxp = LayoutState.Breaked;
        }
    }

    /// <summary>
    /// Lays out the body, keeps the oyc() remainder in oxr and sets oyx, which makes a later
    /// LayoutWrappedTables call test the fit instead of returning Fitted.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1(LayoutBase2 item)
    {
        this.LayoutBody(item);
        this.oxr = item.oyc();
        this.oyx = true;
    }

    /// <summary>
    /// Moves the PageMetrics bottom after a line: without the eiz().lip() condition the line box's
    /// bottom is used, otherwise the lowest inline picture's box, less the paragraph break height.
    /// </summary>
    protected override void ozt()
    {
        System.Drawing.RectangleF wr = this.RangeNavigator.Box();
        if (!this.oyg().eiz().lip())
        {
            System.Drawing.RectangleF current = this.PageMetrics.tnp();
            // The parameterless tnf() runs only when the current rectangle's X has moved away from
            // the column's X.
            if (current.X != this.PageMetrics.tnq().X)
            {
                this.PageMetrics.tnf();
            }
            // The iqj() value from the owner's metrics is subtracted from the line height before
            // the bottom is recorded.
            wr.Height -= (float)this.RangeNavigator.Owner().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqj();
            this.PageMetrics.tnf((double)wr.Bottom);
            return;
        }

        // On the picture path, tnk takes the liq() value first and both lie settings are reset, so
        // the next line starts without them.
        this.PageMetrics.tnk((double)this.oyg().eiz().liq());
        this.oyg().eiz().lie(false);
        this.oyg().eiz().lie(0f);
        List<System.Drawing.RectangleF> list = new List<System.Drawing.RectangleF>();
        int count = this.RangeNavigator.Children().Count;
        for (int num = 0; num < count; num++)
        {
            LayoutItem child = this.RangeNavigator.Children().ivk(num);
            // Only inline DocPicture children are collected; pictures with any other wrapping
            // style do not move the bottom.
            if (child.Owner() is WelriTec.Fields.DocPicture && (child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                list.Add(child.Box());
            }
        }

        if (list.Count <= 0)
        {
            return;
        }

        System.Drawing.RectangleF rectangleF = default(System.Drawing.RectangleF);
        // Keeps the box with the greatest Bottom, with ties going to the later box; for bottoms 20
        // and 35 the 35 box wins, and the empty default survives only when every collected bottom
        // is below zero.
        foreach (System.Drawing.RectangleF bounds in list)
        {
            rectangleF = rectangleF.Bottom > bounds.Bottom ? rectangleF : bounds;
        }
        list = null;

        if (rectangleF.IsEmpty)
        {
            return;
        }

        rectangleF.Height -= (float)this.RangeNavigator.Owner().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqj();
        WelriTec.Documents.Paragraph paragraph = this.GetOwnerParagraph();
        if (paragraph != null)
        {
            // The break height comes from erp() on line metrics built either from the resolved
            // break character format or from its font, depending on eic().
            float breakHeight = 0f;
            if (this.oyg().eic())
            {
                LineMetrics metrics = this.oyg().emg(this.oyg().ResolveFormat(paragraph.BreakCharacterFormat));
                breakHeight = (float)metrics.erp();
            }
            else
            {
                LineMetrics metrics = this.oyg().ene(this.oyg().GetFont(paragraph.BreakCharacterFormat));
                breakHeight = (float)metrics.erp();
            }
            rectangleF.Height -= breakHeight;
        }
        this.PageMetrics.tnf((double)rectangleF.Bottom);
    }

    /// <summary>
    /// When the owner's BreakStyleInfo evv() is true and the item holds a footnote, the tne()
    /// rectangle keeps its location and width and its height shrinks by evz().
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(FontResolver resolver, LayoutBase2 item)
    {
        if (!(this.CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e() as BreakStyleInfo).evv())
        {
            return;
        }
        if (!this.ContainsFootnote(item))
        {
            return;
        }

        CellBounds metrics = this.PageMetrics;
        metrics.tnf(new System.Drawing.RectangleF(
            this.PageMetrics.tne().Location,
            new System.Drawing.SizeF(this.PageMetrics.tne().Width, this.PageMetrics.tne().Height - (this.CurrentLayoutContext.Owner().__n6b86b273ff34fce19d6b804e() as BreakStyleInfo).evz())));
    }

    /// <summary>
    /// Checks only the direct children of item.oyh(); a footnote nested deeper is not found.
    /// </summary>
    private bool ContainsFootnote(LayoutBase2 item)
    {
        foreach (LayoutItem child in item.oyh().Children())
        {
            if (child.Owner() is WelriTec.Fields.Footnote)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Aligns the finished line, then, for a paragraph whose BoxMetrics pcr() is true and pee()
    /// exists, moves every child into pee()'s children.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1()
    {
        this.AlignLine(this.RangeNavigator);
        if (!(this.RangeNavigator.Owner() is WelriTec.Documents.Paragraph))
        {
            return;
        }
        if (!(this.RangeNavigator.Owner().__n6b86b273ff34fce19d6b804e() is BoxMetrics))
        {
            return;
        }

        BoxMetrics metrics = this.RangeNavigator.Owner().__n6b86b273ff34fce19d6b804e() as BoxMetrics;
        if (!metrics.pcr() || metrics.pee() == null)
        {
            return;
        }

        ItemKind kind = metrics.pee().Margin();
        foreach (LayoutItem child in this.RangeNavigator.Children())
        {
            // Children without a margin kind take pee()'s kind, unless that kind is None; children
            // that already have a kind keep it.
            if (kind != ItemKind.None && child.Margin() == ItemKind.None)
            {
                child.Margin(kind);
            }
            metrics.pee().Children().ivi(child);
        }
        // Clearing happens after the loop because the loop iterates this same collection; the
        // children now live only under pee().
        this.RangeNavigator.Children().Clear();
    }

    /// <summary>
    /// Positions a finished line: it sets the right edge, computes trailing space, limits it at a
    /// wrapping floating object, compresses punctuation, applies the alignment and may snap the
    /// line to the eiz() grid.
    /// </summary>
    private void AlignLine(LayoutItem line)
    {
        bool justifyFullLine = false;
        bool skipJustify = false;
        int count = line.Children().Count;
        line.iua(this.oyg());
        BoxMetrics metrics = line.Owner().__n6b86b273ff34fce19d6b804e() as BoxMetrics;

        if (line.Owner() is WelriTec.Documents.Paragraph && (metrics as ParagraphLayout).IsFrame() && (line.Owner().__n6b86b273ff34fce19d6b804e() as ParagraphLayout).pdg() != float.MinValue)
        {
            // A framed paragraph with a pdg() value set ends at pdg() plus FrameWidthEx; all other
            // lines end at the column's right edge.
            line.TopEdge((metrics as ParagraphLayout).pdg() + (line.Owner() as WelriTec.Documents.Paragraph).Format.FrameWidthEx);
        }
        else
        {
            line.TopEdge(this.PageMetrics.tnq().Right);
        }

        ElementKind alignment = ElementKind.Left;
        if (metrics != null)
        {
            // Without BoxMetrics the alignment stays Left, and the switch below has no Left case,
            // so such lines are not moved.
            alignment = (ElementKind)(int)metrics.pbr();
        }
        double offset = this.oyg().ComputeTrailingSpace(line);
        System.Drawing.PointF start = line.Box().Location;

        // When the line origin differs from its first child's, the measured start moves to the
        // first child that is not a floating text box, OLE object or picture.
        if (count > 0 && line.Box().Location != line.Children().ivk(0).Box().Location)
        {
            foreach (LayoutItem child in line.Children())
            {
                if (child.Owner() is TextBoxLayout && (child.Owner() as TextBoxLayout).TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    continue;
                }
                if (child.Owner() is WelriTec.Fields.DocOleObject && (child.Owner() as WelriTec.Fields.DocOleObject).OlePicture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    continue;
                }
                if (child.Owner() is WelriTec.Fields.DocPicture && (child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    continue;
                }
                start = child.Box().Location;
                break;
            }
        }

        System.Drawing.RectangleF lineArea = new System.Drawing.RectangleF(start, new System.Drawing.SizeF((float)(line.Box().Width + offset), line.Box().Height));
        // The query area spans the line plus its trailing space, so a floating object anywhere in
        // the space the line could fill is found.
        FloatingItem floating = this.oyg().eiz().lie(lineArea, this.CurrentLayoutContext.Owner());
        // Text that wraps around a floating object to the right limits the free space to the gap
        // before it; with line X 0 and Right 300, float X 350 and last child Right 280, offset
        // becomes 50, then 70 if pdy().Right reaches 350, else the original trailing space.
        if (!floating.hjl().IsEmpty
            && floating.hjn().hix() != WelriTec.Documents.TextWrappingStyle.Inline
            && floating.hjn().hix() != WelriTec.Documents.TextWrappingStyle.Behind
            && floating.hjn().hix() != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && floating.hjl().X > line.Box().X)
        {
            double previousOffset = offset;
            float lastRight = line.Children().ivk(this.oyg().FindItemIndex(line.Children(), line.Children().ivg(), false)).Box().Right;
            offset = floating.hjl().X - line.Box().Right;
            if (floating.hjl().X > lastRight)
            {
                if (metrics.pdy().Right >= floating.hjl().X)
                {
                    offset = floating.hjl().X - lastRight;
                }
                else
                {
                    offset = previousOffset;
                }
            }
        }

        WelriTec.Documents.Paragraph paragraph = this.GetOwnerParagraph();
        // Lines outside an IF field in paragraphs with no frame width get no alignment shift; a
        // negative offset is clamped to zero as well.
        if (paragraph != null && this.IsOutsideIfField(paragraph) && paragraph.Format.FrameWidth == 0)
        {
            offset = 0d;
        }
        if (offset < 0d)
        {
            offset = 0d;
        }

        // compressPunctuation is the default when no Section is found above the paragraph.
        WelriTec.CharacterSpacing characterSpacingControl = WelriTec.CharacterSpacing.compressPunctuation;
        bool adjustLastLine = false;
        if (paragraph != null)
        {
            WelriTec.Section section = this.FindSection(paragraph);
            if (section != null)
            {
                characterSpacingControl = section.PageSetup.CharacterSpacingControl;
            }
            // justifyFullLine needs Justify alignment, a label other than the value from
            // BookmarkStart.b("", 4), and a first child that is not selected.
            if (alignment == ElementKind.Justify
                && line.Label() != WelriTec.BookmarkStart.b("", 4)
                && line.Children().Count > 0
                && !line.Children().ivk(0).IsSelected())
            {
                justifyFullLine = true;
            }
            // skipJustify is set for a Justify line whose label equals that value when zlb() is
            // true, which makes adjustLastLine false.
            adjustLastLine = !paragraph.Document.Settings.zka().zlb();
            if (alignment == ElementKind.Justify && line.Label() == WelriTec.BookmarkStart.b("", 4) && !adjustLastLine)
            {
                skipJustify = true;
            }
        }

        if (characterSpacingControl != WelriTec.CharacterSpacing.doNotCompress)
        {
            this.ShiftCompressedPunctuation(line);
        }

        // TOC entries are not aligned at all; paragraph is dereferenced below only when
        // justifyFullLine is set, which needs a non-null paragraph.
        if (!this.IsTocEntry(paragraph))
        {
            bool align;
            if (!skipJustify && !justifyFullLine)
            {
                align = true;
            }
            else
            {
                // With either flag set, the line is aligned only when it is full-justified, ends a
                // section but not the document, and adjustLastLine holds.
                align = justifyFullLine && paragraph.IsEndOfSection && !paragraph.IsEndOfDocument && adjustLastLine;
            }

            if (align)
            {
                switch (alignment)
                {
                    case ElementKind.Center:
                        line.isz(this.oyg(), offset);
                        break;
                    case ElementKind.Right:
                        line.itb(this.oyg(), offset);
                        break;
                    case ElementKind.Justify:
                    case ElementKind.Distribute:
                        int index = 0;
                        // ArrangeLines spreads the offset and returns through index the first
                        // child it leaves, and each child from there on takes the alignment as its
                        // format.
                        line.ArrangeLines(this.oyg(), offset, ref index);
                        for (; index < line.Children().Count; index++)
                        {
                            line.Children().ivk(index).Format(alignment);
                            LayoutItem child = line.Children().ivk(index);
                            child.Box(new System.Drawing.RectangleF(child.Box().X, child.Box().Y, child.Box().Width, child.Box().Height));
                            if (index < line.Children().Count - 1)
                            {
                                LayoutItem next = line.Children().ivk(index + 1);
                                next.Box(new System.Drawing.RectangleF(next.Box().Location.X, next.Box().Location.Y, next.Box().Width, next.Box().Height));
                            }
                        }
                        break;
                }
            }
        }

        // Grid snapping runs only when lii() holds exactly two items, lig() is true and the line
        // has a minimum height; lig is then cleared so it runs once.
        if (this.oyg().eiz().lii().Count != 2 || !this.oyg().eiz().lig() || line.MinimumHeight() == float.MinValue)
        {
            return;
        }

        this.oyg().eiz().lih(false);
        System.Drawing.RectangleF firstBox = this.oyg().eiz().lii().ivk(0).Box();
        // The top is the lower of the first item's bottom and the page's top margin, and the
        // distance from it to the minimum height is reduced modulo the erw() pitch.
        float top = System.Math.Max(firstBox.Bottom, this.oyg().eiz().lja().Margins.Top);
        float distance = line.MinimumHeight() - top;
        double remainder = (double)distance % line.Anchor().erw();
        double shift = 0d;
        // A remainder below 1 after truncation counts as already on the grid.
        if ((int)remainder <= 0)
        {
            return;
        }

        // With erw 18, a distance of 10 gives lineCount 0 and a shift of 8; a distance of 50 gives
        // remainder 14, which shifts by ert() when erp() is at most 14, else by the distance
        // between ert() and 14.
        int lineCount = (int)((double)distance / line.Anchor().erw());
        if (lineCount == 0)
        {
            shift = line.Anchor().erw() - distance;
        }
        else if (remainder >= line.Anchor().erp() && remainder <= line.Anchor().erw())
        {
            shift = line.Anchor().ert();
        }
        else
        {
            shift = System.Math.Abs(line.Anchor().ert() - remainder);
        }
        line.Shift(0d, shift, true);
        this.PageMetrics.tnf((double)line.Box().Bottom);
    }

    /// <summary>
    /// Walks the children left to right and shifts each one left by half the jy() or mmq() values
    /// of every earlier counted child; for values 4, 6 and 2 the shifts are 0, 2 and 5.
    /// </summary>
    private void ShiftCompressedPunctuation(LayoutItem line)
    {
        float shift = 0f;
        line.MeasureLineSpacing((WelriTec.Fields.TextRange)null, this.oyg());
        for (int i = 0; i < line.Children().Count; i++)
        {
            // Dirty children are neither moved nor added to the running shift.
            if (line.Children().ivk(i).IsDirty())
            {
                continue;
            }
            line.Children().ivk(i).Shift((double)(-shift), 0d, true);
            if (line.Children().ivk(i).Owner() is WelriTec.Fields.TextRange)
            {
                shift += (line.Children().ivk(i).Owner() as WelriTec.Fields.TextRange).jy() / 2f;
            }
            else if (line.Children().ivk(i).Owner() is FieldResult)
            {
                shift += (line.Children().ivk(i).Owner() as FieldResult).mmq() / 2f;
            }
        }
    }

    /// <summary>
    /// For position -16 or -8 the line moves left by the part of width beyond its own width, or by
    /// its whole width when width is not larger; -4 moves half as far; any other position leaves
    /// the line in place.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(short position, float width)
    {
        System.Drawing.RectangleF rectangleF = this.RangeNavigator.Box();
        if (position == -16 || position == -8)
        {
            if (width > rectangleF.Width)
            {
                this.RangeNavigator.Shift((double)(-(width - rectangleF.Width)), 0d, false);
            }
            else
            {
                this.RangeNavigator.Shift((double)(-rectangleF.Width), 0d, false);
            }
        }
        else if (position == -4)
        {
            if (width > rectangleF.Width)
            {
                // With width 100 and a box 60 wide, this moves the line left by 20; a width of 50
                // would move it by 30.
                this.RangeNavigator.Shift((double)(-(width - rectangleF.Width) / 2f), 0d, false);
            }
            else
            {
                this.RangeNavigator.Shift((double)(-rectangleF.Width / 2f), 0d, false);
            }
        }
    }

    /// <summary>
    /// Follows the Owner chain upward and returns the first Section, or null when the chain ends
    /// without one.
    /// </summary>
    private WelriTec.Section FindSection(WelriTec.DocumentObject documentObject)
    {
        WelriTec.DocumentObject current = documentObject;
        while (!(current is WelriTec.Section) && current.Owner != null)
        {
            current = current.Owner;
        }
        return current as WelriTec.Section;
    }

    /// <summary>
    /// Returns the line owner when it is a paragraph, the wrapped paragraph when the owner is an
    /// ElementWrapper around one, and null otherwise.
    /// </summary>
    private WelriTec.Documents.Paragraph GetOwnerParagraph()
    {
        if (this.RangeNavigator.Owner() is WelriTec.Documents.Paragraph)
        {
            return this.RangeNavigator.Owner() as WelriTec.Documents.Paragraph;
        }
        if (this.RangeNavigator.Owner() is ElementWrapper && (this.RangeNavigator.Owner() as ElementWrapper).crh() is WelriTec.Documents.Paragraph)
        {
            return (this.RangeNavigator.Owner() as ElementWrapper).crh() as WelriTec.Documents.Paragraph;
        }
        return null;
    }

    /// <summary>
    /// True when the paragraph's first child is a TableOfContent, or a hyperlink field whose
    /// BookmarkName starts with the value from BookmarkStart.b("", 4); an empty paragraph returns
    /// false.
    /// </summary>
    internal bool IsTocEntry(WelriTec.Documents.Paragraph paragraph)
    {
        if (paragraph == null || paragraph.ChildObjects.FirstItem == null)
        {
            return false;
        }
        if (paragraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
        {
            return true;
        }
        if (!(paragraph.ChildObjects.FirstItem is WelriTec.Fields.Field))
        {
            return false;
        }

        WelriTec.Fields.Field field = paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field;
        if (field.Type != WelriTec.FieldType.FieldHyperlink)
        {
            return false;
        }
        if (new WelriTec.Hyperlink(field).BookmarkName == null)
        {
            return false;
        }
        return new WelriTec.Hyperlink(field).BookmarkName.StartsWith(WelriTec.BookmarkStart.b("", 4));
    }

    /// <summary>
    /// Finds the owner paragraph the same way GetOwnerParagraph does and registers its outline
    /// level only when the page already has content.
    /// </summary>
    protected override void BalanceColumns()
    {
        this.oye();
        WelriTec.Documents.Paragraph paragraph = null;
        if (this.RangeNavigator.Owner() is WelriTec.Documents.Paragraph)
        {
            paragraph = this.RangeNavigator.Owner() as WelriTec.Documents.Paragraph;
        }
        else if (this.RangeNavigator.Owner() is ElementWrapper)
        {
            ElementWrapper wrapper = this.RangeNavigator.Owner() as ElementWrapper;
            if (wrapper.crh() is WelriTec.Documents.Paragraph)
            {
                paragraph = wrapper.crh() as WelriTec.Documents.Paragraph;
            }
        }

        if ((this.oxx as LayoutPage).HasContent())
        {
            this.RegisterOutlineLevel(paragraph);
        }
    }

    /// <summary>
    /// Passes the current context to oxx only when the page lists the paragraph's OutlineLevelEx
    /// among its PageNumbers and the context box has positive width.
    /// </summary>
    private void RegisterOutlineLevel(WelriTec.Documents.Paragraph paragraph)
    {
        if ((this.oxx as LayoutPage).PageNumbers().Count <= 0)
        {
            return;
        }

        int num = (int)paragraph.Format.OutlineLevelEx;
        if (!(this.oxx as LayoutPage).PageNumbers().Contains(num))
        {
            return;
        }

        System.Drawing.RectangleF rectangleF = this.CurrentLayoutContext.Box();
        if (rectangleF.Width > 0f)
        {
            this.oxx.__n5feceb66ffc86f38d952786c(this.CurrentLayoutContext);
        }
    }
}
