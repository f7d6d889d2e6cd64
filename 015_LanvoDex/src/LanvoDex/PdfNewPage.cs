using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Annotations;
using LanvoDex.Lists;

namespace LanvoDex
{
    /// <summary> 
    /// Represents single page of the PDF document.
    /// </summary>
    public class PdfNewPage : PdfPageBase
    {
        private PdfAnnotationCollection _annotsCollection;
        private bool isSuspended = false;
        /// <summary>
        /// Gets the page size.
        /// </summary>
        /// <value>The size.</value>
        public override SizeF Size
        {
            get
            {
                return this.Section.PageSettings.Size;
            }
        }

        /// <summary>
        /// Gets the page origin.
        /// </summary>
        /// <value>The origin.</value>
        internal override PointF Origin
        {
            get
            {
                return this.Section.PageSettings.Origin;
            }
        }

        /// <summary>
        /// Gets the annotation collection for the page.
        /// </summary>
        /// <value>Page annotation collection.</value>
        public PdfAnnotationCollection Annotations
        {
            get
            {
                if (this._annotsCollection == null)
                {
                    this._annotsCollection = new PdfAnnotationCollection(this);
                    this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 0), ((IProvider2)this._annotsCollection).Content());
                }
                return this._annotsCollection;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfNewPage"/> class.
        /// </summary>
        public PdfNewPage()
            : base(new PdfObjectDictionary())
        {
            this.Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfNewPage"/> class.
        /// </summary>
        /// <param name="crossTable">The file writer the page belongs to.</param>
        internal PdfNewPage(PdfFileWriter crossTable)
            : base(new PdfObjectDictionary(), crossTable)
        {
            this.Initialize();

        }

        /// <summary>
        /// Set the parent section for the page. 
        /// </summary> 
        internal void BindSection(PdfSection p)
        {
            if (this.parentSection != null)
                throw new PdfException(PdfNamedAction.DecodeString("", 9));
            this.parentSection = p;
            this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 9), new IndirectObjectEntry(p));
        }

        /// <summary>
        /// Sets the suspended flag of the page.
        /// </summary>
        internal void SuspendLayers()
        {
            this.isSuspended = true;
        }

        /// <summary>
        /// Clears the suspended flag of the page.
        /// </summary>
        internal void ResumeLayers()
        {
            this.isSuspended = false;
        }

        /// <summary>
        /// Set the page type and the handlers called around saving.
        /// </summary>
        private void Initialize()
        {
            this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 3), new PdfName(PdfNamedAction.DecodeString("", 3)));
            this.Dictionary.AddChanging(new ChangeHandler(this.OnDictionaryChanging));
            this.Dictionary.AddChanged(new ChangeHandler(this.OnDictionaryChanged));
        }

        /// <summary>
        /// Adds the template layers of the document to the page.
        /// </summary>
        /// <param name="document">The document that holds the templates.</param>
        internal void AddLayers(PdfNewDocument document)
        {
            if (document == null)
            {
                return;
            }

            bool hasBackTemplates = this.Section.HasTemplateElements(document, this, false);
            if (hasBackTemplates)
            {
                PdfPageLayer backLayer = new PdfPageLayer(this, false);
                this.PageLayers.Insert(0, backLayer);
                this.Section.DrawTemplates(this, backLayer, document, false);
            }

            bool hasFrontTemplates = this.Section.HasTemplateElements(document, this, true);
            if (hasFrontTemplates)
            {
                PdfPageLayer frontLayer = new PdfPageLayer(this, false);
                this.PageLayers.Add(frontLayer);
                this.Section.DrawTemplates(this, frontLayer, document, true);
            }
        }

        /// <summary>
        /// Removes the template layers of the document from the page.
        /// </summary>
        /// <param name="document">The document that holds the templates.</param>
        private void RemoveLayers(PdfNewDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
            }

            bool hasBackTemplates = this.Section.HasTemplateElements(document, this, false);
            bool hasFrontTemplates = this.Section.HasTemplateElements(document, this, true);
            if (hasBackTemplates)
            {
                this.PageLayers.RemoveAt(0);
            }
            if (hasFrontTemplates)
            {
                this.PageLayers.RemoveAt(this.PageLayers.Count - 1);
            }
        }

        /// <summary>
        /// Prepares the page before it is saved and raises the begin save event.
        /// </summary> 
        private void OnDictionaryChanging(object sender, PayloadEventArgs e)
        {
            PdfNewDocument document = e.Payload().GetDocument() as PdfNewDocument;
            if (document != null)
            {
                this.AddLayers(document);

                if (this.isSuspended)
                {
                    this.Section.RemoveFromParent(this);
                }

                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
                {
                    this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 19), PdfArray2.FromRectangle(new RectangleF(PointF.Empty, this.Size)));
                    this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 19), PdfArray2.FromRectangle(new RectangleF(PointF.Empty, this.Size)));
                }

                if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1A)
                {
                    int inx = document.Pages.IndexOf(this);
                    this.Dictionary.SetProperty(PdfNamedAction.DecodeString("", 19), new PdfNumber(inx));
                }

                PdfPageTransition transition = this.Section.ResolveTransition();
                if (transition != null)
                {
                    this.Dictionary.PutEntry(PdfNamedAction.DecodeString("", 19), new PdfNumber(transition.PageDuration));
                    this.Dictionary.PutEntry(PdfNamedAction.DecodeString("", 19), ((IProvider2)transition).Content());
                }
            }
            base.OnBeginSave(new EventArgs());
        }

        /// <summary>
        /// Removes the template layers after the page has been saved.
        /// </summary>
        private void OnDictionaryChanged(object sender, PayloadEventArgs e)
        {
            PdfNewDocument document = e.Payload().GetDocument() as PdfNewDocument;
            if (document != null)
                this.RemoveLayers(document);
        }
    }
}
