// Written from its callers (PdfDocument, PdfDocumentBase merge/split, the booklet creator, the
// section and annotation code): the document made in memory, as opposed to one loaded from
// a file. Its pages stand in its sections; the catalog points at them and the cross table writes
// the whole document.
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Attachments;
using LanvoDex.Bookmarks;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// A new PDF document.
    /// </summary>
    public class PdfNewDocument : PdfDocumentBase, IDisposable
    {
        private static PdfConformanceLevel conformanceLevel = PdfConformanceLevel.None;
        private static bool isMergedDocument;

        private PdfColorSpace colorSpace = PdfColorSpace.RGB;
        private PdfPageNumber pageLabel;
        private PdfAttachmentCollection attachments;
        private PdfBookmarkCollection bookmarks;
        private LanvoDex.Fields.PdfForm form;

        // The optional content (layers) of the pages, kept by PdfPageLayerCollection: the /OCGs, /Order,
        // /ON and /OFF arrays of the document's layer configuration and the next place in each.
        internal PdfArray ocgArray = new PdfArray();
        internal int ocgIndex;
        internal PdfArray orderArray = new PdfArray();
        internal int orderIndex;
        internal PdfArray groupArray = new PdfArray();
        internal int groupCount;
        internal PdfArray onArray = new PdfArray();
        internal int onIndex;
        internal PdfArray offArray = new PdfArray();
        internal int offIndex;

        private static PdfFontBase defaultFont;

        /// <summary>The font of text drawn without one (Helvetica 8).</summary>
        internal static PdfFontBase DefaultFont
        {
            get
            {
                if (defaultFont == null)
                {
                    defaultFont = new LanvoDex.Graphics.PdfFont(PdfFontFamily.Helvetica, 8f);
                }
                return defaultFont;
            }
        }

        private static readonly FontTableCache cache = new FontTableCache();

        /// <summary>
        /// The fonts' table offsets found so far, shared by the documents (the TrueType readers look a font's
        /// table offset up here before scanning the font file again, when PdfDocument.EnableFontCache is set),
        /// and the objects whose internals may be shared (Search).
        /// </summary>
        internal static FontTableCache Cache
        {
            get { return cache; }
        }

        internal sealed class FontTableCache
        {
            private readonly Dictionary<System.Drawing.Font, int> fontOffsets = new Dictionary<System.Drawing.Font, int>();

            internal Dictionary<System.Drawing.Font, int> GetFontOffsets()
            {
                return fontOffsets;
            }

            // The objects whose internals may be shared (the CIE color spaces: PdfLabColorSpace/PdfCalGrayColorSpace look
            // for an equal one before building their array, under PdfColorSpaces.s_syncObject).
            private readonly List<IPdfInternalsHolder> holders = new List<IPdfInternalsHolder>();

            /// <summary>
            /// Returns a registered object equal to the given one (its internals are reused), or registers it and returns null.
            /// </summary>
            internal IPdfInternalsHolder Search(IPdfInternalsHolder holder)
            {
                foreach (IPdfInternalsHolder cached in holders)
                {
                    if (cached != holder && cached.IsEqual(holder))
                    {
                        return cached;
                    }
                }
                if (!holders.Contains(holder))
                {
                    holders.Add(holder);
                }
                return null;
            }

            // Empties the cache (024 GraphicsRenderer.RenderContent, after a form's Type 3 ExtGState: "clear the image cache";
            // 024's other copies of that step call it Clear() / aftu()).
            internal void FlushImageCache()
            {
                fontOffsets.Clear();
                holders.Clear();
            }
        }

        public PdfNewDocument()
            : this(PdfConformanceLevel.None)
        {
        }

        public PdfNewDocument(PdfConformanceLevel conformance)
        {
            ConformanceLevel = conformance;
            SetObjects(new PdfObjectTable());
            PdfCrossTable table = new PdfCrossTable();
            table.Document = this;
            SetCrossTable(table);
            SetCatalog(new PdfCatalog());
            m_sections = new PdfSectionCollection(this);
            Catalog.SetSections(m_sections);
        }

        /// <summary>
        /// Gets or sets the conformance level the new documents are written to.
        /// </summary>
        public static PdfConformanceLevel ConformanceLevel
        {
            get { return conformanceLevel; }
            set { conformanceLevel = value; }
        }

        /// <summary>
        /// Gets or sets whether the document being made is a merge of other documents.
        /// </summary>
        internal static bool IsMergedDocument
        {
            get { return isMergedDocument; }
            set { isMergedDocument = value; }
        }

        public override PdfConformanceLevel Conformance
        {
            get { return ConformanceLevel; }
            set { ConformanceLevel = value; }
        }

        public override PdfAttachmentCollection Attachments
        {
            get
            {
                if (attachments == null)
                {
                    attachments = new PdfAttachmentCollection();
                    Catalog.SetAttachments(attachments);
                }
                return attachments;
            }
        }

        public override PdfColorSpace ColorSpace
        {
            get { return colorSpace; }
            set { colorSpace = value; }
        }

        public override LanvoDex.Fields.PdfForm Form
        {
            get
            {
                if (form == null)
                {
                    form = new LanvoDex.Fields.PdfForm();
                    Catalog.SetForm(form);
                }
                return form;
            }
        }

        public override PdfPageNumber PageLabel
        {
            get { return pageLabel; }
            set { pageLabel = value; }
        }

        public override PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (bookmarks == null)
                {
                    bookmarks = new PdfBookmarkCollection();
                    Catalog.SetProperty("Outlines", new PdfReferenceHolder(bookmarks));
                }
                return bookmarks;
            }
        }

        /// <summary>
        /// A new document is not read from an encrypted file.
        /// </summary>
        internal override bool WasEncrypted
        {
            get { return false; }
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        private bool pageLabelsOnSave;

        /// <summary>
        /// Called by the sections when a page of theirs joins the document: raises the document's PageAdded,
        /// as a section does for the pages it adds.
        /// </summary>
        internal void OnPageAdded(PdfNewPage page)
        {
            Pages.OnPageCreated(new PageAddedEventArgs(page));
        }

        /// <summary>
        /// Called when a section is given a page number (PdfSection.PageNumber): the catalog writes the
        /// /PageLabels number tree when it is saved, one /Nums pair per section (its first page index and
        /// its page number dictionary), as the loaded documents write theirs.
        /// </summary>
        internal void BeginSave()
        {
            if (!pageLabelsOnSave)
            {
                Catalog.BeginSave += new ChangeHandler(WritePageLabels);
                pageLabelsOnSave = true;
            }
        }

        private void WritePageLabels(object sender, ResourceEventArgs e)
        {
            PdfArray numbers = new PdfArray();
            int pageIndex = 0;
            for (int i = 0; i < Sections.Count; i++)
            {
                PdfSection section = Sections[i];
                PdfPageNumber number = section.PageNumber ?? new PdfPageNumber();
                numbers.Add(new PdfNumber(pageIndex));
                numbers.Add(((IPdfWrapper)number).Element);
                pageIndex += section.Count;
            }
            PdfDictionary pageLabels = new PdfDictionary();
            pageLabels.SetProperty("Nums", numbers);
            Catalog.SetProperty("PageLabels", pageLabels);
        }

        /// <summary>
        /// Writes the document to the stream.
        /// </summary>
        public override void Save(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            CrossTable.Write(new PdfWriter(stream));
        }

        internal override LanvoDex.Fields.PdfForm GetForm()
        {
            return Form;
        }

        /// <summary>
        /// A new document holds no signed signature yet.
        /// </summary>
        internal override bool VerifySignature(string signName)
        {
            return false;
        }

        internal override void AddFields(PdfDocumentBase document, PdfPageBase page, List<LanvoDex.Fields.PdfField> fields)
        {
            foreach (LanvoDex.Fields.PdfField field in fields)
                Form.Fields.Add(field);
        }

        /// <summary>
        /// Imports a page of another document as a new page of this document.
        /// </summary>
        internal override PdfPageBase ClonePage(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
        {
            PdfPageSettings settings = (PdfPageSettings)PageSettings.Clone();
            settings.Size = page.Size;
            PdfNewPage newPage = Sections.Add(settings).Pages.Add();
            newPage.Canvas.DrawTemplate(page.CreateTemplate(), System.Drawing.PointF.Empty);
            return newPage;
        }
    }
}
