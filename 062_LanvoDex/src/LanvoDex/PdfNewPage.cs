using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Exceptions;
#if Android
using Android.Graphics;
using Android.Content;
using Java.Interop;
#elif IOS
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
#else
using System.Drawing.Drawing2D;
#endif

namespace LanvoDex
{
	/// <summary>
	/// Represents a page.
	/// </summary>
	public class PdfNewPage : PdfPageBase
	{
		#region Const
        private LanvoDex.Annotations.PdfAnnotationCollection annotations;
		#endregion

		#region Override Properties

		/// <summary>
		/// Gets the size of the page.
		/// </summary>
		/// <value>The size of the page.</value>
		public override SizeF Size
		{
			get
			{
                return Section.PageSettings.Size;
			}
		}

		/// <summary>
		/// Gets the origin coordinate. 
		/// </summary>
		/// <value>The origin.</value>
		internal override PointF Origin
		{
			get
			{  
                return this.Section.PageSettings.Origin;
			}
		}
        public LanvoDex.Annotations.PdfAnnotationCollection Annotations
        {
            get
            {
                if (annotations == null)
                {
                    annotations = new LanvoDex.Annotations.PdfAnnotationCollection(this);
                    this.Dictionary.SetProperty("Annots", ((IPdfWrapper)annotations).Element);
                }
                return annotations;
            }
        }
        private bool isAnnotationFlat = false;
		#endregion

		#region Cosntructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfNewPage"/> class.
		/// </summary>
		public PdfNewPage():base(new PdfDictionaryObject())
		{
			SetPageStyle();
		}

      internal PdfNewPage(PageContentSink contentSink)
            : base(new PdfDictionaryObject(), contentSink)
		{
			SetPageStyle();
		}
		#endregion


		#region  Internal Methods
		internal void AttachSection(PdfSection w_Section)
		{
			if (this.CurrentSection != null)
			{
				throw new PdfException("");
			}
			this.CurrentSection = w_Section;
			this.Dictionary.SetProperty("Parent", new PdfReferenceHolder(w_Section));
		}

		internal void SuppressOutput()
		{
			isAnnotationFlat = true;
		}

		internal void ResumeOutput()
		{
			isAnnotationFlat = false;
		}

		private void SetPageStyle()
		{ 
			// Default style properties.
			this.Dictionary.SetProperty("Type", new PdfName("Page"));
			this.Dictionary.BeginSave += new PdfChangeHandler(OnPageBeginSave);
			this.Dictionary.EndSave += new PdfChangeHandler(OnEndSaveHandler);

		}


        internal void ImportLayers(PdfNewDocument document)
        {
            bool canSaveHeader = false;
            bool canSaveFooter = false;
            if (document == null)
            {
                return;
            }
            canSaveHeader = this.Section.HasTemplate(document, this, false);
            if (canSaveHeader)
            {
                PdfPageLayer headerLayer = new PdfPageLayer(this, false);
                this.PageLayers.Insert(0, headerLayer);
                this.Section.AddTemplate(this, headerLayer, document, false);
            }
            canSaveFooter = this.Section.HasTemplate(document, this, true);
            if (canSaveFooter)
            {
                PdfPageLayer fooerLayer = new PdfPageLayer(this,false);
                this.PageLayers.Add(fooerLayer);
                this.Section.AddTemplate(this, fooerLayer, document, true);
            }
        }

        private void Restore(PdfNewDocument document)
        {
            bool canSaveHeader =false;
            bool canSaveFooter = false;
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            canSaveHeader = this.Section.HasTemplate(document, this, false);
            canSaveFooter = this.Section.HasTemplate(document, this, true);
            if (canSaveHeader)
            {
                this.PageLayers.RemoveAt(0);
            }
            if (canSaveFooter)
            {
                this.PageLayers.RemoveAt(this.PageLayers.Count-1);
            }
        }

		private void OnPageBeginSave(object sender, IPageSettingsSource e)
		{
			PdfNewDocument document = e.Resource().Document as PdfNewDocument;
			if (document != null)
			{
				ImportLayers(document);
				if (isAnnotationFlat)
					this.Section.RemoveFromParent(this);
				// Pdf/X
				if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
				{
					Dictionary.SetProperty("CropBox", PdfBoxArray.FromRectangleF(new RectangleF(PointF.Empty, this.Size)));
					Dictionary.SetProperty("MediaBox", PdfBoxArray.FromRectangleF(new RectangleF(PointF.Empty, this.Size)));
				}
				PdfPageTransition transition = this.Section.Transition;
				if (transition != null)
				{
					this.Dictionary.SetItem("Dur", new PdfNumber(transition.PageDuration));
					this.Dictionary.SetItem("Trans", ((IPdfWrapper)transition).Element);
				}
			}
            this.OnBeginSave(new EventArgs());

		}
		#endregion

		#region Methods

        private void OnEndSaveHandler(object sender, IPageSettingsSource e)
        {
          
            PdfNewDocument document = e.Resource().Document as PdfNewDocument;

            if (document != null)
            {
                Restore(document);
            } 
        }
      

		#endregion

	}


    #region PdfNewDocumentEventHandler
    /// <summary>
    /// Event arguments for DrawPageInBooklet event.
    /// </summary>
    public class DrawPageInBookletEventArgs : EventArgs
    {

        private PdfPageBase pageInSource; 
        private int pageNumberInSource;
        private PdfPageBase pageInBooklet;
        private int pageNumberInBooklet;

        /// <summary>
        /// Gets pdf page in source pdf file.
        /// </summary>
        public PdfPageBase PageInSource
        {
            get
            {
                return pageInSource;
            }
        }

        /// <summary>
        /// Gets the number of pdf page in source pdf file.
        /// </summary>
        public int PageNumberInSource
        {
            get
            {
                return pageNumberInSource;
            }
        }

        /// <summary>
        /// Gets pdf page in Booklet pdf file.
        /// </summary>
        public PdfPageBase PageInBooklet
        {
            get
            {
                return pageInBooklet;
            }
        }

        /// <summary>
        /// Gets the number of pdf page in booklet pdf file
        /// </summary>
        public int PageNumberInBooklet
        {
            get
            {
                return pageNumberInBooklet;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawPageInBookletEventArgs"/> class.
        /// </summary>
        internal DrawPageInBookletEventArgs(PdfPageBase pageInSource,int pageNumberInSource,PdfPageBase pageInBooklet,int pageNumberInBooklet)
        {
            this.pageInSource = pageInSource;
            this.pageNumberInSource = pageNumberInSource;
            this.pageInBooklet = pageInBooklet;
            this.pageNumberInBooklet = pageNumberInBooklet;
        }

    }
    #endregion
}
