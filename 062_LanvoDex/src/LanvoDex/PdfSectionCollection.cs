/*
 * Keeps the document's sections in a list and, alongside it, a PDF array of references to them
 * stored inside a resources dictionary, which is also what IPdfWrapper.Element exposes. Initialize
 * builds that dictionary with the reference array, a shared page-count number and an empty child
 * dictionary, then writes the document's page settings into it. When the dictionary reports a
 * change, the page count is recomputed from all sections and the settings are written again.
 * Adding rejects a section that is already referenced, and the nested enumerator walks the list by
 * index for arranging, finalizing and counting.
 */
namespace LanvoDex
{
    using LanvoDex.Actions;
    using LanvoDex.Graphics;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    public partial class PdfSectionCollection : IPdfWrapper, IEnumerable
    {
        private List<PdfSection> __sections = new List<PdfSection>();
        /// <summary>
        /// Multiplies the rotation enum's integer value to get the degrees written into the
        /// dictionary.
        /// </summary>
        internal const int RotationAngleStep = 90;
        private PdfBoxArray __object;
        internal PdfDictionaryObject resources;
        /// <summary>
        /// The same instance sits in the dictionary and is updated in place by OnResourcesChanged,
        /// so the stored count follows the sections.
        /// </summary>
        private PdfNumber __pageCount;
        private PdfDocumentBase m__document;

        public PdfSection this[int index]
        {
            get
            {
                // Any index outside 0 to Count minus one throws IndexOutOfRangeException.
                if (index < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (index >= this.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return this.__sections[index];
            }
        }

        public int Count
        {
            get
            {
                return this.__sections.Count;
            }
        }

        internal PdfDocumentBase Document
        {
            get
            {
                return this.m__document;
            }
        }

        internal PdfSectionCollection(PdfDocumentBase document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("䡤皦匨櫪矬⩮Ɒ⵲", 4));
            }
            // The document must be stored before Initialize, which reads its PageSettings.
            this.m__document = document;
            this.Initialize();
        }

        public PdfSection Add(PdfPageSettings pageSettings)
        {
            PdfSection item = new PdfSection(this.m__document, pageSettings);
            this.AddSection(item);
            return item;
        }

        public PdfSection Add()
        {
            PdfSection item = new PdfSection(this.m__document);
            this.AddSection(item);
            return item;
        }

        public int IndexOf(PdfSection section)
        {
            // Searches the reference array for a fresh holder of the section; a negative result
            // means it was not found.
            PdfReferenceHolder holder = new PdfReferenceHolder(section);
            return this.__object.IndexOf(holder);
        }

        public void Insert(int index, PdfSection section)
        {
            // The index must already exist, so Insert cannot place a section at position Count; a
            // section already in the array is rejected by CheckSectionToAdd.
            if (index < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (index >= this.Count)
            {
                throw new IndexOutOfRangeException();
            }
            PdfReferenceHolder obj2 = this.CheckSectionToAdd(section);
            this.__object.Insert(index, obj2);
        }

        public bool Contains(PdfSection section)
        {
            // A null section throws rather than returning false.
            if (section == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("賔", 11));
            }
            int num = this.IndexOf(section);
            return (num >= 0);
        }

        public IEnumerator GetEnumerator()
        {
            return new PdfSectionCollectionEnumerator(this);
        }

        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return this.resources;
            }
        }

        internal void ApplyNewDocumentSettings()
        {
            // Only a PdfNewDocument is told to begin saving; other document types are left as they
            // are.
            if (this.Document is PdfNewDocument)
            {
                ((PdfNewDocument)this.Document).BeginSave();
            }
        }

        internal void ArrangeSections()
        {
            IEnumerator enumerator = this.GetEnumerator();
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    PdfSection section = (PdfSection)enumerator.Current;
                    section.Arrange();
                }
            }
        }

        internal void FinalizeSections()
        {
            IEnumerator enumerator = this.GetEnumerator();
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    PdfSection section = (PdfSection)enumerator.Current;
                    section.Complete();
                }
            }
        }

        internal void AddPageToDocument(PdfNewPage page)
        {
            // Page additions are reported only to a PdfNewDocument; for other document types the
            // page is not forwarded.
            if (this.Document is PdfNewDocument)
            {
                ((PdfNewDocument)this.Document).OnPageAdded(page);
            }
        }

        internal void ConfigureResources(PdfDictionaryObject dictionary, PdfPageSettings settings)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("俗债傼", 12));
            }
            if (settings == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("俗债傼", 12));
            }
            // The box starts at the origin and spans the size from settings, for example 0, 0,
            // 600, 800.
            RectangleF box = new RectangleF(PointF.Empty, settings.Size);
            // The box property is written for every conformance level except Pdf_X1A2001.
            if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_X1A2001)
            {
                dictionary.SetProperty(PdfNamedAction.DecryptString("倿傯傱倳倵倷", 12), PdfBoxArray.FromRectangleF(box));
            }
            if (settings.Rotate != PdfPageRotateAngle.RotateAngle0)
            {
                // Example: an enum value of 2 gives 90 times 2, so 180 is stored; zero rotation
                // writes nothing and leaves any earlier value in place.
                int num = RotationAngleStep * ((int)settings.Rotate);
                PdfNumber number = new PdfNumber(num);
                dictionary.SetProperty(PdfNamedAction.DecryptString("傺倹傽傱倳", 12), number);
            }
            if (settings.Unit != PdfGraphicsUnit.Point)
            {
                PdfUnitConvertor convertor = new PdfUnitConvertor();
                // Converts one settings unit into points to get the scale factor; nothing is
                // written when the unit is already Point.
                float f = convertor.ConvertUnits(1f, settings.Unit, PdfGraphicsUnit.Point);
                dictionary.SetProperty(PdfNamedAction.DecryptString("倿傯傱倳倵倷", 12), new PdfNumber(f));
            }
        }

        private PdfReferenceHolder CheckSectionToAdd(PdfSection section)
        {
            PdfReferenceHolder holder = new PdfReferenceHolder(section);
            // A section whose reference is already in the array is rejected, so it cannot be added
            // twice.
            if (this.__object.Contains(holder))
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("上刡匣刮刯匫匭", 14), PdfNamedAction.DecryptString("节勡劣劫功刪刭匯匱匳匵匷", 14));
            }
            return holder;
        }

        private int GetPageCount()
        {
            int count = 0;
            IEnumerator enumerator = this.GetEnumerator();
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    PdfSection section = (PdfSection)enumerator.Current;
                    // Sums the page counts of the sections; for example, sections of 3 and 2 pages
                    // give 5.
                    count += section.Count;
                }
            }
            return count;
        }

        private int AddSection(PdfSection section)
        {
            if (section == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("傖傘傚傜場傝催傼傾傔", 0x11));
            }
            // The duplicate check runs before any change, so a rejected section leaves both the
            // list and the array untouched; on success both grow together and the section gets
            // this collection as its parent.
            PdfReferenceHolder obj2 = this.CheckSectionToAdd(section);
            this.__sections.Add(section);
            section.Parent = this;
            this.__object.Add(obj2);
            return this.__sections.IndexOf(section);
        }

        private void Initialize()
        {
            this.__pageCount = new PdfNumber(0);
            this.__object = new PdfBoxArray();
            this.resources = new PdfDictionaryObject();
            // The handler is attached before the properties are set, and the array and page-count
            // objects placed in the dictionary are the same instances this class updates later.
            this.resources.AddChangeHandler(new PdfChangeHandler(this.OnResourcesChanged));
            this.resources.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfName(PdfNamedAction.DecryptString("傴傼傮傠", 11)));
            this.resources.SetProperty(PdfNamedAction.DecryptString("", 11), this.__object);
            this.resources.SetProperty(PdfNamedAction.DecryptString("傿傕僆", 11), this.__pageCount);
            this.resources.SetProperty(PdfNamedAction.DecryptString("", 11), new PdfDictionaryObject());
            this.ConfigureResources(this.resources, this.m__document.PageSettings);
        }

        private void OnResourcesChanged(object sender, IPageSettingsSource args)
        {
            // Writes the new count into the shared number and rewrites the page settings, so later
            // changes to the document's settings reach the dictionary on the next change
            // notification.
            this.__pageCount.SetValue(this.GetPageCount());
            this.ConfigureResources(this.resources, this.m__document.PageSettings);
        }

        private struct PdfSectionCollectionEnumerator : IEnumerator
        {
            private PdfSectionCollection __host;
            private int __index;
            internal PdfSectionCollectionEnumerator(PdfSectionCollection host)
            {
                if (host == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecryptString("傀傄像傈倾僟僎倐倘", 12));
                }
                this.__host = host;
                // Starts before the first element, so MoveNext must be called once before Current
                // is valid.
                this.__index = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    this.CheckIndex();
                    return this.__host[this.__index];
                }
            }

            public bool MoveNext()
            {
                this.__index++;
                // The comparison uses the live Count, so sections added during enumeration are
                // also visited.
                return (this.__index < this.__host.Count);
            }

            public void Reset()
            {
                this.__index = -1;
            }

            private void CheckIndex()
            {
                // Current throws before the first MoveNext and after the last one, because the
                // index then lies outside 0 to Count minus one.
                if (this.__index < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                if (this.__index >= this.__host.Count)
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }
    }
}
