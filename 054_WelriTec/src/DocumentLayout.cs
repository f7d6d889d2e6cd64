/*
 * Holds the layout state for one section: its page setup, headers and footers, frame collections,
 * fields, floating items, borders and background. Most collections are created empty on first
 * read, so callers never receive null from those getters. The constructor keeps references taken
 * from the section and its document. Layouts sit in an Owner collection, and PreviousSection finds
 * a neighbour there by index. Dispose empties and releases what was built, and ApplyPageBorders
 * uses the apply type and the first frames to choose which renderer call draws the borders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocumentLayout : IDisposable
{
    /// <summary>
    /// Frames for the first page; ApplyPageBorders reads the boxes of its first one or two entries.
    /// </summary>
    ElementCollection firstFrames;
    PageSetup pageSetup;
    HeadersFooters headersFooters;
    HeaderFooter headerFooter;
    ISection section;
    int sectionIndex;
    Image background;
    /// <summary>
    /// Starts as Empty; the constructor replaces it with the document background colour, and
    /// Dispose resets it to Empty.
    /// </summary>
    Color backgroundColor = System.Drawing.Color.Empty;
    List<IField> fields;
    List<IField> headerFields;
    List<IField> footerFields;
    List<LayoutItem> frames;
    ElementCollection defaultFrames;
    ElementCollection evenFrames;
    BorderFormat topBorder;
    BorderFormat rightBorder;
    BorderFormat leftBorder;
    ItemCollection items;
    ItemCollection extraItems;
    bool hasCustomBorders;
    float borderDistance;
    int lineCount;
    int pageNumber;
    LayoutMode currentLayer;
    /// <summary>
    /// Starts at 1 rather than 0 and can be changed through Level.
    /// </summary>
    int level = 1;
    ListItemCollection owner;
    bool isLinkedToPrevious;
    Section containingSection;

    /// <summary>
    /// Finds this layout's position in Owner and returns the entry before it. For example, position
    /// 2 returns Owner[1]. There is no owner at position 0, and a layout that is not found gives
    /// -1, which fails the index &gt; 0 test; both cases return null.
    /// </summary>
    internal DocumentLayout PreviousSection
    {
        get
        {
            if (this.Owner != null)
            {
                int index = this.Owner.IndexOf(this);
                if (index > 0)
                    return this.Owner[index - 1];
            }
            return null;
        }
    }

    internal ListItemCollection Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    internal LayoutMode PageOptions
    {
        get { return currentLayer; }
    }

    internal bool IsLinkedToPrevious
    {
        get
        {
            return this.isLinkedToPrevious;
        }
        set
        {
            this.isLinkedToPrevious = value;
        }
    }

    /// <summary>
    /// Created on first read; after Dispose nulls it, the next read creates a new empty collection.
    /// </summary>
    public ElementCollection FirstFrames
    {
        get
        {
            if (this.firstFrames == null)
                this.firstFrames = new ElementCollection(null, this);

            return firstFrames;
        }
    }

    internal ElementCollection DefaultFrames
    {
        get
        {
            if (defaultFrames == null)
                defaultFrames = new ElementCollection(null, this);

            return defaultFrames;
        }
    }
    internal ElementCollection EvenFrames
    {
        get
        {
            if (evenFrames == null)
                evenFrames = new ElementCollection(null, this);

            return evenFrames;
        }
    }

    internal int LineCount
    {
        get { return lineCount; }
        set
        {
            lineCount = value;
        }
    }

    /// <summary>
    /// Uses the document settings value when both the section and its document exist, and falls
    /// back to the fixed value 11 otherwise.
    /// </summary>
    internal byte CompatibilityMode
    {
        get
        {
            if ((this.CurrentSection != null) && (this.CurrentSection.Document != null))
            {
                return this.CurrentSection.Document.Settings.zjz();
            }
            else
                return (byte)11;
        }
    }
    /// <summary>
    /// The header footer.
    /// </summary>
    internal HeaderFooter CurrentHeaderFooter
    {
        get { return headerFooter; }
        set { headerFooter = value; }
    }

    internal int PageNumber
    {
        get { return pageNumber; }
        set { pageNumber = value; }
    }

    internal bool HasCustomBorders
    {
        get { return hasCustomBorders; }
        set { hasCustomBorders = value;}
    }

    internal float BorderDistance
    {
        get { return borderDistance; }
        set { borderDistance = value; }
    }

    /// <summary>
    /// Fields, HeaderFields and FooterFields are each created on first read and filled by callers.
    /// </summary>
    internal List<IField> Fields
    {
        get
        {
            if (fields == null)
                fields = new List<IField>();

            return fields;
        }
    }
    internal List<IField> HeaderFields
    {
        get
        {
            if (headerFields == null)
                headerFields = new List<IField>();

            return headerFields;
        }
    }
    internal List<IField> FooterFields
    {
        get
        {
            if (footerFields == null)
                footerFields = new List<IField>();

            return footerFields;
        }
    }
    internal List<LayoutItem> Frames
    {
        get
        {
            if (this.frames == null)
                this.frames = new List<LayoutItem>();

            return this.frames;
        }
    }
    /// <summary>
    /// The setter can replace the collection outright; a null set here is turned into a new empty
    /// collection on the next read.
    /// </summary>
    internal ItemCollection Items
    {
        get
        {
            if (items == null)
                items = new ItemCollection();

            return items;
        }
        set { items = value; }
    }
    internal ItemCollection ExtraItems
    {
        get
        {
            if (extraItems == null)
                extraItems = new ItemCollection();

            return extraItems;
        }
        set { extraItems = value; }
    }

    /// <summary>
    /// TopBorder, RightBorder and LeftBorder each create a default BorderFormat on first read.
    /// </summary>
    internal BorderFormat TopBorder
    {
        get
        {
            if (topBorder == null)
            {
                topBorder = new BorderFormat();
            }

            return topBorder;
        }
    }
    internal BorderFormat RightBorder
    {
        get
        {
            if (rightBorder == null)
            {
                rightBorder = new BorderFormat();
            }

            return rightBorder;
        }
    }
    internal BorderFormat LeftBorder
    {
        get
        {
            if (leftBorder == null)
            {
                leftBorder = new BorderFormat();
            }

            return leftBorder;
        }
    }
    /// <summary>
    /// 页设置
    /// </summary>
    public PageSetup PageSetup
    {
        get { return pageSetup; }
    }

    /// <summary>
    /// Prefers the page setup of the attached section. Once Dispose has cleared both section and
    /// pageSetup, this returns null.
    /// </summary>
    internal PageSetup EffectivePageSetup
    {
        get
        {
            if (section != null)
                return section.PageSetup;
            else
                return PageSetup;
        }
    }

    /// <summary>
    /// 页节
    /// </summary>
    internal ISection CurrentSection
    {
        get { return section; }
    }

    public int SectionIndex
    {
        get { return sectionIndex; }
        set { sectionIndex = value; }
    }

    public int Level
    {
        get { return this.level; }
        set { this.level = value; }
    }

    public Section ContainingSection
    {
        get { return containingSection; }
        set { containingSection = value; }
    }

    /// <summary>
    /// Mirrors margins when SectionIndex is odd and the zga setting is set; in that case the right
    /// margin is returned instead of the left. For example, with Left 72 and Right 54, SectionIndex
    /// 3 gives 54 and SectionIndex 2 gives 72. It reads section.Document, so section must still be
    /// set.
    /// </summary>
    public float InsideMargin
    {
        get
        {
            float left = 0f;
            MarginsF margins = pageSetup.Margins;
            if (SectionIndex % 2 == 1 && section.Document.Settings.zga)
            {
                // A margin exactly equal to -0.05 is reported as 0 rather than being returned as a
                // negative value.
                if (margins.Right == -0.05f)
                {
                    left = 0f;
                }
                else
                {
                    left = margins.Right;
                }
            }
            else
            {
                if (margins.Left == -0.05f)
                {
                    left = 0f;
                }
                else
                {
                    left = margins.Left;
                }
            }
            return left;
        }
    }
    /// <summary>
    /// Returns the side that InsideMargin does not use. With Left 72, Right 54 and zga set,
    /// SectionIndex 3 gives 72 and SectionIndex 2 gives 54. The same -0.05 value maps to 0.
    /// </summary>
    public float OutsideMargin
    {
        get
        {
            float left = 0f;
            MarginsF margins = pageSetup.Margins;
            if (SectionIndex % 2 == 1 && section.Document.Settings.zga)
            {
                if (margins.Left == -0.05f)
                {
                    left = 0f;
                }
                else
                {
                    left = margins.Left;
                }
            }
            else
            {
                if (margins.Right == -0.05f)
                {
                    left = 0f;
                }
                else
                {
                    left = margins.Right;
                }
            }
            return left;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public DocumentLayout(ISection section, int index)
    {
        this.section = section;
        this.pageSetup = section.PageSetup;
        this.headersFooters = section.HeadersFooters;
        this.sectionIndex = index;
        IDocument document = section.Document;
        this.background = document.Background.Image;
        this.backgroundColor = document.Background.Color;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        // Each member is checked for null and then nulled, so a repeated call skips the parts it
        // has already released. The background image is disposed as well as dropped.
        headersFooters = null;
        section = null;
        sectionIndex = 0;
        backgroundColor = System.Drawing.Color.Empty;
        if (firstFrames != null)
        {
            firstFrames.Clear();
            firstFrames = null;
        }

        if (defaultFrames != null)
        {
            defaultFrames.Clear();
            defaultFrames = null;
        }

        if (evenFrames != null)
        {
            this.evenFrames.Clear();
            evenFrames = null;
        }

        if (pageSetup != null)
        {
            pageSetup = null;
        }

        if (background != null)
        {
            background.Dispose();
            background = null;
        }

        if (this.fields != null)
        {
            fields.Clear();
            fields = null;
        }

        if (this.frames != null)
        {
            this.frames.Clear();
            frames = null;
        }

        // Border cleanup and floating item disposal run last, after the frame and field
        // collections have been emptied.
        this.DisposeItems(this.TopBorder);
        this.DisposeItems(this.RightBorder);
        this.DisposeItems(this.LeftBorder);

        this.ClearItems();
    }

    /// <summary>
    /// Disposes every part and then empties the list; a null or empty list is left untouched.
    /// </summary>
    void DisposeItems(List<HeaderFooterPart> parts)
    {
        if (parts != null && parts.Count > 0)
        {
            foreach (HeaderFooterPart part in parts)
            {
                part.Dispose();
            }

            parts.Clear();
        }
    }

    /// <summary>
    /// The foreach casts each entry to FloatingItem before disposing it. The field is then nulled,
    /// so the next Items read starts from an empty collection.
    /// </summary>
    void ClearItems()
    {
        if (this.items != null && this.items.Count > 0)
        {
            foreach (FloatingItem item in this.items)
            {
                item.Dispose();
            }

            this.items.Clear();
        }

        this.items = null;
    }

    /// <summary>
    /// Decides whether borders apply to this layout from the apply type. FirstPage draws only when
    /// SectionIndex is 0. AllExceptFirstPage draws only when SectionIndex is above 0. AllPages
    /// always draws, and any other value draws nothing. For example, AllExceptFirstPage with
    /// SectionIndex 0 returns without drawing.
    /// </summary>
    void ApplyPageBorders(DocumentLayout layout, FontResolver renderer)
    {
        PageBordersApplyType applyType;
        bool coverBorder = false;

        applyType = layout.PageSetup.PageBordersApplyType;

        switch (applyType)
        {
            case PageBordersApplyType.FirstPage:
                {
                    if (layout.SectionIndex == 0)
                    {
                        coverBorder = true;
                    }
                    break;
                }
            case PageBordersApplyType.AllExceptFirstPage:
                {
                    if (layout.SectionIndex > 0)
                    {
                        coverBorder = true;
                    }
                    break;
                }
            case PageBordersApplyType.AllPages:
                {
                    coverBorder = true;

                    break;
                }
        }

        // The apply type and the frame boxes come from the layout argument. The section and page
        // setup passed to the renderer come from this instance's section.
        if (!coverBorder || layout.FirstFrames.Count == 0)
            return;

        // With two or more first frames, page borders are drawn around the boxes of entries 0 and
        // 1. With exactly one, the section border call uses the box of entry 0.
        if (layout.FirstFrames.Count > 1)
        {
            renderer.DrawPageBorders((this.section as Section).PageSetup, layout.FirstFrames.ivk(0).Box, layout.FirstFrames.ivk(1).Box);
            return;
        }
        else
        {
            renderer.DrawSectionBorders(this.section as Section, layout.FirstFrames.ivk(0).Box);
        }
    }

    /// <summary>
    /// Replaces the collection with a new empty one; unlike ClearItems, the previous items are not
    /// disposed here.
    /// </summary>
    internal void InitializeItems()
    {
        this.items = new ItemCollection();
    }
}
