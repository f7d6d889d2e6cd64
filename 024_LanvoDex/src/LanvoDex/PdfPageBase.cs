/*
 * Supplies the common page behaviour: it reads the page's box rectangles out of the page
 * dictionary and builds, on first use, the renderer, the annotation collection, the owning section
 * and the layer collection. Most of these getters store what they build in a field, so later reads
 * return the same instance. Each of the five template flags re-initializes the default layer's
 * canvas whenever it is assigned. ExtractImages pairs rendered images with their bounds, taking
 * the bounds either from its parameter or from the stored imageBounds list, and saves the records
 * in extractedImages, which ImagesInfo returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex.Annotations;
using LanvoDex.Exporting;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex
{
	/// <summary>
	/// The base page.
	/// </summary>
	public abstract partial class PdfPageBase : IAutomaticFieldCollection
	{
        /// <summary>
        /// Defaults to white and to a scale factor of 1, with no background image until one is
        /// assigned.
        /// </summary>
        private Color backgroundColor = System.Drawing.Color.White;
        private float imageScale = 1.0f;
        private System.Drawing.Image backgroundImage = null;
		/// <summary>
		/// Section of this page.
		/// </summary>
		internal PdfSection owningSection = null; 
		/// <summary>
		/// Cross table of this page.
		/// </summary>
		internal PdfCrossTable crossTableRef;
        private PdfDictionary pageDictionary;
        private PageResourceTable pageResources;
        private ResourceDictionary2 pageResources2;
        /// <summary>
        /// Per-page state used by the partial class; none of it is set in this part except where a
        /// member below assigns it.
        /// </summary>
        private long[] objectNumbers;
        private PdfPageLayerCollection layerCollection;
        private PdfAnnotationWidgetCollection widgetCollection;
        internal static bool IsInitialized;
        private List<PdfName> ResourceKeys;
        internal List<IStatusHolder> ResourceValues;
        /// <summary>
        /// When this list is non-null, ExtractImages takes its bounds from here and consults the
        /// matching extractedImages flags instead of using the bounds passed in.
        /// </summary>
        private List<RectangleF> imageBounds;
        private List<long> fieldObjectNumbers;
        private bool convertedFromXps;
        private bool convertToDoc;
        private bool isBlank;
        private PDFColorSpace colorSpace;
        private int mcid;
        private bool isCropped;
        private SizeF pageSize;
        /// <summary>
        /// Holds one record per image slot, built by ExtractImages and returned by ImagesInfo; null
        /// until the first extraction.
        /// </summary>
        private PdfImageInfo[] extractedImages;
        private PdfPageResources pageResources3;
        private IContentElementList contents;
        private string currentName;
        private float cropOffset;
        private bool ignoreCase;
        private float lineWidth;
        private bool isTransparent;
        private Stack<Matrix> matrixStack;
        private List<Font> fontCache2;
        private Matrix currentMatrix;
        private Matrix inverseTransform;
        private System.Drawing.Graphics graphics;
        private Stack<TextOperandParser> stateStack;
        private bool isInitialized;
        private bool isHidden;
        private float leadingValue;
        private float baseline;
        private TextOperandParser currentState;
        private float charSpacing;
        private string fontName;
        private float leftMargin;
        private float currentX;
        private float rightMargin;
        private float bottomMargin;
        private List<string> lineTexts;
        private List<float> glyphWidths;
        private List<float> glyphHeights;
        private List<float> glyphXs;
        private List<float> glyphYs;
        private List<float> glyphAscents;
        private List<bool> glyphFlags;
        private List<float> glyphSpacings;
        private List<float> fontSizes;
        private List<TextOperandParser> graphicStates;
        private PointF origin;
        private float offset;
        private byte[] rawData;
        private EventHandler beginSaveHandler;

		/// <summary>
		/// Get origin of the page.
		/// </summary>
		abstract internal PointF Origin
		{
			get;
		}

		/// <summary>
		/// Page's size, in points per inch.
		/// </summary>
		public abstract SizeF Size { get; }

		/// <summary>
		/// Page dictionary.
		/// </summary>
		internal PdfDictionary PageDictionary
		{
			get
			{
				return this.pageDictionary;
			}
		}

		/// <summary>
		/// Created and cached by RenderPage on first access, then reused for the image cache and
		/// the blank-page check.
		/// </summary>
		DocumentContext renderer;

		/// <summary>
		/// The render of current page.
		/// </summary>
		internal DocumentContext RenderPage
		{
			get
			{
				// The context is built once and its layers are loaded with false as the second
				// argument before it is stored, so callers never receive a context whose layers
				// are not loaded.
				if (this.renderer == null)
				{
					this.renderer = new DocumentContext(this);
					this.renderer.LoadLayers(this, false);
				}

				return this.renderer;
			}
		}

		/// <summary>
		/// Internal identifier of the page.
		/// </summary>
		internal string PageID
		{
			get
			{
				return this.guidText;
			}
		}

		/// <summary>
		/// Graphic object for the drawing.
		/// </summary>
		internal ClipState3 GraphicObject
		{
			get
			{
				return this.graphicObject;
			}
		}
        /// <summary>
        /// Judge whether the page has no objects.
        /// </summary>
        public bool IsBlank()
        {
            // A page already flagged blank returns true without touching the renderer; otherwise
            // the answer is whatever RenderPage.CanRender returns, which may create the render
            // context as a side effect.
            if (this.isBlank)
                return true;
            return this.RenderPage.CanRender();
        }

        /// <summary>
        /// Gets the crop box.
        /// </summary>
        /// <value>The crop box.</value>
        public RectangleF CropBox
        {
            get
            {
              // The box array is read as [x, y, third, fourth]: x comes from entry 0, y from entry
              // 1, width from entry 2 and height from entry 3. For example [0 0 612 792] gives a
              // rectangle at (0, 0) of size 612 by 792. A page with no such key yields
              // RectangleF.Empty.
              if(this.Dictionary.HasName(Consts.CropBox))
                {
                    // The resolved value must be an array with at least four numeric entries; each
                    // entry is cast with as and then read through Priority().
                    PdfArray mediaBox = this.Dictionary.ResolvePath(this.CrossTable, Consts.CropBox, Consts.CropBox) as PdfArray; 
                    
                    // Height falls back to entry 1 when entry 3 is zero. For example, [10 20 300
                    // 0] gives height 20 instead of 0.
                    float height = (mediaBox.GetItem(3) as NumericPrimitive).Priority() != 0f ? (mediaBox.GetItem(3) as NumericPrimitive).Priority() : (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float width = (mediaBox.GetItem(2) as NumericPrimitive).Priority();

                    float y = (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float x = (mediaBox.GetItem(0) as NumericPrimitive).Priority();
                
                    return  new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
              else
                {
                    return RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the bleed box.
        /// </summary>
        /// <value>The bleed box.</value>
        public RectangleF BleedBox
        {
            get
            {
              // Decodes the array the same way as CropBox, with the same fallback for a zero
              // fourth entry, and returns Empty when the key is absent.
              if(this.Dictionary.HasName(Consts.BleedBox))
                {
                    PdfArray mediaBox = this.Dictionary.ResolvePath(this.CrossTable, Consts.BleedBox, Consts.BleedBox) as PdfArray; 
                    
                    float height = (mediaBox.GetItem(3) as NumericPrimitive).Priority() != 0f ? (mediaBox.GetItem(3) as NumericPrimitive).Priority() : (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float width = (mediaBox.GetItem(2) as NumericPrimitive).Priority();

                    float y = (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float x = (mediaBox.GetItem(0) as NumericPrimitive).Priority();
                
                    return  new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
              else
                {
                    return RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the page contains all document templates.
        /// </summary>
        public bool AllowContainAllDocTemplates
        {
            get
            {
                return allowAllTemplates;
            }
            set
            {
                allowAllTemplates = value;
                // InitializeCanvas runs on every assignment, even when the new value equals the
                // old one.
                this.DefaultLayer.InitializeCanvas(this);
            }
        }
        /// <summary>
        /// Gets or sets whether the page contains the left document templates.
        /// </summary>
        public bool AllowContainLeftDocTemplates
        {
            get { return allowLeftTemplates; }
            set {
                allowLeftTemplates = value;
                // As with the other template flags, the default layer's canvas is rebuilt after
                // the field changes, so the flag must be stored first.
                this.DefaultLayer.InitializeCanvas(this);
            }
        }
        /// <summary>
        /// Gets or sets whether the page contains the right document templates.
        /// </summary>
        public bool AllowContainRightDocTemplates
        {
            get { return allowRightTemplates; }
            set
            {
                allowRightTemplates = value;
                this.DefaultLayer.InitializeCanvas(this);
            }
        }
        /// <summary>
        /// Gets or sets whether the page contains the top document templates.
        /// </summary>
        public bool AllowContainTopDocTemplates
        {
            get { return allowTopTemplates; }
            set {
                allowTopTemplates = value;
                this.DefaultLayer.InitializeCanvas(this);
            }
        }
        /// <summary>
        /// Gets or sets whether the page contains the bottom document templates.
        /// </summary>
        public bool AllowContainBottomDocTemplates
        {
            get { return allowBottomTemplates; }
            set {
                allowBottomTemplates = value;
                this.DefaultLayer.InitializeCanvas(this);
            }
        }

        /// <summary>
        /// Gets the media box.
        /// </summary>
        /// <value>The media box.</value>
        public RectangleF MediaBox
        {
            get
            {
              // Uses the same four-entry decoding as CropBox; an absent MediaBox key gives
              // RectangleF.Empty rather than a default page size.
              if (this.Dictionary.HasName(Consts.MediaBox))
              {
                PdfArray mediaBox = this.Dictionary.ResolvePath(this.CrossTable, Consts.MediaBox, Consts.MediaBox) as PdfArray;

                float height = (mediaBox.GetItem(3) as NumericPrimitive).Priority() != 0f ? (mediaBox.GetItem(3) as NumericPrimitive).Priority() : (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                float width = (mediaBox.GetItem(2) as NumericPrimitive).Priority();

                float y = (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                float x = (mediaBox.GetItem(0) as NumericPrimitive).Priority();

                return new RectangleF(new PointF(x, y), new SizeF(width, height));
              }
              else
              {
                return RectangleF.Empty;
              }             
            }             
        }

        /// <summary>
        /// Gets the trim box.
        /// </summary>
        /// <value>The trim box.</value>
        public RectangleF TrimBox
        {
            get
            {
              // Decoded like the other boxes: entries 0 and 1 give the origin, entry 2 the width,
              // and entry 3 the height, or entry 1 when entry 3 is zero.
              if(this.Dictionary.HasName(Consts.TrimBox))
                {
                    PdfArray mediaBox = this.Dictionary.ResolvePath(this.CrossTable, Consts.TrimBox, Consts.TrimBox) as PdfArray; 
                    
                    float height = (mediaBox.GetItem(3) as NumericPrimitive).Priority() != 0f ? (mediaBox.GetItem(3) as NumericPrimitive).Priority() : (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float width = (mediaBox.GetItem(2) as NumericPrimitive).Priority();
                    
                    float y = (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float x = (mediaBox.GetItem(0) as NumericPrimitive).Priority();
                
                    return  new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
              else
                {
                    return RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the art box.
        /// </summary>
        /// <value>The art box.</value>
        public RectangleF ArtBox
        {
            get
            {
              // Returns RectangleF.Empty when the dictionary has no ArtBox key.
              if(this.Dictionary.HasName(Consts.ArtBox))
                {
                    PdfArray mediaBox = this.Dictionary.ResolvePath(this.CrossTable, Consts.ArtBox, Consts.ArtBox) as PdfArray; 
                    
                    float height = (mediaBox.GetItem(3) as NumericPrimitive).Priority() != 0f ? (mediaBox.GetItem(3) as NumericPrimitive).Priority() : (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float width = (mediaBox.GetItem(2) as NumericPrimitive).Priority();

                    float y = (mediaBox.GetItem(1) as NumericPrimitive).Priority();
                    float x = (mediaBox.GetItem(0) as NumericPrimitive).Priority();
                
                    return  new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
              else
                {
                    return RectangleF.Empty;
                }
            }
        }
                
        /// <summary>
        /// Cached by AnnotationsWidget; its concrete type depends on whether the page is a
        /// PdfNewPage.
        /// </summary>
        private PdfAnnotationCollection annotationCollection;
        /// <summary>
        /// Gets or sets the annotations of the page.
        /// </summary>
        public PdfAnnotationCollection AnnotationsWidget
        {
            get
            {
                // On first read, a PdfNewPage gets a PdfAnnotationCollection whose element is also
                // written into the page dictionary under the annotation key. Any other page gets a
                // PdfAnnotationWidgetCollection and the dictionary is left unchanged.
                if (this.annotationCollection == null)
                {
                    if (this is PdfNewPage)
                    {
                        this.annotationCollection = new PdfAnnotationCollection(this as PdfNewPage);
                        this.Dictionary.SetProperty(LanvoDex.AppearanceTemplate.AppearanceConstructor.Annotation, ((IAutomaticFieldCollection)this.annotationCollection).GetElement());
                    }
                    else
                    {
                        this.annotationCollection = new PdfAnnotationWidgetCollection(this);
                    }
                }
                return this.annotationCollection;
            }
            set
            {
                // Assigning replaces only the cached field and does not update the page dictionary
                // entry written by the getter.
                this.annotationCollection = value;
            }
        }

        internal List<PdfDictionary> TerminalAnnotation
        {
            get
            {
                // Returns and replaces the annotationObjects list itself, not a copy.
                return this.annotationObjects;
            }
            set
            {
                this.annotationObjects = value;
            }
        }

		/// <summary>
		/// Extracts images from page and stores in the internal array <see cref="extractedImages"/>.
		/// </summary>
		internal void ExtractImages(Image[] images, ref List<RectangleF> ImageBounds)
		{
			//Record the current culture info
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;

			//Set the culture info invariant
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			
			// charCount is the index of the record being built and charIndex the next position in
			// images. They advance together in the first branch, but in the second branch only
			// extracted slots advance charIndex.
			int charCount = 0;
			int charIndex = 0;
			List<PdfImageInfo> pdfImgInfoList = new List<PdfImageInfo>();
            PdfImageInfo imgInfo = null;

			// With a null images argument, extractedImages becomes an empty array.
			if (images != null)
			{
				if (this.imageBounds == null)
				{
					// ImageBounds must have at least as many entries as images, because bounds are
					// taken by the same index.
					for (int imgIndex = 0; imgIndex < images.Length; imgIndex++)
					{
						imgInfo = new PdfImageInfo();
						imgInfo.Bounds = ImageBounds[imgIndex];
						imgInfo.Image = images[imgIndex];
						imgInfo.Index = charCount;

						// Tag must be null or a string, because it is cast directly. A non-empty
						// name found in the renderer's image cache supplies the object number and
						// stream for the record.
						string imageName = (string)images[imgIndex].Tag;
						if (!string.IsNullOrEmpty(imageName))
						{
							if (this.RenderPage.ImageCache().containsKey(imageName))
							{
								ContentHelper tm = this.RenderPage.ImageCache().get(imageName) as ContentHelper;
								imgInfo.ObjectNumber = tm.OpacityLevel();
								imgInfo.OjbectStream = tm.GetPageDictionary() as ContentStream;
							}
						}
						charCount++;
						charIndex++;
						pdfImgInfoList.Add(imgInfo);
					}
				}
				else
				{
					// Walks the stored bounds. extractedImages must already exist and have at
					// least as many entries as imageBounds, since its flags are read by the same
					// position.
					IEnumerator bounds = this.imageBounds.GetEnumerator();

					while (bounds.MoveNext())
					{
						imgInfo = new PdfImageInfo();
						// Extracted slots take the next image in sequence, while the other slots
						// get a null image but keep their bounds. For example, flags [true, false,
						// true] produce records 0, 1 and 2 holding images[0], null and images[1].
						if (this.extractedImages[charCount].IsImageExtracted)
						{
							Image image = images[charIndex];

							imgInfo.Bounds = (RectangleF)bounds.Current;
							imgInfo.Image = image;
							imgInfo.Index = charCount;
							charCount++;
							charIndex++;
							pdfImgInfoList.Add(imgInfo);
						}
						else
						{
							imgInfo.Bounds = (RectangleF)bounds.Current;
							imgInfo.Image = null;
							imgInfo.Index = charCount;
							charCount++;
							pdfImgInfoList.Add(imgInfo);
						}
					}
				}
			}

			// Replaces any earlier array with the records built in this call.
			this.extractedImages = pdfImgInfoList.ToArray();

			//Recover the culture info
			Thread.CurrentThread.CurrentCulture = culture;
		}

		/// <summary>
		/// Gets the extracted images on this page.
		/// </summary>
		/// <value>Extracted images on this page.</value>
		public PdfImageInfo[] ImagesInfo
		{
			get
			{
				// When nothing has been extracted yet, RenderImages is called with a fresh bounds
				// list that is dropped afterwards. The getter then returns whatever
				// extractedImages holds at that point.
				if (this.extractedImages == null)
				{
					List<RectangleF> imageBounds = new List<RectangleF>();
					RenderImages(true, ref imageBounds);
				}

				return this.extractedImages;
			}
		}
        /// <summary>
        /// Gets the canvas.
        /// </summary>
        /// <value>The canvas.</value>
        public PdfCanvas Canvas
        {
            get
            {
                // Reads the default layer's Graphics on every access rather than caching it here.
                return this.DefaultLayer.Graphics;
            }
        }

		/// <summary>
		/// Gets the section in which the page is.
		/// </summary>
		public PdfSection Section
		{
			get
			{
				// When no section is set, a new section is added to the document's sections with
				// the document's page settings and kept. After that, IsAddedToSection reports
				// true.
				if (this.owningSection == null)         
					this.owningSection = this.Document.Sections.Add(Document.PageSettings);

				return this.owningSection;
			}
            internal set
            {
                this.owningSection = value;
            }
		}

        internal bool IsAddedToSection
        {
            // Becomes true through the internal setter or through the first read of Section.
            get { return owningSection != null; }
        }

		/// <summary>
		/// Gets parent <see cref="PdfDocumentBase"/> document.
		/// </summary>
		public virtual PdfDocumentBase Document
		{
			get
			{
				// The base implementation finds the document through the owning section's parent
				// and returns null for a page that belongs to no section. Derived pages may
				// override it.
				if (this.owningSection != null)
					return this.owningSection.Parent.Document;
				else
					return null;
			}
		}

        /// <summary>
        /// Gets layers collection on a page.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use PdfDocument.Layers method instead.")]
        public PdfPageLayerCollection PageLayers
        {
            get
            {
                // A new collection replaces the cached one when the cached one is null or empty,
                // so an empty collection is rebuilt on every read.
                if (this.layerCollection == null || this.layerCollection.Count == 0)
                {
                    this.layerCollection = new PdfPageLayerCollection(this);
                }
                return this.layerCollection;
            }
        }
	}
}
