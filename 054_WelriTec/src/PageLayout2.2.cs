/*
 * Keeps per-page layout bookkeeping. It picks the page's line-numbering index from the section
 * settings and removes footnote frames while taking their height back out of the owning paragraph,
 * row and table. It tracks shapes and note entries in de-duplicated lists. It also measures frame
 * bounds that other layout code uses to place content between the page's frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class PageLayout2 : IDisposable
{
    #region Methods
    internal void ApplyLineNumbering()
    {
        // The previous page's current section wins when present; otherwise the section is looked
        // up from this page's own frames.
        PageLayout2 previousPage = this.PreviousSection();
        Section s = (previousPage != null && previousPage.CurrentSection() != null)
            ? previousPage.CurrentSection()
            : this.FindNumberingSection();
        if (s == null)
            return;
        PageSetup pageSetup = s.PageSetup;
        // A step of zero means line numbering is off, so the page index is left untouched.
        if (pageSetup.LineNumberingStep == 0)
            return;
        int startValue = pageSetup.LineNumberingStartValue;
        // A start value of 0 is treated as 1; for example start 0 gives 1, start 5 gives 5.
        int number = startValue == 0 ? 1 : startValue;
        if (pageSetup.LineNumberingRestartMode == LineNumberingRestartMode.RestartPage)
        {
            this.PageIndex(number);
            return;
        }
        // Any other non-None mode continues the previous page's index; with no previous page it
        // falls through to the start number below.
        if (pageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None && previousPage != null)
        {
            this.PageIndex(previousPage.PageIndex());
            return;
        }
        this.PageIndex(number);
    }
    private Section FindNumberingSection()
    {
        // Frame index 2 is read, so at least three frames are required; fewer yields null.
        if (this.Frames().Count <= 2)
            return null;
        LayoutElement frame = this.Frames().ᜀ(2);
        DocumentObject docObj = this.GetOwnerDocumentObject(frame.Children().ᜀ());
        if (docObj is Section)
            return docObj as Section;
        if (docObj == null)
            return null;
        // For any owner that is not a Section, the result of its ᝎ() call is returned.
        return docObj.ᝎ();
    }
    private DocumentObject GetOwnerDocumentObject(LayoutElement lineInfo)
    {
        if (lineInfo == null)
            return null;
        // Recursion follows the first child down until an owner of one of these kinds is found;
        // sprẑ owners resolve to their parent, and a leaf with no match yields null.
        if (lineInfo.Owner() is Section || lineInfo.Owner() is WelriTec.Documents.Paragraph || lineInfo.Owner() is Table)
            return lineInfo.Owner() as DocumentObject;
        if (lineInfo.Owner() is sprẑ)
            return (lineInfo.Owner() as sprẑ).Parent() as DocumentObject;
        if (lineInfo.Children().Count > 0)
            return this.GetOwnerDocumentObject(lineInfo.Children().ᜀ());
        return null;
    }
    internal void RemoveFootnote(LayoutElement footnote)
    {
        // Only the first shape frame whose parent is the footnote is removed; the method returns
        // right after.
        for (int i = 0; i < this.ShapeFrames().Count; i++)
        {
            if (this.ShapeFrames().ᜀ(i).Parent() == footnote)
            {
                WelriTec.Documents.Paragraph owner = (footnote.Owner() as WelriTec.Fields.Footnote).OwnerParagraph;
                ChildrenLayoutConfig foot = (((WelriTec.DocumentObject)owner).ᜀ as ChildrenLayoutConfig);
                // The frame's height is subtracted from the paragraph's stored value, e.g. 40
                // minus a 12-high frame leaves 28.
                float previous = foot.cfk();
                foot.cfl(previous - this.ShapeFrames().ᜀ(i).Bounds().Height);
                // Inside a cell the same height is also taken off the row's and the table's
                // values, assuming the paragraph's owner's owner is a TableRow.
                if (owner.IsInCell)
                {
                    TableRow footnoteOfTableRowOwner = (owner.Owner.Owner as TableRow);
                    ChildrenLayoutConfig footOfTableRow = (((WelriTec.DocumentObject)footnoteOfTableRowOwner).ᜀ as ChildrenLayoutConfig);
                    float previousOfTableRow = footOfTableRow.cfk();
                    footOfTableRow.cfl(previousOfTableRow - this.ShapeFrames().ᜀ(i).Bounds().Height);
                    ChildrenLayoutConfig footOfTable = (((WelriTec.DocumentObject)footnoteOfTableRowOwner.OwnerTable).ᜀ as ChildrenLayoutConfig);
                    float previousOfTable = footOfTable.cfk();
                    footOfTable.cfl(previousOfTable - this.ShapeFrames().ᜀ(i).Bounds().Height);
                }
                // Heights are read before the frame is removed, and the line count drops by one
                // per removed frame.
                this.ShapeFrames().ᜁ(i);
                this.LineCount(this.LineCount() - 1);
                ((((WelriTec.DocumentObject)(footnote.Owner() as WelriTec.Fields.Footnote)).ᜀ as ChildrenLayoutConfig)).ᜢ(false);
                return;
            }
        }
    }

    internal void TrackElement(ShapeRegion paraLineInformation)
    {
        // Shapes holds each region once; invisible regions are additionally recorded in
        // ExtraShapes.
        if (!this.Shapes().Contains(paraLineInformation))
            this.Shapes().Add(paraLineInformation);
        if (!paraLineInformation.IsVisible)
        {
            if (!this.ExtraShapes().Contains(paraLineInformation))
                this.ExtraShapes().Add(paraLineInformation);
        }
    }
    internal void AttachNote(sprᩨ lineInfosForSectionRootNode)
    {
        // Only the first existing entry for the same element is removed before adding, so
        // re-attaching replaces rather than duplicates it.
        this.RemoveNotesFor(lineInfosForSectionRootNode.ᜄ());
        if (!this.BottomBorder().Contains(lineInfosForSectionRootNode))
            this.BottomBorder().Add(lineInfosForSectionRootNode);

    }
    internal void RemoveNotesFor(LayoutElement sectionLineInfo)
    {
        int count = this.BottomBorder().Count;
        for (int i = 0; i < count; i++)
        {
            // This lookup uses Equals, while UntrackNoteFor compares with reference equality.
            if (this.BottomBorder()[i].ᜄ().Equals(sectionLineInfo))
            {
                this.BottomBorder().RemoveAt(i);
                return;
            }
        }
    }

    internal void UntrackElement(LayoutElement lineInfo)
    {
        int count = this.Shapes().Count;
        for (int i = 0; i < count; i++)
        {
            // Matches by the shape's row against the element's owner; only the first match is
            // removed, which is why the loop breaks after changing the list.
            if (this.Shapes()[i].Row() == lineInfo.Owner())
            {
                ShapeRegion paraLineInfo = this.Shapes()[i];
                this.Shapes().Remove(paraLineInfo);
                if (this.ExtraShapes().Contains(paraLineInfo))
                    this.ExtraShapes().Remove(paraLineInfo);
                break;
            }
        }
    }

    internal void TrackNote(sprᩨ firstLineInfoForStoryRange)
    {
        if (!this.TopBorder().Contains(firstLineInfoForStoryRange))
        {
            this.TopBorder().Add(firstLineInfoForStoryRange);
        }
    }

    internal void UntrackNoteFor(LayoutElement ownerLineInfo)
    {
        int count = this.TopBorder().Count;
        for (int i = 0; i < count; i++)
        {
            if (this.TopBorder()[i].ᜄ() == ownerLineInfo)
            {
                this.TopBorder().RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Unlike AttachNote, this adds without removing an earlier entry for the same element.
    /// </summary>
    internal void AddNote(sprᩨ secionLineInfo)
    {

        {
            if (!this.BottomBorder().Contains(secionLineInfo))
            {
                this.BottomBorder().Add(secionLineInfo);
            }
        }
    }
    internal float GetFirstPageBottom()
    {
        // Returns zero with no frames or a zero-height first frame; otherwise the first frame's
        // bottom edge.
        if (this.frames.Count == 0)
            return 0f;
        RectangleF headerFooterBounds = (this.frames.ᜀ(0).Bounds());
        if (headerFooterBounds.Height == 0f)
            return 0f;
        RectangleF ownerBoundsRelativeToPage = (this.frames.ᜀ(0).Bounds());
        return ownerBoundsRelativeToPage.Bottom;
    }

    internal float GetLowestTableBottom()
    {
        // When the settings value is 15, the first frame's bottom is used instead; this cast
        // requires frame 0 to exist and be owned by a HeaderFooter.
        if ((this.frames.ᜀ(0).Owner() as HeaderFooter).Document.Settings.ᜂ() == 15)
            return this.GetFirstPageBottom();

        float maxHeightUppperRightBoundingBox = 0f;
        // Tables with text wrapping are skipped; the result is the lowest bottom of the other
        // children, or 0 if none remain.
        foreach (LayoutElement lineInfoAsShape in this.frames.ᜀ(0).Children())
        {
            if (lineInfoAsShape.Owner() is Table && (lineInfoAsShape.Owner() as Table).TableFormat.WrapTextAround)
                continue;
            maxHeightUppperRightBoundingBox = Math.Max(maxHeightUppperRightBoundingBox, lineInfoAsShape.Bounds().Bottom);
        }

        return maxHeightUppperRightBoundingBox;
    }

    internal float GetRemainingPageHeight()
    {
        // Measures from the second frame's top to the page bottom, e.g. page height 842 and top
        // 800 give 42; a missing frame, or one with no height and no children, gives 0.
        if (this.frames.Count <= 1)
            return 0f;
        RectangleF footerBound = (this.frames.ᜀ(1).Bounds());
        if (footerBound.Height <= 0f && this.frames.ᜀ(1).Children().Count <= 0)
            return 0f;
        SizeF pageSize = this.pageSetup.PageSize;
        return (pageSize.Height - footerBound.Top);

    }

    internal float GetBottomBefore(IRenderSurface surface)
    {
        float maxBottom = 0f;
        if (this.Shapes().Count > 0)
        {
            this.Shapes().ᜀ();
            foreach (ShapeRegion objLineInfo in this.Shapes())
            {
                // The shape whose row is the given surface is excluded; a null surface excludes
                // nothing, and no shapes yields 0.
                if (surface != null && objLineInfo.Row() != null && surface == objLineInfo.Row())
                    continue;
                maxBottom = Math.Max(maxBottom, objLineInfo.Bounds.Bottom);
            }
        }

        return maxBottom;
    }
    #endregion
}
