// Written from its callers (PdfSection.Pages, the converters that call section.Pages.Add()) over
// the page list of PdfSection: the pages of one section.
using System;
using System.Collections;

namespace LanvoDex
{
    /// <summary>
    /// The pages of a section.
    /// </summary>
    public class PdfSectionPageCollection : IEnumerable
    {
        private readonly PdfSection section;

        internal PdfSectionPageCollection(PdfSection section)
        {
            if (section == null)
                throw new ArgumentNullException("section");
            this.section = section;
        }

        /// <summary>Gets the page at the index.</summary>
        public PdfNewPage this[int index]
        {
            get { return section[index]; }
        }

        /// <summary>Gets the number of pages in the section.</summary>
        public int Count
        {
            get { return section.Count; }
        }

        /// <summary>Creates a page, adds it to the section and returns it.</summary>
        public PdfNewPage Add()
        {
            return section.Add();
        }

        /// <summary>Adds the page to the section.</summary>
        public void Add(PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            section.Add(page);
        }

        /// <summary>Inserts the page at the index.</summary>
        public void Insert(int index, PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            section.InsertPage(index, page);
        }

        public int IndexOf(PdfNewPage page)
        {
            return section.IndexOfPage(page);
        }

        public bool Contains(PdfNewPage page)
        {
            return section.ContainsPage(page);
        }

        public void Remove(PdfNewPage page)
        {
            section.RemovePage(page);
        }

        public void RemoveAt(int index)
        {
            section.RemovePageAt(index);
        }

        public void Clear()
        {
            section.ClearPages();
        }

        public IEnumerator GetEnumerator()
        {
            return section.GetEnumerator();
        }
    }
}
