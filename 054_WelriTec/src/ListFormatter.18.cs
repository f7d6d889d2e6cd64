internal partial class ListFormatter : System.IDisposable {
    /// <summary>
    /// Closes the paragraph returned by wfl() and puts a fresh one in vwd. When a list style is
    /// active and vyk is set, the list level's paragraph and character formats are first copied
    /// into wbu and wbv. The paragraph is then either skipped or appended to the body. Its format
    /// is passed on to the new paragraph, and some colors in vwg may be restored after a snapshot
    /// copy.
    /// </summary>
    private void EndParagraph() {
        wdq = false;
        wdr.Clear();
        if (wfl().ListFormat.CurrentListStyle != null && vyk) {
            CopyParagraphFormat(wbu, wfl().ListFormat.CurrentListLevel.ParagraphFormat);
            CopyCharacterFormat(wbv, wfl().ListFormat.CurrentListLevel.CharacterFormat);
        }
        wag = 0;
        WelriTec.Interface.IParagraph paragraph = wfl();
        // This early return comes after the list formats were captured, so wbu and wbv are updated
        // even though nothing is appended and vwd is not replaced. A set wci overrides both vxl
        // and the vvf match.
        if ((vxl || vvf == WelriTec.BookmarkStart.b("", 14)) && !wci) {
            return;
        }
        // In this flag combination the paragraph is not appended to the body; text is added to way
        // instead. A new vwd is still created below, so the old paragraph's items are not carried
        // over.
        if (wax && !vxa && !wdb && wau && !wci) {
            way += WelriTec.BookmarkStart.b("", 14);
        } else {
            // EnterCellContext is skipped only when wci is set and the owner of the current body
            // vzm is a TextBox.
            if (!wci || !(vzm.Owner is WelriTec.Fields.TextBox)) {
                EnterCellContext();
            }
            AppendParagraphToBody(wfl());
        }
        vwd = new WelriTec.Documents.Paragraph(vwf);
        DisableWidowControl(vwd.Format);
        // The format is reset on the finished paragraph before the transfer, so the new paragraph
        // receives whatever the reset leaves behind.
        ResetParagraphFormat(paragraph);
        TransferParagraphFormat(paragraph, vwd);
        if (wfh() != WelriTec.BookmarkStart.b("", 14)) {
            return;
        }
        // Each color is captured from vwg only when its matching flag is set, otherwise an empty
        // RtfColor. After CopyFormatSnapshot overwrites vwg from vwi, only non-empty captured
        // colors are written back, so explicitly set colors survive the copy.
        RtfColor firstColor = vwg != null && vwg.whu ? vwg.wht : new RtfColor();
        RtfColor secondColor = vwg != null && vwg.whw ? vwg.whv : new RtfColor();
        RtfColor thirdColor = vwg != null && vwg.why ? vwg.whx : new RtfColor();
        CopyFormatSnapshot(vwi, vwg);
        if (!firstColor.GetIsEmpty()) {
            vwg.wht = firstColor;
        }
        if (!secondColor.GetIsEmpty()) {
            vwg.whv = secondColor;
        }
        if (!thirdColor.GetIsEmpty()) {
            vwg.whx = thirdColor;
        }
    }

    /// <summary>
    /// A null source or target makes this a no-op. When wfg() matches, the style is not applied,
    /// the format comes from the top of weu instead of from the source, and list settings are not
    /// imported.
    /// </summary>
    private void TransferParagraphFormat(WelriTec.Interface.IParagraph source, WelriTec.Interface.IParagraph target) {
        if (source == null || target == null) {
            return;
        }
        WelriTec.Formatting.ParagraphFormat format = source.Format;
        if (wfg() != WelriTec.BookmarkStart.b("", 10) && source.StyleName != null) {
            ((WelriTec.Interface.IStyleHolder)target).ApplyStyle(source.StyleName);
        }
        if (wfg() == WelriTec.BookmarkStart.b("", 10)) {
            // Peek leaves the entry on weu; an empty stack would throw InvalidOperationException.
            format = weu.Peek();
        }
        CopyParagraphFormat(format, target.Format);
        // Tabs are cleared after the copy, so the target ends with no tab stops whatever the
        // copied format held.
        target.Format.Tabs.Clear();
        if (source.ListFormat.CurrentListStyle != null && vyk && wfg() != WelriTec.BookmarkStart.b("", 10)) {
            target.ListFormat.ImportContainer(source.ListFormat);
        }
    }

    /// <summary>
    /// Resets the per-paragraph flags, counters, wad and the import context, then replaces vwd with
    /// a new paragraph whose format is reset.
    /// </summary>
    private void BeginNewParagraph() {
        if (vyl != null && !vzt) {
            // This reads vzt before it is cleared two lines below.
            wfb = true;
        }
        wdq = true;
        wai = false;
        wah = 0;
        wag = 0;
        wad.Clear();
        wfn(new ImportContext());
        vzt = false;
        vyk = false;
        if (wfl().Items.Count <= 0) {
            vwd = new WelriTec.Documents.Paragraph(vwf);
            DisableWidowControl(wfl().Format);
        } else {
            // The items are moved out before vwd is replaced and then re-added through AppendItem,
            // so the content survives the swap.
            WelriTec.Collections.ParagraphItemCollection items = new WelriTec.Collections.ParagraphItemCollection(vwf);
            wfl().Items.MoveItemsTo(items);
            vwd = new WelriTec.Documents.Paragraph(vwf);
            DisableWidowControl(wfl().Format);
            foreach (WelriTec.DocumentObject item in items) {
                AppendItem(item);
            }
        }
        ResetParagraphFormat(vwd.Format);
        vww = false;
        vwx = false;
        vwy = false;
        vwz = false;
        vzo = 0;
    }

    /// <summary>
    /// Resets the same counters, wad and import context as BeginNewParagraph but leaves the
    /// paragraph and its flags untouched.
    /// </summary>
    private void ResetImportState() {
        wah = 0;
        wag = 0;
        wad.Clear();
        wfn(new ImportContext());
    }

    /// <summary>
    /// Works like BeginNewParagraph but keeps wdq, wah, wag, wad and the import context. With
    /// resetFormat false, the old paragraph's formatting carries over to the new one.
    /// </summary>
    private void RestartParagraph(bool resetFormat) {
        wai = false;
        vzt = false;
        vyk = false;
        // The clone must be taken before vwd is replaced, since afterwards the old paragraph's
        // format is no longer reachable.
        WelriTec.Formatting.ParagraphFormat savedFormat = (WelriTec.Formatting.ParagraphFormat)wfl().Format.Clone();
        if (wfl().Items.Count <= 0) {
            vwd = new WelriTec.Documents.Paragraph(vwf);
            DisableWidowControl(wfl().Format);
        } else {
            WelriTec.Collections.ParagraphItemCollection items = new WelriTec.Collections.ParagraphItemCollection(vwf);
            wfl().Items.MoveItemsTo(items);
            vwd = new WelriTec.Documents.Paragraph(vwf);
            DisableWidowControl(wfl().Format);
            foreach (WelriTec.DocumentObject item in items) {
                AppendItem(item);
            }
        }
        if (resetFormat) {
            ResetParagraphFormat(vwd.Format);
        } else {
            vwd.Format.ImportContainer(savedFormat);
        }
        vww = false;
        vwx = false;
        vwy = false;
        vwz = false;
        vzo = 0;
    }

    private void HandleSectionBreak() {
        // wbm guards a one-time copy of vxo into wbn, so every later section starts from the
        // layout as it was at the first break.
        if (!wbm) {
            wbm = true;
            wbn = new PageLayout();
            CopyPageLayout(vxo, wbn);
        }
        // Nothing changes inside a row definition, where BeginRowDefinition sets vyr, or while vze
        // or vzf is set.
        if (vze || vzf || vyr) {
            return;
        }
        // On a non-matching vvf no section is created; the current one loses its columns and
        // breaks to a new page.
        if (vvf != WelriTec.BookmarkStart.b("", 13)) {
            wfn((WelriTec.Column)null);
            wfo().Columns.Columns.Clear();
            wfo().BreakCode = WelriTec.Documents.SectionBreakType.NewPage;
            return;
        }
        // A new section copies the previous page setup, becomes the target body through vzm, and
        // gets a fresh vxo seeded from wbn.
        wab++;
        WelriTec.Interface.ISection previousSection = vwe;
        vwe = new WelriTec.Section(vwf);
        CopyPageSetup(vwe, previousSection);
        vwe.PageSetup.EqualColumnWidth = true;
        vzm = vwe.Body;
        vxo = new PageLayout();
        if (wbm) {
            CopyPageLayout(wbn, vxo);
        }
        ApplyPageSetup();
        wfn((WelriTec.Column)null);
    }

    private void CopyPageLayout(PageLayout source, PageLayout target) {
        target.wju(source.wju());
        target.wjj = source.wjj;
        target.wjg = source.wjg;
        target.wjh = source.wjh;
        target.wjf = source.wjf;
        target.wje = source.wje;
        target.wji = source.wji;
        target.wjq(source.wjs());
        target.wjm = source.wjm;
        target.wjl = source.wjl;
        target.wjt(source.wjt());
        target.wjs(source.wjr());
        target.wjk = source.wjk;
        target.wjr(source.wjq());
        target.wjp = source.wjp;
    }

    /// <summary>
    /// Enters row definition mode. It pushes a fresh cell-format map and a fixed-layout row format
    /// with zero side paddings, and saves wgd() and wfa on wex and wez so that EndRowDefinition can
    /// restore them.
    /// </summary>
    private void BeginRowDefinition() {
        vyr = true;
        vyp = -1;
        vyq = -1;
        wfn(new WelriTec.Formatting.CellFormat());
        wfy().Paddings.All = 0f;
        vwp.Clear();
        was.Clear();
        vvx = new System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>();
        vwp.Push(vvx);
        wan = false;
        wfn(new WelriTec.Formatting.RowFormat());
        wfz().SetOwner(vwf);
        wfz().LayoutType = WelriTec.LayoutType.Fixed;
        wfz().Paddings.Left = 0f;
        wfz().Paddings.Right = 0f;
        was.Push(wfz());
        wex.Push(wgd());
        wey = null;
        wez.Push(wfa);
        wfa = default(CellContext);
    }

    private void EndRowDefinition() {
        vyr = false;
        int index = 0;
        // vwp and was are snapshotted before the pops below and rebuilt from these snapshots at
        // the end, so the popped entries are back on the stacks afterward.
        vwq = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>(vwp.ToArray());
        wat = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>(was.ToArray());
        vvx = vwp.Pop();
        // Map entries are paired with cells by position, not by their int key. Each width is the
        // gap between neighboring Cellx values: Cellx 1440 and 4320 give widths 1440 and 2880.
        foreach (System.Collections.Generic.KeyValuePair<int, WelriTec.Formatting.CellFormat> entry in vvx) {
            if (vyl != null) {
                ApplyCellFormat(vyl.LastRow.Cells[index], entry.Value);
                WelriTec.Formatting.CellFormat cellFormat = vyl.LastRow.Cells[index].CellFormat;
                cellFormat.TwipCellWidth = index == 0
                    ? vyl.LastRow.Cells[index].CellFormat.Cellx
                    : vyl.LastRow.Cells[index].CellFormat.Cellx - vyl.LastRow.Cells[index - 1].CellFormat.Cellx;
            }
            index++;
        }
        AdjustMergedCellWidths();
        if (was.Count > 0) {
            wfn(was.Pop());
        }
        // Row paddings are touched only when wfa reports a side padding. Each reported side is
        // taken from wgd(), and left or right falls back to the default padding when it has one.
        if (wfa.HasTopPadding() || wfa.HasBottomPadding() || wfa.HasLeftPadding() || wfa.HasRightPadding()) {
            vyl.LastRow.HasTblPrEx = true;
            if (wfa.HasTopPadding()) {
                wfz().Paddings.Top = wgd().Top;
            }
            if (wfa.HasBottomPadding()) {
                wfz().Paddings.Bottom = wgd().Bottom;
            }
            if (wfa.HasLeftPadding()) {
                wfz().Paddings.Left = wgd().Left;
            } else if (wfa.HasDefaultPadding()) {
                WelriTec.Formatting.Paddings leftPaddings = wfz().Paddings;
                System.Nullable<float> leftValue = wfa.GetDefaultPadding();
                leftPaddings.Left = leftValue.Value;
            }
            if (wfa.HasRightPadding()) {
                wfz().Paddings.Right = wgd().Right;
            } else if (wfa.HasDefaultPadding()) {
                WelriTec.Formatting.Paddings rightPaddings = wfz().Paddings;
                System.Nullable<float> rightValue = wfa.GetDefaultPadding();
                rightPaddings.Right = rightValue.Value;
            }
        }
        if (vyl != null) {
            ApplyRowFormat(vyl.LastRow, wfz());
        }
        // A fresh fixed-layout row format replaces the one just applied, and wfa and wey are
        // restored from the values saved by BeginRowDefinition.
        wfn(new WelriTec.Formatting.RowFormat());
        if (wez.Count > 0) {
            wfa = wez.Pop();
        }
        if (wex.Count > 0) {
            wey = wex.Pop();
        }
        wfz().LayoutType = WelriTec.LayoutType.Fixed;
        wfz().SetOwner(vwf);
        vyq = -1;
        vym = null;
        vwp = new System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, WelriTec.Formatting.CellFormat>>(vwq.ToArray());
        was = new System.Collections.Generic.Stack<WelriTec.Formatting.RowFormat>(wat.ToArray());
    }

    /// <summary>
    /// Caps the widths of horizontally merged cells in points at their Cellx span divided by 20,
    /// since 20 twips make a point. A span of 2000 minus 1000 gives 50, so a width of 60 drops to
    /// 50 while a width of 40 stays.
    /// </summary>
    private void AdjustMergedCellWidths() {
        for (int index = 0; index < vyl.LastRow.Cells.Count; index++) {
            WelriTec.TableCell startCell = vyl.LastRow.Cells[index].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start
                ? vyl.LastRow.Cells[index]
                : null;
            if (startCell == null) {
                continue;
            }
            // The first cell has no left neighbor, so its width is set outright to Cellx/20 rather
            // than capped.
            if (index == 0) {
                startCell.CellFormat.CellWidth = startCell.CellFormat.Cellx / 20f;
            } else if ((startCell.CellFormat.Cellx - vyl.LastRow.Cells[index - 1].CellFormat.Cellx) / 20f < startCell.CellFormat.CellWidth) {
                startCell.CellFormat.CellWidth = (startCell.CellFormat.Cellx - vyl.LastRow.Cells[index - 1].CellFormat.Cellx) / 20f;
            }
            // This scans every later cell in the row, not only the run directly after the start
            // cell, and caps each Continue cell the same way.
            for (int next = index + 1; next < vyl.LastRow.Cells.Count; next++) {
                if (vyl.LastRow.Cells[next].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
                    && (vyl.LastRow.Cells[next].CellFormat.Cellx - vyl.LastRow.Cells[next - 1].CellFormat.Cellx) / 20f < vyl.LastRow.Cells[next].CellFormat.CellWidth) {
                    vyl.LastRow.Cells[next].CellFormat.CellWidth = (vyl.LastRow.Cells[next].CellFormat.Cellx - vyl.LastRow.Cells[next - 1].CellFormat.Cellx) / 20f;
                }
            }
        }
    }
}
