internal partial class BodyLayouter : LayoutBase {
    /// <summary>
    /// Finds the paragraph that carries the frame settings. A plain paragraph is used directly, and
    /// a ParagraphHolder is used through its cdf() item. A table is checked last, so its first
    /// paragraph of the first cell of the first row replaces either earlier result. That lookup
    /// assumes the table has at least one row, cell and paragraph. The height clamp and the final
    /// placement both need this paragraph and are skipped when it stays null.
    /// </summary>
    private void LayoutFrameContent(Spire.Layouting.FrameLayoutState state, LayoutNode node) {
        WelriTec.Documents.Paragraph paragraph = null;
        // A null node or the None state leaves nothing to lay out, so the method exits before
        // touching the node.
        if (node == null || state == Spire.Layouting.FrameLayoutState.None) {
            return;
        }
        if (node.gbv() is WelriTec.Documents.Paragraph) {
            paragraph = node.gbv() as WelriTec.Documents.Paragraph;
        } else if (node.gbv() is ParagraphHolder && (node.gbv() as ParagraphHolder).cdf() is WelriTec.Documents.Paragraph) {
            paragraph = (node.gbv() as ParagraphHolder).cdf() as WelriTec.Documents.Paragraph;
        }
        if (node.gbv() is WelriTec.Table) {
            paragraph = (node.gbv() as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0];
        }
        // gcc(node) runs before gcb() is read below, so the bounds checked against the frame
        // height already include this node.
        jfc().cve().gcc(node);
        // The clamp only applies when the node's first child wraps a paragraph and a frame
        // paragraph was found above.
        if (node.gba().Count > 0 && node.gba()[0].gbv() is WelriTec.Documents.Paragraph && paragraph != null) {
            if (paragraph.Format.IsFrame && paragraph.Format.FrameHeightRule == WelriTec.FrameSizeRule.Exact) {
                System.Drawing.RectangleF bounds = jfc().cve().gcb();
                // Both sides are rounded to two decimals, so a float difference below 0.005 does
                // not count as overflowing the exact frame height.
                if (System.Math.Round((double)bounds.Height, 2) > System.Math.Round((double)paragraph.Format.FrameHeightEx, 2)) {
                    float frameHeight = paragraph.Format.FrameHeightEx;
                    System.Drawing.RectangleF current = jfc().cve().gcb();
                    float height = frameHeight - current.Height;
                    int index = 0;
                    int count = node.gba().Count;
                    // Each child keeps its location and width, but its height is set to the frame
                    // height minus the current bounds height.
                    while (index < count) {
                        var child = node.gba()[index];
                        var childBounds = child.gbu();
                        child.gbj(new System.Drawing.RectangleF(childBounds.Location, new System.Drawing.SizeF(childBounds.Width, height)));
                        index++;
                    }
                }
            }
        }
        // Placement waits for the Layouted state, so frames still being measured are not moved.
        if (state == Spire.Layouting.FrameLayoutState.Layouted && paragraph != null && paragraph.Format.IsFrame) {
            PlaceFrame(paragraph);
        }
    }
    /// <summary>
    /// The bounds and a wrapping style are added to jft and jfu before any early return. Those two
    /// lists therefore grow even for in-cell paragraphs that later stop without registering a
    /// floating item.
    /// </summary>
    private void ApplyTextWrapping(WelriTec.Documents.Paragraph paragraph, System.Drawing.RectangleF bounds) {
        WelriTec.DocumentObject owner = null;
        WelriTec.Formatting.ParagraphFormat format = null;
        System.Drawing.RectangleF frameBounds = new System.Drawing.RectangleF();
        FloatingItemInfo item = null;
        System.Drawing.RectangleF wrapBounds;
        float horizontal = 0;
        float vertical = 0;
        if (paragraph == null) {
            return;
        }
        jft.Add(bounds);
        if (paragraph.Format.WrapFrameAround) {
            jfu.Add(WelriTec.Documents.TextWrappingStyle.Square);
        } else {
            jfu.Add(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
        }
        owner = paragraph;
        // For a paragraph in a cell, the owner chain is walked up to the nearest Table. Nothing
        // more is registered when no table is found or when that table already wraps text around
        // itself.
        if (paragraph.IsInCell) {
            while (owner != null && !(owner is WelriTec.Table)) {
                owner = owner.Owner;
            }
            if (!(owner is WelriTec.Table)) {
                return;
            }
            if ((owner as WelriTec.Table).TableFormat.WrapTextAround) {
                return;
            }
        }
        format = paragraph.Format;
        frameBounds = jfo(paragraph, bounds);
        // With an exact width rule, the width comes from jfo's frame bounds. Outside a cell the X
        // position is taken from them too, while inside a cell the original location is kept.
        if (paragraph.Format.FrameWidthRule == WelriTec.FrameSizeRule.Exact) {
            if (paragraph.IsInCell) {
                bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(frameBounds.Width, bounds.Height));
            } else {
                bounds = new System.Drawing.RectangleF(new System.Drawing.PointF(frameBounds.X, bounds.Y), new System.Drawing.SizeF(frameBounds.Width, bounds.Height));
            }
        }
        item = new FloatingItemInfo();
        wrapBounds = bounds;
        // The stored distances are divided by 20, so a horizontal value of 180 gives 9.
        if (format.FrameHorizontalDistanceFromText != 0) {
            horizontal = format.FrameHorizontalDistanceFromText / 20f;
        } else {
            horizontal = 0;
        }
        if (format.FrameVerticalDistanceFromText != 0) {
            vertical = format.FrameVerticalDistanceFromText / 20f;
        } else {
            vertical = 0;
        }
        // The padding is applied on both sides. For example, X 100 and width 200 with padding 9
        // become X 91 and width 218, and the vertical padding works the same way.
        wrapBounds = new System.Drawing.RectangleF(wrapBounds.X - horizontal, wrapBounds.Y - vertical, wrapBounds.Width + horizontal * 2, wrapBounds.Height + vertical * 2);
        item.fba(wrapBounds);
        item.fba(true);
        // Square wrapping needs WrapFrameAround together with either a width rule other than
        // AtLeast or a drop cap position. Every other case falls back to TopAndBottom, and both
        // branches use wrapping type Both.
        if (format.WrapFrameAround && (paragraph.Format.FrameWidthRule != WelriTec.FrameSizeRule.AtLeast || paragraph.Format.DropCapPosition != DropCapPosition2.None)) {
            item.fbb().fap(WelriTec.Documents.TextWrappingStyle.Square);
            item.fbb().fap(WelriTec.Documents.TextWrappingType.Both);
        } else {
            item.fbb().fap(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
            item.fbb().fap(WelriTec.Documents.TextWrappingType.Both);
        }
        jfc().csn().hmk(item);
    }
    protected virtual void ResetLayout(short index) {
    }
    /// <summary>
    /// The shift uses the exact frame height when one is set, and otherwise the current bounds
    /// height. A FrameY of -20 or -12 moves the bounds up by the full height, and -8 moves them up
    /// by half. For example, a height of 40 at -8 shifts by -20. Wrapping is registered afterwards,
    /// so it sees the shifted bounds.
    /// </summary>
    private void PlaceFrame(WelriTec.Documents.Paragraph paragraph) {
        float height = 0;
        short position;
        var bounds = jfc().cve().gcb();
        var format = paragraph.Format;
        if (format.IsFrame && format.FrameHeightRule == WelriTec.FrameSizeRule.Exact) {
            height = format.FrameHeightEx;
        } else {
            height = bounds.Height;
        }
        position = format.FrameY;
        if (position == -20 || position == -12) {
            jfc().cve().gcc(0, -height, true, true);
        } else if (position == -8) {
            jfc().cve().gcc(0, -height / 2, true, true);
        }
        ApplyTextWrapping(paragraph, jfc().cve().gcb());
    }
    /// <summary>
    /// Applies the same FrameY offsets to jfr using jfr's own height, but registers no text
    /// wrapping.
    /// </summary>
    private void PlaceFrame(short position) {
        var bounds = jfr.gbu();
        if (position == -20 || position == -12) {
            jfr.gbj(0, -bounds.Height, true);
        } else if (position == -8) {
            jfr.gbj(0, -bounds.Height / 2, true);
        }
    }
    protected virtual void OnLayoutCompleted() {
    }
    /// <summary>
    /// Advances jfp only while it is a valid index before the last item. For example, with 3 items,
    /// jfp 1 becomes 2 and returns true. At jfp 2, or when jfp is already -1, it is set to -1 and
    /// the call returns false.
    /// </summary>
    protected bool TryAdvance() {
        if (jfp > -1 && jfp < jfw().Count - 1) {
            jfp++;
            return true;
        }
        jfp = -1;
        return false;
    }
    protected void CreateItemHolder(DocumentItem item) {
        // The holder captures jfp as it is now, so TryAdvance should be called first when a later
        // item is wanted.
        jep = new ParagraphHolder(jfw(), item, jfp);
    }
    /// <summary>
    /// Dispatches on the child's layout state. Unknown is only copied into jeo, and any state not
    /// listed here leaves everything unchanged.
    /// </summary>
    protected void ApplyLayoutState(LayoutBase child) {
        global::LayoutState state = child.jez();
        if (state == global::LayoutState.NotFitted) {
            LayoutPass(child);
            // For NotFitted the bounds are set after LayoutPass. For Splitted they are set before
            // LayoutFloatingItem.
            jer.gbj(WelriTec.BookmarkStart.b("", 13));
        } else if (state == global::LayoutState.Fitted) {
            LayoutSplitContent(child);
        } else if (state == global::LayoutState.Splitted) {
            jer.gbj(WelriTec.BookmarkStart.b("", 13));
            LayoutFloatingItem(child);
        } else if (state == global::LayoutState.Unknown) {
            jeo = global::LayoutState.Unknown;
        } else if (state == global::LayoutState.Breaked) {
            LayoutChildren(child);
        }
    }
    /// <summary>
    /// The default bounds come from jeu.mad(). Matching paragraphs and top-level tables use the
    /// section's ClipBounds instead, which assumes LayoutContext is a SectionLayouter. The child's
    /// result is stored in jfr for the relayout steps.
    /// </summary>
    protected virtual void BeginChildLayout(LayoutBase child) {
        System.Drawing.RectangleF bounds = jeu.mad();
        if (child.jfg() is WelriTec.Documents.Paragraph && __n4e07408562bedb8b60ce05c1(child.jfg() as WelriTec.Documents.Paragraph)) {
            bounds = (LayoutContext as SectionLayouter).ClipBounds;
        } else if (child.jfg() is WelriTec.Table && IsTopLevelTable(child.jfg() as WelriTec.Table)) {
            bounds = (LayoutContext as SectionLayouter).ClipBounds;
        }
        if (child is FloatingLayoutChecker) {
            (child as FloatingLayoutChecker).Target = this;
        }
        jfr = child.jfj(bounds);
    }
    protected void RelayoutItems(LayoutBase child) {
        System.Collections.Generic.List<LayoutNode> wrapped = null;
        int index = 0;
        System.Drawing.RectangleF restart = new System.Drawing.RectangleF();
        System.Collections.Generic.List<System.Drawing.RectangleF> regions = null;
        int regionIndex = 0;
        // The children are scanned from last to first, so the last entry in wrapped is the
        // earliest matching child. Layout restarts from that child's location, with the size taken
        // from jfb().mac().
        if (jfr.gbf() && jer.gbv() is WelriTec.Section) {
            wrapped = new System.Collections.Generic.List<LayoutNode>();
            index = jer.gba().Count - 1;
            while (index >= 0) {
                if (jfc().csn().hmk(jer.gba()[index].gbu())) {
                    wrapped.Add(jer.gba()[index]);
                }
                index--;
            }
            if (wrapped.Count <= 0) {
                return;
            }
            foreach (var node in wrapped) {
                jer.gba().Remove(node);
            }
            // The child count is reduced by the number of removed nodes, so it stays consistent
            // with jer's list.
            jga(jfz() - wrapped.Count);
            var last = wrapped[wrapped.Count - 1].gbu();
            var area = jfb().mac();
            restart = new System.Drawing.RectangleF(last.Location, area.Size);
            jeo = global::LayoutState.Unknown;
            wrapped.Clear();
            wrapped = null;
            regions = new System.Collections.Generic.List<System.Drawing.RectangleF>();
            // Regions in jft accepted by the same hmk check are dropped before jfj restarts
            // layout. This stops stale wrap areas from affecting the new pass.
            regionIndex = jft.Count - 1;
            while (regionIndex >= 0) {
                if (jfc().csn().hmk(jft[regionIndex])) {
                    regions.Add(jft[regionIndex]);
                }
                regionIndex--;
            }
            foreach (var region in regions) {
                jft.Remove(region);
            }
            regions.Clear();
            regions = null;
            jfj(restart);
            return;
        }
        bool relayout = false;
        if (jfr.gbv() is WelriTec.Section && (jfr.gbv() as WelriTec.Section).ReLayout) {
            relayout = true;
        } else if (jfr.gbv() is ParagraphHolder && (jfr.gbv() as ParagraphHolder).cdf() is WelriTec.Section && ((jfr.gbv() as ParagraphHolder).cdf() as WelriTec.Section).ReLayout) {
            relayout = true;
        }
        // A section flagged ReLayout, found directly or through a holder, keeps its location but
        // gets a zero size.
        if (relayout) {
            var current = jfr.gbu();
            jer.gbj(new System.Drawing.RectangleF(current.Location, default(System.Drawing.SizeF)));
        }
        jer.gba().gcb(jfr);
        if (jfr.gbv() is WelriTec.Break) {
            var pageBreak = jfr.gbv() as WelriTec.Break;
            // A page break whose paragraph sits in a cell sets gau(true) on jfr.
            if (pageBreak.BreakType == WelriTec.Documents.BreakType.PageBreak && pageBreak.OwnerParagraph != null && pageBreak.OwnerParagraph.IsInCell) {
                jfr.gau(true);
            }
        }
        // jfr's gbd() value is copied to jer before the frame steps run.
        jer.gau(jfr.gbd());
        LayoutFrameContent();
        LayoutFrame(child);
    }
    /// <summary>
    /// Returns false only when jfr holds a text-box table whose wrapping style is not Inline, and
    /// true in every other case.
    /// </summary>
    private bool IsTextBoxFrame() {
        WelriTec.Table table = null;
        WelriTec.Formatting.TextBoxFormat format = null;
        if (!(jfr.gbv() is WelriTec.Table)) {
            return true;
        }
        table = jfr.gbv() as WelriTec.Table;
        if (!table.IsTextBox) {
            return true;
        }
        format = table.TextBoxFormat;
        if (format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
            return true;
        }
        return false;
    }
}
