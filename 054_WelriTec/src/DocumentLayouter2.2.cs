/*
 * Handles two layout cases: a text range that follows a line break clearing all wraps, and a
 * multi-column section whose trailing layout boxes must be laid out again. LayoutLineBreak
 * restarts placement below the rectangle from wrapInfo.sgz() and resets the wrap. RelayoutColumns
 * runs the base step, then walks the list from csn().nrt().scm() backwards. It removes boxes of
 * the same section, rewinds the column counters and the items cry and crx, and sets ReLayout on
 * the section so this happens once. It then calls csu with a new area.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using Spire.Layouting;
using System;

internal partial class DocumentLayouter2 : TableLayoutBase {
    /// <summary>
    /// Returns true only after moving layout below the wrap region; every other path returns false
    /// and leaves wrapInfo unchanged.
    /// </summary>
    private bool LayoutLineBreak(TableLayoutBase layout, RectangleF area, ref WrapInfo wrapInfo) {
        if (wrapInfo.sgz().IsEmpty) {
            return false;
        }
        TextRange textRange = layout.csr() as TextRange;
        if (textRange == null) {
            return false;
        }
        // A range flagged IsAddForBreak may have no Break sibling, so after the previous sibling
        // the owner paragraph's last item and then the owner empty paragraph's last item are
        // tried.
        if (!(textRange.PreviousSibling is Break) && !textRange.IsAddForBreak) {
            return false;
        }
        Break break1 = textRange.PreviousSibling as Break;
        if (break1 == null && textRange.OwnerParagraph != null) {
            break1 = textRange.OwnerParagraph.LastItem as Break;
        }
        if (break1 == null && textRange.OwnerEmptyParagraph != null) {
            break1 = textRange.OwnerEmptyParagraph.LastItem as Break;
        }
        if (break1 != null) {
            if (break1.BreakType == BreakType.LineBreak && break1.ClearType == LineBreakClear.All) {
                // The area starts at the wrap bottom and keeps the rest of the height: with Top
                // 100, Height 500 and wrap bottom 160, it spans from Y 160 with height 440.
                RectangleF rectangle = new RectangleF(area.X, wrapInfo.sgz().Bottom, area.Width, area.Height - (wrapInfo.sgz().Bottom - area.Top));
                cta(rectangle);
                wrapInfo = new WrapInfo();
                return true;
            }
        }
        return false;
    }

    protected override void RelayoutColumns() {
        base.RelayoutColumns();
        if (crz.Children().Count > 0) {
            // The section comes from the container directly, or through oyz() for a
            // LayoutContainer; any other container yields null and skips the branch.
            Section section1 = crz.Container() is Section ? crz.Container() as Section : (crz.Container() is LayoutContainer ? (crz.Container() as LayoutContainer).oyz() as Section : null);
            // Handles only sections with more than one column that are not already relaid and are
            // last or followed by a section with a real break; ReLayout set below stops this from
            // repeating.
            if (section1 != null && section1.Columns.Count > 1 && !section1.ReLayout && (section1.NextSibling == null || (section1.NextSibling is Section && (section1.NextSibling as Section).BreakCode != SectionBreakType.NoBreak))) {
                WrapInfo wrapInfo = csn().nrt().scl(crz.Bounds(), (LayoutItem)section1);
                if (!wrapInfo.sgz().IsEmpty && crz.Bounds().Width < wrapInfo.sgz().Width) {
                    List<LayoutBox3> boxes = new List<LayoutBox3>();
                    LayoutItem nextItem = null;
                    RectangleF rectangleF = default(RectangleF);
                    // Walks from the last box down to index 2, so the first two entries are never
                    // examined, and stops at the first box of another section.
                    for (int i = csn().nrt().scm().Count - 1; i > 1; i--) {
                        LayoutBox3 box = csn().nrt().scm()[i];
                        LayoutItem boxItem = null;
                        if ((object)section1 != (object)FindSectionOf(box, ref boxItem)) {
                            break;
                        }
                        wrapInfo = csn().nrt().scl(box.Bounds(), (LayoutItem)section1);
                        if (wrapInfo.sgz().IsEmpty || !(box.Bounds().Width < wrapInfo.sgz().Width)) {
                            // Clearing the next item cancels the relayout below, and the boxes
                            // collected so far stay in place.
                            nextItem = null;
                            break;
                        }
                        // Walking backwards, nextItem ends as the item of the earliest collected
                        // box, where layout resumes.
                        nextItem = boxItem;
                        boxes.Add(box);
                        rectangleF = box.Bounds();
                    }
                    int num = boxes.Count;
                    // With 3 columns, two collected boxes and nro() at 3, both checks pass; a
                    // cleared nextItem or an empty rectangle cancels the relayout.
                    bool relayout = nextItem != null && !rectangleF.IsEmpty && num <= section1.Columns.Count
                        && num < csn().nvi().__n5feceb66ffc86f38d952786c().nro();
                    if (num > 0 && relayout) {
                        foreach (LayoutBox3 box in boxes) {
                            csn().nrt().scm().cxl(box);
                        }
                    }
                    if (relayout) {
                        section1.ReLayout = true;
                        // The counters read through iiz() and nro() are lowered by the number of
                        // removed boxes, and the column picked by iiz() supplies the width plus
                        // spacing passed to nrh.
                        cse.__nd4735e3a265e16eee03f5971().iip(cse.__nd4735e3a265e16eee03f5971().iiz() - num);
                        csn().nvi().__n5feceb66ffc86f38d952786c().nrp(csn().nvi().__n5feceb66ffc86f38d952786c().nro() - num);
                        csn().nvi().__n5feceb66ffc86f38d952786c().nrh(section1.Columns[cse.__nd4735e3a265e16eee03f5971().iiz()].Width + section1.Columns[cse.__nd4735e3a265e16eee03f5971().iiz()].Space);
                        // Layout restarts at nextItem with crz cleared and the state unknown,
                        // inside the earliest box's bounds narrowed to the chosen column's width.
                        cry = nextItem;
                        crx = nextItem;
                        PositionFrameOffset(0);
                        crw = LayoutState.Unknown;
                        crz = null;
                        rectangleF.Width = section1.Columns[cse.__nd4735e3a265e16eee03f5971().iiz()].Width;
                        csu(rectangleF);
                    }
                }
            }
        }
        // Second case: the section flows into a NoBreak section, the last item in crz is the
        // section body's final child, and the content is balanced over all columns.
        if (crz != null && crz.Children().Count > 0) {
            Section section2 = crz.Container() is Section ? crz.Container() as Section : (crz.Container() is LayoutContainer ? (crz.Container() as LayoutContainer).oyz() as Section : null);
            if (section2 != null && section2.Columns.Count > 1 && !section2.ReLayout && !section2.IsColumnsBreak && section2.NextSibling is Section && (section2.NextSibling as Section).BreakCode == SectionBreakType.NoBreak) {
                DocumentObject documentObject = crz.Children()[crz.Children().Count - 1].Container() as DocumentObject;
                if (documentObject != null && section2.Body.ChildObjects.IndexOf(documentObject) == section2.Body.ChildObjects.Count - 1 && csn().nrt().scm().Count >= 2) {
                    float num2 = section2.Columns[csn().nvi().__n5feceb66ffc86f38d952786c().nro() - 1].Width;
                    float cellWidth = crz.MaxCellWidth();
                    // A width below 1, a cell width below 1, or a width other than the last
                    // column's width num2 falls back to num2.
                    float width = (crz.Bounds().Width < 1f || cellWidth < 1f || crz.Bounds().Width != num2) ? num2 : crz.Bounds().Width;
                    float area = width * crz.Bounds().Height;
                    List<LayoutBox3> movedBoxes = new List<LayoutBox3>();
                    LayoutItem nextItem = crz.Container();
                    PointF location = crz.Bounds().Location;
                    // Unlike the first case, every box of the section is collected without a width
                    // check, and location keeps the smallest X and Y seen.
                    for (int i = csn().nrt().scm().Count - 1; i > 1; i--) {
                        LayoutItem foundItem = null;
                        LayoutBox3 box = csn().nrt().scm()[i];
                        if ((object)section2 != (object)FindSectionOf(box, ref foundItem)) {
                            break;
                        }
                        float boxCellWidth = box.MaxCellWidth();
                        float boxWidth = (box.Bounds().Width < 1f || boxCellWidth < 1f || box.Bounds().Width != num2) ? num2 : box.Bounds().Width;
                        area += boxWidth * box.Bounds().Height;
                        nextItem = foundItem;
                        movedBoxes.Add(box);
                        location.X = Math.Min(location.X, box.Bounds().X);
                        location.Y = Math.Min(location.Y, box.Bounds().Y);
                    }
                    float num3 = 0f;
                    if (movedBoxes.Count > 0) {
                        foreach (LayoutBox3 box in movedBoxes) {
                            csn().nrt().scm().cxl(box);
                        }
                    } else {
                        // With no boxes to move, the content height of crz becomes a floor for the
                        // new height.
                        num3 = crz.MaxContentHeight();
                    }
                    if (nextItem != null) {
                        float totalWidth = 0f;
                        foreach (Column column in section2.Columns) {
                            totalWidth += column.Width;
                        }
                        // Area 60000 over columns totalling 400 gives 150, plus 11 is 161, taken
                        // at least num3, then plus 0.75 gives 161.75.
                        float num6 = Math.Max(area / totalWidth + 11f, num3) + 0.75f;
                        RectangleF contentBounds = new RectangleF(location, new SizeF(section2.Columns[0].Width, num6));
                        section2.ReLayout = true;
                        section2.Height = num6;
                        // Counters go back to the first column, and the new bounds start at the
                        // earliest location with the first column's width.
                        cse.__nd4735e3a265e16eee03f5971().iip(0);
                        csn().nvi().__n5feceb66ffc86f38d952786c().nrp(1);
                        csn().nvi().__n5feceb66ffc86f38d952786c().nrh(section2.Columns[0].Width + section2.Columns[0].Space);
                        cry = nextItem;
                        crx = nextItem;
                        PositionFrameOffset(0);
                        crw = LayoutState.Unknown;
                        // ApplyFrameLayout runs on crz before crz is cleared on the next line.
                        ApplyFrameLayout(crz, true);
                        crz = null;
                        csu(contentBounds);
                    }
                }
            }
        }
    }
}
