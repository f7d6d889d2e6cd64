/*
 * Presents the pages of a new PDF document as one flat, zero-based sequence, while the pages
 * themselves live in the document's sections. Count, the indexer, Insert, IndexOf and
 * TakePageSection all walk the sections in order, adding up section page counts to turn a flat
 * position into a section and a position inside it. AppendPage and ImportPage pick or create the
 * section that receives a page. PageAdded subscribers are kept in a delegate field updated without
 * locks, and OnPageAdded raises them. Enumeration re-reads Count and the indexer on every step, so
 * it sees section changes made while iterating.
 */
namespace LanvoDex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using LanvoDex.Graphics;

    public class PdfDocumentPageCollection : IEnumerable
    {
        /// <summary>
        /// Owning document whose Sections hold every page; the collection keeps no page list of its
        /// own and reads the sections afresh on each call.
        /// </summary>
        private PdfNewDocument document;
        /// <summary>
        /// Backing delegate for PageAdded; null while nobody is subscribed.
        /// </summary>
        private PageAddedEventHandler pageAdded;

        public int Count
        {
            get
            {
                // Recomputed on every read by summing section counts, so the cost grows with the
                // number of sections.
                return this.InternalGetCount();
            }
        }

        public PdfNewPage this[int index]
        {
            get
            {
                // Positions outside 0 to Count-1 throw ArgumentOutOfRangeException from
                // InternalGetPage.
                PdfNewPage page = this.InternalGetPage(index);
                return page;
            }
        }

        public event PageAddedEventHandler PageAdded
        {
            add
            {
                // Compare-and-swap loop: CompareExchange returns the value it found, and only when
                // that equals the snapshot a did the combined delegate get stored; otherwise
                // another thread changed the field and the loop retries with the newer value, so
                // no subscription is lost.
                PageAddedEventHandler pageAdded = this.pageAdded;
                while (true)
                {
                    PageAddedEventHandler a = pageAdded;
                    PageAddedEventHandler b = (PageAddedEventHandler) Delegate.Combine(a, value);
                    pageAdded = Interlocked.CompareExchange<PageAddedEventHandler>(ref this.pageAdded, b, a);
                    if ((pageAdded == a))
                    {
                        return;
                    }
                }
            }
            remove
            {
                // Same retry loop for removal; Delegate.Remove yields null once the last handler
                // is gone, leaving the field null again.
                PageAddedEventHandler pageAdded = this.pageAdded;
                while (true)
                {
                    PageAddedEventHandler a = pageAdded;
                    PageAddedEventHandler b = (PageAddedEventHandler) Delegate.Remove(a, value);
                    pageAdded = Interlocked.CompareExchange<PageAddedEventHandler>(ref this.pageAdded, b, a);
                    if ((pageAdded == a))
                    {
                        return;
                    }
                }
            }
        }

        internal PdfDocumentPageCollection(PdfNewDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("document");
            }
            this.document = doc;
        }

        internal void AppendPage(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            // Takes the last section without creating one; a fresh section with the document's
            // orientation is added when none exists or the last one's orientation differs.
            // Example: last section Landscape, document Portrait, so the page goes into a new
            // Portrait section.
            PdfSection section = this.FindLastSectionWithOrientation(false);
            if ((section == null) || (section.PageSettings.Orientation != this.document.PageSettings.Orientation))
            {
                section = this.document.Sections.Add();
                section.PageSettings.Orientation = this.document.PageSettings.Orientation;
            }
            section.AddCore(page);
        }

        public void Insert(int index, PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            // Valid range is 0 to Count inclusive; Count means append at the end.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index > this.Count)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }
            if (index == this.Count)
            {
                // Appending goes into the last section, creating one only when the document has no
                // sections; orientation is not compared here.
                PdfSection section = this.FindLastSectionWithOrientation(true);
                section.AddCore(page);
            }
            else
            {
                // num counts flat positions, num2 indexes sections. Example: sections of 2 and 3
                // pages with index 2 stops at section 1, pageIndex 0, so a page inserted at a
                // section boundary starts the later section rather than ending the earlier one.
                int num = 0;
                int num2 = 0;
                int num3 = this.document.Sections.Count;
                while (num2 < num3)
                {
                    PdfSection section2 = this.document.Sections[num2];
                    int pageIndex = 0;
                    while (pageIndex < section2.Pages.Count)
                    {
                        if (num == index)
                        {
                            section2.InsertCore(pageIndex, page);
                            return;
                        }
                        num++;
                        pageIndex++;
                    }
                    num2++;
                }
            }
        }

        public int IndexOf(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            // num2 holds the page total of earlier sections, so a hit returns the section-local
            // index plus that offset; with no sections -1 is returned, otherwise the last
            // section's lookup result.
            int num = -1;
            int num2 = 0;
            int num3 = 0;
            int count = this.document.Sections.Count;
            while (num3 < count)
            {
                PdfSection section = this.document.Sections[num3];
                num = section.IndexOf(page);
                if (num >= 0)
                {
                    return (num + num2);
                }
                num2 += section.Count;
                num3++;
            }
            return num;
        }

        internal PdfSection TakePageSection(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            // Removes the page from the first section containing it and returns that section; when
            // no section contains it nothing is removed and the last section examined, or null
            // with no sections, is returned.
            PdfSection section = null;
            int num = 0;
            int count = this.document.Sections.Count;
            while (num < count)
            {
                section = this.document.Sections[num];
                if (section.Pages.Contains(page))
                {
                    section.Pages.Remove(page);
                    break;
                }
                num++;
            }
            return section;
        }

        private int InternalGetCount()
        {
            PdfSectionCollection sections = this.document.Sections;
            int num = 0;
            foreach (PdfSection section in sections)
            {
                num += section.Count;
            }
            return num;
        }

        private PdfNewPage InternalGetPage(int pageNumber)
        {
            PdfNewPage page = null;
            // Checking the range first guarantees the loop below reaches a section that holds the
            // page.
            if ((pageNumber < 0) | (pageNumber >= this.Count))
            {
                throw new ArgumentOutOfRangeException("pageNumber", "pageNumber");
            }
            int num = 0;
            int num2 = 0;
            int count = this.document.Sections.Count;
            while (num2 < count)
            {
                PdfSection section = this.document.Sections[num2];
                int num5 = section.Count;
                // Example: sections of 2 and 3 pages and pageNumber 3: the first test 3 < 2 fails,
                // num becomes 2, then 3 < 5 returns section[1].
                int index = pageNumber - num;
                if (pageNumber < (num + num5))
                {
                    return section[index];
                }
                num += num5;
                num2++;
            }
            return page;
        }

        private PdfSection FindLastSectionWithOrientation(bool create)
        {
            // Returns the last section whatever its orientation; create matters only when the
            // document has no sections.
            if (this.document.Sections.Count == 0)
            {
                if (create)
                {
                    return this.document.Sections.Add();
                }
                return null;
            }
            PdfSection section = this.document.Sections[this.document.Sections.Count - 1];
            return section;
        }

        internal void OnPageAdded(PageAddedEventArgs e)
        {
            // Sends this collection as the sender; does nothing without subscribers.
            if (this.pageAdded != null)
            {
                this.pageAdded((object) this, e);
            }
        }

        internal PdfPageBase ImportPage(LoadedPdfDocument document, PdfPageBase pg, List<PdfArray> l)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (pg == null)
            {
                throw new ArgumentNullException("page");
            }
            bool flag = this.DocumentHasWidgetAnnotations(pg);
            PdfSection section = null;
            if (!flag)
            {
                // Each imported page gets its own section copying the source page's size,
                // orientation, rotation and origin with zero margins, so the new page matches the
                // source geometry.
                section = this.document.Sections.Add();
                PdfPageSettings pageSettings = section.PageSettings;
                pageSettings.Size = pg.Size;
                pageSettings.Orientation = pg.Orientation;
                pageSettings.Rotate = pg.Rotation;
                pageSettings.Margins.All = 0f;
                pageSettings.Origin = pg.Origin;
            }
            else
            {
                section = this.FindLastSectionWithOrientation(true);
            }
            PdfNewPage page = section.Add();
            // A resources entry that is an array is copied to the new page; values read from its
            // items 2 and 3 then become the width and height used when drawing.
            PdfArray array = pg.Dictionary.GetValue(PdfDictionary.ResourcesName) as PdfArray;
            if (array != null)
            {
                page.Dictionary.SetProperty(PdfDictionary.ResourcesName, array);
            }
            SizeF size = page.Size;
            if (pg.Dictionary.ContainsKey(PdfDictionary.ResourcesName))
            {
                array = pg.Dictionary.GetValue(PdfDictionary.ResourcesName) as PdfArray;
                if (array != null)
                {
                    page.Dictionary.SetProperty(PdfDictionary.ResourcesName, array);
                    float width = (array.GetItem(2) as NumericPrimitive).Priority();
                    float height = (array.GetItem(3) as NumericPrimitive).Priority();
                    size = new SizeF(width, height);
                }
            }
            // Content transfer: when the template's resource stream has bytes the template is
            // drawn at the origin; otherwise the first source content stream and the source
            // resources are attached directly; with no content streams the template is drawn
            // anyway. A zero height falls back to the template's own size.
            PdfTemplate template = pg.CreateTemplate3();
            ContentStream stream = template.Resources;
            if (stream.DataBytes().Length > 0)
            {
                if (template != null)
                {
                    page.Canvas.DrawTemplate(template, PointF.Empty, (size.Height == 0f) ? template.Size : size);
                }
            }
            else if (pg.Contents.GetCount() > 0)
            {
                page.Contents.Add(pg.Contents.GetItem(0));
                page.Dictionary.SetProperty(PdfDictionary.ResourcesName, pg.GetResources());
            }
            else
            {
                page.Canvas.DrawTemplate(template, PointF.Empty, (size.Height == 0f) ? template.Size : size);
            }
            // Annotations are gathered from the source document and page using the supplied array
            // list.
            page.CollectAnnotations(document, pg, l);
            return page;
        }

        private bool DocumentHasWidgetAnnotations(PdfPageBase page)
        {
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return new PageEnumerator(this);
        }

        /// <summary>
        /// Walks positions through the collection's indexer, starting at -1 so the first MoveNext
        /// lands on page 0.
        /// </summary>
        private struct PageEnumerator : IEnumerator
        {
            private PdfDocumentPageCollection collection;
            private int index;

            internal PageEnumerator(PdfDocumentPageCollection collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException("collection");
                }
                this.collection = collection;
                this.index = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    this.CheckIndex();
                    return this.collection[this.index];
                }
            }

            public bool MoveNext()
            {
                // Keeps incrementing after the end, so later calls keep returning false.
                this.index++;
                return (this.index < this.collection.Count);
            }

            public void Reset()
            {
                this.index = -1;
            }

            private void CheckIndex()
            {
                // Reading Current before the first MoveNext or past the end throws
                // IndexOutOfRangeException.
                if ((this.index < 0) || (this.index >= this.collection.Count))
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
    }
}
