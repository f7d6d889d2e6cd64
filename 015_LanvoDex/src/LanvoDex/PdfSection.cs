/*
 * Manages one section of a PDF document. It keeps the section's pages in two parallel stores: a
 * list of page objects and a Kids array of reference holders inside the section's own page
 * dictionary. Adding, inserting and removing pages update both stores together, notify the owning
 * document's page collection and keep the dictionary's Count entry current. The section combines
 * its own header, footer, side templates and stamps with the document's when it draws pages or
 * computes content bounds. It also renders HTML into one or more pages by turning the converter's
 * output image into a metafile or bitmap drawing, and it can resize PageSettings to fit the HTML.
 * It resolves page transitions by merging a snapshot of the section's settings with the document's
 * settings.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;

using LanvoDex.HtmlConverter;
using LanvoDex.Exceptions;
using LanvoDex.HtmlToPdf;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represents a section in the document.
    /// </summary>
    public partial class PdfSection : IPdfWrapper, IEnumerable
    {
        #region Fields

        /// <summary>
        /// Kids array of the section dictionary; entry i is the reference holder for pages[i], and
        /// Count reads its length, so the two stores must change together.
        /// </summary>
        private PdfArray dictPageItems;
        /// <summary>
        /// PDF dictionary that represents this section; it is returned as the wrapped element and
        /// receives Parent, Resources, Count, Kids, MediaBox, Rotate and UserUnit entries.
        /// </summary>
        private PdfResourceMap userPageDict;
        /// <summary>
        /// Number object stored once under Count in the dictionary; it is updated in place through
        /// IntValue rather than replaced.
        /// </summary>
        private PdfNumber pageCollectionCount;
        private PdfSectionCollection parent;
        private PdfResourceMap resources;
        private PdfPageSettings settings;
        private PdfSectionTemplate template;
        private PdfPageNumber pageNumber;
        /// <summary>
        /// While true, pages already in the section and pages added later have their output
        /// suppressed; AttachPages and DetachPages flip it.
        /// </summary>
        private bool isPagesCreated;
        private List<PdfNewPage> pages = new List<PdfNewPage>();
        /// <summary>
        /// Copy of the settings taken at construction; ResolveTransition compares the live settings
        /// against it to decide which transition values the section changed.
        /// </summary>
        private PdfPageSettings cachedSettings;
        /// <summary>
        /// Transition built by ResolveTransition; cleared when the section dictionary reports a
        /// change.
        /// </summary>
        private PdfPageTransition cachedTransition;
        private bool isTransitionCached;
        /// <summary>
        /// Created on first access to Pages.
        /// </summary>
        private PdfSectionPageCollection pagesCollection;
        /// <summary>
        /// Document passed to the constructor; Add uses its page collection to announce new pages.
        /// </summary>
        internal PdfDocumentBase ownerDocument;

        #endregion
        #region Events

        /// <summary>
        /// Occurs when a page is added to the section.
        /// </summary>
        public event PageAddedEventHandler PageAdded;

        #endregion
        #region Properties

        /// <summary>
        /// Gets a pages collection that contains a pages of the document.
        /// </summary>
        public PdfSectionPageCollection Pages
        {
            get
            {
                // Lazily wraps this section so repeated reads return the same collection object.
                if (pagesCollection == null)
                    pagesCollection = new PdfSectionPageCollection(this);
                return pagesCollection;
            }
        }

        /// <summary>
        /// Exposes the live page list itself, so callers that change it bypass the Kids array and
        /// the Count sync.
        /// </summary>
        internal List<PdfNewPage> NewPages
        {
            get { return pages; }
        }

        /// <summary>
        /// Gets or sets the page number of the section.
        /// </summary>
        public PdfPageNumber PageNumber
        {
            get { return pageNumber; }
            set
            {
                // Assigning a non-null number first has the parent collection apply its document
                // settings, so Parent must be set by then; assigning null skips that call.
                if (value != null)
                    Parent.ApplyNewDocumentSettings();
                pageNumber = value;
            }
        }
        /// <summary>
        /// Gets the current page settings.
        /// </summary>
        public PdfPageSettings PageSettings
        {
            get { return settings; }
            set
            {
                // Null is rejected so later reads of Size, Margins and Transition can dereference
                // the settings directly.
                if (value == null) throw new ArgumentNullException("value");
                settings = value;
            }
        }

        /// <summary>
        /// Gets a template of the section.
        /// </summary>
        public PdfSectionTemplate Template
        {
            get
            {
                // Created on first read; assigning null through the setter makes the next read
                // create a fresh empty template.
                if (template == null)
                    template = new PdfSectionTemplate();
                return template;
            }
            set { template = value; }
        }

        internal PdfNewPage this[int index]
        {
            get
            {
                // Range is checked against the Kids count, which equals the page list length as
                // long as pages change only through this class.
                if ((index < 0) || (index >= Count))
                    throw new ArgumentOutOfRangeException("index", "The index value is out of range");
                return pages[index];
            }
        }

        /// <summary>
        /// Gets the number of pages that are in the section.
        /// </summary>
        internal int Count
        {
            // Counts entries in the Kids array, the same value written into the dictionary's Count
            // entry.
            get { return dictPageItems.Count; }
        }
        /// <summary>
        /// Gets collection, that contains sections.
        /// </summary>
        internal PdfSectionCollection Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                // Keeps the dictionary in step: a collection stores a Parent reference, null
                // removes the entry.
                if (value != null)
                    userPageDict.SetProperty("Parent", new PdfReferenceHolder(value));
                else
                    userPageDict.RemoveName("Parent");
            }
        }
        /// <summary>
        /// Gets the resources.
        /// </summary>
        /// <value>The resources.</value>
        internal PdfResourceMap Resources
        {
            get
            {
                // Created on first access and registered under Resources at the same moment, so
                // the dictionary never holds a resource map that the section does not track.
                if (resources == null)
                {
                    resources = new PdfResourceMap();
                    userPageDict.SetProperty("Resources", resources);
                }
                return resources;
            }
        }
        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <value>The document.</value>
        public PdfDocumentBase Document
        {
            // Resolved through the parent collection, so it needs Parent to be set; ParentDocument
            // gives the document passed to the constructor instead.
            get { return parent.Document; }
        }

        internal PdfDocumentBase ParentDocument
        {
            get { return ownerDocument; }
        }

        /// <summary>
        /// The PDF object this wrapper stands for is the section's page dictionary.
        /// </summary>
        PdfObject IPdfWrapper.Element
        {
            get { return userPageDict; }
        }

        #endregion
        #region .ctor

        /// <summary>
        /// Copies the given settings so later changes to the caller's object do not reach the
        /// section, then builds the section dictionary from the copy.
        /// </summary>
        internal PdfSection(PdfDocumentBase doc, PdfPageSettings settings)
        {
            ownerDocument = doc;
            this.settings = (PdfPageSettings)settings.Clone();
            // A second copy serves as the unchanging baseline that ResolveTransition compares
            // against.
            this.cachedSettings = (PdfPageSettings)this.settings.Clone();
            InitUserPageDictionary();
        }

        /// <summary>
        /// Starts the section from the document's current page settings.
        /// </summary>
        internal PdfSection(PdfDocumentBase doc) : this(doc, doc.PageSettings)
        { }

        #endregion
        #region Methods

        /// <summary>
        /// Creates a blank page, gives it the document's cross table as content when it has none,
        /// and appends it through the full add path that also notifies the document.
        /// </summary>
        internal PdfNewPage Add()
        {
            PdfNewPage page = new PdfNewPage();
            if (page.PageContent == null)
                page.PageContent = Document.Pages.CrossTable;
            Add(page);
            return page;
        }

        internal void Add(PdfNewPage page)
        {
            Add(page, true);
        }

        /// <summary>
        /// Appends a page to both stores and announces it; addToDocument false skips only the
        /// document page collection's OnPageCreated call, while the PageAdded event and the Count
        /// update still happen.
        /// </summary>
        internal void Add(PdfNewPage page, bool addToDocument)
        {
            // Throws before any store is touched if the page already sits in this or a sibling
            // section, so a rejected page leaves the section unchanged.
            PdfReferenceHolder rHolder = GetPageReferenceHolder(page);
            pages.Add(page);
            dictPageItems.Add(rHolder);
            page.AttachSection(this);
            // A page added after AttachPages matches the already attached pages by starting with
            // suppressed output.
            if (isPagesCreated)
                page.SuppressOutput();
            else
                page.ResumeOutput();
            // Lets the owning document's page list register the page in its own order.
            if (addToDocument)
                ownerDocument.Pages.OnPageCreated(this, page);
            OnPageAdded(page);
        }

        /// <summary>
        /// Same steps as Add but at a given position in both stores, and the document is always
        /// notified; index follows List.Insert rules, so 0 to Count is accepted.
        /// </summary>
        internal void InsertPage(int index, PdfNewPage page)
        {
            PdfReferenceHolder rHolder = GetPageReferenceHolder(page);
            pages.Insert(index, page);
            dictPageItems.Insert(index, rHolder);
            page.AttachSection(this);
            if (isPagesCreated)
                page.SuppressOutput();
            else
                page.ResumeOutput();
            ownerDocument.Pages.OnPageCreated(this, page);
            OnPageAdded(page);
        }

        /// <summary>
        /// Looks up a fresh reference holder for the page in the Kids array, so the result is the
        /// page's position or -1.
        /// </summary>
        internal int IndexOfPage(PdfNewPage page)
        {
            PdfReferenceHolder rHolder = new PdfReferenceHolder(page);
            return dictPageItems.IndexOf(rHolder);
        }

        internal int IndexOfPageBase(PdfPageBase page)
        {
            PdfReferenceHolder rHolder = new PdfReferenceHolder(page);
            return dictPageItems.IndexOf(rHolder);
        }

        internal bool ContainsPage(PdfNewPage page)
        {
            int index = IndexOfPage(page);
            return index >= 0;
        }

        /// <summary>
        /// Removes the page from both stores; a page not in the section leaves them unchanged, and
        /// the page keeps its CurrentSection.
        /// </summary>
        internal void RemovePage(PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            PdfReferenceHolder rHolder = new PdfReferenceHolder(page);
            dictPageItems.Remove(rHolder);
            pages.Remove(page);
        }

        /// <summary>
        /// The indexer throws for an out-of-range index before anything is removed; the page's
        /// CurrentSection is cleared after both stores drop it.
        /// </summary>
        internal void RemovePageAt(int index)
        {
            PdfNewPage page = this[index];
            dictPageItems.RemoveAt(index);
            pages.RemoveAt(index);
            if (page != null)
                page.CurrentSection = null;
        }

        internal void ClearPages()
        {
            // Removes from the end so each RemovePageAt sees a valid last index; on an empty
            // section the loop does nothing.
            while (Count > 0)
                RemovePageAt(Count - 1);
        }

        /// <summary>
        /// Enumeration walks the section by index through the indexer, reading Count at each step.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new PdfSectionEnumerator(this);
        }

        /// <summary>
        /// Gathers the same four lists DrawTemplates would draw for this page and layer side, and
        /// reports whether any is non-empty; null doc or page throws.
        /// </summary>
        internal bool HasTemplateElements(PdfNewDocument doc, PdfNewPage page, bool foreground)
        {
            bool result;
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page != null)
            {
                PdfPageTemplateElement[] documentTemplates = GetDocumentTemplates(doc, page, true, foreground);
                PdfPageTemplateElement[] documentStamps = GetDocumentTemplates(doc, page, false, foreground);
                PdfPageTemplateElement[] sectionTemplates = GetSectionTemplates(page, true, foreground);
                PdfPageTemplateElement[] sectionStamps = GetSectionTemplates(page, false, foreground);
                if ((documentTemplates.Length > 0) || (documentStamps.Length > 0)
                    || (sectionTemplates.Length > 0) || (sectionStamps.Length > 0))
                    result = true;
                else
                    result = false;
            }
            else
                throw new ArgumentNullException("page");
            return result;
        }

        /// <summary>
        /// Draws the document and section templates and stamps that belong to the requested side
        /// onto the layer. Elements drawn later paint over earlier ones.
        /// </summary>
        internal void DrawTemplates(PdfNewPage page, PdfPageLayer layer, PdfNewDocument doc, bool foreground)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");
            if (doc == null)
                throw new ArgumentNullException("document");
            PdfPageTemplateElement[] documentTemplates = GetDocumentTemplates(doc, page, true, foreground);
            PdfPageTemplateElement[] documentStamps = GetDocumentTemplates(doc, page, false, foreground);
            PdfPageTemplateElement[] sectionTemplates = GetSectionTemplates(page, true, foreground);
            PdfPageTemplateElement[] sectionStamps = GetSectionTemplates(page, false, foreground);
            // On the foreground, section elements go first and document elements end up on top; on
            // the background the order is reversed, so section elements cover the document's.
            if (foreground)
            {
                DrawTemplateElements(layer, doc, sectionTemplates);
                DrawTemplateElements(layer, doc, sectionStamps);
                DrawTemplateElements(layer, doc, documentTemplates);
                DrawTemplateElements(layer, doc, documentStamps);
            }
            else
            {
                DrawTemplateElements(layer, doc, documentTemplates);
                DrawTemplateElements(layer, doc, documentStamps);
                DrawTemplateElements(layer, doc, sectionTemplates);
                DrawTemplateElements(layer, doc, sectionStamps);
            }
        }

        /// <summary>
        /// Returns the area a page's content may use. With a parent collection it defers to
        /// GetPageBounds, which also subtracts template widths and heights; without one it uses
        /// PageSettings alone.
        /// </summary>
        internal RectangleF GetContentBounds(PdfPageBase page, bool accountMargins)
        {
            if (page == null)
                throw new ArgumentNullException("page");

            RectangleF result;
            if (Parent != null)
            {
                PdfDocumentBase doc = Parent.Document;
                if (doc == null)
                    throw new PdfDocumentException("Parent section collection must be associated with the document.");
                else
                    result = GetPageBounds(doc, page, accountMargins);
            }
            else
            {
                // With margins the rectangle starts at the left/top margin and has the settings'
                // content size; without them it is the full page size at the origin.
                SizeF size;
                if (accountMargins)
                    size = PageSettings.GetContentSize();
                else
                    size = PageSettings.Size;
                float left = 0, top = 0;
                if (accountMargins)
                    left = PageSettings.Margins.Left;
                if (accountMargins)
                    top = PageSettings.Margins.Top;
                PointF refPoint = new PointF(left, top);
                result = new RectangleF(refPoint, size);
            }
            return result;
        }

        /// <summary>
        /// Builds the content rectangle from the page size and the four margin helpers. Example:
        /// size 600x800, margins 40 left and right and 50 top and bottom, a section left template
        /// 30 wide, a document left template 20 wide, ApplyDocumentLeftTemplate set and no other
        /// templates: left is 40 + max(30, 20) = 70, right 40, so X = 70, Width = 600 - 110 = 490,
        /// Y = 50 and Height = 800 - 100 = 700.
        /// </summary>
        internal RectangleF GetPageBounds(PdfDocumentBase document, PdfPageBase page, bool accountMargins)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            RectangleF result = RectangleF.Empty;
            // With margins the full page size is the start and the margins are subtracted below;
            // without them the start is the content size and only template sizes are subtracted.
            if (accountMargins)
                result.Size = PageSettings.Size;
            else
                result.Size = PageSettings.GetContentSize();
            // Alternate flags default to true when a template has no document templates, and are
            // asked of each template separately, so section and document may choose different
            // left/right variants for the same page.
            bool sectionAlternate = true;
            bool documentAlternate = true;
            if (Template.HasDocumentTemplates())
                sectionAlternate = Template.IsAlternatePage(page);
            if (document.Template.HasDocumentTemplates())
                documentAlternate = document.Template.IsAlternatePage(page);
            // Each side adds the page margin (when accounted) to the widest or tallest template on
            // that side.
            float x = GetLeftMargin(document, page, accountMargins, sectionAlternate, documentAlternate);
            float y = GetTopMargin(document, page, accountMargins, sectionAlternate, documentAlternate);
            float p = GetRightMargin(document, page, accountMargins, sectionAlternate, documentAlternate);
            float t = GetBottomMargin(document, page, accountMargins, sectionAlternate, documentAlternate);
            result.X = result.X + x;
            result.Y = result.Y + y;
            result.Width = result.Width - (x + p);
            result.Height = result.Height - (y + t);
            return result;
        }

        /// <summary>
        /// Left inset is the left margin, when accounted, plus template width. When the section
        /// applies the document's left template, the wider of the section's and document's left
        /// templates counts; otherwise only the section's. A missing template counts as 0.
        /// </summary>
        internal float GetLeftMargin(PdfDocumentBase doc, PdfPageBase page, bool accountMargins, bool sectionAlternate, bool documentAlternate)
        {
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            float result = 0;
            float left = 0, lt = 0, llt = 0;
            if (accountMargins == true)
                left = settings.Margins.Left;
            PdfPageTemplateElement sectionLeftTemplate = Template.GetDocumentLeftTemplate(page, sectionAlternate);
            if (sectionLeftTemplate != null)
                lt = sectionLeftTemplate.Width;
            PdfPageTemplateElement documentLeftTemplate = doc.Template.GetDocumentLeftTemplate(page, documentAlternate);
            if (documentLeftTemplate != null)
                llt = documentLeftTemplate.Width;
            result = left;
            // Max rather than sum, so section and document templates on the same side overlap
            // instead of stacking.
            if (Template.ApplyDocumentLeftTemplate)
                result = result + System.Math.Max(lt, llt);
            else
                result = result + lt;
            return result;
        }

        /// <summary>
        /// Same rule as GetLeftMargin for the right edge, with ApplyDocumentRightTemplate choosing
        /// between max(section, document) and the section width alone.
        /// </summary>
        internal float GetRightMargin(PdfDocumentBase doc, PdfPageBase page, bool accountMargins, bool sectionAlternate, bool documentAlternate)
        {
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            float result = 0;
            float right = 0, rt = 0, rrt = 0;
            if (accountMargins == true)
                right = settings.Margins.Right;
            PdfPageTemplateElement sectionRightTemplate = Template.GetDocumentRightTemplate(page, sectionAlternate);
            if (sectionRightTemplate != null)
                rt = sectionRightTemplate.Width;
            PdfPageTemplateElement documentRightTemplate = doc.Template.GetDocumentRightTemplate(page, documentAlternate);
            if (documentRightTemplate != null)
                rrt = documentRightTemplate.Width;
            result = right;
            if (Template.ApplyDocumentRightTemplate)
                result = result + System.Math.Max(rt, rrt);
            else
                result = result + rt;
            return result;
        }

        /// <summary>
        /// Same rule for the top edge, but using template heights; for example a 50 margin, a 30
        /// high section header and a 45 high document header give 50 + 45 = 95 when the document
        /// header applies, or 80 when it does not.
        /// </summary>
        internal float GetTopMargin(PdfDocumentBase doc, PdfPageBase page, bool accountMargins, bool sectionAlternate, bool documentAlternate)
        {
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            float result = 0;
            float top = 0, tt = 0, htt = 0;
            if (accountMargins == true)
                top = settings.Margins.Top;
            PdfPageTemplateElement sectionTopTemplate = Template.GetDocumentTopTemplate(page, sectionAlternate);
            if (sectionTopTemplate != null)
                tt = sectionTopTemplate.Height;
            PdfPageTemplateElement documentTopTemplate = doc.Template.GetDocumentTopTemplate(page, documentAlternate);
            if (documentTopTemplate != null)
                htt = documentTopTemplate.Height;
            result = top;
            if (Template.ApplyDocumentTopTemplate)
                result = result + System.Math.Max(tt, htt);
            else
                result = result + tt;
            return result;
        }

        /// <summary>
        /// Same rule for the bottom edge using template heights and ApplyDocumentBottomTemplate.
        /// </summary>
        internal float GetBottomMargin(PdfDocumentBase doc, PdfPageBase page, bool accountMargins, bool sectionAlternate, bool documentAlternate)
        {
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            float result = 0;
            float bottom = 0, bt = 0, bbt = 0;
            if (accountMargins == true)
                bottom = settings.Margins.Bottom;
            PdfPageTemplateElement sectionBottomTemplate = Template.GetDocumentBottomTemplate(page, sectionAlternate);
            if (sectionBottomTemplate != null)
                bt = sectionBottomTemplate.Height;
            PdfPageTemplateElement documentBottomTemplate = doc.Template.GetDocumentBottomTemplate(page, documentAlternate);
            if (documentBottomTemplate != null)
                bbt = documentBottomTemplate.Height;
            result = bottom;
            if (Template.ApplyDocumentBottomTemplate)
                result = result + System.Math.Max(bt, bbt);
            else
                result = result + bt;
            return result;
        }

        /// <summary>
        /// Converts a point given relative to the content area's top-left into page coordinates
        /// measured from the bottom edge.
        /// </summary>
        internal PointF OffsetPoint(PdfPageBase page, PointF location)
        {
            RectangleF bounds = GetContentBounds(page, true);
            location.X = location.X + bounds.Left;
            // The y axis is flipped: with content top 50, page height 800 and location y 20, the
            // result y is 800 - (50 + 20) = 730; x simply shifts by the content's left edge.
            location.Y = PageSettings.Height - (bounds.Top + location.Y);
            return location;
        }

        /// <summary>
        /// Draws each element in array order, so later elements cover earlier ones; a null or empty
        /// array draws nothing.
        /// </summary>
        private void DrawTemplateElements(PdfPageLayer layer, PdfNewDocument doc, PdfPageTemplateElement[] templates)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");
            if (doc == null)
                throw new ArgumentNullException("document");
            if (templates != null && templates.Length > 0)
            {
                int index = 0;
                int count = templates.Length;
                while (index < count)
                {
                    PdfPageTemplateElement element = templates[index];
                    element.Draw(layer, doc);
                    index++;
                }
            }
        }

        /// <summary>
        /// Works out the content size the HTML result should occupy and, when fitting or trimming
        /// changes it, rewrites PageSettings.Width and Height to that size plus margins. Returns
        /// the unchanged content size when nothing applies.
        /// </summary>
        private SizeF ExportHtmlLayoutSetting(PdfHtmlLayoutFormat htmlLayoutFormat, SizeF htmlSize)
        {
            SizeF ps = PageSettings.Size;
            SizeF sectionSize = new SizeF(ps);
            if (PageSettings.Margins != null)
            {
                PdfMargins m = PageSettings.Margins;
                sectionSize.Width = sectionSize.Width - m.Left - m.Right;
                sectionSize.Height = sectionSize.Height - m.Top - m.Bottom;
            }

            SizeF size = SizeF.Empty;
            // FitToHtml grows a dimension to the HTML's when the HTML is larger and FitToPage does
            // not already fix that dimension. Example: page 600x800 with 50 margins gives 500x700;
            // FitToHtml Height, FitToPage Width and an HTML height of 1500 give 500x1500.
            switch (htmlLayoutFormat.FitToHtml)
            {
                case Clip.Width:
                    if (htmlLayoutFormat.FitToPage != Clip.Width && htmlLayoutFormat.FitToPage != Clip.Both
                        && htmlSize.Width > sectionSize.Width)
                    {
                        size = new SizeF(sectionSize);
                        size.Width = htmlSize.Width;
                    }
                    break;

                case Clip.Height:
                    if (htmlLayoutFormat.FitToPage != Clip.Height && htmlLayoutFormat.FitToPage != Clip.Both
                        && htmlSize.Height > sectionSize.Height)
                    {
                        size = new SizeF(sectionSize);
                        size.Height = htmlSize.Height;
                    }
                    break;

                case Clip.Both:
                    if (htmlLayoutFormat.FitToPage != Clip.Both)
                    {
                        if (htmlLayoutFormat.FitToPage != Clip.Width && htmlSize.Width > sectionSize.Width)
                        {
                            size = new SizeF(sectionSize);
                            size.Width = htmlSize.Width;
                        }
                        if (htmlLayoutFormat.FitToPage != Clip.Height && htmlSize.Height > sectionSize.Height)
                        {
                            if (size.IsEmpty)
                                size = new SizeF(sectionSize);
                            size.Height = htmlSize.Height;
                        }
                    }
                    break;
            }

            // TrimPage shrinks a dimension to the HTML's when the content area is at least one
            // unit larger. Each branch restarts from the content size, so a trim here replaces any
            // growth chosen above; for example a 400 wide HTML in a 500 wide area gives a width of
            // 400.
            switch (htmlLayoutFormat.TrimPage)
            {
                case Clip.Width:
                    if (sectionSize.Width - htmlSize.Width >= 1)
                    {
                        size = new SizeF(sectionSize);
                        size.Width = htmlSize.Width;
                    }
                    break;

                case Clip.Height:
                    if (sectionSize.Height - htmlSize.Height >= 1)
                    {
                        size = new SizeF(sectionSize);
                        size.Height = htmlSize.Height;
                    }
                    break;

                case Clip.Both:
                    if (sectionSize.Width - htmlSize.Width >= 1)
                    {
                        size = new SizeF(sectionSize);
                        size.Width = htmlSize.Width;
                    }
                    if (sectionSize.Height - htmlSize.Height >= 1)
                    {
                        if (size.IsEmpty)
                            size = new SizeF(sectionSize);
                        size.Height = htmlSize.Height;
                    }
                    break;
            }

            // An empty size means neither step changed anything, so PageSettings is left alone.
            if (size.IsEmpty)
                return sectionSize;

            // Margins are added back so the page itself grows or shrinks: 500x1500 content with 50
            // margins becomes a 600x1600 page.
            SizeF pageSize = new SizeF(size);
            if (PageSettings.Margins != null)
            {
                PdfMargins m = PageSettings.Margins;
                pageSize.Width = pageSize.Width + m.Left + m.Right;
                pageSize.Height = pageSize.Height + m.Top + m.Bottom;
            }
            PageSettings.Width = pageSize.Width;
            PageSettings.Height = pageSize.Height;
            return size;
        }

        /// <summary>
        /// Sets the layout type and fitting options of the html layout format.
        /// </summary>
        /// <param name="htmlLayoutFormat"></param>
        /// <param name="paginate">Whether the html is laid out across several pages</param>
        internal void ConfigureHtmlLayout(PdfHtmlLayoutFormat htmlLayoutFormat, bool paginate)
        {
            // Null format throws. Paginated layout forces FitToPage Width and leaves FitToHtml as
            // it was; single-page layout also forces FitToHtml Height so the page can grow to the
            // HTML's full height.
            if (htmlLayoutFormat == null)
            {
                throw new Exception("htmlLayoutFormat could not be null!");
            }
            else
            {
                if (paginate == true)
                {
                    htmlLayoutFormat.Layout = PdfLayoutType.Paginate;
                    htmlLayoutFormat.FitToPage = Clip.Width;
                }
                else
                {
                    htmlLayoutFormat.Layout = PdfLayoutType.OnePage;
                    htmlLayoutFormat.FitToPage = Clip.Width;
                    htmlLayoutFormat.FitToHtml = Clip.Height;
                }
            }
        }

        /// <summary>
        /// Load html from url
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="enableJavaScript">Whether enable javascript</param>
        /// <param name="enableHyperlinks">Enable the html hyperlinks</param>
        /// <param name="layoutFormat">PdfHtmlLayoutFormat</param>
        /// <returns>PdfLayoutHTMLResult</returns>
        public PdfLayoutHTMLResult LoadFromHTML(string url, bool enableJavaScript, bool enableHyperlinks, PdfHtmlLayoutFormat layoutFormat)
        {
            // Forces single-page layout on the caller's format, overwriting its Layout, FitToPage
            // and FitToHtml, and disables automatic page-break detection.
            ConfigureHtmlLayout(layoutFormat, false);

            return ConvertHtml(url, enableJavaScript, enableHyperlinks, false, layoutFormat);
        }

        /// <summary>
        /// Renders HTML at url through the converter and places the result into new pages of this
        /// section. The target width and height are the content area in pixels, or 0 when there are
        /// no margins. Single-page layout draws one image and returns its bounds. Paginated layout
        /// lays a metafile across pages or slices a bitmap by page height, and returns a result
        /// only for the metafile case; in every other case it returns null.
        /// </summary>
        internal PdfLayoutHTMLResult ConvertHtml(string url, bool enableJavaScript, bool enableHyperlinks, bool bAutoPageBreak, PdfHtmlLayoutFormat layoutFormat)
        {
            SizeF sectionSize = PageSettings.Size;
            SizeF sectionDefaultSize = new SizeF(sectionSize);

            float width = 0.0f;
            float height = 0.0f;
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor();

            // Content area is page size minus margins, converted from points to pixels for the
            // converter.
            if (PageSettings.Margins != null)
            {
                PdfMargins m = PageSettings.Margins;
                float w = sectionDefaultSize.Width - m.Left - m.Right;
                float h = sectionDefaultSize.Height - m.Bottom - m.Top;
                width = unitCvtr.ConvertToPixels(w, PdfGraphicsUnit.Point);
                height = unitCvtr.ConvertToPixels(h, PdfGraphicsUnit.Point);
            }

            // The converter is disposed when the method leaves, including on the early null
            // returns and on exceptions.
            using (LanvoDex.HtmlConverter.HtmlConverter converter = new LanvoDex.HtmlConverter.HtmlConverter())
            {
                converter.EnableJavaScript = enableJavaScript;
                converter.EnableHyperlinks = enableHyperlinks;
                converter.AutoDetectPageBreak = bAutoPageBreak;
                converter.LoadHtmlTimeout = layoutFormat.LoadHtmlTimeout;
                converter.IsWaiting = layoutFormat.IsWaiting;
                converter.WaitingTime = layoutFormat.WaitingTime;
                converter.HtmlType = layoutFormat.HtmlType;
                converter.LoadComplete = layoutFormat.LoadComplete;
                converter.PageSettings = PageSettings;

                AspectRatio ratio = AspectRatio.None;

                // The FitToPage choice picks the aspect-ratio mode and which target dimensions the
                // converter receives; FitToPage values not listed keep AspectRatio.None and zero
                // dimensions.
                if (layoutFormat.Layout == PdfLayoutType.OnePage)
                {
                    int nDefaultWidth = 0;
                    int nDefaultHeight = 0;

                    Clip autoSetClip = layoutFormat.FitToPage;
                    switch (autoSetClip)
                    {
                        case Clip.Width:
                            ratio = AspectRatio.KeepWidth;
                            nDefaultWidth = (int)width;
                            nDefaultHeight = (int)height;
                            break;
                        case Clip.Height:
                            ratio = AspectRatio.KeepHeight;
                            nDefaultHeight = (int)height;
                            break;
                        case Clip.Both:
                            ratio = AspectRatio.FitPageSize;
                            nDefaultWidth = (int)width;
                            nDefaultHeight = (int)height;
                            break;
                    }

                    // The converter result is disposed at the end of this block, after the
                    // rendered image has been drawn onto the page.
                    using (HtmlToPdfResult result = converter.Convert(url, LanvoDex.HtmlConverter.ImageType.Metafile, nDefaultWidth, nDefaultHeight, ratio))
                    {
                        // No rendered image means nothing to place, and no page is added.
                        if (result.RenderedImage == null)
                            return null;

                        // Metafile output is drawn as vector content; any other image is wrapped
                        // as a bitmap in the branch below, with otherwise identical steps.
                        if (result.RenderedImage is System.Drawing.Imaging.Metafile)
                        {
                            LanvoDex.Graphics.PdfMetafile pdfImg = new LanvoDex.Graphics.PdfMetafile(result.RenderedImage as System.Drawing.Imaging.Metafile);
                            pdfImg.Quality = 100;
                            SizeF size = pdfImg.PhysicalDimension;
                            float zoom = 1;
                            // Tall output is scaled down to 14000 units high: a 28000 high image
                            // gives zoom 2 and a 14000 high size, and the canvas is scaled by 0.5
                            // before drawing so the image fits that size.
                            if (size.Height > 14000)
                            {
                                zoom = size.Height / 14000;
                                size = new SizeF(size.Width / zoom, size.Height / zoom);
                            }

                            // Runs before Pages.Add so any size change to PageSettings is already
                            // made when the page is added.
                            SizeF s = ExportHtmlLayoutSetting(layoutFormat, size);
                            PdfPageBase page = Pages.Add();
                            // The canvas is scaled only when the image was reduced, because the
                            // image draws at its full size.
                            if (zoom > 1)
                                page.Canvas.ScaleTransform(1 / zoom, 1 / zoom);
                            pdfImg.Draw(page.Canvas);
                            // HTML bounds report the whole rendered size; the layout bounds are
                            // that size clipped to the content size returned by
                            // ExportHtmlLayoutSetting.
                            RectangleF htmlBounds = new RectangleF(PointF.Empty, size);
                            SizeF boundsSize = new SizeF(size);
                            if (s.Width < boundsSize.Width)
                                boundsSize.Width = s.Width;
                            if (s.Height < boundsSize.Height)
                                boundsSize.Height = s.Height;
                            RectangleF b = new RectangleF(PointF.Empty, boundsSize);
                            return new PdfLayoutHTMLResult(page, b, htmlBounds);
                        }
                        else
                        {
                            LanvoDex.Graphics.PdfBitmap pdfImg = new LanvoDex.Graphics.PdfBitmap(result.RenderedImage);
                            pdfImg.Quality = 100;
                            SizeF size = pdfImg.PhysicalDimension;
                            float zoom = 1;
                            if (size.Height > 14000)
                            {
                                zoom = size.Height / 14000;
                                size = new SizeF(size.Width / zoom, size.Height / zoom);
                            }

                            SizeF s = ExportHtmlLayoutSetting(layoutFormat, size);
                            PdfPageBase pageBase = Pages.Add();
                            if (zoom > 1)
                                pageBase.Canvas.ScaleTransform(1 / zoom, 1 / zoom);
                            pdfImg.Draw(pageBase.Canvas);
                            RectangleF htmlBounds = new RectangleF(PointF.Empty, size);
                            SizeF boundsSize = new SizeF(size);
                            if (s.Width < boundsSize.Width)
                                boundsSize.Width = s.Width;
                            if (s.Height < boundsSize.Height)
                                boundsSize.Height = s.Height;
                            RectangleF boundsBefore = new RectangleF(PointF.Empty, boundsSize);
                            return new PdfLayoutHTMLResult(pageBase, boundsBefore, htmlBounds);
                        }
                    }
                }
                else if (layoutFormat.Layout == PdfLayoutType.Paginate)
                {
                    // Paginated layout accepts only width-based fitting; height or both in
                    // FitToPage, FitToHtml or TrimPage throws before anything is rendered.
                    if (layoutFormat.FitToPage == Clip.Height || layoutFormat.FitToPage == Clip.Both)
                        throw new ArgumentException("The FitToPage sets invalid!", "layoutFormat");
                    if (layoutFormat.FitToHtml == Clip.Height)
                        throw new ArgumentException("The FitToHtml sets invalid!", "layoutFormat");
                    if (layoutFormat.FitToHtml == Clip.Both)
                        throw new ArgumentException("The FitToHtml does not support Both!", "layoutFormat");
                    if (layoutFormat.TrimPage == Clip.Height || layoutFormat.TrimPage == Clip.Both)
                        throw new ArgumentException("The trim page setting is invalid!", "layoutFormat");

                    // Only FitToPage Width passes the target content size to the converter;
                    // otherwise it gets zero dimensions and no aspect-ratio mode.
                    int nDefaultWidth = 0;
                    int nDefaultHeight = 0;
                    if (layoutFormat.FitToPage == Clip.Width)
                    {
                        ratio = AspectRatio.KeepWidth;
                        nDefaultWidth = (int)width;
                        nDefaultHeight = (int)height;
                    }

                    // The result is disposed at the end of the block, after its content has been
                    // drawn.
                    using (HtmlToPdfResult result = converter.Convert(url, LanvoDex.HtmlConverter.ImageType.Metafile, nDefaultWidth, nDefaultHeight, ratio))
                    {
                        if (result.RenderedImage == null)
                            return null;

                        if (result.RenderedImage is System.Drawing.Imaging.Metafile)
                        {
                            LanvoDex.Graphics.PdfMetafile pdfImg = new LanvoDex.Graphics.PdfMetafile(result.RenderedImage as System.Drawing.Imaging.Metafile);
                            pdfImg.Quality = 100;
                            SizeF size = pdfImg.PhysicalDimension;
                            // The returned size is not used here; the call matters only for its
                            // possible update of PageSettings before the first page is added.
                            ExportHtmlLayoutSetting(layoutFormat, size);
                            PdfPageBase page = Pages.Add();
                            // Layout breaks at page ends and keeps text lines and images whole,
                            // carrying content to further pages as needed.
                            PdfMetafileLayoutFormat metafileFormat = new PdfMetafileLayoutFormat();
                            metafileFormat.Break = PdfLayoutBreakType.FitPage;
                            metafileFormat.Layout = PdfLayoutType.Paginate;
                            metafileFormat.SplitTextLines = false;
                            metafileFormat.SplitImages = false;
                            // The layout result supplies the last page used and the bounds on it.
                            PdfLayoutResult layoutResult = result.Render(page, metafileFormat);
                            RectangleF htmlBounds = new RectangleF(PointF.Empty, size);
                            return new PdfLayoutHTMLResult(layoutResult.Page, layoutResult.Bounds, htmlBounds);
                        }
                        else if (result.RenderedImage is Bitmap)
                        {
                            // The first page is added before splitting because its height,
                            // converted from points to pixels, sets the slice height.
                            PdfPageBase page = Pages.Add();
                            SizeF pageSize = page.Size;
                            int pageHeight = (int)unitCvtr.ConvertToPixels(pageSize.Height, PdfGraphicsUnit.Point);
                            // Passes the converter's page breaks so the image can be cut at them;
                            // with exactly one break the image is cut by height instead.
                            List<Image> images = SplitImage(result.RenderedImage as Bitmap, pageHeight, result.PageBreakCollection);
                            for (int index = 0; index < images.Count; index++)
                            {
                                // The first slice reuses the page already added; each further
                                // slice gets a new page and is drawn at its top-left corner.
                                if (index > 0)
                                    page = Pages.Add();
                                page.Canvas.DrawImage(PdfImage.FromImage(images[index]), new PointF(0, 0));
                            }
                        }
                    }
                }
                // Reached when paginated output was a bitmap or neither image type, or the layout
                // is neither single-page nor paginated.
                return null;
            }
        }

        /// <summary>
        /// Cuts a bitmap into vertical slices near defaultHeight tall, moving each cut up to a
        /// blank or sparse line. Example: height 2500, defaultHeight 1000: a cut found at 950 gives
        /// rows 0 to 950, the next search runs from 951 and might find 1900, and the remainder from
        /// 1901 is clamped to the image end.
        /// </summary>
        private List<Image> SplitImage(Bitmap image, int defaultHeight)
        {
            List<Image> images = new List<Image>();
            // An image shorter than one slice is returned whole, without copying.
            if (image.Height < defaultHeight)
            {
                images.Add(image);
                return images;
            }
            int ny1 = 0;
            int ny2 = defaultHeight;

            // Each pass searches upward from ny1 + defaultHeight, which is below the image end
            // while the loop runs, so FindBreakLine reads only rows inside the image.
            while (ny2 < image.Height)
            {
                ny2 = FindBreakLine(image, ny1, defaultHeight);
                images.Add(CropImage(image, ny1, ny2));
                // The next slice begins on the row after the cut line.
                ny1 = ny2 + 1;
                ny2 = ny1 + defaultHeight;
            }
            // Whatever is left below the last cut becomes the final slice; CropImage clamps its
            // end to the image height.
            if (ny1 < image.Height)
                images.Add(CropImage(image, ny1, ny2));

            return images;
        }

        /// <summary>
        /// Cuts a bitmap at the converter's page breaks instead of by searching. Break values are
        /// taken as point heights of consecutive segments, converted to pixels and summed into a
        /// running y position.
        /// </summary>
        private List<Image> SplitImage(Bitmap image, int defaultHeight, ArrayList pageBreakCollection)
        {
            // With a single break there is nothing between pages to cut at, so height-based
            // splitting is used.
            if (pageBreakCollection.Count == 1)
            {
                return SplitImage(image, defaultHeight);
            }
            List<Image> images = new List<Image>();
            PdfUnitConvertor unitCvtr = new PdfUnitConvertor();
            int lastPageBreakY = 0;
            int thisPageBreakY = 0;
            for (int count = 0; count < pageBreakCollection.Count; count++)
            {
                // The cast to float requires each break entry to hold a float.
                int realValue = (int)unitCvtr.ConvertToPixels((float)pageBreakCollection[count], PdfGraphicsUnit.Point);
                thisPageBreakY = thisPageBreakY + realValue;
                // A slice is taken only for a segment shorter than defaultHeight that moves the
                // position forward. Example in pixels: segments 600 and 900 with defaultHeight
                // 1100 give slices 0 to 600 and 600 to 1500; a 1200 segment would be skipped and
                // absorbed into the next slice's start position.
                if (realValue < defaultHeight && thisPageBreakY > lastPageBreakY)
                {
                    images.Add(CropImage(image, lastPageBreakY, thisPageBreakY));
                    lastPageBreakY = thisPageBreakY;
                }
            }
            return images;
        }

        /// <summary>
        /// Copies the rows from fromY up to but not including toY into a new 32-bit ARGB image,
        /// leaving the source untouched.
        /// </summary>
        private Image CropImage(Bitmap image, int fromY, int toY)
        {
            // Clamping lets callers pass an end past the image, as the last slice in SplitImage
            // does.
            if (toY > image.Height)
                toY = image.Height;
            Rectangle rect = new Rectangle(0, fromY, image.Width, toY - fromY);
            return image.Clone(rect, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Searches upward from fromY + height for the best row to cut at and stops no higher than
        /// one fifth of height below fromY. Example: fromY 0, height 1000 scans rows 1000 down to
        /// 201. A fully white row is returned at once; otherwise the row with the fewest non-white
        /// pixels, under 100, wins.
        /// </summary>
        private unsafe int FindBreakLine(Bitmap image, int fromY, int height)
        {
            int breakLine = fromY + height;
            int startLine = fromY + height;
            int minCount = 100;

            // The whole image is locked read-only as 32-bit ARGB, so each pixel is 4 bytes and
            // rows are Stride bytes apart; both return paths unlock it.
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            byte* scan0 = (byte*)data.Scan0.ToPointer();

            // scan the lines upwards and look for a blank one, or else the line with the fewest non-white pixels
            for (int currentY = startLine; currentY > fromY + height / 5; currentY--)
            {
                bool blank = true;
                int count = 0;
                for (int x = 0; x < image.Width; x++)
                {
                    byte* pPixel = scan0 + currentY * data.Stride + x * 4;
                    // Bytes 0 to 2 are blue, green and red in this format; any channel below 255
                    // marks the pixel as non-white, and alpha is ignored.
                    if (pPixel[0] < 0xff || pPixel[1] < 0xff || pPixel[2] < 0xff)
                    {
                        blank = false;
                        count++;
                        // Counting stops once a row exceeds the best count so far, since that row
                        // cannot win.
                        if (count > minCount)
                            break;
                    }
                }
                // The first fully white row found from the bottom is the preferred cut.
                if (blank)
                {
                    image.UnlockBits(data);
                    return currentY;
                }
                // Strictly fewer wins, so among equal counts the lowest row on the page, found
                // first, is kept.
                if (count < minCount)
                {
                    minCount = count;
                    breakLine = currentY;
                }
            }
            image.UnlockBits(data);
            // With no better row found, breakLine is still fromY + height, so the cut falls at the
            // default slice height.
            if (breakLine > fromY + height / 5)
                return breakLine;
            return fromY + height;
        }

        /// <summary>
        /// Collects document-level elements for one page side. With useTemplates it takes the
        /// document's top, bottom, left and right templates in that order, each only if on the
        /// requested side and enabled for this section by the matching ApplyDocument flag;
        /// otherwise it takes document stamps on that side when ApplyDocumentStamps is set.
        /// </summary>
        private PdfPageTemplateElement[] GetDocumentTemplates(PdfNewDocument doc, PdfNewPage page, bool useTemplates, bool foreground)
        {
            if (doc == null)
                throw new ArgumentNullException("document");
            if (page == null)
                throw new ArgumentNullException("page");
            List<PdfPageTemplateElement> result = new List<PdfPageTemplateElement>();

            if (useTemplates)
            {
                // Alternate defaults to false here, unlike the true default used for bounds, when
                // the document template has no document templates.
                bool alternate = false;
                if (doc.Template.HasDocumentTemplates())
                    alternate = doc.Template.IsAlternatePage(page);
                PdfPageTemplateElement top = doc.Template.GetDocumentTopTemplate(page, alternate);
                if (top != null)
                    if (top.Foreground == foreground)
                        if (Template.ApplyDocumentTopTemplate)
                            result.Add(top);
                PdfPageTemplateElement bottom = doc.Template.GetDocumentBottomTemplate(page, alternate);
                if (bottom != null)
                    if (bottom.Foreground == foreground)
                        if (Template.ApplyDocumentBottomTemplate)
                            result.Add(bottom);
                PdfPageTemplateElement left = doc.Template.GetDocumentLeftTemplate(page, alternate);
                if (left != null)
                    if (left.Foreground == foreground)
                        if (Template.ApplyDocumentLeftTemplate)
                            result.Add(left);
                PdfPageTemplateElement right = doc.Template.GetDocumentRightTemplate(page, alternate);
                if (right != null)
                    if (right.Foreground == foreground)
                        if (Template.ApplyDocumentRightTemplate)
                            result.Add(right);
            }
            else if (Template.ApplyDocumentStamps)
            {
                // Stamps are kept in collection order, which DrawTemplateElements preserves when
                // painting.
                int index = 0;
                int count = doc.Template.Stamps.Count;
                while (index < count)
                {
                    PdfPageTemplateElement stamp = doc.Template.Stamps[index];
                    if (stamp.Foreground == foreground)
                        result.Add(stamp);
                    index++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Section-level counterpart of GetDocumentTemplates: the section's own top, bottom, left
        /// and right templates, or its stamps, filtered only by foreground or background side, with
        /// no ApplyDocument flags involved.
        /// </summary>
        private PdfPageTemplateElement[] GetSectionTemplates(PdfNewPage page, bool useTemplates, bool foreground)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            List<PdfPageTemplateElement> result = new List<PdfPageTemplateElement>();

            if (useTemplates)
            {
                // Alternate is asked only when the section template has document templates;
                // otherwise false is used.
                bool alternate = false;
                if (Template.HasDocumentTemplates())
                    alternate = Template.IsAlternatePage(page);
                PdfPageTemplateElement top = Template.GetDocumentTopTemplate(page, alternate);
                if (top != null)
                    if (top.Foreground == foreground)
                        result.Add(top);
                PdfPageTemplateElement bottom = Template.GetDocumentBottomTemplate(page, alternate);
                if (bottom != null)
                    if (bottom.Foreground == foreground)
                        result.Add(bottom);
                PdfPageTemplateElement left = Template.GetDocumentLeftTemplate(page, alternate);
                if (left != null)
                    if (left.Foreground == foreground)
                        result.Add(left);
                PdfPageTemplateElement right = Template.GetDocumentRightTemplate(page, alternate);
                if (right != null)
                    if (right.Foreground == foreground)
                        result.Add(right);
            }
            else
            {
                // Every section stamp on the requested side is included in collection order.
                int index = 0;
                int count = Template.Stamps.Count;
                while (index < count)
                {
                    PdfPageTemplateElement stamp = Template.Stamps[index];
                    if (stamp.Foreground == foreground)
                        result.Add(stamp);
                    index++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Raises the PageAdded event.
        /// </summary>
        /// <param name="args">A PageAddedEventArgs that contains the event data.</param>
        protected virtual void OnPageAdded(PageAddedEventArgs args)
        {
            // Subscribers run synchronously on the calling thread; with no subscribers nothing
            // happens.
            if (PageAdded != null)
                PageAdded(this, args);
        }

        /// <summary>
        /// Suppresses output of every current page and sets the flag that makes Add and InsertPage
        /// suppress later pages too; repeated calls do nothing while attached.
        /// </summary>
        internal void AttachPages()
        {
            if (!isPagesCreated)
            {
                foreach (PdfNewPage page in this)
                    page.SuppressOutput();
                isPagesCreated = true;
            }
        }

        /// <summary>
        /// Reverses AttachPages: resumes output of every page and clears the flag; does nothing if
        /// the pages are not attached.
        /// </summary>
        internal void DetachPages()
        {
            if (isPagesCreated)
            {
                foreach (PdfNewPage page in this)
                    page.ResumeOutput();
                isPagesCreated = false;
            }
        }

        /// <summary>
        /// Hands the page to the parent collection's AddPageToDocument; Parent must be set.
        /// </summary>
        internal void RemoveFromParent(PdfNewPage page)
        {
            Parent.AddPageToDocument(page);
        }

        /// <summary>
        /// Builds the reference holder for a page after checking it is not already placed. With a
        /// parent collection, every sibling section, this one included, is searched and the loop
        /// stops at the first match; without one only this section's Kids array is checked. A match
        /// throws ArgumentException.
        /// </summary>
        private PdfReferenceHolder GetPageReferenceHolder(PdfNewPage page)
        {
            PdfReferenceHolder result = new PdfReferenceHolder(page);
            bool found = false;
            if (parent != null)
            {
                PdfSectionCollection sections = Parent;
                foreach (PdfSection section in sections)
                {
                    found |= section.ContainsPage(page);
                    if (found)
                        break;
                }
            }
            else
            {
                found = dictPageItems.Contains(result);
            }
            if (found)
                throw new ArgumentException("The page already belongs to a section.", "page");
            return result;
        }

        /// <summary>
        /// Writes MediaBox, Rotate and UserUnit into the dictionary. When parentSettings is given,
        /// each entry is written only where the section's value differs from it; null writes all
        /// three.
        /// </summary>
        private void SetPageSettings(PdfResourceMap dictionary, PdfPageSettings parentSettings)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            if (parentSettings == null || PageSettings.Size != parentSettings.Size)
            {
                RectangleF rect = new RectangleF(PageSettings.Origin, PageSettings.Size);
                dictionary.SetProperty("MediaBox", PdfArray.FromRectangle(rect));
            }
            if (parentSettings == null || PageSettings.Rotate != parentSettings.Rotate)
            {
                // Rotate is written as 90 times the numeric value of the setting, so a value of 2
                // gives 180.
                int rotate = 90 * (int)PageSettings.Rotate;
                dictionary.SetProperty("Rotate", new PdfNumber(rotate));
            }
            if (parentSettings == null || PageSettings.Unit != parentSettings.Unit)
            {
                PdfUnitConvertor unitCvtr = new PdfUnitConvertor();
                // UserUnit is the number of points in one of the section's units; when the unit is
                // the point this is 1.
                float unit = unitCvtr.ConvertUnits(1f, PageSettings.Unit, PdfGraphicsUnit.Point);
                dictionary.SetProperty("UserUnit", new PdfNumber(unit));
            }
        }

        /// <summary>
        /// Creates the Kids array and the section dictionary and links them, registering
        /// OnSectionDataSynchronized before changes and OnSectionCollectionDataSynchronized after
        /// changes. The constructor copies the settings first, so MediaBox is written from them.
        /// </summary>
        void InitUserPageDictionary()
        {
            dictPageItems = new PdfArray();
            userPageDict = new PdfResourceMap();
            userPageDict.AddChanging(new CanvasRestoreCallback(OnSectionDataSynchronized));
            userPageDict.AddChanged(new CanvasRestoreCallback(OnSectionCollectionDataSynchronized));
            pageCollectionCount = new PdfNumber(0);
            // The Count entry holds the same number object as pageCollectionCount, so later
            // IntValue updates show in the dictionary without another SetProperty.
            userPageDict.SetProperty("Count", pageCollectionCount);
            userPageDict.SetProperty("Type", new PdfNameObject("Page"));
            userPageDict.SetProperty("Kids", dictPageItems);
            if (settings != null)
            {
                RectangleF rect = new RectangleF(settings.Origin, settings.Size);
                userPageDict.SetProperty("MediaBox", PdfArray.FromRectangle(rect));
            }
        }

        /// <summary>
        /// Returns the page transition for this section's pages, rebuilding it while
        /// isTransitionCached is false. If only the section or only the document has a transition,
        /// a copy of that one is used. If neither has one, the previous cachedTransition is
        /// returned, which may be null.
        /// </summary>
        internal PdfPageTransition ResolveTransition()
        {
            if (!isTransitionCached)
            {
                if (settings.GetTransition() != null)
                {
                    if (Document.PageSettings.GetTransition() != null)
                    {
                        // When both have a transition, each property is chosen separately against
                        // the live settings: the document's value wins only when the live value
                        // equals the document's and differs from the section snapshot; otherwise
                        // the snapshot's value is used.
                        cachedTransition = new PdfPageTransition();
                        PdfPageTransition sectionTransition = cachedSettings.Transition;
                        PdfPageTransition documentTransition = Document.PageSettings.Transition;
                        bool sectionSame = sectionTransition.PageDuration == settings.Transition.PageDuration;
                        bool documentSame = documentTransition.PageDuration == settings.Transition.PageDuration;
                        // Example for PageDuration: snapshot 1, document 3, live 3 gives 3 from
                        // the document; live 1 or live 5 gives 1 from the snapshot.
                        cachedTransition.PageDuration = documentSame && !sectionSame ? documentTransition.PageDuration : sectionTransition.PageDuration;
                        sectionSame = sectionTransition.Dimension == settings.Transition.Dimension;
                        documentSame = documentTransition.Dimension == settings.Transition.Dimension;
                        cachedTransition.Dimension = documentSame && !sectionSame ? documentTransition.Dimension : sectionTransition.Dimension;
                        sectionSame = sectionTransition.Direction == settings.Transition.Direction;
                        documentSame = documentTransition.Direction == settings.Transition.Direction;
                        cachedTransition.Direction = documentSame && !sectionSame ? documentTransition.Direction : sectionTransition.Direction;
                        sectionSame = sectionTransition.Motion == settings.Transition.Motion;
                        documentSame = documentTransition.Motion == settings.Transition.Motion;
                        cachedTransition.Motion = documentSame && !sectionSame ? documentTransition.Motion : sectionTransition.Motion;
                        sectionSame = sectionTransition.Scale == settings.Transition.Scale;
                        documentSame = documentTransition.Scale == settings.Transition.Scale;
                        cachedTransition.Scale = documentSame && !sectionSame ? documentTransition.Scale : sectionTransition.Scale;
                        sectionSame = sectionTransition.Style == settings.Transition.Style;
                        documentSame = documentTransition.Style == settings.Transition.Style;
                        cachedTransition.Style = documentSame && !sectionSame ? documentTransition.Style : sectionTransition.Style;
                        sectionSame = sectionTransition.Duration == settings.Transition.Duration;
                        documentSame = documentTransition.Duration == settings.Transition.Duration;
                        cachedTransition.Duration = documentSame && !sectionSame ? documentTransition.Duration : sectionTransition.Duration;
                    }
                    else
                        cachedTransition = (PdfPageTransition)settings.Transition.Clone();
                }
                else if (Document.PageSettings.GetTransition() != null)
                {
                    // Without a section transition the document's is copied, so later changes to
                    // the document's object do not alter the cached one.
                    cachedTransition = (PdfPageTransition)Document.PageSettings.Transition.Clone();
                }
            }
            return cachedTransition;
        }

        /// <summary>
        /// Writes all three page settings entries without comparing to any parent, then stores the
        /// current Contents entry back under Contents.
        /// </summary>
        internal void ResetPageSettings()
        {
            SetPageSettings(userPageDict, null);
            userPageDict.SetProperty("Contents", userPageDict.GetProperty("Contents"));
        }

        /// <summary>
        /// Performs the same full settings write and Contents reassignment as ResetPageSettings;
        /// the pageSettings argument is not read.
        /// </summary>
        internal void RefreshPageSettings(PdfPageSettings pageSettings)
        {
            SetPageSettings(userPageDict, null);
            userPageDict.SetProperty("Contents", userPageDict.GetProperty("Contents"));
        }

        /// <summary>
        /// Announces a newly placed page in order: the section's PageAdded event, then the parent
        /// document's page collection, then the dictionary's Count update.
        /// </summary>
        private void OnPageAdded(PdfNewPage page)
        {
            PageAddedEventArgs args = new PageAddedEventArgs(page);
            OnPageAdded(args);
            PdfSectionCollection sections = Parent;
            if (sections != null)
                sections.Document.Pages.OnPageCreated(args);
            // Count is refreshed last, so PageAdded handlers still see the old value in the
            // dictionary while Count on the section is already current.
            pageCollectionCount.IntValue = Count;
        }

        /// <summary>
        /// Runs before the section dictionary changes: refreshes Count and rewrites page settings,
        /// comparing them to the document's settings when the resource reports a PdfNewDocument and
        /// writing all entries otherwise.
        /// </summary>
        private void OnSectionDataSynchronized(object sender, CanvasRestoreArgs args)
        {
            pageCollectionCount.IntValue = Count;
            PdfNewDocument doc = args.Resource().Document as PdfNewDocument;
            if (doc != null)
                SetPageSettings(userPageDict, doc.PageSettings);
            else
                SetPageSettings(userPageDict, null);
        }

        /// <summary>
        /// Runs after the section dictionary changes; dropping the cached transition makes the next
        /// consistent read recompute it from current settings.
        /// </summary>
        private void OnSectionCollectionDataSynchronized(object sender, CanvasRestoreArgs args)
        {
            cachedTransition = null;
        }

        #endregion

        /// <summary>
        /// Index-based enumerator over a section's pages. It reads through the section's indexer
        /// and Count on every step, so changing the section during enumeration changes what it
        /// visits.
        /// </summary>
        private struct PdfSectionEnumerator : IEnumerator
        {
            private PdfSection section;
            private int currentIndex;

            internal PdfSectionEnumerator(PdfSection section)
            {
                if (section == null)
                    throw new ArgumentNullException("section");
                this.section = section;
                // Starting at -1 means the first MoveNext moves to page 0; an empty section gives
                // false at once.
                currentIndex = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    CheckIndex();
                    // Throws if MoveNext has not been called yet or enumeration has passed the
                    // last page.
                    return section[currentIndex];
                }
            }

            /// <summary>
            /// Increments before comparing, so after the end is reached each further call keeps
            /// returning false.
            /// </summary>
            public bool MoveNext()
            {
                currentIndex++;
                return currentIndex < section.Count;
            }

            public void Reset()
            {
                currentIndex = -1;
            }

            private void CheckIndex()
            {
                // Checked against the live Count, so removing pages mid-enumeration can make
                // Current throw.
                if (currentIndex < 0 || currentIndex >= section.Count)
                    throw new IndexOutOfRangeException();
            }
        }
    }
}
