// Written from its callers (PdfNewPage.Annotations, PdfPageBase.AnnotationsWidget, the widget
// collection of loaded pages that derives from it, the link programs): the annotations of a page,
// kept with the page's /Annots array.
using System;
using System.Collections;

namespace LanvoDex.Annotations
{
    /// <summary>
    /// The annotations of a page.
    /// </summary>
    public class PdfAnnotationCollection : PdfCollection, IPdfWrapper
    {
        private readonly PdfArray annotations = new PdfArray();
        private PdfNewPage page;

        internal PdfAnnotationCollection()
        {
        }

        public PdfAnnotationCollection(PdfNewPage page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            this.page = page;
        }

        protected IList InnerList
        {
            get { return List; }
        }

        /// <summary>Gets the annotation at the index.</summary>
        public virtual PdfAnnotation this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                return List[index] as PdfAnnotation;
            }
        }

        /// <summary>Adds the annotation to the page and returns its index.</summary>
        public virtual int Add(PdfAnnotation annotation)
        {
            if (annotation == null)
                throw new ArgumentNullException("annotation");
            return DoAdd(annotation);
        }

        public void Insert(int index, PdfAnnotation annotation)
        {
            if (annotation == null)
                throw new ArgumentNullException("annotation");
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException("index");
            DoInsert(index, annotation);
        }

        public bool Contains(PdfAnnotation annotation)
        {
            return List.Contains(annotation);
        }

        public int IndexOf(PdfAnnotation annotation)
        {
            return List.IndexOf(annotation);
        }

        public void Remove(PdfAnnotation annotation)
        {
            if (annotation == null)
                throw new ArgumentNullException("annotation");
            DoRemove(annotation);
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");
            DoRemoveAt(index);
        }

        public void Clear()
        {
            DoClear();
        }

        protected virtual int DoAdd(PdfAnnotation annotation)
        {
            if (page != null)
                annotation.SetPage(page);
            annotations.Add(new PdfReferenceHolder(annotation));
            List.Add(annotation);
            return List.Count - 1;
        }

        protected virtual void DoInsert(int index, PdfAnnotation annotation)
        {
            if (page != null)
                annotation.SetPage(page);
            annotations.Insert(index, new PdfReferenceHolder(annotation));
            List.Insert(index, annotation);
        }

        protected virtual void DoRemove(PdfAnnotation annotation)
        {
            int index = List.IndexOf(annotation);
            if (index >= 0)
                DoRemoveAt(index);
        }

        protected virtual void DoRemoveAt(int index)
        {
            if (index < annotations.Count)
                annotations.RemoveAt(index);
            List.RemoveAt(index);
        }

        protected virtual void DoClear()
        {
            annotations.Clear();
            List.Clear();
        }

        PdfObject IPdfWrapper.Element
        {
            get { return annotations; }
        }

        /// <summary>The page's /Annots array (062 DocumentIdGenerator hashes it).</summary>
        internal PdfArray Annotations
        {
            get { return annotations; }
        }
    }
}
