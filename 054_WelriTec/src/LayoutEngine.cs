/*
 * Holds the layout state for one page of a section. The constructor captures the section's page
 * setup, headers and footers, the page index and the document background. Lazily created
 * collections gather borders, content and anchored blocks, fields, footnotes, drawing objects and
 * wrapping shapes as layout proceeds. The margin methods choose the left or right margin from the
 * page index's parity and the document's mirror-margins setting. RemoveFootnote undoes a laid-out
 * footnote, and Dispose releases images and shapes and drops the other references, after which the
 * margin methods cannot run because section and page setup are null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents.Rendering;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing.Text;

internal partial class LayoutEngine : IDisposable
{
    #region Field

    private BorderCollection bordersStore;
    private PageSetup pageSetup;
    private HeadersFooters headersFooters;
    private HeaderFooter headerFooter;
    private WelriTec.Interface.ISection section;
    /// <summary>
    /// Set from the pageIndex constructor argument, so it is a page position rather than a section
    /// number; its parity drives the margin choice and its zero test drives the first-page border
    /// rule.
    /// </summary>
    private int sectionIndex;
    /// <summary>
    /// Represents the document background image.
    /// </summary>
    private Image backgroundImage;
    /// <summary>
    /// Field lists used during layout; each is created empty on first access through its accessor
    /// method.
    /// </summary>
    private List<IField> fields = null;
    private List<IField> pendingFields = null;
    private List<IField> resultFields = null;
    private List<FootnoteEntry> footnotes = null;
    private BorderCollection contentBlocksStore;
    private BorderCollection anchoredBlocksStore;
    private DrawingObjectList headerObjects;
    private DrawingObjectList footerObjects;
    private DrawingObjectList bodyObjects;
    /// <summary>
    /// Every wrap shape registered on this page, hidden ones included.
    /// </summary>
    private List<WrapShape> floatingObjects = null;
    /// <summary>
    /// Only the registered shapes that are not hidden, as filtered by AddFloatingObject.
    /// </summary>
    private List<WrapShape> activeFloats = null;
    private bool isDirty;
    private float verticalOffset;
    private int layoutPass;
    private int drawOrder;
    private DrawPageState drawState;
    private bool isRendered;

    #endregion

    #region Properties


    internal DrawPageState PageDrawState
    {
        get { return drawState; }
    }

    internal bool IsRendered
    {
        get { return isRendered; }
        set { isRendered = value; }

    }

    /// <summary>
    /// Created on first call, so callers get an empty collection rather than null; ApplyPageBorders
    /// reads the first one or two entries.
    /// </summary>
    public BorderCollection Borders()
    {
        if (bordersStore == null)
        {
            bordersStore = new BorderCollection(null, this);
            
        }
        return bordersStore;
    }

    internal BorderCollection ContentBlocks()
    {
        if (contentBlocksStore == null)
        {
            contentBlocksStore = new BorderCollection(null, this);
        }
        return contentBlocksStore;
    }

    internal BorderCollection AnchoredBlocks()
    {
        if (anchoredBlocksStore == null)
        {
            anchoredBlocksStore = new BorderCollection(null,this);
        }
        return anchoredBlocksStore;
    }

    internal int LayoutPass
    {
        get { return layoutPass ; }
        set { layoutPass = value; }
    }

    /// <summary>
    /// Returns the document settings' compatibility mode when a section and document are attached,
    /// and the fixed value 11 otherwise, so it works before a document is set and after Dispose.
    /// </summary>
    internal byte PageSizeCode()
    {
        if (Section() != null && Section().Document != null)
        {
            return Section().Document.Settings.GetCompatibilityMode();
        }
        else
        {
            return 11;
        }
    }
    /// <summary>
    /// Gets or sets the current header or footer.
    /// </summary>
    internal HeaderFooter CurrentHeaderFooter
    {
        get { return headerFooter; }
        set { headerFooter = value; }
    }

    internal int DrawOrder
    {
        get { return drawOrder; }
        set { drawOrder = value; }
    }

    /// <summary>
    /// Getter and setter pairs written as overloaded methods: the parameterless call reads and the
    /// one-argument call writes.
    /// </summary>
    internal bool IsDirty()
    {
        return isDirty;
    }
    internal void IsDirty(bool value)
    {
        isDirty = value;
    }

    internal float VerticalOffset()
    {
        return verticalOffset;
    }

    internal void VerticalOffset(float value)
    {
        verticalOffset = value;
    }

    internal List<IField> Fields()
    {
        if (fields == null)
        {
            fields = new List<IField>();
        }
        return fields;
    }

    internal List<IField> PendingFields()
    {
        if (pendingFields == null)
        {
            pendingFields = new List<IField>();
            
        }
        return pendingFields;
    }

    internal List<IField> ResultFields()
    {
        if (resultFields == null)
        {
            resultFields = new List<IField>();
            
        }
        return resultFields;
    }

    internal List<FootnoteEntry> Footnotes()
    {
        if (footnotes == null)
        {
            footnotes = new List<FootnoteEntry>();
            
        }
        return footnotes;
    }


    /// <summary>
    /// Passing null to the setter overload is allowed; the next call to this getter then creates a
    /// fresh empty list.
    /// </summary>
    internal List<WrapShape> FloatingObjects()
    {
        if (floatingObjects == null)
        {
            floatingObjects = new List<WrapShape>();
            
        }
        return floatingObjects;
    }

    internal void FloatingObjects(List<WrapShape> value)
    {
        floatingObjects = value;
    }

    internal List<WrapShape> ActiveFloats()
    {
        if (activeFloats == null)
        {
            activeFloats = new List<WrapShape>();
            
        }
        return activeFloats;
    }

    internal void ActiveFloats(List<WrapShape> value)
    {
        activeFloats = value;
    }

    internal DrawingObjectList HeaderObjects()
    {
        if (headerObjects == null)
            headerObjects = new DrawingObjectList();
        return headerObjects;
    }

    internal DrawingObjectList FooterObjects()
    {
        if (footerObjects == null)
            footerObjects = new DrawingObjectList();
        return footerObjects;
    }

    internal DrawingObjectList BodyObjects()
    {
        if (bodyObjects == null)
            bodyObjects = new DrawingObjectList();
        return bodyObjects;
    }

    public PageSetup SectionPageSetup()
    {
        return pageSetup;
    }
    /// <summary>
    /// Prefers the page setup of the attached section and falls back to the reference captured in
    /// the constructor, which is null after Dispose.
    /// </summary>
    internal PageSetup GetPageSetup()
    {
        if (section != null)
            return section.PageSetup;
        return SectionPageSetup();
    }

    internal ISection Section()
    {
        return section;
    }

    public int SectionIndex()
    {
        return sectionIndex;
    }
    public void SectionIndex(int value)
    {
        sectionIndex = value;
    }

    /// <summary>
    /// Gets the left margin of the page, swapped with the right one on mirrored odd pages.
    /// </summary>
    public float EffectiveLeftMargin()
    {
        // Throws if the page setup or section is null, for example after Dispose.
        MarginsF margins = pageSetup.Margins;
        float left = 0.0f;
        // An odd zero-based index is the second, fourth and later page; with mirror margins on,
        // Left 72 and Right 36, index 3 gives 36 while index 2 gives 72.
        if (SectionIndex() % 2 == 1)
        {
            if(section.Document.Settings.MirrorMargins)
            {
                // A margin stored as exactly -0.05 is reported as 0 rather than passed on.
                if (margins.Right == -0.05f)
                {
                    left = 0.0f;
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
                    left = 0.0f;
                }
                else
                {
                    left = margins.Left;
                }
            }
        }
        else
        {
            if (section.Document.Settings.MirrorMargins)
            {
                if (margins.Left == -0.05f)
                    left = 0.0f;
                else
                    left = margins.Left;
            }
           else
            {
                if (margins.Left == -0.05f)
                {
                    left = 0.0f;
                }
                else
                {
                    left = margins.Left;
                }
            }
            
        }
         return left;
        
    }
    /// <summary>
    /// Gets the right margin of the page, swapped with the left one on mirrored odd pages.
    /// </summary>
    public float EffectiveRightMargin()
    {
        
        // Follows EffectiveLeftMargin with the sides reversed, so on a mirrored odd page the two
        // methods return each other's normal values; with Left 72 and Right 36 at index 1 this
        // returns 72.
        MarginsF margins = pageSetup.Margins;
        float right = 0.0f;
        if (SectionIndex() % 2 == 1)
        {
            if (section.Document.Settings.MirrorMargins)
            {
                if (margins.Left == -0.05f)
                {
                    right = 0.0f;
                }
                else
                {
                    right = margins.Left;
                }
            }
           else
            {
                if (margins.Right == -0.05f)
                {
                    right = 0.0f;
                }
                else
                {
                    right = margins.Right;
                }
            }
        }
        else
        {
            if (section.Document.Settings.MirrorMargins)
            {
                if (margins.Right == -0.05f)
                    right = 0.0f;
                else
                    right = margins.Right;
            }
          else
            {
                if (margins.Right == -0.05f)
                {
                    right = 0.0f;
                }
                else
                {
                    right = margins.Right;
                }
            }
           
        }
        return right;
        
       
    }
    /// <summary>
    /// Represents the background color of current document.
    /// </summary>
    private Color backgroundColor = Color.Empty; 

    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutEngine"/> class.
    /// </summary>
    /// <param name="section">The section.</param>
    /// <param name="pageIndex">Index of the page.</param>
    public LayoutEngine(WelriTec.Interface.ISection section,int pageIndex)
    {
        
        this.section = section;
        pageSetup = section.PageSetup;
        headersFooters = section.HeadersFooters;
        
        sectionIndex = pageIndex;
        IDocument doc = section.Document;
        backgroundImage = doc.Background.Image;
        backgroundColor = doc.Background.Color;
    }

    #endregion

    #region IDisposable Members


    /// <summary>
    /// Releases resources in place: it clears and drops the border, block, field and footnote
    /// collections, disposes the background image and every drawing object and floating shape, and
    /// nulls the section references.
    /// </summary>
    public void Dispose()
    {
        headersFooters = null;
        section = null;
        sectionIndex = 0;
        backgroundColor = Color.Empty;
        if (bordersStore != null)
        {
            bordersStore.Clear();
            bordersStore = null;
        }
        if(backgroundImage!=null)
        {
            backgroundImage.Dispose();
            backgroundImage = null;
        }
        if(pageSetup!=null)
            pageSetup = null;
        if(fields!=null)
        {
            fields.Clear();
            fields = null;
        }
        if(footnotes!=null)
        {
            footnotes.Clear();
            footnotes = null;
        }
        if(contentBlocksStore!=null)
        {
            contentBlocksStore.Clear();
            contentBlocksStore = null;
        }
        if(anchoredBlocksStore!=null)
        {
            anchoredBlocksStore.Clear();
            anchoredBlocksStore = null;
        }
        // The accessors create empty lists if none exist yet, so ClearObjects always receives a
        // list; it disposes each object and then empties the list.
        ClearObjects(HeaderObjects());
        ClearObjects(FooterObjects());
        ClearObjects(BodyObjects());
        ClearFloatingObjects();

    }

    private void ClearObjects(List<DrawingObject> list)
    {
        if (list == null)
            return;
        if (list.Count > 0)
        {
            foreach (DrawingObject item in list)
                item.Dispose();
            list.Clear();
        }
        list = null;
    }

    /// <summary>
    /// Disposes each registered shape, hidden ones included, and then drops the list so that a
    /// later FloatingObjects call starts empty.
    /// </summary>
    private void ClearFloatingObjects()
    {
        if (floatingObjects != null && floatingObjects.Count > 0)
        {
            foreach (WrapShape item in floatingObjects)
                item.Dispose();
            floatingObjects.Clear();
        }
        floatingObjects = null;
    }
    #endregion
    /// <summary>
    /// Passes the page borders to the renderer when they apply to the given page.
    /// </summary>
    private void ApplyPageBorders(LayoutEngine page,BorderRenderer renderer)
    { 
    bool result;
    // The apply type is read from the page passed in, while the renderer call below uses this
    // instance's section.
    WelriTec.PageBordersApplyType applyType=page.SectionPageSetup().PageBordersApplyType;
    result = false;
    switch (applyType)
    {
        // With AllPages every index qualifies; FirstPage accepts only index 0, and
        // AllExceptFirstPage accepts index 1 and above.
        case PageBordersApplyType.AllPages:
        result = true;
        break;

        case PageBordersApplyType.FirstPage:
        if (page.SectionIndex() == 0)
            result = true;
        break;

        case PageBordersApplyType.AllExceptFirstPage:
        if (page.SectionIndex() > 0)
            result = true;
        break;
    }
    // Does nothing when the rule rejects the page or no border is stored; with two or more borders
    // the bounds of the first two go to the page-setup overload, and with one border the section
    // overload is used.
    if (!result || page.Borders().Count == 0)
        return;
    else if (page.Borders().Count > 1)
        renderer.ApplyBorders((section as Section).PageSetup, page.Borders().GetItem(0).GetBounds(), page.Borders().GetItem(1).GetBounds());
    else
        renderer.ApplyBorders(section as Section, page.Borders().GetItem(0).GetBounds());
    
    }
    
    /// <summary>
    /// Replaces any current list with an empty one without disposing the shapes it held, unlike
    /// ClearFloatingObjects.
    /// </summary>
    internal void InitFloatingObjects()
    {
        floatingObjects = new List<WrapShape>();
    }
    /// <summary>
    /// Takes back a footnote already placed on this page so that layout can place it again.
    /// </summary>
    internal void RemoveFootnote(FootnoteEntry entry)
    {
        
        // Only the first content block whose source is this entry is handled; if none matches,
        // nothing changes.
        for (int i = 0; i < ContentBlocks().Count; i++)
        {
            if (ContentBlocks().GetItem(i).GetSource() == entry)
            {
                Paragraph p = (entry.GetOwnerObject() as Footnote).OwnerParagraph;
                LayoutElement paragraphElement = p.LayoutData as LayoutElement;
                // The block's height is subtracted from the owning paragraph's layout height, so a
                // paragraph of 100 holding a footnote block of 20 becomes 80.
                paragraphElement.SetHeight(paragraphElement.GetHeight() - ContentBlocks().GetItem(i).GetBounds().Height);
                //adjust the row and table heights when the footnote is in a cell.
                if (p.IsInCell)
                {
                    // For a paragraph in a table cell, the same height is also taken from the
                    // enclosing row and table, keeping the three heights consistent; this assumes
                    // the cell's owner is a TableRow.
                    LayoutElement rowElement = (p.Owner.Owner as TableRow).LayoutData as LayoutElement;
                    rowElement.SetHeight(rowElement.GetHeight() - ContentBlocks().GetItem(i).GetBounds().Height);
                    LayoutElement tableElement = (p.Owner.Owner as TableRow).OwnerTable.LayoutData as LayoutElement;
                    tableElement.SetHeight(tableElement.GetHeight() - ContentBlocks().GetItem(i).GetBounds().Height);
                }

                // The block is removed and the layout pass counter stepped back by one, and the
                // footnote's layout element is marked as not laid out so a later pass can place it
                // again.
                ContentBlocks().RemoveItem(i);
                LayoutPass = LayoutPass - 1;
                ((entry.GetOwnerObject() as Footnote).LayoutData as LayoutElement).SetLaidOut(false);

                break;
            }
        }

        
        
    }

    /// <summary>
    /// A shape is registered in FloatingObjects even when hidden, but only visible shapes join
    /// ActiveFloats; Contains checks stop a repeated call from adding the same shape twice.
    /// </summary>
    internal void AddFloatingObject(WrapShape item)
    {
        if (!FloatingObjects().Contains(item))
            FloatingObjects().Add(item);
        if (item.IsHidden)
            return;
        if (!ActiveFloats().Contains(item))
            ActiveFloats().Add(item);
    }
    internal void AddDrawingObject(DrawingObject item)
    {
        // The item's layout entry is passed to RemoveMatchingEntry before the object is stored,
        // and the object itself goes into the footer list only once.
        RemoveMatchingEntry(item.GetLayoutEntry());
        if (!FooterObjects().Contains(item))
            FooterObjects().Add(item);
    }
}
