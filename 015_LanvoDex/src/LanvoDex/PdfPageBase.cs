/*
 * Holds the shared state and accessors of an abstract PDF page: its link to a section and
 * document, its layers, annotations, page boxes and image listing, plus many fields used for
 * rendering and text extraction. Several members build their backing object on first access and
 * then cache it: the renderer, the section, the layer collection, the annotation collection and
 * the image info array. Each page box property reads a four-number array from the page dictionary
 * through CrossTable, passing "Parent" to the lookup. Each Allow...DocTemplates setter stores its
 * flag and then has the default layer reapply the page origin, so the origin is recomputed after
 * every flag change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Annotations;
using LanvoDex.Exporting;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex
{
	/// <summary>
	/// Represents a PDF page.
	/// </summary>
	public abstract partial class PdfPageBase : IProvider2
	{
		//Fields
		private Color backgroundColor;
		private Image backgroundImage;
		/// <summary>
		/// Set through the Section setter or created on demand by the Section getter; Document and
		/// IsAddedToSection both read it.
		/// </summary>
		internal PdfSection parentSection;
		internal PdfFileWriter ObjectResolver;
		private PdfObjectDictionary PageDictionary2;
		private ResourceRegistry PageResources;
		/// <summary>
		/// Built by PageLayers and read by MarkLayerBoundaries, which assumes it is already
		/// non-null.
		/// </summary>
		private PdfPageLayerCollection layers;
		private PdfAnnotationWidgetCollection widgetCollection;
		private byte flags;
		/// <summary>
		/// Created by the AnnotationsWidget getter on first use, or replaced by its setter.
		/// </summary>
		private PdfAnnotationCollection AnnotationCollection;
		internal static bool AnnotationsInitialized;
		private List<PdfName> elementKeys;
		internal List<IEnabledState> ContentItems;
		/// <summary>
		/// Holds one rectangle per image placement; when it is null, ImagesInfo falls back to
		/// listing the extracted images with empty bounds.
		/// </summary>
		private List<RectangleF> imageBounds;
		private List<long> FormFieldNumbers;
		/// <summary>
		/// Created and loaded once by RenderPage; IsBlank goes through it.
		/// </summary>
		private PageRenderer2 pageRenderer;
		private bool convertFromXpsFlag;
		private bool convertToDocFlag;
		private PDFColorSpace colorSpace;
		private int mcidCounter;
		private bool clientSizeCached;
		private SizeF cachedClientSize;
		private static Dictionary<PdfName, IEnabledState> ImageCache;
		/// <summary>
		/// Result cache for ImagesInfo, filled on the first read.
		/// </summary>
		private PdfImageInfo[] cachedImages;
		private PdfPageResources pageResources;
		private OperatorCollection ContentData;
		private string CurrentKey;
		private float horizontalOffset;
		private Stack<Matrix> lineMatrixStack;
		private List<Font> fonts;
		private Matrix baseTransform;
		private Matrix currentMatrix;
		private System.Drawing.Graphics PageGraphics2;
		private Stack<FontLoader2> stateStack;
		private bool isTextMode;
		private bool isClipped;
		private float charSpacing;
		private float wordSpacing;
		private FontLoader2 currentState;
		private float charSpacing2;
		private string PreviousKey;
		private long streamLength;
		private float horizontalScale;
		private float horizontalScale2;
		private float leading;
		private float originY;
		private List<string> fragmentTexts;
		private List<float> dashPattern;
		private List<float> topPositions;
		private List<float> widths;
		private List<float> heights;
		private float[] pendingValues;
		private List<float> baselines;
		private List<bool> flags2;
		private List<float> angles;
		private List<float> lineSpacings;
		private List<FontLoader2> stateHistory;
		private string pendingText;
		private PointF anchorPoint;
		private float previousLineHeight;
		private EventHandler beginSaveHandler;

		internal abstract PointF Origin { get; }

		public abstract SizeF Size { get; }

		internal PdfObjectDictionary PageDictionary
		{
			get
			{
				return PageDictionary2;
			}
		}

		internal PageRenderer2 RenderPage
		{
			get
			{
				// The renderer is created lazily and given the page content at once, so callers
				// always receive a loaded renderer.
				if (pageRenderer == null)
				{
					pageRenderer = new PageRenderer2(this);
					pageRenderer.LoadPageContent(this, false);
				}
				return pageRenderer;
			}
		}

		internal string PageID
		{
			get
			{
				return pageId;
			}
		}

		internal WpfGraphicsState GraphicObject
		{
			get
			{
				return graphicObject;
			}
		}

		/// <summary>
		/// Gets the associated Canvas.
		/// </summary>
		/// <value>The PdfCanvas associated with this page,</value>
		public PdfCanvas Canvas
		{
			get
			{
				return DefaultLayer.Graphics;
			}
		}

		public PdfSection Section
		{
			get
			{
				// Creates a section through Document.Sections with the document's page settings
				// and keeps it, so later reads return that same section.
				if (parentSection == null)
				{
					parentSection = Document.Sections.Add(Document.PageSettings);
				}
				return parentSection;
			}

			internal set
			{
				parentSection = value;
			}
		}

		internal bool IsAddedToSection
		{
			get
			{
				return parentSection != null;
			}
		}

		/// <summary>
		/// Gets the associated PdfDocument.
		/// </summary>
		/// <value>The PdfDocument wich this page was created from.</value>
		public virtual PdfDocumentBase Document
		{
			get
			{
				// Resolves parent section, then its parent, then that parent's document; a page
				// not yet in a section has no document.
				return parentSection != null ? parentSection.Parent.Document : null;
			}
		}

		/// <summary>
		/// Gets the layers that have been created on (added to) this page.
		/// </summary>
		[Obsolete("This property may be removed in the future, please use PdfDocument.Layers method instead.")]
		public PdfPageLayerCollection PageLayers
		{
			get
			{
				
				// An empty collection is discarded as well as a null one, so a fresh collection is
				// built on each read until some layer is present.
				if (layers == null || layers.Count == 0)
					layers = new PdfPageLayerCollection(this);

				return layers;
			}
		}

		/// <summary>
		/// Wraps layer content streams in the bytes held in saveByte and restoreByte, each
		/// separated by newLineByte, and edits the stream bytes in place.
		/// </summary>
		private void MarkLayerBoundaries()
		{
			PdfPageLayer layer = null;

			byte saveByte = 113;
			byte newLineByte = 10;
			byte restoreByte = 81;
			// With a single layer, the whole stream is wrapped only when one of its last two bytes
			// equals restoreByte. For example, a 10-byte stream becomes 14 bytes: saveByte,
			// newline, the original 10 bytes, newline, restoreByte.
			if (layers.Count == 1)
			{
				layer = layers[0];
				PdfStream stream = null;
				if (layer != null && ((IProvider2)layer).Content() is PdfStream)
				{
					stream = ((IProvider2)layer).Content() as PdfStream;
				}
				if (stream == null)
				{
					return;
				}
				// Both of the last two bytes must differ from restoreByte for the method to leave
				// the stream unchanged.
				if (stream.Bytes()[stream.Bytes().Length - 2] != restoreByte
					&& stream.Bytes()[stream.Bytes().Length - 1] != restoreByte)
				{
					return;
				}
				byte[] data = stream.Bytes();
				byte[] array = new byte[data.Length + 4];
				array[0] = saveByte;
				array[1] = newLineByte;
				data.CopyTo(array, 2);
				array[array.Length - 2] = newLineByte;
				array[array.Length - 1] = restoreByte;
				stream.Bytes(array);
				return;
			}

			// With several layers, streamCount counts only layers whose content is a PdfStream,
			// and prepended records whether the opening bytes were added to the first such stream.
			int streamCount = 0;
			bool prepended = false;
			for (int i = 0; i < layers.Count; i++)
			{
				layer = layers[i];
				PdfStream stream = null;
				if (layer == null || !(((IProvider2)layer).Content() is PdfStream))
				{
					continue;
				}
				stream = ((IProvider2)layer).Content() as PdfStream;
				if (stream == null)
				{
					continue;
				}
				streamCount++;
				int start = 0;
				if (streamCount == 1)
				{
					// A single leading newline is skipped before the first stream's opening bytes
					// are inspected.
					if (stream.Bytes()[0] == newLineByte)
					{
						start = 1;
					}
					// A first stream that opens with bytes 66 then 84 is left as is, and nothing
					// is appended later.
					if (stream.Bytes()[start] == 66 && stream.Bytes()[start + 1] == 84)
					{
						prepended = false;
						continue;
					}
					// With no leading newline, byte 0 is tested; with one, the byte at start+1 is
					// tested. If that byte is not saveByte, a newline and saveByte are prepended,
					// growing the stream by 2.
					if ((start == 0 && stream.Bytes()[start] != saveByte)
						|| (start > 0 && stream.Bytes()[start + 1] != saveByte))
					{
						prepended = true;
						byte[] data = stream.Bytes();
						byte[] array = new byte[data.Length + 2];
						array[0] = newLineByte;
						array[1] = saveByte;
						data.CopyTo(array, 2);
						stream.Bytes(array);
					}
				}
				else if (prepended && streamCount == layers.Count)
				{
					// The closing newline and restoreByte go onto a stream only when streamCount
					// equals layers.Count, which requires every layer to have contributed a
					// stream. If any layer was skipped, no closing bytes are added.
					prepended = false;
					byte[] data = stream.Bytes();
					byte[] array = new byte[data.Length + 2];
					data.CopyTo(array, 0);
					array[array.Length - 2] = newLineByte;
					array[array.Length - 1] = restoreByte;
					stream.Bytes(array);
				}
			}
		}

		/// <summary>
		/// Indicates whether current PDF page is a blank page.
		/// </summary>
		/// <returns>Returns whether current PDF page is a blank page.</returns>
		public bool IsBlank()
		{
			
			// The answer comes straight from the renderer, which RenderPage creates and loads on
			// first use.
			return RenderPage.IsRenderable();
		}

		/// <summary>
		/// Returns <see cref="PdfCanvas.CropBox"/> of the given page.
		/// </summary>
		public RectangleF CropBox
		{
			get
			{
				RectangleF result = RectangleF.Empty;
				if (Dictionary.ContainsName("CropBox"))
				{
					// Only the width and height of the rectangle come from items 2 and 3, not from
					// differences between corners. For example, [10, 20, 600, 800] gives a
					// rectangle at (10, 20) of size 600 by 800.
					PdfArray2 pdfArray = Dictionary.ResolveNamedObject(CrossTable, "CropBox", "Parent") as PdfArray2;

					var width = (pdfArray.GetItem(2) as PdfNumber).FloatValue();
					// A zero height falls back to item 1. For example, [0, 50, 612, 0] yields a
					// height of 50.
					var height = (pdfArray.GetItem(3) as PdfNumber).FloatValue() != 0f
						? (pdfArray.GetItem(3) as PdfNumber).FloatValue()
						: (pdfArray.GetItem(1) as PdfNumber).FloatValue();
					var x = (pdfArray.GetItem(0) as PdfNumber).FloatValue();
					var y = (pdfArray.GetItem(1) as PdfNumber).FloatValue();

					result = new RectangleF(new PointF(x, y), new SizeF(width, height));
				}

				return result;

			}

		}

		/// <summary>
		/// Returns <see cref="PdfCanvas.BleedBox"/> of the given page.
		/// </summary>
		public RectangleF BleedBox
		{
			get
			{
				RectangleF result = RectangleF.Empty;
				if (Dictionary.ContainsName("BleedBox"))
				{
					PdfArray2 pdfArray = Dictionary.ResolveNamedObject(CrossTable, "BleedBox", "Parent") as PdfArray2;

					var width = (pdfArray.GetItem(2) as PdfNumber).FloatValue();
					var height = (pdfArray.GetItem(3) as PdfNumber).FloatValue() != 0f
						? (pdfArray.GetItem(3) as PdfNumber).FloatValue()
						: (pdfArray.GetItem(1) as PdfNumber).FloatValue();
					var x = (pdfArray.GetItem(0) as PdfNumber).FloatValue();
					var y = (pdfArray.GetItem(1) as PdfNumber).FloatValue();

					result = new RectangleF(new PointF(x, y), new SizeF(width, height));
				}

				return result;

			}

		}

		/// <summary>
		/// Gets or sets a value indicating whether [contain all down load templates].
		/// </summary>
		/// <value>
		///   <c>true</c> if [contain all down load templates]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowContainAllDocTemplates
		{
			get
			{
				
				return containAllTemplates;
			}
			set
			{
				
				// This getter and setter use the containAllTemplates field; the sibling properties
				// each use their own field before reapplying the origin the same way.
				this.containAllTemplates = value;
				DefaultLayer.ApplyPageOrigin(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [contain Left down load templates].
		/// </summary>
		/// <value>
		///   <c>true</c> if [contain Left down load templates]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowContainLeftDocTemplates
		{
			get
			{
				
				return this.autoSave;
			}
			set
			{
				
				this.autoSave = value;
				DefaultLayer.ApplyPageOrigin(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [contain Right down load templates].
		/// </summary>
		/// <value>
		///   <c>true</c> if [contain Right down load templates]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowContainRightDocTemplates
		{
			get
			{
				
				return this.containRightTemplates;
			}
			set
			{
				
				this.containRightTemplates = value;
				DefaultLayer.ApplyPageOrigin(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [contain Top down load templates].
		/// </summary>
		/// <value>
		///   <c>true</c> if [contain Top down load templates]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowContainTopDocTemplates
		{
			get
			{
				
				return containTopTemplates;
			}
			set
			{
				this.containTopTemplates = value;
				DefaultLayer.ApplyPageOrigin(this);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [contain Bottom down load templates].
		/// </summary>
		/// <value>
		///   <c>true</c> if [contain Bottom down load templates]; otherwise, <c>false</c>.
		/// </value>
		public bool AllowContainBottomDocTemplates
		{
			get
			{
				
				return this.autoFlatten;
			}
			set
			{
				
				this.autoFlatten = value;
				DefaultLayer.ApplyPageOrigin(this);
			}
		}

		/// <summary>
		/// Returns <see cref="PdfCanvas.MediaBox"/> of the given page.
		/// </summary>
		public RectangleF MediaBox
		{ 
			get
			{
				// If the page dictionary has no MediaBox key, RectangleF.Empty is returned and no
				// array is read; the other box properties behave the same way.
				RectangleF result = RectangleF.Empty;
				if (Dictionary.ContainsName("MediaBox"))
				{
					PdfArray2 pdfArray = Dictionary.ResolveNamedObject(CrossTable, "MediaBox", "Parent") as PdfArray2;

					var width = (pdfArray.GetItem(2) as PdfNumber).FloatValue();
					var height = (pdfArray.GetItem(3) as PdfNumber).FloatValue() != 0f
						? (pdfArray.GetItem(3) as PdfNumber).FloatValue()
						: (pdfArray.GetItem(1) as PdfNumber).FloatValue();
					var x = (pdfArray.GetItem(0) as PdfNumber).FloatValue();
					var y = (pdfArray.GetItem(1) as PdfNumber).FloatValue();

					result = new RectangleF(new PointF(x, y), new SizeF(width, height));
				}

				return result;
			}		
		}

		/// <summary>
		/// Returns <see cref="PdfCanvas.TrimBox"/> of the given page.
		/// </summary>
		public RectangleF TrimBox
		{
			get
			{
				RectangleF result = RectangleF.Empty;
				if (Dictionary.ContainsName("TrimBox"))
				{
					PdfArray2 pdfArray = Dictionary.ResolveNamedObject(CrossTable, "TrimBox", "Parent") as PdfArray2;

					var width = (pdfArray.GetItem(2) as PdfNumber).FloatValue();
					var height = (pdfArray.GetItem(3) as PdfNumber).FloatValue() != 0f
						? (pdfArray.GetItem(3) as PdfNumber).FloatValue()
						: (pdfArray.GetItem(1) as PdfNumber).FloatValue();
					var x = (pdfArray.GetItem(0) as PdfNumber).FloatValue();
					var y = (pdfArray.GetItem(1) as PdfNumber).FloatValue();

					result = new RectangleF(new PointF(x, y), new SizeF(width, height));
				}

				return result;

			}
		}

		/// <summary>
		/// Returns <see cref="PdfCanvas.ArtBox"/> of the given page.
		/// </summary>
		public RectangleF ArtBox
		{
			get
			{
				RectangleF result = RectangleF.Empty;

				if (Dictionary.ContainsName("ArtBox"))
				{
					var position = Dictionary.ResolveNamedObject(CrossTable, "ArtBox", "Parent") as PdfArray2;
					var width = (position.GetItem(2) as PdfNumber).FloatValue();
					var height = (position.GetItem(3) as PdfNumber).FloatValue() != 0f
						? (position.GetItem(3) as PdfNumber).FloatValue()
						: (position.GetItem(1) as PdfNumber).FloatValue();
					var x = (position.GetItem(0) as PdfNumber).FloatValue();
					var y = (position.GetItem(1) as PdfNumber).FloatValue();

					result = new RectangleF(new PointF(x, y), new SizeF(width, height));
				}

				return result;
			}
		}

		/// <summary>
		/// Returns AnnotationWidget
		/// </summary>
		public PdfAnnotationCollection AnnotationsWidget
		{
			get
			{
				if (AnnotationCollection == null)
				{
					// A PdfNewPage gets a plain annotation collection whose content is written
					// into the page dictionary under "Annots"; any other page gets a widget
					// collection bound to this page.
					if (this is PdfNewPage)
					{
						AnnotationCollection = new PdfAnnotationCollection(this as PdfNewPage);
						this.Dictionary.SetProperty("Annots", ((IProvider2)AnnotationCollection).Content());
					}
					else
						AnnotationCollection = new PdfAnnotationWidgetCollection(this);
				}
				return AnnotationCollection;
			}
			set
			{
				// Only the field is replaced; the "Annots" entry in the dictionary is not
				// rewritten here.
				AnnotationCollection = value;
			}
		}

		internal List<PdfObjectDictionary> TerminalAnnotation
		{
			get
			{
				return WidgetDictionaries;
			}
			set
			{
				WidgetDictionaries = value;
			}
		}

		/// <summary>
		/// Gets all images on this page with their locations and dimensions
		/// </summary>
		/// <value>Array of images found on this page.</value>
		public PdfImageInfo[] ImagesInfo
		{
			get
			{
				// The list is built once and then returned from cache, so later changes to
				// imageBounds or the page are not reflected.
				if (cachedImages == null)
				{
					Image[] imgs = ExtractImages();
					int imagesDrawedCounter = 0;
					int imagesShownCounter = 0;
					List<PdfImageInfo> imagesInfo = new List<PdfImageInfo>();
					PdfImageInfo imageInfo = null;

					// Each bounds entry yields one info whose Index is its position. Entries with
					// an extracted image take the next image from imgs, so imagesDrawedCounter
					// falls behind imagesShownCounter. For example, with three bounds where the
					// second has no image, the infos hold imgs[0], null and imgs[1].
					if (imageBounds != null)
					{
						foreach (RectangleF imagePos in imageBounds)
						{
							imageInfo = new PdfImageInfo();
							if (cachedImages[imagesShownCounter].IsImageExtracted)
							{
								Image image = imgs[imagesDrawedCounter];
								imageInfo.Bounds = imagePos;
								imageInfo.Image = image;
								imageInfo.Index = imagesShownCounter;
								imagesShownCounter++;
								imagesDrawedCounter++;
								imagesInfo.Add(imageInfo);
							}
							else
							{
								imageInfo.Bounds = imagePos;
								imageInfo.Image = null;
								imageInfo.Index = imagesShownCounter;
								imagesShownCounter++;
								imagesInfo.Add(imageInfo);
							}
						}
					}
					else
					{
						// Without bounds, each extracted image is listed in order with default
						// bounds and an Index equal to its position in imgs.
						for (int i = 0; i < imgs.Length; i++)
						{
							imageInfo = new PdfImageInfo();
							imageInfo.Bounds = default(RectangleF);
							imageInfo.Image = imgs[i];
							imageInfo.Index = imagesShownCounter;
							imagesShownCounter++;
							imagesDrawedCounter++;
							imagesInfo.Add(imageInfo);
						}
					}
					// Stored so that the next read returns this same array instance.
					cachedImages = imagesInfo.ToArray();
				}
				return cachedImages;
			}
		}
	}
}
