/*
 * Decides how layout continues after one entity, passed as A_0, has been measured. The outcome
 * goes into crw as Breaked, Splitted or Unknown, and some branches also reset crx, cry or crz or
 * restart paragraph layout at a chosen item. The branches are tried in a fixed order: breakable
 * boxes first, then wrapped tables at a section start that overflow the page, then pulling the
 * previous column's trailing lines of the same paragraph forward, then pending breaks and
 * overflowing top-level paragraphs. ExceedsPageBottom and IsFirstInSection are the helper tests
 * these branches use.
 */
using System.Collections.Generic;
using System.Drawing;
using Spire.Layouting;

internal partial class DocumentLayouter2 : TableLayoutBase {
/// <summary>
/// Each branch that handles the entity returns early. Only when none applies does the method fall
/// through and set jtt.
/// </summary>
protected virtual void LayoutEntity(TableLayoutBase A_0) {
    if (A_0.cso().IsBreakable) {
        crw = LayoutState.Breaked;
        return;
    }
    // Applies only when crz belongs to a Section, and crz already has children or
    // csn().nrt().scm() holds more than two entries.
    if (IsFirstInSection() && A_0.csr() is WelriTec.Table &&
        (crz.Children.Count > 0 || csn().nrt().scm().Count > 2)) {
        WelriTec.Table table = A_0.csr() as WelriTec.Table;
        if (!table.IsFrame && table.TableFormat.WrapTextAround && table.DontBreakWrappedTables) {
            RectangleF tableBounds = A_0.cso().Bounds;
            SizeF pageSize = table.biz().PageSetup.PageSize;
            // Example: page height 800, crz height 100 and content height 200 leave 500, so a
            // table 520 high does not fit.
            if (tableBounds.Height > pageSize.Height - crz.Bounds.Height - ComputeContentHeight()) {
                int rowCount = crz.Children.Count;
                LayoutItem splitItem = SplitRowFrom(crz.Children.cxf().Container, crz, rowCount - 1);
                // If SplitRowFrom changed crz's child count or returned a SplitPoint, layout
                // restarts from that split. Otherwise it restarts at the table itself, with
                // wrapping reapplied to its box.
                if (crz.Children.Count != rowCount || splitItem is SplitPoint) {
                    BeginParagraphLayout(splitItem);
                } else {
                    BeginParagraphLayout((LayoutItem)(A_0.csr() as PositionedElement));
                    ApplyTextWrapping(A_0.cso(), true);
                }
                crw = LayoutState.Splitted;
                return;
            }
        }
    }
    ReflowLines(A_0);
    bool advanced = AdvanceCursor();
    // All of these must hold: more than one entry in nqx, exactly two in nrt().scm(), an element
    // that is a LayoutContainer over a Paragraph, and ipk() true on its ParagraphLayoutBox.
    if (csn().nqx().Count > 1 && csn().nrt().scm().Count == 2 &&
        A_0.csr() is LayoutContainer &&
        (A_0.csr() as LayoutContainer).oyz() is WelriTec.Documents.Paragraph &&
        (A_0.csr().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).ipk()) {
        // Takes the second-to-last entry of nqx.
        LayoutBox3 previousColumn = csn().nqx()[csn().nqx().Count - 2].sdv();
        if (previousColumn != null) {
            int lineCount = previousColumn.Children.Count;
            // The code needs at least one child here, because a Count of 0 would give index -1.
            LayoutBox3 lastLine = previousColumn.Children[lineCount - 1];
            WelriTec.Documents.Paragraph currentParagraph =
                (A_0.csr() as LayoutContainer).oyz() as WelriTec.Documents.Paragraph;
            WelriTec.Documents.Paragraph lastParagraph = lastLine.Container as WelriTec.Documents.Paragraph;
            if (lastParagraph == null && lastLine.Container is LayoutContainer)
                lastParagraph = (lastLine.Container as LayoutContainer).oyz() as WelriTec.Documents.Paragraph;
            // Goes on only if the last line belongs to the same paragraph, is wider and taller
            // than 1, and has no trailing break.
            if (lastParagraph != null && lastParagraph == currentParagraph &&
                lastLine.Bounds.Width > 1f && lastLine.Bounds.Height > 1f && !lastLine.HasTrailingBreak) {
                WelriTec.Section section = previousColumn.Container as WelriTec.Section;
                if (section == null && previousColumn.Container is LayoutContainer)
                    section = (previousColumn.Container as LayoutContainer).oyz() as WelriTec.Section;
                int currentChildCount = A_0.cso().Children.Count;
                int lastChildCount = lastLine.Children.Count;
                // One side must hold exactly one child.
                if (currentChildCount == 1 || lastChildCount == 1) {
                    LayoutItem item = lastLine.Container;
                    // With three or more children, only the last child is detached from the line.
                    // A new container then starts at lastParagraph's index in the section. crz
                    // gets its footnote pass and is cleared, and layout restarts at crz's location
                    // with size xnc().Size.
                    if (lastLine.Children.Count >= 3) {
                        item = lastLine.Children[lastLine.Children.Count - 1].Container;
                        LayoutBox3 lastChild = lastLine.Children[lastLine.Children.Count - 1];
                        ApplyFootnoteLayout(lastChild, false);
                        lastLine.Children.cxg(lastLine.Children.Count - 1);
                        LayoutContainer container = new LayoutContainer((DocumentContext2)section, item,
                            section.WidgetObjectCollection.IndexOf(lastParagraph));
                        RectangleF bounds = new RectangleF(crz.Bounds.Location, A_0.csm().xnc().Size);
                        cry = container;
                        crx = container;
                        PositionFrameOffset(0);
                        crw = LayoutState.Unknown;
                        ApplyFootnoteLayout(crz, true);
                        crz = null;
                        this.csu(bounds);
                        return;
                    }
                    float height = A_0.cso().Bounds.Height + lastLine.Bounds.Height;
                    if (height < A_0.csm().xnc().Height) {
                        // The last line leaves the previous column, and its wrapping and footnotes
                        // are undone, before earlier lines are examined.
                        previousColumn.Children.cxg(lineCount - 1);
                        ApplyTextWrapping(lastLine, false);
                        ApplyFootnoteLayout(lastLine, false);
                        lineCount = previousColumn.Children.Count;
                        List<LayoutBox3> movedLines = new List<LayoutBox3>();
                        float movedHeight = 0f;
                        // Walks upward from the new last line and collects lines whose
                        // ParagraphLayoutBox reports ipe(). It stops at the first line that does
                        // not.
                        for (int i = lineCount - 1; i >= 0; i--) {
                            LayoutBox3 line = previousColumn.Children[i];
                            ParagraphLayoutBox lineBox =
                                line.Container.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox;
                            if (lineBox == null || !lineBox.ipe())
                                break;
                            movedLines.Add(line);
                            movedHeight += line.Bounds.Height;
                        }
                        // Lines move only if at least one but not every line was collected and the
                        // total still fits. Example: 60 plus 30 is 90, which is below 100.
                        if (movedLines.Count > 0 && movedLines.Count < lineCount &&
                            height + movedHeight < A_0.csm().xnc().Height) {
                            // movedLines was filled bottom-up, so its last entry is the topmost
                            // moved line, and its paragraph becomes the restart point.
                            LayoutBox3 firstMoved = movedLines[movedLines.Count - 1];
                            WelriTec.Documents.Paragraph movedParagraph =
                                firstMoved.Container as WelriTec.Documents.Paragraph;
                            if (movedParagraph == null && firstMoved.Container is LayoutContainer)
                                movedParagraph = (firstMoved.Container as LayoutContainer).oyz() as WelriTec.Documents.Paragraph;
                            item = firstMoved.Container;
                            lastParagraph = movedParagraph;
                            foreach (LayoutBox3 line in movedLines) {
                                previousColumn.Children.cxl(line);
                                ApplyTextWrapping(line, false);
                                ApplyFootnoteLayout(line, false);
                            }
                            height += movedHeight;
                        }
                        movedLines.Clear();
                        // Restarts the same way as the three-child case, but first marks the
                        // item's ParagraphLayoutBox with iop(true).
                        if (height < A_0.csm().xnc().Height) {
                            LayoutContainer container = new LayoutContainer((DocumentContext2)section, item,
                                section.WidgetObjectCollection.IndexOf(lastParagraph));
                            (item.__n6b86b273ff34fce19d6b804e() as ParagraphLayoutBox).iop(true);
                            RectangleF bounds = new RectangleF(crz.Bounds.Location, A_0.csm().xnc().Size);
                            cry = container;
                            crx = container;
                            PositionFrameOffset(0);
                            crw = LayoutState.Unknown;
                            ApplyFootnoteLayout(crz, true);
                            crz = null;
                            this.csu(bounds);
                            return;
                        }
                    }
                }
            }
        }
    }
    // crx is cleared only when jtx wraps a TableCell and AdvanceCursor returned false.
    if (jtx() is LayoutContainer && (jtx() as LayoutContainer).oyz() is WelriTec.TableCell && !advanced)
        crx = null;
    // With a pending jty, crz is relabelled and layout restarts at jty as Splitted.
    if (A_0.csl().__n6b51d431df5d7f141cbececc() && jty() != null) {
        crz.Label = WelriTec.Collections.ColumnCollection.b("", 4);
        BeginParagraphLayout(jty());
        crw = LayoutState.Splitted;
        return;
    }
    // Handles a Break or Table that is not inside a table cell. Without jty, a container is opened
    // at one before jtx's position.
    if (A_0.csl().__n8527a891e224136950ff32ca() && !IsBreakInTableCell(A_0.csr()) &&
        (A_0.csr() is WelriTec.Break || A_0.csr() is WelriTec.Table)) {
        if (jty() == null)
            crx = new LayoutContainer(jtx(), A_0.csr(), jtx().__n5feceb66ffc86f38d952786c() - 1);
        else
            BeginParagraphLayout(jty());
        // Splitted when jty directly follows a Table, Breaked otherwise.
        if (jty() != null && (jty() as WelriTec.DocumentObject).PreviousSibling is WelriTec.Table)
            crw = LayoutState.Splitted;
        else
            crw = LayoutState.Breaked;
        return;
    }
    // Returns whether or not the paragraph overflows, so jtt stays unchanged on this path.
    if (jty() is WelriTec.Documents.Paragraph && IsTopLevelParagraph(jty() as WelriTec.Documents.Paragraph)) {
        RectangleF paragraphBounds =
            this.csu((WelriTec.DocumentObject)(jty() as WelriTec.Documents.Paragraph), csd.xne());
        if (ExceedsPageBottom(paragraphBounds) && !csn().nvk()) {
            (cse as LayoutContext).iiq(default(RectangleF));
            BeginParagraphLayout(jty());
            crw = LayoutState.Splitted;
        }
        return;
    }
    if (!jtt)
        jtt = true;
}
/// <summary>
/// Both height and bottom must exceed csd.xne() after rounding to two decimals. Example: 500.004
/// and 500.001 both round to 500.00, so this returns false.
/// </summary>
private bool ExceedsPageBottom(System.Drawing.RectangleF A_0) {
    return System.Math.Round((double)A_0.Height, 2) >
               System.Math.Round((double)csd.xne().Height, 2) &&
           System.Math.Round((double)A_0.Bottom, 2) >
               System.Math.Round((double)csd.xne().Bottom, 2);
}
/// <summary>
/// Does nothing when A_1 is null or ipm() is false. Otherwise it clears the flag through iop(false)
/// and sets KeepTogether on A_0's box when that box exists.
/// </summary>
private void PrepareLayoutState(TableLayoutBase A_0, LayoutBox A_1) {
    if (A_1 == null || !A_1.ipm())
        return;
    A_1.iop(false);
    if (A_0.cso() != null)
        A_0.cso().KeepTogether = true;
}
/// <summary>
/// True when crz.Container is a Section, or is a LayoutContainer whose oyz() is a Section. crz must
/// not be null.
/// </summary>
private bool IsFirstInSection() {
    object temp = crz.Container;
    if (temp is WelriTec.Section) {
        return true;
    } else {
        if (crz.Container is LayoutContainer) {
            temp = 
                (crz.Container as LayoutContainer).oyz();
            if (temp is WelriTec.Section) {
                return true;
            }
        }
    }
    return false;}
}
