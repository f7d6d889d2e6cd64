/*
 * Lays out one paragraph line, or a paragraph reached through a cell anchor. InitializeLayout
 * narrows the available rectangle using offsets from the paragraph layout info and stores the
 * resulting area in pay. AdjustLayoutBottom, CompleteLayout, AlignLine and ProcessOutlineParagraph
 * later read and change pay. CheckFloatingShapeFit and FinishLayout record the outcome in ozr.
 * AlignLine works out the free space left on the line, narrows it around a wrapping floating
 * entry, compresses punctuation, spreads the space according to the alignment, and can add a
 * vertical shift when exactly two entries are tracked. Paragraphs whose outline level appears in
 * the settings list are registered with the layout settings.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Collections.Generic;
using System.Drawing;

class ParagraphLayoutHandler : FloatingBoundsStore {
    /// <summary>
    /// paz starts true so that the first CheckFloatingShapeFit runs its fit test; ContinueLayout
    /// sets it to true again.
    /// </summary>
    public ParagraphLayoutHandler(CellReference A_0, LayoutOptions A_1) : base(A_0, A_1) {
        this.paz = true;
    }

    /// <summary>
    /// Every change here moves X and Width by the same amount, so the right edge stays fixed.
    /// Example: X 10, Width 100 and pfb 5 give X 15 and Width 95, with the right edge still at 110.
    /// All of these reductions happen only while ozu has no children.
    /// </summary>
    override protected void InitializeLayout(LayoutBase A_0) {
        RectangleF rect = this.ozy.tpt();
        ParagraphLayoutInfo paraInfo = this.pag() as ParagraphLayoutInfo;
        bool flag = false;
        if (paraInfo != null) {
            // flag is true only when paraInfo exists and pdw is non-zero, so a step guarded by
            // flag never reads pdw from a null paraInfo.
            flag = !(paraInfo.pdw() == 0);
        }
        if (this.ozu.iuu().Count == 0) {
            // When pdr is below -1, pdw is non-zero and there is no cell anchor, this step, the
            // next one and the pdr != -1 step all apply. When pdr is exactly -1, only the first
            // two apply.
            if (flag && paraInfo.pdr() < 0 && !(A_0.pam() is CellAnchor)) {
                rect.X += paraInfo.pdw();
                rect.Width -= paraInfo.pdw();
            }
            if (paraInfo != null && paraInfo.pdr() < 0) {
                rect.X += paraInfo.pfb();
                rect.Width -= paraInfo.pfb();
            }
            if (paraInfo != null && paraInfo.pdr() != -1) {
                if (flag && !(A_0.pam() is CellAnchor)) {
                    rect.X += paraInfo.pdw() + paraInfo.pfb();
                    rect.Width -= paraInfo.pdw() + paraInfo.pfb();
                }
                else if (!flag && !(A_0.pam() is CellAnchor)) {
                    rect.X += paraInfo.pfb();
                    rect.Width -= paraInfo.pfb();
                }
            }

            // For a paragraph inside a cell anchor, the widget at index count - 1 - n is checked,
            // where n is the anchor's __n4e07408562bedb8b60ce05c1 value. Example: with 5 widgets
            // and n = 1, widget 3 is checked. The count must be above 1 and differ from n, and
            // only a line or column break adds pdw + pfb.
            if (A_0.pam() is CellAnchor && (A_0.pam() as CellAnchor).cqw() is Paragraph) {
                Paragraph para = (A_0.pam() as CellAnchor).cqw() as Paragraph;
                int count = para.WidgetCollection.Count;

                if (count > 1 && count != (A_0.pam() as CellAnchor).__n4e07408562bedb8b60ce05c1()) {
                    DocumentObject dc = para.WidgetCollection[count - 1 - (A_0.pam() as CellAnchor).__n4e07408562bedb8b60ce05c1()];
                    if (dc is Break && paraInfo != null) {
                        if ((dc as Break).BreakType == WelriTec.Documents.BreakType.LineBreak
                            || (dc as Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak) {

                            rect.X += paraInfo.pdw() + paraInfo.pfb();
                            rect.Width -= paraInfo.pdw() + paraInfo.pfb();
                        }
                    }
                }
            }
        }
        // pay is the area built from the adjusted rectangle, and the later steps in this class
        // work on it.
        this.pay = A_0.pap(rect);
        (this.ozz as LayoutSettings).goe(new ColumnLayoutInfo.EmptyLayoutArgs());
        (this.ozz as LayoutSettings).goe(0f);
    }

    /// <summary>
    /// Returns null when pbd is null, so callers have to handle a missing copy.
    /// </summary>
    protected override LayoutBase CreateLayoutCopy() {
        if (this.pbd() == null) {
            return null;
        }
        return new FloatingBoundsStore(this.pbd(), this.ozz);
    }

    /// <summary>
    /// paa is updated on every call, whatever the value of paz.
    /// </summary>
    override protected void CheckFloatingShapeFit(LayoutBase A_0) {
        this.paa = A_0.pan();
        if (this.paz) {
            ParagraphLayoutInfo paraInfo = this.pag() as ParagraphLayoutInfo;
            bool ispep = paraInfo != null ? paraInfo.pep() : false;
            // For an inline shape in a table cell, pep is overridden to false when the current
            // width plus the shape's measured width is greater than pah().tpj(), using the
            // tolerance passed to FloatComparer.cnl.
            if (ispep && paraInfo != null && this.pbe() is ShapeObject && (this.pbe() as ShapeObject).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
                Paragraph paragraph = (this.pbe() as ShapeObject).he();
                if (paragraph != null && paragraph.IsInCell && this.paj() != null) {
                    RectangleF layout = this.paj().iup();
                    float x = layout.Width;
                    SizeF structSizeF = (this.pbe() as LayoutElement).__nd4735e3a265e16eee03f5971(pai());
                    if (FloatComparer.cnl((double)(x + structSizeF.Width), pah().tpj(), 0.0005000000237487257) > 0) {
                        ispep = false;
                    }
                }
            }
            // A shape that does not fit stores pae as the split point and marks the state
            // Splitted; otherwise the state is Fitted.
            if (!ispep) {
                this.ozt = A_0.pae();
                this.ozr = LayoutState.Splitted;
            } else {
                this.ozr = LayoutState.Fitted;
            }
        } else {
            this.ozr = LayoutState.Fitted;
        }
    }

    /// <summary>
    /// The state defaults to NotFitted and becomes Breaked only when pen is set on the child's
    /// paragraph info, in which case ozy.tpu runs first.
    /// </summary>
    override protected void FinishLayout(LayoutBase A_0) {
        this.pbl(A_0);
        this.ozr = LayoutState.NotFitted;
        ParagraphLayoutInfo paraInfo = A_0.pag() as ParagraphLayoutInfo;
        if (paraInfo != null && paraInfo.pen()) {
            this.ozy.tpu();
            this.ozr = LayoutState.Breaked;
        }
    }

    /// <summary>
    /// Unlike FinishLayout, this records pae as the point to continue from and sets paz so the fit
    /// test runs again.
    /// </summary>
    override protected void ContinueLayout(LayoutBase A_0) {
        pbl(A_0);
        this.ozt = A_0.pae();
        paz = true;
    }

    /// <summary>
    /// When lkr is false, the bottom comes from pay's rectangle less the iqm value; otherwise it
    /// comes from the lowest inline picture on the line.
    /// </summary>
    override protected void AdjustLayoutBottom() {
        RectangleF rect = this.pay.iup();
        if (!this.pai().eip().lkr()) {
            if (this.ozy.tps().X != this.ozy.tpt().X) {
                this.ozy.tpi();
            }

            // Example: a rectangle whose bottom is at 200 with iqm 12 passes a bottom of 188 to
            // tpi.
            rect.Height -= (float)this.pay.iut().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqm();
            this.ozy.tpi((double)rect.Bottom);
            return;
        }

        // lks is read and handed to tpn before both lkg overloads reset the tracked values.
        this.ozy.tpn((double)pai().eip().lks());
        this.pai().eip().lkg(false);
        this.pai().eip().lkg(0f);
        List<RectangleF> list = new List<RectangleF>();
        for (int i = 0, count = pay.iuu().Count; i < count; i++) {
            LayoutNode node = pay.iuu().ivn(i);
            if (node.iut() is WelriTec.Fields.DocPicture && (node.iut() as WelriTec.Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.Inline) {
                list.Add(node.iup());
            }
        }

        if (list.Count > 0) {
            RectangleF rect2 = default(RectangleF);
            // Keeps the rectangle with the larger Bottom, and a tie keeps the later one because
            // the comparison is strict. The search starts from an empty rectangle, so if no
            // picture's Bottom is at or above zero, the IsEmpty check skips the adjustment.
            foreach (RectangleF rect3 in list) {
                rect2 = rect2.Bottom > rect3.Bottom ? rect2 : rect3;
            }

            list = null;
            if (!rect2.IsEmpty) {
                rect2.Height -= (float)this.pay.iut().__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqm();
                // The paragraph is taken directly or through a cell anchor. If there is neither,
                // only iqm is subtracted.
                Paragraph paragraph = this.pay.iut() is Paragraph ? this.pay.iut() as Paragraph : (this.pay.iut() is CellAnchor && (this.pay.iut() as CellAnchor).cqw() is Paragraph ? (this.pay.iut() as CellAnchor).cqw() as Paragraph : null);
                if (paragraph != null) {
                    float num = 0;
                    // ehs chooses whether the spacing comes from elw(emg(...)) or from
                    // emt(elz(...)); both paths start from the paragraph's break character format.
                    if (this.pai().ehs()) {
                        LineSpacing lineSpacing = this.pai().elw(this.pai().emg(paragraph.BreakCharacterFormat));
                        num = (float)lineSpacing.ery();
                    }
                    else {
                        num = (float)this.pai().emt(this.pai().elz(paragraph.BreakCharacterFormat)).ery();
                    }
                    rect2.Height -= num;
                }
                this.ozy.tpi((double)rect2.Bottom);
            }
        }
    }

    /// <summary>
    /// Only the height of ozy's rectangle shrinks, by ewi; the location and width stay the same.
    /// This happens only when ewe is set and the child layout directly holds a footnote.
    /// </summary>
    protected override void AdjustForFootnotes(LayoutEventArgs A_0, LayoutBase A_1) {
        if ((this.ozu.iut().__n6b86b273ff34fce19d6b804e() as LayoutFlags).ewe() && this.ContainsFootnote(A_1)) {
            this.ozy.tpi(new RectangleF(this.ozy.tph().Location, new SizeF(this.ozy.tph().Width, this.ozy.tph().Height - (this.ozu.iut().__n6b86b273ff34fce19d6b804e() as LayoutFlags).ewi())));
        }
    }

    /// <summary>
    /// Checks only the direct children of paj, not nodes nested deeper.
    /// </summary>
    private bool ContainsFootnote(LayoutBase A_0) {
        foreach (LayoutNode node in A_0.paj().iuu()) {
            if (node.iut() is Footnote) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// After alignment, if pet holds and pgg exists, every node is moved into pgg's children and
    /// takes pgg's column mode when it has none of its own. pay is then emptied so that no node
    /// stays in both lists.
    /// </summary>
    override protected void CompleteLayout() {
        this.AlignLine(this.pay);
        if (this.pay.iut() is WelriTec.Documents.Paragraph && this.pay.iut().__n6b86b273ff34fce19d6b804e() is ParagraphLayoutInfo) {
            ParagraphLayoutInfo paraFormat = this.pay.iut().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo;
            if (paraFormat.pet() && paraFormat.pgg() != null) {
                ColumnLayoutMode verticalAlignment = paraFormat.pgg().iug();
                foreach (LayoutNode node in this.pay.iuu()) {
                    if (verticalAlignment != ColumnLayoutMode.None && node.iug() == ColumnLayoutMode.None) {
                        node.itc(verticalAlignment);
                    }
                    paraFormat.pgg().iuu().ivl(node);
                }
                this.pay.iuu().Clear();
            }
        }
    }

    private void AlignLine(LayoutNode A_0) {
        bool flag = false;
        bool flag2 = false;
        int count = A_0.iuu().Count;
        A_0.iud(this.pai());

        ParagraphLayoutInfo paraInfo = A_0.iut().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutInfo;
        // A frame with pfi set uses pfi + FrameWidthEx as the right edge; otherwise the right edge
        // of ozy's tpt rectangle is used.
        if (A_0.iut() is Paragraph && ((paraInfo as FrameLayoutInfo).abdm() && ((A_0.iut().__n6b86b273ff34fce19d6b804e() as FrameLayoutInfo).pfi() != float.MinValue))) {
            A_0.itb((paraInfo as FrameLayoutInfo).pfi() + (A_0.iut() as Paragraph).Format.FrameWidthEx);
        } else {
            A_0.itb(this.ozy.tpt().Right);
        }

        Paragraph paragraph = null;
        bool flag3;
        // num2 starts as the free space reported by ems, and the steps below correct it before
        // alignment uses it.
        SplitMode alignment = (SplitMode)((paraInfo != null) ? paraInfo.pdt() : 0);
        double num2 = this.pai().ems(A_0);

        PointF location = A_0.iup().Location;
        // If the line does not start where its first child does, the location of the first inline
        // child is used. Text boxes, OLE objects and pictures count only when they are inline.
        if (count > 0 && A_0.iup().Location != A_0.iuu()[0].iup().Location) {
            foreach (LayoutNode node in A_0.iuu()) {
                if ((!(node.iut() is TextBoxObject) || (node.iut() as TextBoxObject).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
                    && (!(node.iut() is DocOleObject) || (node.iut() as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
                    && (!(node.iut() is DocPicture) || (node.iut() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)) {
                    location = node.iup().Location;
                    break;
                }
            }
        }

        RectangleF lineBounds = new RectangleF(location, new SizeF((float)(A_0.iup().Width + num2), A_0.iup().Height));
        FloatingEntry floatingEntry = this.pai().eip().lkg(lineBounds, this.ozu.iut());
        // A wrapping entry (not Inline, Behind or InFrontOfText) lying to the right of the line
        // start limits the space to the gap before its left edge. Example: line right 300, last
        // child right 280, entry at 320 inside pga().Right; num2 becomes 20 and then 320 - 280 =
        // 40. If pga().Right lies left of the entry, the original space is restored.
        if (!floatingEntry.hjo().IsEmpty && floatingEntry.hjq().hja() != TextWrappingStyle.Inline
            && floatingEntry.hjq().hja() != TextWrappingStyle.Behind && floatingEntry.hjq().hja() != TextWrappingStyle.InFrontOfText) {
            if (floatingEntry.hjo().X > A_0.iup().X) {
                double originalSpace = num2;
                float lastRight = A_0.iuu()[this.pai().emd(A_0.iuu(), A_0.iuu().ivj(), false)].iup().Right;
                num2 = floatingEntry.hjo().X - A_0.iup().Right;
                if (floatingEntry.hjo().X > lastRight) {
                    if (paraInfo.pga().Right >= floatingEntry.hjo().X) {
                        num2 = floatingEntry.hjo().X - lastRight;
                    }
                    else {
                        num2 = originalSpace;
                    }
                }
            }
        }

        paragraph = this.GetCurrentParagraph();
        // When __n4b227777d4dd1fc61c6f884f holds and FrameWidth is zero, all free space is
        // dropped.
        if (paragraph != null && this.__n4b227777d4dd1fc61c6f884f(paragraph) && paragraph.Format.FrameWidth == 0) {
            num2 = 0.0;
        }

        // Negative space is clamped to zero before alignment.
        if (num2 < 0.0) {
            num2 = 0.0;
        }

        // Compression is the default and is skipped only when the owning section's
        // CharacterSpacingControl is doNotCompress.
        WelriTec.CharacterSpacing characterSpacing = WelriTec.CharacterSpacing.compressPunctuation;
        flag3 = false;
        if (paragraph != null) {
            Section section = this.GetOwnerSection(paragraph);
            if (section != null) {
                characterSpacing = section.PageSetup.CharacterSpacingControl;
            }
            if (alignment == SplitMode.Justify && paragraph != null) {
                // For Justify, flag is set when the line is neither Splitted nor
                // SplittedOfLineBreak, has children, and the first child's iuo is false.
                if (A_0.iun() != "Splitted" && A_0.iun() != "SplittedOfLineBreak" && A_0.iuu().Count > 0 && !A_0.iuu()[0].iuo()) {
                    flag = true;
                }
            }
            // flag3 is simply the inverse of znd.
            flag3 = (paragraph.Document.Settings.zmc().znd() ? false : true);
            if (alignment == SplitMode.Justify && A_0.iun() == "SplittedOfLineBreak" && !flag3) {
                flag2 = true;
            }
        }
        if (characterSpacing != WelriTec.CharacterSpacing.doNotCompress) {
            this.CompressPunctuation(A_0);
        }

        if (!this.IsTableOfContentsParagraph(paragraph)) {
            // Table of contents paragraphs skip this switch. Otherwise alignment runs when neither
            // flag is set, or when flag is set on a paragraph that ends a section but not the
            // document and flag3 is true. Alignment values other than the four listed leave
            // positions unchanged.
            if (!(flag2 || flag) || (flag && paragraph.IsEndOfSection && !paragraph.IsEndOfDocument && flag3)) {
                switch (alignment) {
                    case SplitMode.Center:
                        A_0.itc(this.pai(), num2);
                        break;
                    case SplitMode.Right:
                        A_0.ite(this.pai(), num2);
                        break;
                    case SplitMode.Justify:
                    case SplitMode.Distribute:
                        int num3 = 0;
                        // itc returns through num3 the first index from which children get the
                        // alignment mode and have their bounds rewritten; the following child is
                        // rewritten as well when there is one.
                        A_0.itc(this.pai(), num2, ref num3);
                        int i = num3;
                        while (i < A_0.iuu().Count) {
                            A_0.iuu()[i].itc(alignment);
                            LayoutNode current = A_0.iuu()[i];
                            float x = A_0.iuu()[i].iup().X;
                            float y = A_0.iuu()[i].iup().Y;
                            float width = A_0.iuu()[i].iup().Width;
                            current.ite(new RectangleF(x, y, width, A_0.iuu()[i].iup().Height));
                            if (i < A_0.iuu().Count - 1) {
                                LayoutNode next = A_0.iuu()[i + 1];
                                float x2 = A_0.iuu()[i + 1].iup().Location.X;
                                float y2 = A_0.iuu()[i + 1].iup().Location.Y;
                                float width2 = A_0.iuu()[i + 1].iup().Width;
                                next.ite(new RectangleF(x2, y2, width2, A_0.iuu()[i + 1].iup().Height));
                            }
                            i++;
                        }
                        break;
                }
            }
        }

        // Runs only when lkk holds exactly two entries, lki is true and itj has been set, that is,
        // it is not float.MinValue.
        if (this.pai().eip().lkk().Count == 2 && this.pai().eip().lki()) {
            if (A_0.itj() != float.MinValue) {
                this.pai().eip().lkj(false);
                RectangleF rectangleF = this.pai().eip().lkk().ivn(0).iup();
                float val = rectangleF.Bottom;
                float top = this.pai().eip().llc().Margins.Top;
                float num4 = A_0.itj();
                // Example: itj 130 and a larger-of-bottom-and-top-margin of 100 give num5 30. With
                // esf 12, num6 is 6 and 30 / 12 truncates to 2, so the shift is esc when 6 lies
                // between ery and 12, otherwise |esc - 6|. When num5 is below esf, the shift is
                // esf - num5.
                float num5 = num4 - Math.Max(val, top);
                double num6 = (double)num5 % (double)A_0.ita().esf();
                double num7 = 0.0;
                if ((int)num6 > 0) {
                    if ((int)((double)num5 / (double)A_0.ita().esf()) == 0) {
                        num7 = (double)A_0.ita().esf() - (double)num5;
                        A_0.ite(0.0, num7, true);
                    }
                    else {
                        if (num6 >= (double)A_0.ita().ery() && num6 <= (double)A_0.ita().esf()) {
                            num7 = (double)A_0.ita().esc();
                            A_0.ite(0.0, num7, true);
                        }
                        else {
                            num7 = (double)Math.Abs(A_0.ita().esc() - num6);
                            A_0.ite(0.0, num7, true);
                        }
                    }
                    this.ozy.tpi((double)A_0.iup().Bottom);
                }
            }
        }
    }

    /// <summary>
    /// Each child not marked by itw moves left by the running total and then adds half its ka
    /// (text) or mos (inline object) to that total. Example: two text children with ka 10 each move
    /// by 0 and by 5.
    /// </summary>
    private void CompressPunctuation(LayoutNode A_0) {
        float num = 0;
        A_0.itc((WelriTec.Fields.TextRange)null, this.pai());
        for (int i = 0; i < A_0.iuu().Count; i++) {
            if (!A_0.iuu()[i].itw()) {
                A_0.iuu()[i].ite(-num, 0d, true);
                if (A_0.iuu()[i].iut() is WelriTec.Fields.TextRange) {
                    num += (A_0.iuu()[i].iut() as WelriTec.Fields.TextRange).ka() / 2f;
                }
                else if (A_0.iuu()[i].iut() is InlineObjectLayout) {
                    num += (A_0.iuu()[i].iut() as InlineObjectLayout).mos() / 2f;
                }
            }
        }
    }

    /// <summary>
    /// Code -4 shifts the area left by half, and codes -8 and -16 by the full amount, of either the
    /// width or the excess of A_1 over the width. Example: width 100 and A_1 140 give a shift of
    /// -20 for -4 and -40 for -8. Any other code does nothing.
    /// </summary>
    protected override void ApplyHorizontalOffset(short A_0, float A_1) {
        RectangleF rect = this.pay.iup();
        switch (A_0) {
            case -4:
                if (A_1 > rect.Width) {
                    this.pay.ite(-(A_1 - rect.Width) / 2f, 0d, false);

                }
                else {
                    this.pay.ite(-rect.Width / 2f, 0d, false);
                }
                break;
            case -16:
            case -8:
                if (A_1 > rect.Width) {
                    this.pay.ite(-(A_1 - rect.Width), 0d, false);
                }
                else {
                    this.pay.ite(-rect.Width, 0d, false);
                }
                break;
        }
    }

    /// <summary>
    /// Starts at A_0 itself and walks Owner upward, returning null if the chain ends without
    /// reaching a Section.
    /// </summary>
    private WelriTec.Section GetOwnerSection(DocumentObject A_0) {
        DocumentObject owner = A_0;
        for (; !(owner is WelriTec.Section); owner = owner.Owner) {
            if (owner.Owner == null) {
                break;
            }
        }
        return owner as WelriTec.Section;
    }

    private WelriTec.Documents.Paragraph GetCurrentParagraph() {
        if (!(this.pay.iut() is WelriTec.Documents.Paragraph)) {
            if (this.pay.iut() is CellAnchor && (this.pay.iut() as CellAnchor).cqw() is WelriTec.Documents.Paragraph) {
                return (this.pay.iut() as CellAnchor).cqw() as WelriTec.Documents.Paragraph;
            }
            return null;
        }
        return this.pay.iut() as WelriTec.Documents.Paragraph;
    }

    /// <summary>
    /// A null paragraph or one with no children is not counted. Otherwise the first child must be a
    /// TableOfContent, or a hyperlink field whose bookmark name starts with _Toc.
    /// </summary>
    internal bool IsTableOfContentsParagraph(WelriTec.Documents.Paragraph A_0) {
        if (A_0 != null && A_0.ChildObjects.FirstItem != null) {
            if ((A_0.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent) ||
                ((A_0.ChildObjects.FirstItem is WelriTec.Fields.Field) && (A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink &&
                new Hyperlink(A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName != null && new Hyperlink(A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName.StartsWith("_Toc"))) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Registration happens only when gog is set and a paragraph is found, either directly or
    /// through a cell anchor.
    /// </summary>
    override protected void ProcessOutlineParagraph() {
        this.pag();
        WelriTec.Documents.Paragraph paragraph = null;
        if (this.pay.iut() is WelriTec.Documents.Paragraph) {
            paragraph = this.pay.iut() as WelriTec.Documents.Paragraph;
        }
        else if (this.pay.iut() is CellAnchor) {
            CellAnchor anchor = this.pay.iut() as CellAnchor;
            if (anchor.cqw() is WelriTec.Documents.Paragraph) {
                paragraph = anchor.cqw() as WelriTec.Documents.Paragraph;
            }
        }

        if ((this.ozz as LayoutSettings).gog() && paragraph != null) {
            RegisterOutlineParagraph(paragraph);
        }
    }

    /// <summary>
    /// gof must also be non-empty and contain the paragraph's OutlineLevelEx, and ozu must have a
    /// positive width.
    /// </summary>
    private void RegisterOutlineParagraph(WelriTec.Documents.Paragraph A_0) {
        if ((this.ozz as LayoutSettings).gof().Count > 0) {
            int outlineLevel = A_0.Format.OutlineLevelEx;
            if ((this.ozz as LayoutSettings).gof().Contains(outlineLevel)) {
                if (this.ozu.iup().Width > 0f) {
                    this.ozz.__n5feceb66ffc86f38d952786c(this.ozu);
                }
            }
        }
    }
}
