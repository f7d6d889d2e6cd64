/*
 * Keeps an ordered set of sections for a document in two parallel stores: internalList backs
 * indexing, counting and enumeration, while referenceHolder holds item handles to the same
 * sections and sits inside the resources dictionary built by Initialize. Sections enter through
 * the private Add, which calls EnsureSection first so a section whose handle is already in
 * referenceHolder is rejected. A change callback registered on resources recomputes the total page
 * count from all sections and re-applies the document's page settings. Enumeration uses a nested
 * struct enumerator that walks the collection through its bounds-checked indexer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represents a collection of <see cref="PdfSection"/> objects that can be individually accessed by index.
    /// </summary>
    public class PdfSectionCollection : PdfCollectionBase, System.Collections.IEnumerable
    {
        #region Fields
        /// <summary>
        /// Multiplier turning a rotation enum value into degrees in ConfigurePageResources; an
        /// underlying value of 2 gives 180.
        /// </summary>
        internal const int RotationStep = 90;
        /// <summary>
        /// Array of section handles, stored in resources by Initialize, so IndexOf, Contains and
        /// EnsureSection search it rather than internalList.
        /// </summary>
        private PdfArray referenceHolder;
        private List<PdfSection> internalList = new List<PdfSection>();
        internal PdfResourceMap resources;
        /// <summary>
        /// The same number instance is placed in resources and later updated in place by
        /// OnPageCountFieldChanged, so the dictionary entry tracks the page total without being
        /// replaced.
        /// </summary>
        private PdfNumber pageCountNumber;
        private PdfDocumentBase doc;
        #endregion

        #region Constructors

        internal PdfSectionCollection(PdfDocumentBase doc)
        {
            // Checked before Initialize runs, because Initialize reads doc.PageSettings.
            if (doc == null)
                throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xd7\x9d\xc9\x7e\xaa", 8));
            this.doc = doc;
            Initialize();
        }

        #endregion

        #region Indexer
        
        /// <summary>
        /// Gets PdfSection object by specific index.
        /// </summary>
        public PdfSection this[int index]
        {
            get
            {
                // Explicit check so out-of-range access raises IndexOutOfRangeException rather
                // than the exception the underlying List would throw.
                if (index < 0 || index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return internalList[index];
            }
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets PdfSection object count.
        /// </summary>
        public int Count
        {
            get
            {
                return internalList.Count;
            }
        }

        internal PdfDocumentBase Document
        {
            get
            {
                return this.doc;
            }
        }

        #endregion

        #region Methods

        #region  public
        
        /// <summary>
        /// Add a PdfSection By Specific PageSettings.
        /// </summary>
        /// <param name="pageSettings"></param>
        /// <returns></returns>
        public PdfSection Add(PdfPageSettings pageSettings)
        {
            // The public Add overloads build the section against this collection's document and
            // return it, so callers never pass a section of their own to the private Add.
            PdfSection result = new PdfSection(this.doc, pageSettings);
            this.Add(result);
            return result;
        }
        
        /// <summary>
        /// Add a PdfSection.
        /// </summary>
        /// <returns></returns>
        public PdfSection Add()
        {
            PdfSection result = new PdfSection(this.doc);
            this.Add(result);
            return result;
        }
        
        /// <summary>
        /// Determines the index of specified <see cref="PdfSection"/> in the collection.
        /// </summary>
        /// <param name="section">The section to be located.</param>
        /// <returns></returns>
        public int IndexOf(PdfSection section)
        {
            // Builds a fresh handle for the section and looks it up in referenceHolder, so the
            // result is the section's position in that array, or a negative value when it is not
            // found.
            PdfItemHandle reference = new PdfItemHandle(section);
            int result = this.referenceHolder.IndexOf(reference);
            return result;
        }
        
        /// <summary>
        /// Insert a PdfSection By Specific Index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="section"></param>
        public void Insert(int index, PdfSection section)
        {
            // Index equal to Count is rejected too, so this cannot append at the end; use Add for
            // that.
            if (index < 0 || index >= Count)
            {
                throw new IndexOutOfRangeException();
            }
            // Throws if the section's handle is already in referenceHolder, keeping each section
            // in the array at most once.
            PdfItemHandle value = this.EnsureSection(section);
            this.referenceHolder.Insert(index, value);
        }

        /// <summary>
        /// Determines whether the specified section is contained in this collection.
        /// </summary>
        /// <param name="section">Section to find</param>
        /// <returns>true if contains the specified section; otherwize false. </returns>
        public bool Contains(PdfSection section)
        {
            if (section == null)
                throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xd7\x9d\xc9\x7e\xaa", 8));
            
            // Membership is decided through IndexOf, so it reflects referenceHolder's contents.
            int index = IndexOf(section);
            return index >= 0;
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The struct enumerator is boxed by the cast and begins before the first section.
            return (System.Collections.IEnumerator)new SectionEnumerator(this);
        }

        #endregion
        #endregion

        #region Overrides

        ContentStreamBase PdfCollectionBase.GetStorage()
        {
            // Hands the resources dictionary, including the section array and page count, to the
            // base collection as its storage.
            return this.resources;
        }
        #endregion

        #region Implementation

        internal void UpdateNewDocument()
        {
            // Only a PdfNewDocument is checked; other document types do nothing here.
            if (this.Document is PdfNewDocument)
            {
                (this.Document as PdfNewDocument).CheckSyntax();
            }
        }

        internal void ForEachSection()
        {
            // Calls DetachPages on every section in enumeration order; PrepareSections below does
            // the reverse with AttachPages.
            foreach (PdfSection section in this)
            {
                section.DetachPages();
            }
        }

        internal void PrepareSections()
        {
            foreach (PdfSection section in this)
            {
                section.AttachPages();
            }
        }

        internal void AddPageToDocument(PdfNewPage page)
        {
            // Pages are forwarded only when the owning document is a PdfNewDocument; otherwise the
            // call has no effect.
            if (this.Document is PdfNewDocument)
            {
                (this.Document as PdfNewDocument).Add(page);
            }
        }
        
        #region Assignment
        
        /// <summary>
        /// Assigns the pageSettings.
        /// </summary>
        /// <param name="referencesHolder">The resource dictionary.</param>
        /// <param name="pageSettings">The page settings.</param>
        internal void ConfigurePageResources(PdfResourceMap referencesHolder, PdfPageSettings pageSettings)
        {
            if (referencesHolder == null)
                throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xd9\x9d\xdf\x7e\xb4\xd0\x95\x88\x87\x9d\xcf\xa7\x89\x8c", 5));
            if (pageSettings == null)
                throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xc3\x9d\xdf\x84\xae\x9d\x99\x8c\x8b\x8d\x90", 5));

            // Rectangle starting at the origin with the settings' size, so with A4 defaults it
            // spans the full A4 page.
            RectangleF rect = new RectangleF(PointF.Empty, pageSettings.Size);
            // Under the Pdf_X1A2001 conformance level this rectangle entry is not written at all.
            if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_X1A2001)
            {
                referencesHolder.SetProperty(PdfNamedAction.Decrypt("\xbc\xe5\x9d\xcd\x7e", 5), PdfArray.FromRectangle(rect));
            }
            // A zero rotation writes no entry, leaving any value already in the dictionary
            // untouched.
            if (pageSettings.Rotate != PdfPageRotateAngle.RotateAngle0)
            {
                int value = RotationStep * (int)pageSettings.Rotate;
                PdfNumber element = new PdfNumber(value);
                referencesHolder.SetProperty(PdfNamedAction.Decrypt("\xbc\xc1\x9c\xc4\x7d\xaa\x92\x90\x83", 5), element);
            }
            // Only non-point units get an entry; its value is how many points one unit of the
            // settings' unit converts to.
            if (pageSettings.Unit != PdfGraphicsUnit.Point)
            {
                PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
                float y = pdfUnitConvertor.ConvertUnits(1f, pageSettings.Unit, PdfGraphicsUnit.Point);
                referencesHolder.SetProperty(PdfNamedAction.Decrypt("\xbc\xc5\x9d\xdf\x94\xa4\x92\x9d\x89", 5), new PdfNumber(y));
            }
        }
        
        /// <summary>
        /// Ensures the section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        private PdfItemHandle EnsureSection(PdfSection section)
        {
            PdfItemHandle reference = new PdfItemHandle(section);
            // Lookup depends on how referenceHolder compares handles, since each call builds a new
            // handle for the section.
            bool flag = referenceHolder.Contains(reference);
            if (flag)
            {
                throw new ArgumentException(PdfNamedAction.Decrypt("\xbc\xa1\x9e\xdf\x9e\xb2\x8b\x8b\x8c\x9d\x94", 19), PdfNamedAction.Decrypt("\xbc\xa1\x9e\xdf\x9e\xb2\x8b\x8b\x8c\x9d\x94", 19));
            }
            return reference;
        }
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Creates the count number, handle array and dictionary, then stores them as entries;
            // the callback is registered before those entries are set, and the settings are
            // applied last from the document's page settings.
            pageCountNumber = new PdfNumber(0);
            referenceHolder = new PdfArray();
            resources = new PdfResourceMap();
            resources.AddChanging(new CanvasRestoreCallback(OnPageCountFieldChanged));
            resources.SetProperty(PdfNamedAction.Decrypt("\xbc\xd9\x9d\xed\x98\xba\x8b\x8c\x9d\x9e\x8b\x9e\x9d\x8b", 11), new PdfNameObject(PdfNamedAction.Decrypt("\xbc\xc5\x9d\xdf", 11)));
            resources.SetProperty(PdfNamedAction.Decrypt("\xbc\xdf", 11), referenceHolder);
            resources.SetProperty(PdfNamedAction.Decrypt("\xbc\xc5\x9d\xdf", 11), pageCountNumber);
            resources.SetProperty(PdfNamedAction.Decrypt("\xbc\xd9\x9d\xed\x98\xbf\x9d\x8d\x8b\x8d\x94", 11), new PdfResourceMap());
            this.ConfigurePageResources(resources, this.doc.PageSettings);
        }
       
        private void OnPageCountFieldChanged(object o, CanvasRestoreArgs a)
        {
            // Updates the shared count object in place, then re-applies page settings, since a
            // change may follow a settings update.
            pageCountNumber.IntValue(GetTotalPages());
            ConfigurePageResources(resources, this.doc.PageSettings);
        }

        private int GetTotalPages()
        {
            // Sums page counts across sections; sections with 3 and 2 pages give 5, and an empty
            // collection gives 0.
            int result = 0;
            foreach (PdfSection current in this)
            {
                result += current.Count;
            }
            return result;
        }

        private int Add(PdfSection section)
        {
            // Rejects null before EnsureSection builds a handle from it.
            if (section == null)
            {
                throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xc3\x9d\xed\x9c\xbc\x8f\x8e\x92\x95", 15));
            }
            PdfItemHandle item = EnsureSection(section);
            // Order keeps both stores aligned: list first, then the parent link, then the handle
            // array.
            internalList.Add(section);
            section.Parent = this;
            referenceHolder.Add(item);
            // Returns the section's position in internalList, which for a newly accepted section
            // is the last index.
            return internalList.IndexOf(section);
        }
        #endregion

        #endregion
        
        /// <summary>
        /// Enumerates the sections of the collection.
        /// </summary>
        private struct SectionEnumerator : System.Collections.IEnumerator
        {
            #region Fields

            private PdfSectionCollection list;
            /// <summary>
            /// Position of the enumerator; -1 means before the first section.
            /// </summary>
            private int current;

            #endregion

            #region Constructors

            public SectionEnumerator(PdfSectionCollection list)
            {
                if (list == null)
                    throw new ArgumentNullException(PdfNamedAction.Decrypt("\xbc\xd7\x9d\xc9\x7e\xaa", 0));
                this.list = list;
                this.current = -1;
            }

            #endregion
            #region Properties

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    // Reading before the first MoveNext or after the last one throws instead of
                    // returning a stale element.
                    this.CheckSectionIndex();
                    return this.list[this.current];
                }
            }

            #endregion

            #region IEnumerator Interface

            public bool MoveNext()
            {
                // Advances first, then reports whether the new position is still within Count, so
                // the first call moves to index 0.
                this.current++;
                return this.current < this.list.Count;
            }

            public void Reset()
            {
                // Returns to the before-first position, so MoveNext must be called again before
                // Current.
                this.current = -1;
            }

            #endregion
            private void CheckSectionIndex()
            {
                // Uses the live Count, so sections added during enumeration extend the walk.
                if (this.current < 0 || this.current >= this.list.Count)
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
    }
}
