/*
 * Holds the layout state of one page within a document section: lists of frames, fields, page
 * items, shapes and border pictures, plus settings taken from the section when the layout is
 * built. Most members are get/set method pairs, and the list getters create their list on first
 * request. PreviousSection finds the neighbouring layout through the owning PageLayoutList, which
 * must first be set with Canvas(PageLayoutList). LeftMargin and RightMargin swap the two side
 * margins on odd section indexes when the document mirrors margins. ApplyPageBorders decides from
 * the border apply type whether to draw borders around the frames. Dispose empties and releases
 * what the layout holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using Color = System.Drawing.Color;
using WelriTec.Documents.Rendering;

internal partial class PageLayout2 : IDisposable {

    private ElementList frames;

    private PageSetup pageSetup;

    private HeadersFooters headersFooters;

    private HeaderFooter headerFooter;

    private ISection section;

    private int sectionIndex;

    private Image backgroundImage;

    private List<IField> headerFields;

    private List<IField> footerFields;

    private List<IField> bodyFields;

    private List<LayoutElement> pageItems;

    /// <summary>
    /// Stays Color.Empty only until the constructor copies the document background colour.
    /// </summary>
    private Color backgroundColor = Color.Empty;

    private ElementList shapeFrames;

    private ElementList sideFrames;

    private PictureItemList topBorder;

    private PictureItemList bottomBorder;

    private PictureItemList primaryBorder;

    private ShapeList shapes;

    private ShapeList extraShapes;

    /// <summary>
    /// Starts at 1 rather than 0 until PageIndex(int) assigns it.
    /// </summary>
    private int pageIndex = 1;

    private bool linkToPrevious;

    private float offset;

    private int lineCount;

    private int pageNumber;

    private DrawPageState drawState;

    private PageLayoutList canvas;

    private bool isRendering;

    private Section currentSection;

    /// <summary>
    /// Returns the layout just before this one in the canvas list. It returns null when no canvas
    /// is set, when this layout is first (index 0), or when IndexOf cannot find it (-1), since only
    /// an index above zero reaches the lookup.
    /// </summary>
    internal PageLayout2 PreviousSection()
    {
        if (Canvas() != null)
        {
            int index = Canvas().IndexOf(this);
            if (index > 0)
            {
                return Canvas()[index - 1];
            }
        }
        return null;
    }

    internal PageLayoutList Canvas()
    {
        return canvas;
    }

    internal void Canvas(PageLayoutList A_0)
    {
        canvas = A_0;
    }

    internal DrawPageState DrawState()
    {
        return drawState;
    }

    internal bool IsRendering()
    {
        return isRendering;
    }

    internal void IsRendering(bool A_0)
    {
        isRendering = A_0;
    }

    /// <summary>
    /// Created on first request with this layout passed to its constructor, so later calls share
    /// the same list until Dispose sets the field to null.
    /// </summary>
    public ElementList Frames()
    {
        if (frames == null)
        {
            frames = new ElementList(null, this);
        }
        return frames;
    }

    internal ElementList ShapeFrames()
    {
        if (shapeFrames == null)
        {
            shapeFrames = new ElementList(null, this);
        }
        return shapeFrames;
    }

    internal ElementList SideFrames()
    {
        if (sideFrames == null)
        {
            sideFrames = new ElementList(null, this);
        }
        return sideFrames;
    }

    internal int LineCount()
    {
        return lineCount;
    }

    internal void LineCount(int A_0)
    {
        lineCount = A_0;
    }

    /// <summary>
    /// Reads the unit from the owning document's settings and falls back to 11 when the section or
    /// its document is missing, for example after Dispose.
    /// </summary>
    internal byte MeasureUnit()
    {
        if (SectionRef() != null && SectionRef().Document != null)
        {
            return SectionRef().Document.Settings.MeasureUnit();
        }
        return 11;
    }

    internal HeaderFooter CurrentHeaderFooter()
    {
        return headerFooter;
    }

    internal void CurrentHeaderFooter(HeaderFooter A_0)
    {
        headerFooter = A_0;
    }

    internal int PageNumber()
    {
        return pageNumber;
    }

    internal void PageNumber(int A_0)
    {
        pageNumber = A_0;
    }

    internal bool LinkToPrevious()
    {
        return linkToPrevious;
    }

    internal void LinkToPrevious(bool A_0)
    {
        linkToPrevious = A_0;
    }

    internal float Offset()
    {
        return offset;
    }

    internal void Offset(float A_0)
    {
        offset = A_0;
    }

    internal List<IField> HeaderFields()
    {
        if (headerFields == null)
        {
            headerFields = new List<IField>();
        }
        return headerFields;
    }

    internal List<IField> FooterFields()
    {
        if (footerFields == null)
        {
            footerFields = new List<IField>();
        }
        return footerFields;
    }

    internal List<IField> BodyFields()
    {
        if (bodyFields == null)
        {
            bodyFields = new List<IField>();
        }
        return bodyFields;
    }

    internal List<LayoutElement> PageItems()
    {
        if (pageItems == null)
        {
            pageItems = new List<LayoutElement>();
        }
        return pageItems;
    }

    internal ShapeList Shapes()
    {
        if (shapes == null)
        {
            shapes = new ShapeList();
        }
        return shapes;
    }

    internal void Shapes(ShapeList A_0)
    {
        shapes = A_0;
    }

    internal ShapeList ExtraShapes()
    {
        if (extraShapes == null)
        {
            extraShapes = new ShapeList();
        }
        return extraShapes;
    }

    internal void ExtraShapes(ShapeList A_0)
    {
        extraShapes = A_0;
    }

    internal PictureItemList TopBorder()
    {
        if (topBorder == null)
        {
            topBorder = new PictureItemList();
        }
        return topBorder;
    }

    internal PictureItemList BottomBorder()
    {
        if (bottomBorder == null)
        {
            bottomBorder = new PictureItemList();
        }
        return bottomBorder;
    }

    internal PictureItemList PrimaryBorder()
    {
        if (primaryBorder == null)
        {
            primaryBorder = new PictureItemList();
        }
        return primaryBorder;
    }

    public PageSetup PageSetup()
    {
        return pageSetup;
    }

    /// <summary>
    /// Prefers the PageSetup the section holds now. Without a section it returns the one stored at
    /// construction, and after Dispose both are null.
    /// </summary>
    internal PageSetup SectionPageSetup()
    {
        if (section != null)
        {
            return section.PageSetup;
        }
        return PageSetup();
    }

    internal ISection SectionRef()
    {
        return section;
    }

    public int SectionIndex()
    {
        return sectionIndex;
    }

    public void SectionIndex(int A_0)
    {
        sectionIndex = A_0;
    }

    public int PageIndex()
    {
        return pageIndex;
    }

    public void PageIndex(int A_0)
    {
        pageIndex = A_0;
    }

    public Section CurrentSection()
    {
        return currentSection;
    }

    public void CurrentSection(Section A_0)
    {
        currentSection = A_0;
    }

    /// <summary>
    /// On odd section indexes with mirrored margins the right margin is used as the left one. For
    /// example, index 3 gives 3 % 2 == 1 and reads margins.Right, while index 2 reads margins.Left.
    /// A side equal to -0.05f yields 0. The section is only dereferenced for odd indexes, and
    /// pageSetup must be non-null in every case.
    /// </summary>
    public float LeftMargin()
    {
        float result = 0f;
        MarginsF margins = pageSetup.Margins;
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
        {
            if (margins.Right != -0.05f)
            {
                result = margins.Right;
            }
        }
        else if (margins.Left != -0.05f)
        {
            result = margins.Left;
        }
        return result;
    }

    public float RightMargin()
    {
        float result = 0f;
        MarginsF margins = pageSetup.Margins;
        // Mirror image of LeftMargin: index 1 with mirroring reads margins.Left, and a negative
        // index such as -1 gives -1 % 2 == -1, so it never mirrors.
        if (SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins)
        {
            if (margins.Left != -0.05f)
            {
                result = margins.Left;
            }
        }
        else if (margins.Right != -0.05f)
        {
            result = margins.Right;
        }
        return result;
    }

    /// <summary>
    /// A_0 and its Document must be non-null. Margins come from the PageSetup reference stored
    /// here, while SectionPageSetup reads the section each time it is called.
    /// </summary>
    public PageLayout2(ISection A_0, int A_1)
    {
        section = A_0;
        pageSetup = A_0.PageSetup;
        headersFooters = A_0.HeadersFooters;
        sectionIndex = A_1;
        IDocument document = A_0.Document;
        backgroundImage = document.Background.Image;
        backgroundColor = document.Background.Color;
    }

    #region Dispose

    /// <summary>
    /// Frame, field and item lists are emptied and their fields set to null, and the background
    /// image is disposed. The border getters create an empty list when none exists, so the three
    /// DisposeItems calls never receive null. Those fields keep their emptied lists afterwards.
    /// </summary>
    public void Dispose()
    {
        headersFooters = null;
        section = null;
        sectionIndex = 0;
        backgroundColor = Color.Empty;
        if (frames != null)
        {
            frames.Clear();
            frames = null;
        }
        if (pageSetup != null)
        {
            pageSetup = null;
        }
        if (shapeFrames != null)
        {
            shapeFrames.Clear();
            shapeFrames = null;
        }
        if (sideFrames != null)
        {
            sideFrames.Clear();
            sideFrames = null;
        }
        if (backgroundImage != null)
        {
            backgroundImage.Dispose();
            backgroundImage = null;
        }
        if (headerFields != null)
        {
            headerFields.Clear();
            headerFields = null;
        }
        if (pageItems != null)
        {
            pageItems.Clear();
            pageItems = null;
        }
        DisposeItems(TopBorder());
        DisposeItems(BottomBorder());
        DisposeItems(PrimaryBorder());
        ClearShapes();
    }

    /// <summary>
    /// Disposes each picture item and then empties the list. A null or empty list is left as it is.
    /// Setting the parameter to null does not affect the caller's field.
    /// </summary>
    private void DisposeItems(List<PictureItem> A_0)
    {
        if (A_0 != null && A_0.Count > 0)
        {
            foreach (PictureItem item in A_0)
            {
                item.Dispose();
            }
            A_0.Clear();
            A_0 = null;
        }
    }

    /// <summary>
    /// Each shape region is disposed before the list is cleared. The field becomes null even when
    /// the list was already empty, so the next Shapes() call builds a new one.
    /// </summary>
    private void ClearShapes()
    {
        if (shapes != null && shapes.Count > 0)
        {
            foreach (ShapeRegion item in shapes)
            {
                item.Dispose();
            }
            shapes.Clear();
        }
        shapes = null;
    }

    /// <summary>
    /// Whether borders apply depends on the apply type and on A_0's section index, which stands for
    /// the page position. AllExceptFirstPage needs an index above 0, FirstPage needs index 0,
    /// AllPages always draws, and any other value draws nothing. At least one frame is required.
    /// </summary>
    private void ApplyPageBorders(PageLayout2 A_0, PageRenderer A_1)
    {
        bool flag = false;
        PageBordersApplyType pageBordersApplyType = A_0.PageSetup().PageBordersApplyType;
        switch (pageBordersApplyType)
        {
            case PageBordersApplyType.AllExceptFirstPage:
                if (A_0.SectionIndex() > 0)
                {
                    flag = true;
                }
                break;
            case PageBordersApplyType.FirstPage:
                if (A_0.SectionIndex() == 0)
                {
                    flag = true;
                }
                break;
            case PageBordersApplyType.AllPages:
                flag = true;
                break;
        }
        if (flag && A_0.Frames().Count > 0)
        {
            // With two or more frames, only the bounds of the first two are passed, together with
            // the page setup of this instance's section cast to Section, not A_0's section.
            if (A_0.Frames().Count > 1)
            {
                A_1.DrawPageBorders((section as Section).PageSetup, A_0.Frames().GetItem(0).Bounds(), A_0.Frames().GetItem(1).Bounds());
            }
            else
            {
                // With a single frame, the section itself is passed with that frame's bounds. The
                // cast yields null when the section is not a Section.
                A_1.DrawPageBorders(section as Section, A_0.Frames().GetItem(0).Bounds());
            }
        }
    }

    /// <summary>
    /// Replaces the list without disposing the regions it held, unlike ClearShapes.
    /// </summary>
    internal void ResetShapes()
    {
        shapes = new ShapeList();
    }

    #endregion

}
