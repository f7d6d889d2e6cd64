using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Graphics;
using LanvoDex.General;

namespace LanvoDex
{
    /// <summary>
    /// Represents the collection of pages in a PDF document.
    /// </summary>
    public class PdfDocumentPageCollection : IEnumerable
    {
        #region Fields
        private PdfNewDocument m_document;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when a page was added into the document.
        /// </summary>
        public event PageAddedEventHandler PageAdded;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the number of pages in the document.
        /// </summary>
        public int Count
        {
            get { return GetPageCount(); }
        }

		/// <summary>
		/// Gets the <see cref="PdfNewPage">page</see> at the specified index.
		/// </summary>
        public PdfNewPage this[int index]
        {
             get { return GetPage(index); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentPageCollection"/> class.
        /// </summary>
        /// <param name="document">The document which owns this collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
        internal PdfDocumentPageCollection(PdfNewDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            m_document = document;
        }
        #endregion

        #region Methods/Public
        /// <summary>
        /// Adds a page to the document.
        /// </summary>
        /// <param name="page">The page to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> is <b>null</b>.</exception>
        internal void Add(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            PdfSection section = GetSection(false);

            if (section == null || section.PageSettings.Orientation != m_document.PageSettings.Orientation)
            {
                section = m_document.Sections.Add();
                section.PageSettings.Orientation = m_document.PageSettings.Orientation;
            }

            section.Add(page);
        }

        /// <summary>
        /// Inserts an element into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which page should be inserted.</param>
        /// <param name="page">The page to insert.</param>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than the number of pages.</exception>
        public void Insert(int index, PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (index > Count)
            {
                throw new ArgumentOutOfRangeException("index", "index");
            }

            if (index == Count)
            {
                PdfSection last = GetSection(true);
                last.Add(page);
                return;
            }

            int item = 0, count = m_document.Sections.Count;

            for (int i = 0; i < count; i++)
            {
                PdfSection section = m_document.Sections[i];

                for (int current = 0; current < section.Pages.Count; current++)
                {
                    if(item == index)
                    {
                        section.InsertPage(current, page);
                        return;
                    }
                    item++;
                }
            }
        }

        /// <summary>
        /// Retrieves the page's index.
        /// </summary>
        /// <param name="page">The page to retrieve index.</param>
        /// <returns>The page's index, a negative value is returned if the page is not found in the document.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> is <b>null</b>.</exception>
        public int IndexOf(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("paeg");
            }

            int index = -1, count = 0;
            PdfSection section;

            for (int i = 0; i < m_document.Sections.Count; i++)
            {
                section = m_document.Sections[i];
                index = section.IndexOfPage(page);

                if (index < 0)
                {
                    count += section.Count;
                }
                else
                {
                    index += count;
                    break;
                }
            }

            return index;
        }
        #endregion

        #region Methods/Internal

        /// <summary>
        /// Removes the specified <paramref name="page"/> from the section that contains it.
        /// </summary>
        /// <param name="page">The <see cref="PdfNewPage">page</see> to remove.</param>
        /// <returns>
        /// The <see cref="PdfSection">section</see> the <paramref name="page"/> was removed from if found,
        /// otherwise the last section searched.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="page"/> is <b>null</b>.</exception>
        internal PdfSection RemovePage(PdfNewPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            PdfSection section = null;
            int count = m_document.Sections.Count;

            for (int i = 0; i < count; i++)
            {
                section = m_document.Sections[i];

                if (section.Pages.Contains(page))
                {
                    section.Pages.Remove(page);
                    break;
                }
            }

            return section;
        }

        /// <summary>
        /// Gets the number of pages in this document.
        /// </summary>
        /// <returns>The page number.</returns>
        private int GetPageCount()
        {
            PdfSectionCollection sections = m_document.Sections;
            int count = 0;

            foreach (PdfSection section in sections)
            {
                count += section.Count;
            }

            return count;
        }

        /// <summary>
        /// Gets the page at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The <see cref="PdfNewPage">page</see> at specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than the number of pages minus 1.</exception>
        private PdfNewPage GetPage(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("The index of page is out of range.", "index");
            }

            PdfNewPage page = null;
            int count = 0, pWidth = 0;

            foreach (PdfSection section in m_document.Sections)
            {
                pWidth = section.Count;

                if (index < (count + pWidth))
                {
                    int realIndex = index - count;
                    page = section[realIndex];
                    break;
                }
                else
                {
                    count += pWidth;
                }
            }

            return page;
        }

        /// <summary>
        /// Gets the section used to contains pages.
        /// </summary>
        /// <param name="createNew">Indicating whether to create a section when the document has none.</param>
        /// <returns>
        /// The last <see cref="PdfSection">section</see> if found. If not found, a new section is returned when
        /// <paramref name="createNew"/> is <b>true</b>, otherwise <b>null</b>.
        /// </returns>
        private PdfSection GetSection(bool createNew)
        {
            PdfSectionCollection sections = m_document.Sections;

            if (sections.Count == 0)
            {
                if (!createNew)
                {
                    return null;
                }

                return sections.Add();
            }
            else
            {
                //Always use the last section.
                PdfSection section = sections[sections.Count - 1];
                return section;
            }
        }

        /// <summary>
        /// Raises the <see cref="PageAdded"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PageAddedEventArgs">PageAddedEventArgs</see> that contains the event data.</param>
        internal void OnPageAdded(PageAddedEventArgs e)
        {
            if (PageAdded != null)
            {
               PageAdded(this, e); 
            }
        }

        /// <summary>
        /// Adds a page to the document.
        /// </summary>
        /// <param name="document">The document to be added from.</param>
        /// <param name="importedPage">The page to be added.</param>
        /// <param name="importedRefBag">Indirect references.</param>
        /// <returns>The created page.</returns>
        internal PdfPageBase Add(EditablePdfDocument document, PdfPageBase importedPage, List<PdfArray2> importedRefBag)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (importedPage == null)
            {
                throw new ArgumentNullException("importedPage");
            }

            PdfNewPage page;
            PdfSection targetSection;
            PdfArray2 rh;
            SizeF size;

            if (ArePagesInSameDocument(importedPage))
            {
                targetSection = GetSection(true);
            }
            else
            {
                targetSection = m_document.Sections.Add();
                PdfPageSettings settings = targetSection.PageSettings;
                settings.Size = importedPage.Size;
                settings.Orientation = importedPage.Orientation;
                settings.Rotate = importedPage.Rotation;
                settings.Margins.All = 0;
                settings.Origin = importedPage.Origin;
            }

            page = targetSection.Add();
            rh = importedPage.Dictionary.GetValue("Resources") as PdfArray2;

            if (rh != null)
            {
                page.Dictionary.PutEntry("Resources", (IEnabledState)rh);
            }

            size = page.Size;

            if (importedPage.Dictionary.ContainsName("Resources"))
            {
                rh = importedPage.Dictionary.GetValue("Resources") as PdfArray2;

                if (rh != null)
                {
                    page.Dictionary.PutEntry("Resources", (IEnabledState)rh);
                    float width = (rh.GetItem(2) as PdfNumber).FloatValue();
                    float height = (rh.GetItem(3) as PdfNumber).FloatValue();
                    size = new SizeF(width, height);
                }
            }

            PdfTemplate template = importedPage.CreateTemplate2();
            PdfStream content = template.contentStream;

            if (content.Bytes().Length > 0)
            {
                if (template != null)
                {
                    PdfCanvas canvas = page.Canvas;
                    canvas.DrawTemplate(template, PointF.Empty, size.Height == 0 ? template.Size : size);
                }
            }
            else if (importedPage.Contents.ItemCount() > 0)
            {
                page.Contents.Add(importedPage.Contents.GetItem(0));
                page.Dictionary.PutEntry("Resources", (IEnabledState)importedPage.GetResources());
            }
            else
            {
                PdfCanvas canvas = page.Canvas;
                canvas.DrawTemplate(template, PointF.Empty, size.Height == 0 ? template.Size : size);
            }

            page.CopyAnnotationsInto((PdfDocumentBase)document, importedPage, importedRefBag);
            return page;
        }

        private bool ArePagesInSameDocument(PdfPageBase importedPage)
        {
            return false;
        }
        #endregion

        #region IEnumerable 成员

        /// <summary>
        /// Retrieves the enumerator of this collection.
        /// </summary>
        /// <returns>The appropriate enumerator.</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new PageEnumerator(this);
        }
        #endregion

        /// <summary>
        /// Represents the enumerator of <see cref="PdfDocumentPageCollection"/> class.
        /// </summary>
        private struct PageEnumerator : IEnumerator
        {
            #region Fields
            private PdfDocumentPageCollection m_collection;
            private int m_currentIndex;
            #endregion

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="PageEnumerator"/> struct.
            /// </summary>
            /// <param name="collection">The collection wants to be enumerated.</param>
            /// <exception cref="ArgumentNullException"><paramref name="collection"/> is <b>null</b>.</exception>
            internal PageEnumerator(PdfDocumentPageCollection collection)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException("collection");
                }

                m_collection = collection;
                m_currentIndex = -1;
            }
            #endregion

            #region IEnumerator Members
            /// <summary>
            /// Gets the current element.
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    ValidateCurrent();
                    return m_collection[m_currentIndex];
                }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns><b>true</b> if the enumerator was successfully advanced to the next element; <b>false</b> if the enumerator has passed the end of the collection.</returns>
            public bool MoveNext()
            {
                m_currentIndex++;
                return m_currentIndex < m_collection.Count;
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            public void Reset()
            {
                m_currentIndex = -1;
            }
            #endregion

            #region Methods/Private
            /// <summary>
            /// Validates the current element.
            /// </summary>
            private void ValidateCurrent()
            {
                if (m_currentIndex < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                else if (m_currentIndex >= m_collection.Count)
                {
                    throw new IndexOutOfRangeException();
                }
            }
            #endregion
        }
    }
}
