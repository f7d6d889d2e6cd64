/*
 * Lays out one paragraph inside a body layout, line by line. Before a child widget is laid out,
 * the rectangle from jeu.mad() is narrowed by the exm() and exu() offsets of the
 * ParagraphLayoutInfo. The result is stored in jfr. The layout-state overrides then set jeo to
 * NotFitted, Splitted, Fitted or Breaked. LayoutPass depends on the jfs flag that
 * ApplyPendingLayout sets. After a line is built, LayoutFrameContent may move the area's bottom to
 * the lowest inline picture, and ArrangeFloatingObjects shifts the line horizontally and
 * vertically. PrepareLayout reports the paragraph's outline level to the LayoutContext when that
 * context asks for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using Spire.Layouting;

internal class ParagraphLayout : BodyLayouter
{
    public ParagraphLayout(ElementList document, DocumentContext parent) : base(document, parent)
    {
        this.jes = true;
    }
    #region Methods
    /// <summary>
    /// Returns true when the paragraph has an active list level whose near level has a nonzero
    /// NumberPosition, or when it is in a list and has a nonzero FirstLineIndent. For example,
    /// NumberPosition 0 with FirstLineIndent -18 gives true. Any non-paragraph widget, or a
    /// paragraph with no list, gives false.
    /// </summary>
    private bool HasListIndent(LayoutBase pWidget)
    {
        WelriTec.Documents.Paragraph paragraph = (pWidget.jfg() as WelriTec.Documents.Paragraph);
        if (paragraph == null)
        {
            return false;
        }
        WelriTec.Documents.ParagraphStyle paragraphStyle = paragraph.GetStyle();
        WelriTec.Formatting.ListFormat listFormat;
        // The style's list format is used only when the paragraph has no level of its own, the
        // style has one, and the style format has key 0. Otherwise the paragraph's own format
        // decides.
        if (paragraph.ListFormat.CurrentListLevel == null &&
            paragraphStyle != null &&
            paragraphStyle.ListFormat.CurrentListLevel != null &&
            paragraphStyle.ListFormat.HasKey(0))
        {
            listFormat = paragraphStyle.ListFormat;
        }
        else
        {
            listFormat = paragraph.ListFormat;
        }
        if (listFormat == null ||
            listFormat.ListType == WelriTec.Documents.ListType.NoList ||
            listFormat.CurrentListLevel == null)
        {
            return false;
        }
        WelriTec.Collections.ListStyleCollection listStyles = paragraph.Document.ListStyles;
        int listLevelNumber;
        WelriTec.Documents.ListStyle listStyle;
        // The level number and custom style name follow the same source rule, but without the
        // HasKey(0) condition.
        if (paragraph.ListFormat.CurrentListLevel == null &&
            paragraphStyle != null &&
            paragraphStyle.ListFormat.CurrentListLevel != null)
        {
            listLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
            listStyle = listStyles.FindByName(paragraphStyle.ListFormat.CustomStyleName);
        }
        else
        {
            listLevelNumber = paragraph.ListFormat.ListLevelNumber;
            listStyle = listStyles.FindByName(paragraph.ListFormat.CustomStyleName);
        }
        WelriTec.Documents.ListLevel nearLevel = listStyle.GetNearLevel(listLevelNumber);
        if (nearLevel.NumberPosition != 0.0F)
        {
            return true;
        }
        return (paragraph.Format.FirstLineIndent != 0.0F);
    }
    /// <summary>
    /// Narrows the available rectangle only when jer.gba() is empty, then lays out pWidget in it.
    /// For example, with exm()=10 and exu()=5 on a non-holder widget: exi()=-1 gives X+15, exi()=0
    /// gives X+15, and exi()=-2 runs both shifts for X+30. Width always shrinks by the same amount
    /// X grows.
    /// </summary>
    protected override void __n4e07408562bedb8b60ce05c1(LayoutBase pWidget)
    {
        RectangleF bounds = jeu.mad();
        ParagraphLayoutInfo layoutInfo = (jfa() as ParagraphLayoutInfo);
        bool hasLeadWidth = false;
        if (layoutInfo != null)
        {
            hasLeadWidth = layoutInfo.exm() != 0f;
        }
        // Each block below adds to X and subtracts from Width, so the offsets add up when more
        // than one condition holds.
        if (jer.gba().Count == 0)
        {
            if (hasLeadWidth && !(pWidget.jfg() is ParagraphHolder) && layoutInfo.exi() < 0)
            {
                bounds.X += layoutInfo.exm();
                bounds.Width -= layoutInfo.exm();
            }
            if (layoutInfo.exi() < 0)
            {
                bounds.X += layoutInfo.exu();
                bounds.Width -= layoutInfo.exu();
            }
            if (layoutInfo.exi() != -1)
            {
                if (!hasLeadWidth)
                {
                    bounds.X += layoutInfo.exu();
                    bounds.Width -= layoutInfo.exu();
                }
                else if (!(pWidget.jfg() is ParagraphHolder))
                {
                    bounds.X += layoutInfo.exm() + layoutInfo.exu();
                    bounds.Width -= layoutInfo.exm() + layoutInfo.exu();
                }
            }
            // For a ParagraphHolder wrapping a Paragraph, the widget at index count-1-n is
            // checked, where n is the holder's __n5feceb66ffc86f38d952786c() value. For example,
            // count 5 and n 1 inspect index 3. A page or column break there adds exm()+exu() to
            // the indent.
            if ((pWidget.jfg() is ParagraphHolder) &&
                (((ParagraphHolder)pWidget.jfg()).cdf() is WelriTec.Documents.Paragraph))
            {
                WelriTec.Documents.Paragraph paragraph = (((ParagraphHolder)pWidget.jfg()).cdf() as WelriTec.Documents.Paragraph);
                int count = paragraph.WidgetCollection.Count;
                if ((count > 1) &&
                    (count != ((ParagraphHolder)pWidget.jfg()).__n5feceb66ffc86f38d952786c()))
                {
                    WelriTec.DocumentObject documentObject = paragraph.WidgetCollection[count - 1 - ((ParagraphHolder)pWidget.jfg()).__n5feceb66ffc86f38d952786c()];
                    if ((documentObject is WelriTec.Break) &&
                        ((((WelriTec.Break)documentObject).BreakType == WelriTec.Documents.BreakType.PageBreak) ||
                        (((WelriTec.Break)documentObject).BreakType == WelriTec.Documents.BreakType.ColumnBreak)))
                    {
                        bounds.X += layoutInfo.exm() + layoutInfo.exu();
                        bounds.Width -= layoutInfo.exm() + layoutInfo.exu();
                    }
                }
            }
        }
        // jfr keeps the laid-out result for the later overrides. The context then receives an
        // EmptyBreakMarker and a zero value through eeb.
        jfr = pWidget.jfj(bounds);
        ((LayoutContext)jev).eeb(new EmptyRunMarker.EmptyBreakMarker());
        ((LayoutContext)jev).eeb(0F);
    }
    /// <summary>
    /// Produces a BodyLayouter that shares the context jev, or null when jfw() has nothing to lay
    /// out.
    /// </summary>
    protected override LayoutBase __n4e07408562bedb8b60ce05c1()
    {
        return (this.jfw() == null ? null : new BodyLayouter(this.jfw(), this.jev));
    }
    /// <summary>
    /// jew is recorded first, even when the result is NotFitted. The state stays NotFitted until
    /// ApplyPendingLayout has set jfs, or while exq() reports true. Otherwise jep takes
    /// pWidget.jey() and the state becomes Splitted.
    /// </summary>
    protected override void LayoutPass(LayoutBase pWidget)
    {
        this.jew = pWidget.jfh();
        if (!this.jfs)
        {
            this.jeo = Spire.Layouting.LayoutState.NotFitted;
            return;
        }
        ParagraphLayoutInfo layoutInfo = (jfa() as ParagraphLayoutInfo);
        bool notFitted = (layoutInfo != null) && layoutInfo.exq();
        if (notFitted)
        {
            this.jeo = Spire.Layouting.LayoutState.NotFitted;
            return;
        }
        this.jep = pWidget.jey();
        this.jeo = Spire.Layouting.LayoutState.Splitted;
    }
    /// <summary>
    /// After relayout the state is Fitted, unless exg() on the widget's layout info is true. In
    /// that case jeu.maf() runs and the state becomes Breaked.
    /// </summary>
    protected override void LayoutSplitContent(LayoutBase pWidget)
    {
        this.RelayoutItems(pWidget);
        this.jeo = Spire.Layouting.LayoutState.Fitted;
        ParagraphLayoutInfo layoutInfo = (pWidget.jfa() as ParagraphLayoutInfo);
        bool breaked = (layoutInfo != null) && layoutInfo.exg();
        if (breaked)
        {
            this.jeu.maf();
            this.jeo = Spire.Layouting.LayoutState.Breaked;
        }
    }
    /// <summary>
    /// Setting jfs here is what allows LayoutPass to report Splitted on the next pass.
    /// </summary>
    protected override void ApplyPendingLayout(LayoutBase pWidget)
    {
        this.RelayoutItems(pWidget);
        this.jeq = pWidget.jey();
        this.jfs = true;
    }
    /// <summary>
    /// When csn().hmj() is false, the area bottom is set from the line rectangle minus the
    /// BoxSpacing fyw() amount. jeu.mae() is called first if the client X has drifted from mad().X.
    /// Otherwise the floating state is reset and the bottom follows the lowest inline picture
    /// instead.
    /// </summary>
    protected override void LayoutFrameContent()
    {
        RectangleF me1 = this.jfr.gbu();
        if (!jfc().csn().hmj())
        {
            RectangleF clientBounds = this.jeu.mac();
            if (clientBounds.X != this.jeu.mad().X)
            {
                this.jeu.mae();
            }
            me1.Height -= (float)((BoxSpacing)jfr.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyw();
            this.jeu.mae((double)me1.Bottom);
            return;
        }

        this.jeu.lzt((double)jfc().csn().hml());
        jfc().csn().hmk(false);
        jfc().csn().hmk(0f);
        // Only inline DocPicture children count. Floating pictures do not move the bottom here.
        List<RectangleF> locs = new List<RectangleF>();
        int count = this.jfr.gba().Count;
        for (int index = 0; index < count; index++)
        {
            LayoutNode item = this.jfr.gba()[index];
            if ((item.gbv() is WelriTec.Fields.DocPicture) &&
                ((WelriTec.Fields.DocPicture)item.gbv()).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
            {
                locs.Add(item.gbu());
            }
        }
        if (locs.Count <= 0)
        {
            return;
        }

        // Keeps the rectangle with the greatest Bottom, and on a tie the later one wins. For
        // example, bottoms 40, 55, 55 select the third. A chosen rectangle with zero or negative
        // width or height stops the method.
        RectangleF lowest = default(RectangleF);
        foreach (RectangleF loc in locs)
        {
            lowest = (lowest.Bottom > loc.Bottom) ? lowest : loc;
        }
        if (lowest.IsEmpty)
        {
            return;
        }
        // The spacing amount and then the break-character font metric cyf() are taken off the
        // picture height. For example, Y 70, height 30, fyw 6 and cyf 4 give a bottom of 90.
        lowest.Height -= (float)((BoxSpacing)jfr.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyw();

        WelriTec.Documents.Paragraph paragraph;
        if (jfr.gbv() is WelriTec.Documents.Paragraph)
        {
            paragraph = jfr.gbv() as WelriTec.Documents.Paragraph;
        }
        else if ((jfr.gbv() is ParagraphHolder) &&
            ((jfr.gbv() as ParagraphHolder).cdf() is WelriTec.Documents.Paragraph))
        {
            paragraph = (jfr.gbv() as ParagraphHolder).cdf() as WelriTec.Documents.Paragraph;
        }
        else
        {
            paragraph = null;
        }
        if (paragraph != null)
        {
            SpacingMetrics metrics = jfc().cvf(jfc().cvh(paragraph.BreakCharacterFormat));
            float size = (float)metrics.cyf();
            lowest.Height -= size;
        }
        this.jeu.mae((double)lowest.Bottom);
    }
    /// <summary>
    /// Aligns the finished line within its width. space starts as the value from cvo and may be
    /// replaced by the gap to a wrapping floating object. It is then clamped at zero and applied
    /// according to the alignment from ParagraphLayoutInfo, which defaults to Left. Last, the line
    /// is pulled down to gat() when it starts above it.
    /// </summary>
    protected override void ArrangeFloatingObjects()
    {
        bool startsWithoutTab = false;
        bool skipAlignment = false;
        int count = this.jfr.gba().Count;
        this.jfr.gay(jfc());
        this.jfr.gba(this.jeu.mad().Right);
        ParagraphLayoutInfo layoutInfo = this.jfr.gbv().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo;
        Spire.Layouting.HorizontalAlignment hal = (layoutInfo != null) ? layoutInfo.exk() : Spire.Layouting.HorizontalAlignment.Left;
        double space = this.jfc().cvo(this.jfr);

        PointF location;
        // If the first child does not sit at the line's own location, the probe rectangle for
        // floating items starts at the first child instead. Its width includes the spare space.
        if (count > 0 && this.jfr.gbu().Location != this.jfr.gba()[0].gbu().Location)
        {
            location = this.jfr.gba()[0].gbu().Location;
        }
        else
        {
            location = this.jfr.gbu().Location;
        }
        RectangleF lineBounds = new RectangleF(location, new SizeF((float)(this.jfr.gbu().Width + space), this.jfr.gbu().Height));
        FloatingItemInfo floating = this.jfc().csn().hmk(lineBounds, jer.gbv());
        // Only square-style wraps to the right of the line's X limit space. For example, a line at
        // X 72 with width 300 and a floating item at X 400 gives space 28. An item at X 340 gives
        // -32, which is then clamped to 0.
        if (!floating.faz().IsEmpty &&
            floating.fbb().fao() != WelriTec.Documents.TextWrappingStyle.Inline &&
            floating.fbb().fao() != WelriTec.Documents.TextWrappingStyle.Behind &&
            floating.fbb().fao() != WelriTec.Documents.TextWrappingStyle.InFrontOfText &&
            floating.faz().X > this.jfr.gbu().X)
        {
            space = floating.faz().X - this.jfr.gbu().Right;
        }

        WelriTec.Documents.Paragraph dc = this.GetLineParagraph();
        if (dc != null && __n4e07408562bedb8b60ce05c1(dc) && dc.Format.FrameWidth == 0)
        {
            space = 0;
        }
        if (space < 0)
        {
            space = 0;
        }
        if (dc != null)
        {
            WelriTec.Section section = this.FindSection((WelriTec.DocumentObject)dc);
            if (section != null)
            {
                var characterSpacing = section.PageSetup.CharacterSpacingControl;
            }
        }

        // Justified lines skip alignment in two cases. In the first, the line's gbr() differs from
        // the BookmarkStart.b value, the line has children, and the first child's gbs() is false.
        if (hal == Spire.Layouting.HorizontalAlignment.Justify &&
            dc != null &&
            this.jfr.gbr() != BookmarkStart.b("x", 18) &&
            this.jfr.gba().Count > 0 &&
            !this.jfr.gba()[0].gbs())
        {
            startsWithoutTab = true;
        }

        bool cfglx = dc.Document.Settings.iad().iag(WelriTec.Documents.CompatibilityOptions.ExpShRtn);
        // In the second, gbr() equals that value and the ExpShRtn compatibility option is off.
        if (hal == Spire.Layouting.HorizontalAlignment.Justify &&
            this.jfr.gbr() == BookmarkStart.b("x", 18) &&
            !cfglx)
        {
            skipAlignment = true;
        }

        // Paragraphs that start with a table of contents or a qualifying hyperlink keep their
        // position. Center shifts by half of space, so 28 becomes 14. Right passes the whole space
        // to gay.
        if (!this.IsHyperlinkParagraph(dc) && !startsWithoutTab && !skipAlignment)
        {
            switch (hal)
            {
                case Spire.Layouting.HorizontalAlignment.Center:
                    space /= 2d;
                    this.jfr.gbj(space, 0d, true);
                    break;
                case Spire.Layouting.HorizontalAlignment.Right:
                    this.jfr.gay(this.jfc(), space);
                    break;
                case Spire.Layouting.HorizontalAlignment.Justify:
                case Spire.Layouting.HorizontalAlignment.Distributed:
                    // After the line distributes space, each child gets the alignment through
                    // gbj(hal). Its bounds, and the next child's bounds, are then written back
                    // through gbj.
                    this.jfr.gbj(this.jfc(), space);
                    for (int index = 0; index < this.jfr.gba().Count; index++)
                    {
                        this.jfr.gba()[index].gbj(hal);
                        RectangleF itemBounds = this.jfr.gba()[index].gbu();
                        this.jfr.gba()[index].gbj(new RectangleF(itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height));
                        if (index < this.jfr.gba().Count - 1)
                        {
                            RectangleF nextBounds = this.jfr.gba()[index + 1].gbu();
                            this.jfr.gba()[index + 1].gbj(new RectangleF(nextBounds.Location.X, nextBounds.Location.Y, nextBounds.Width, nextBounds.Height));
                        }
                    }
                    break;
            }
        }

        // Vertical correction applies only when gat() is set and the line's Y is above it. For
        // example, Y 100 and gat 110 with gas 0 give offset 10. With gas -4 the offset is 6. A
        // positive gas leaves the offset at 0, and the line is kept.
        if (this.jfr.gat() == float.MinValue || !(this.jfr.gbu().Y < this.jfr.gat()))
        {
            return;
        }
        float offset = 0f;
        if (this.jfr.gas() == 0f)
        {
            offset = this.jfr.gat() - this.jfr.gbu().Y;
        }
        else if (this.jfr.gas() < 0f && this.jfr.gbu().Y - this.jfr.gas() != this.jfr.gat())
        {
            offset = this.jfr.gat() - this.jfr.gbu().Y + this.jfr.gas();
        }
        if (offset == 0f)
        {
            return;
        }
        // The line moves to Y = gat() and loses offset from its height, so its bottom moves by
        // gat()-Y-offset.
        this.jfr.gbj(new RectangleF(new PointF(this.jfr.gbu().X, this.jfr.gat()), new SizeF(this.jfr.gbu().Size.Width, this.jfr.gbu().Height - offset)));
    }
    /// <summary>
    /// Bullet types -16 and -8 shift the line left by its full width, and -4 by half. For example,
    /// width 40 gives -40 or -20. Any other value leaves the line in place.
    /// </summary>
    protected override void ShiftByWidth(Int16 pBulletType)
    {
        RectangleF rect = jfr.gbu();
        if (pBulletType == -16 || pBulletType == -8)
        {
            jfr.gbj((double)(-rect.Width), 0d, false);
        }
        else if (pBulletType == -4)
        {
            jfr.gbj((double)(-rect.Width / 2f), 0d, false);
        }
    }
    /// <summary>
    /// Walks the Owner chain, starting with the object itself. It returns the first Section found,
    /// or null when the chain ends without one.
    /// </summary>
    private WelriTec.Section FindSection(WelriTec.DocumentObject pWidget)
    {
        WelriTec.DocumentObject documentObject = pWidget;
        while (true)
        {
            if (documentObject is WelriTec.Section)
            {
                break;
            }
            documentObject = documentObject.Owner;
            if (documentObject == null)
            {
                break;
            }
        }
        return (documentObject as WelriTec.Section);
    }
    /// <summary>
    /// 取得段落处理
    /// </summary>
    private WelriTec.Documents.Paragraph GetLineParagraph()
    {
        // Resolves the paragraph either directly from jfr.gbv() or through ParagraphHolder.cdf().
        // Any other content gives null.
        if (jfr.gbv() is WelriTec.Documents.Paragraph)
            return jfr.gbv() as WelriTec.Documents.Paragraph;
        else if (!(jfr.gbv() is ParagraphHolder))
            return null;
        else if ((jfr.gbv() as ParagraphHolder).cdf() is WelriTec.Documents.Paragraph)
            return (jfr.gbv() as ParagraphHolder).cdf() as WelriTec.Documents.Paragraph;
        return null;
    }
    /// <summary>
    /// True when the first child is a TableOfContent. It is also true when the first child is a
    /// hyperlink Field whose BookmarkName is non-null and starts with the prefix from
    /// BookmarkStart.b. Empty paragraphs give false.
    /// </summary>
    internal bool IsHyperlinkParagraph(WelriTec.Documents.Paragraph pParagraph)
    {
        if (pParagraph == null || pParagraph.ChildObjects.FirstItem == null)
            return false;
        if (pParagraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
            return true;
        if (!(pParagraph.ChildObjects.FirstItem is WelriTec.Fields.Field) ||
            (pParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).Type != WelriTec.FieldType.FieldHyperlink)
            return false;
        if (new WelriTec.Hyperlink(pParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName == null)
            return false;
        return new WelriTec.Hyperlink(pParagraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName.StartsWith(BookmarkStart.b("", 5));
    }
    /// <summary>
    /// The paragraph is resolved the same way as in GetLineParagraph. Outline notification happens
    /// only when the LayoutContext's eee() is true.
    /// </summary>
    protected override void PrepareLayout()
    {
        WelriTec.Documents.Paragraph paragraph;
        ParagraphHolder holder;
        jfa();
        paragraph = null;
        if (jfr.gbv() is WelriTec.Documents.Paragraph)
        {
            paragraph = jfr.gbv() as WelriTec.Documents.Paragraph;
        }
        else if (jfr.gbv() is ParagraphHolder)
        {
            holder = jfr.gbv() as ParagraphHolder;
            if (holder.cdf() is WelriTec.Documents.Paragraph)
                paragraph = holder.cdf() as WelriTec.Documents.Paragraph;
        }
        if (!(jev as LayoutContext).eee())
            return;
        this.NotifyOutlineLevel(paragraph);
    }
    /// <summary>
    /// Reports jer to the context only if eed() is non-empty, contains the paragraph's
    /// OutlineLevelEx, and jer has positive width. For example, eed {1,2} with level 2 and width
    /// 300 reports jer, while width 0 does not.
    /// </summary>
    private void NotifyOutlineLevel(WelriTec.Documents.Paragraph m_Paragraph)
    {
        if (((LayoutContext)jev).eed().Count <= 0)
            return;
        int outlineLevel = m_Paragraph.Format.OutlineLevelEx;
        if (!((LayoutContext)jev).eed().Contains(outlineLevel))
            return;
        RectangleF num = jer.gbu();
        if (num.Width > 0f)
        {
            jev.__n5feceb66ffc86f38d952786c(this.jer);
        }
    }
    #endregion
}
