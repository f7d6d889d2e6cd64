// Members of PdfDocumentBase that its document classes override (Close(bool), Dispose()) or call
// (SetObjects, SetCrossTable, SetCatalog) and that PdfDocument and the merge functions call
// (Save(string), useCompress, AppendDocument, ImportPage, ImportPageRange), written from those callers.
using System;
using System.Collections.Generic;
using System.IO;

namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        /// <summary>
        /// Closes the document and releases the resources registered with DisposeOnClose.
        /// </summary>
        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// Closes the document; the document classes release their own sources and call this.
        /// </summary>
        /// <param name="completely">True when the document will not be used again.</param>
        public virtual void Close(bool completely)
        {
            foreach (IDisposable item in DisposeObjects)
                item.Dispose();
            DisposeObjects.Clear();
        }

        /// <summary>
        /// Sets the table of the document's objects.
        /// </summary>
        internal void SetObjects(PdfObjectTable objects)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");
            pdfObjects = objects;
        }

        /// <summary>
        /// Sets the cross-reference table the document is read from and written with.
        /// </summary>
        internal void SetCrossTable(PdfCrossTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            crossTable = table;
            if (MPages != null && !object.ReferenceEquals(MPages.CrossTable, table))
                MPages = null;
        }

        /// <summary>
        /// Sets the document catalog.
        /// </summary>
        internal void SetCatalog(PdfCatalog value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            catalog = value;
        }

        /// <summary>
        /// Set by PdfDocument.SaveToFile: whether conversions compress directly.
        /// </summary>
        internal bool useCompress = true;

        /// <summary>
        /// Saves the document as PDF to the file.
        /// </summary>
        public void Save(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                Save(stream);
            }
        }

        /// <summary>
        /// Appends all pages of the source document to this document.
        /// </summary>
        internal void AppendDocument(PdfDocumentBase source)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (source.Pages.Count > 0)
                ImportPageRange(source, 0, source.Pages.Count - 1);
        }

        /// <summary>
        /// Copies the page of the source document to the end of this document.
        /// </summary>
        public PdfPageBase ImportPage(PdfDocumentBase source, PdfPageBase page)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (page == null)
                throw new ArgumentNullException("page");
            return ClonePage(source, page, new List<PdfArray>());
        }

        /// <summary>
        /// Copies the page at the zero-based index of the source document to the end of this document.
        /// </summary>
        public PdfPageBase ImportPage(PdfDocumentBase source, int index)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            return ImportPage(source, source.Pages[index]);
        }

        /// <summary>
        /// Copies the pages from startIndex to endIndex (zero-based, both included) of the source
        /// document to the end of this document and returns the last page copied.
        /// </summary>
        public PdfPageBase ImportPageRange(PdfDocumentBase source, int startIndex, int endIndex)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (startIndex < 0 || startIndex >= source.Pages.Count)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex < startIndex || endIndex >= source.Pages.Count)
                throw new ArgumentOutOfRangeException("endIndex");
            PdfPageBase last = null;
            for (int i = startIndex; i <= endIndex; i++)
                last = ImportPage(source, source.Pages[i]);
            return last;
        }

        /// <summary>
        /// Releases the document.
        /// </summary>
        public virtual void Dispose()
        {
            Close(true);
        }

        /// <summary>
        /// Creates the information dictionary of a new document over its catalog (DocumentInformation's
        /// fallback; the loaded documents read theirs from the trailer /Info) and puts it into the trailer
        /// the cross table writes (PdfCrossTable.RegisterTrailerReferences writes what the trailer refers to).
        /// </summary>
        private void InitializeDocumentInformation()
        {
            documentInformation = new PdfDocumentInformation(Catalog);
            CrossTable.EnsureNewTrailer().SetProperty("Info", new PdfReference(documentInformation));
        }

        /// <summary>
        /// Draws the evaluation notice on a page rendered to an image (RenderPageImage/RenderPageImageAtDpi:
        /// over the page bounds; RenderPageImageScaled: at the given text size) while WriteWarning holds, as
        /// the page renderers draw it (024 DocumentContext.DrawNotice, PageImage.DrawWatermark): the hidden
        /// text in red at the top left, in the identity transform.
        /// </summary>
        internal void DrawEvaluationWarning(System.Drawing.Graphics g, System.Drawing.RectangleF bounds)
        {
            DrawEvaluationWarning(g, 10f);
        }

        internal void DrawEvaluationWarning(System.Drawing.Graphics g, float size)
        {
            if (!WriteWarning)
            {
                return;
            }
            int key = 13;
            g.Transform = new System.Drawing.Drawing2D.Matrix();
            using (System.Drawing.Font font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), size))
            {
                g.DrawString(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), font, System.Drawing.Brushes.Red, new System.Drawing.PointF(10f, 0f));
            }
        }
    }
}
