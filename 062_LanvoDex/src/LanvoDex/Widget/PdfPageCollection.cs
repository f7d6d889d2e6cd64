// Written from its callers (PdfDocument.Pages, PdfDocumentBase.Pages, PdfSection, the cross table,
// the viewers and converters): the pages of a document. The pages read from a loaded file come
// from its page tree (PdfPageWidget, cached by dictionary); the pages made in memory stand
// in the document's sections (PdfNewPage) and follow them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Widget
{
    /// <summary>
    /// The pages of a document.
    /// </summary>
    public partial class PdfPageCollection : IEnumerable
    {
        private readonly PdfDocumentBase document;
        private readonly PdfCrossTable crossTable;
        private readonly Dictionary<PdfDictionary, PdfPageBase> pageCache = new Dictionary<PdfDictionary, PdfPageBase>();
        private List<PdfDictionary> loadedPages;

        /// <summary>
        /// Raised when a page is added to the document.
        /// </summary>
        public event PageAddedEventHandler PageAdded;

        internal PdfPageCollection(PdfDocumentBase document, PdfCrossTable crossTable)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            this.document = document;
            this.crossTable = crossTable;
        }

        internal PdfCrossTable CrossTable
        {
            get { return crossTable; }
        }

        /// <summary>
        /// The pages read from the file, by their dictionaries.
        /// </summary>
        internal Dictionary<PdfDictionary, PdfPageBase> PageCache
        {
            get { return pageCache; }
        }

        /// <summary>
        /// Gets the number of pages.
        /// </summary>
        public int Count
        {
            get { return LoadedPages.Count + NewPageCount; }
        }

        /// <summary>
        /// Gets the page at the zero-based index.
        /// </summary>
        public PdfPageBase this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                List<PdfDictionary> loaded = LoadedPages;
                if (index < loaded.Count)
                    return GetPage(loaded[index]);
                index -= loaded.Count;
                foreach (PdfSection section in document.Sections)
                {
                    foreach (PdfNewPage page in NewPagesOf(section))
                    {
                        if (index == 0)
                            return page;
                        index--;
                    }
                }
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Creates a page with the document's page settings, adds it at the end and returns it.
        /// </summary>
        public PdfPageBase Add()
        {
            return LastSection(document.PageSettings).Pages.Add();
        }

        /// <summary>
        /// Creates a page of the size, adds it at the end and returns it.
        /// </summary>
        public PdfPageBase Add(SizeF size)
        {
            PdfPageSettings settings = (PdfPageSettings)document.PageSettings.Clone();
            settings.Size = size;
            return document.Sections.Add(settings).Pages.Add();
        }

        /// <summary>
        /// Creates a page and inserts it at the index.
        /// </summary>
        public PdfPageBase Insert(int index)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            if (index == Count)
                return Add();
            PdfNewPage page = new PdfNewPage();
            PdfPageBase next = this[index];
            PdfNewPage nextNew = next as PdfNewPage;
            if (nextNew != null && nextNew.Section != null)
            {
                nextNew.Section.Pages.Insert(nextNew.Section.Pages.IndexOf(nextNew), page);
            }
            else
            {
                // Before a page of the file: the new pages stand after the file's pages, so the
                // page goes into the first section.
                PdfSection section = document.Sections.Count > 0 ? document.Sections[0] : document.Sections.Add(document.PageSettings);
                section.Pages.Insert(0, page);
            }
            return page;
        }

        public int IndexOf(PdfPageBase page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                if (object.ReferenceEquals(this[i], page))
                    return i;
            }
            return -1;
        }

        public bool Contains(PdfPageBase page)
        {
            return IndexOf(page) >= 0;
        }

        /// <summary>
        /// Removes the page from the document.
        /// </summary>
        public void Remove(PdfPageBase page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            PdfNewPage newPage = page as PdfNewPage;
            if (newPage != null && !pageCache.ContainsValue(page))
            {
                if (newPage.Section != null)
                    newPage.Section.Pages.Remove(newPage);
                return;
            }
            List<PdfDictionary> loaded = LoadedPages;
            for (int i = 0; i < loaded.Count; i++)
            {
                PdfPageBase cached;
                if (pageCache.TryGetValue(loaded[i], out cached) && object.ReferenceEquals(cached, page))
                {
                    RemoveLoadedPage(loaded[i]);
                    return;
                }
            }
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public IEnumerator GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return this[i];
        }

        /// <summary>
        /// Gets the page of a page dictionary read from the file, making it on first use.
        /// </summary>
        internal PdfPageBase GetPage(PdfDictionary dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            PdfPageBase page;
            if (!pageCache.TryGetValue(dictionary, out page))
            {
                page = new PdfPageWidget(document, crossTable, dictionary);
                pageCache[dictionary] = page;
            }
            return page;
        }

        internal PdfPageBase GetPageWidgetByRef(PdfDictionary dictionary)
        {
            return GetPage(dictionary);
        }

        /// <summary>
        /// Called by a section when it made a page for the document.
        /// </summary>
        internal void OnPageCreated(PdfSection section, PdfNewPage page)
        {
            if (!document.Sections.Contains(section))
                document.Sections.Add(section.PageSettings);
        }

        /// <summary>
        /// Called by a section after a page was added: raises PageAdded.
        /// </summary>
        internal void OnPageCreated(PageAddedEventArgs args)
        {
            PageAddedEventHandler handler = PageAdded;
            if (handler != null)
                handler(this, args);
        }

        private int NewPageCount
        {
            get
            {
                int count = 0;
                foreach (PdfSection section in document.Sections)
                    count += NewPagesOf(section).Count;
                return count;
            }
        }

        // The pages of a section that were made here (not the file's pages the section holds).
        private List<PdfNewPage> NewPagesOf(PdfSection section)
        {
            List<PdfNewPage> pages = new List<PdfNewPage>();
            foreach (PdfNewPage page in section.NewPages)
            {
                if (!pageCache.ContainsValue(page))
                    pages.Add(page);
            }
            return pages;
        }

        private PdfSection LastSection(PdfPageSettings settings)
        {
            int count = document.Sections.Count;
            return count > 0 ? document.Sections[count - 1] : document.Sections.Add(settings);
        }

        // The page dictionaries of the file's page tree, in page order.
        private List<PdfDictionary> LoadedPages
        {
            get
            {
                if (loadedPages == null)
                {
                    loadedPages = new List<PdfDictionary>();
                    if (crossTable != null && crossTable.XrefTable != null)
                    {
                        PdfDictionary root = crossTable.PageTree;
                        if (root != null)
                            CollectPages(root, loadedPages, new List<PdfDictionary>());
                    }
                }
                return loadedPages;
            }
        }

        private static void CollectPages(PdfDictionary node, List<PdfDictionary> pages, List<PdfDictionary> visited)
        {
            if (visited.Contains(node))
                return;
            visited.Add(node);
            PdfArray kids = Resolve(node["Kids"]) as PdfArray;
            if (kids == null)
            {
                pages.Add(node);
                return;
            }
            for (int i = 0; i < kids.Count; i++)
            {
                PdfDictionary kid = Resolve(kids[i]) as PdfDictionary;
                if (kid != null)
                    CollectPages(kid, pages, visited);
            }
        }

        private void RemoveLoadedPage(PdfDictionary dictionary)
        {
            PdfDictionary parent = Resolve(dictionary["Parent"]) as PdfDictionary;
            if (parent != null)
            {
                PdfArray kids = Resolve(parent["Kids"]) as PdfArray;
                if (kids != null)
                {
                    for (int i = 0; i < kids.Count; i++)
                    {
                        if (object.ReferenceEquals(Resolve(kids[i]), dictionary))
                        {
                            kids.RemoveAt(i);
                            break;
                        }
                    }
                }
                // Each ancestor counts the pages under it.
                for (PdfDictionary node = parent; node != null; node = Resolve(node["Parent"]) as PdfDictionary)
                {
                    PdfNumber count = Resolve(node["Count"]) as PdfNumber;
                    if (count != null)
                        node["Count"] = new PdfNumber(count.GetStatus() - 1);
                }
            }
            pageCache.Remove(dictionary);
            loadedPages.Remove(dictionary);
        }

        private static PdfObject Resolve(PdfObject item)
        {
            PdfReferenceHolder holder = item as PdfReferenceHolder;
            return holder != null ? holder.GetObject() : item;
        }
    }
}
