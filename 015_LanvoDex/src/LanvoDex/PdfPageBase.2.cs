/*
 * Holds page state and the logic for layers, content streams, background, rotation and layout
 * bounds. Both constructors require a page dictionary, and each instance gets its own GUID string
 * as an id. Reading DefaultLayerIndex or DefaultLayer can add a layer, and reading Contents can
 * rewrite the page dictionary's "Contents" entry. GetClientSize, GetTemplateBounds and
 * GetAreaBounds take bounds from the owning section when there is one; otherwise they use document
 * page settings, margins and template elements through the four offset helpers. CollectResources
 * walks nested "Resources" dictionaries and records entries whose streams carry a "Font" value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Find;


namespace LanvoDex
{
    /// <summary>
    /// Serves as a base class for pdf page.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Fields
        private bool containAllTemplates = true;
        private bool containTopTemplates = true;
        private bool autoFlatten = true;
        private bool autoSave = true;
        private bool containRightTemplates = true;
        /// <summary>
        /// Starts at 0.25; the BackgroudOpacity setter keeps it between 0 and 1.
        /// </summary>
        private float backgroundAlpha = 0.25f;
        private List<PdfObjectDictionary> WidgetDictionaries = new List<PdfObjectDictionary>();
        /// <summary>
        /// A value of -1 means no default layer has been chosen, so the DefaultLayerIndex getter
        /// creates one.
        /// </summary>
        private int layerIndex = -1;
        private Dictionary<string, FontLoader2> FontCache = new Dictionary<string, FontLoader2>();
        /// <summary>
        /// Stays empty only until a constructor assigns a new GUID string.
        /// </summary>
        private string pageId = string.Empty;
        private List<Guid> ExcludedFormats = new List<Guid>();
        private List<PdfFontDecoder> FormWidgets = new List<PdfFontDecoder>();
        private WpfGraphicsState graphicObject = new WpfGraphicsState();
        private RectangleF backgroundBounds = RectangleF.Empty;
        private List<StructureElement> pageElementList = new List<StructureElement>();
        private Stack<GraphicsState> graphicsStates = new Stack<GraphicsState>();
        private Stack<Matrix> matrixStack = new Stack<Matrix>();
        private Stack<float> riseStack = new Stack<float>();
        private float horizontalScale = 100;
        private char[] delimiters = new char[6] { '(', ')', '[', ']', '<', '>' };
        private PageResourceBuilder pathState = new PageResourceBuilder();
        private char separator = '|';
        private float fontScale = 1;
        private float PreviousX = 1;
        private float scaleFactor = 1;
        private string accumulatedText = string.Empty;
        private string currentFontName = string.Empty;
        private PdfTextFindCollection findResults = new PdfTextFindCollection();
        Hashtable TextRunTable = new Hashtable();
        Hashtable WordCache = new Hashtable();
        StringBuilder TextBuffer = new StringBuilder();
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize a new instance of the <see cref="PdfPageBase"/> class.
        /// </summary>
        /// <param name="dictionary"><see cref="PdfObjectDictionary">Dictionary</see> of the page.</param>
        /// <param name="crossTable">Cross reference table of the document.</param>
        internal PdfPageBase(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
            :base()
        {
            // A null dictionary is rejected before any field is assigned.
            if(dictionary == null)
            {
                throw new ArgumentNullException("Item");
            }
            PageDictionary2 = dictionary;
            ObjectResolver = crossTable; 
            // A new GUID is made on each construction, so two pages built from the same dictionary
            // still get different ids.
            pageId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Used when there is no cross-reference table: this constructor does not assign
        /// ObjectResolver, so CrossTable gets nothing from it.
        /// </summary>
        internal PdfPageBase(PdfObjectDictionary dictionary)
            : base()
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("Item");
            }
            pageId = Guid.NewGuid().ToString();
            PageDictionary2 = dictionary;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the index of the default layer.
        /// </summary>
        public int DefaultLayerIndex
        {
            get
            {
                // Reading this getter has a side effect: on a page with no layers, or with no
                // index chosen yet, it adds a layer and records where PageLayers finds it.
                if (layers.Count == 0 || layerIndex == -1)
                {
                    PdfPageLayer layer = layers.Add();
                    layerIndex = PageLayers.IndexOf(layer);
                }
                return layerIndex;
            }
            set
            {
                if (value < 0)
                {
                    // For a negative value, a page that already has layers gets a new layer
                    // inserted at the front, and that layer becomes the default at index 0.
                    if (PageLayers.Count > 0)
                    {
                        PdfPageLayer layer = new PdfPageLayer(this);
                        layers.Insert(0, layer);
                        layerIndex = 0;
                    }
                    else
                    {
                        PdfPageLayer layer = layers.Add();
                        layerIndex = PageLayers.IndexOf(layer);
                    }
                }
                else if (value >= PageLayers.Count)
                {
                    PdfPageLayer layer = layers.Add();
                    layerIndex = PageLayers.IndexOf(layer);
                }
                else
                {
                    layerIndex = value;
                }
            }
        }

        /// <summary>
        /// Gets the default layer of the page.
        /// </summary>
        public PdfPageLayer DefaultLayer
        {
            get
            {
                // Goes through DefaultLayerIndex, so reading the default layer may create one.
                return PageLayers[DefaultLayerIndex];
            }
        }

        /// <summary>
        /// Gets the actual size of the page.
        /// </summary>
        public virtual SizeF ActualSize
        {
            get
            {
                return Size;
            }
        }

        internal PdfArray2 Contents
        {
            get
            {
                // The entry can be a direct array, an indirect reference to an array, or an
                // indirect reference to a single stream; each case ends up as an array.
                IEnabledState contents = PageDictionary2.GetItem("Contents");
                PdfArray2 array = contents as PdfArray2;
                IndirectObjectEntry reference = contents as IndirectObjectEntry;
                if (reference != null)
                {
                    array = reference.GetOrCreateObject() as PdfArray2;
                    if (array == null)
                    {
                        // A single content stream is wrapped in a new array that holds a reference
                        // to it. The array is written back, so later readers see an array they can
                        // append to.
                        PdfStream stream = reference.GetOrCreateObject() as PdfStream;
                        if (stream != null)
                        {
                            array = new PdfArray2();
                            array.Add(new IndirectObjectEntry(stream));
                            PageDictionary2.SetItem("Contents", array);
                        }
                    }
                }
                // If the entry is missing, or it resolves to neither an array nor a stream, an
                // empty array is stored in its place and returned.
                if (array == null)
                {
                    array = new PdfArray2();
                    PageDictionary2.SetItem("Contents", array);
                }
                return array;
            }
        }

        internal PdfObjectDictionary Dictionary
        {
            get
            {
                return PageDictionary2;
            }
        }

        /// <summary>
        /// Gets or sets the rotation of the page.
        /// </summary>
        public PdfPageRotateAngle Rotation
        {
            get
            {
                return GetRotationAngle();
            }
            set
            {
                // Each enum step stands for 90 degrees, so an enum value of 3 writes a "Rotate" of
                // 270.
                float angle = (int)value * 90;
                PdfNumber number = new PdfNumber(angle);
                // With no dictionary, nothing is written and the rotation stays as it was.
                if (Dictionary != null)
                {
                    Dictionary.PutEntry("Rotate", number);
                    Dictionary.SetIsDirty(true);
                }
            }
        }

        internal PdfPageOrientation Orientation
        {
            get
            {
                return GetOrientation();
            }
        }

        internal PdfFileWriter CrossTable
        {
            get
            {
                return ObjectResolver;
            }
        }

        /// <summary>
        /// Gets or sets the background image of the page.
        /// </summary>
        public Image BackgroundImage
        {
            get
            {
                return backgroundImage;
            }
            set
            {
                backgroundImage = value;
                // The page is marked dirty so the change is saved with it.
                PageDictionary2.SetIsDirty(true);
                // The save and restore around DrawBackground keep any state it changes from
                // reaching content drawn afterwards.
                Canvas.StreamWriter.SaveGraphicsState();
                DrawBackground();
                Canvas.StreamWriter.RestoreGraphicsState();
            }
        }

        /// <summary>
        /// Gets or sets the background color of the page.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
                PageDictionary2.SetIsDirty(true);
                // As with BackgroundImage, the background is drawn between a graphics save and
                // restore.
                Canvas.StreamWriter.SaveGraphicsState();
                DrawBackground();
                Canvas.StreamWriter.RestoreGraphicsState();
            }
        }

        internal bool IsConvertFromXps
        {
            get
            {
                return convertFromXpsFlag;
            }
            set
            {
                convertFromXpsFlag = value;
            }
        }

        internal bool IsConvertToDoc
        {
            get
            {
                return convertToDocFlag;
            }
            set
            {
                convertToDocFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the background, between 0 and 1.
        /// </summary>
        public float BackgroudOpacity
        {
            get
            {
                return backgroundAlpha;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: -0.2 becomes 0 and 1.5
                // becomes 1. The setter draws nothing; the value only matters for later background
                // drawing.
                if (value < 0f)
                {
                    value = 0f;
                }
                if (value > 1f)
                {
                    value = 1f;
                }
                backgroundAlpha = value;
            }
        }

        /// <summary>
        /// Gets or sets the region of the background.
        /// </summary>
        public RectangleF BackgroundRegion
        {
            get
            {
                return backgroundBounds;
            }
            set
            {
                backgroundBounds = value;
            }
        }

        internal int MCID
        {
            get
            {
                return mcidCounter;
            }
            set
            {
                mcidCounter = value;
            }
        }

        internal List<StructureElement> PageElements
        {
            get
            {
                return pageElementList;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets size of the client area of the page.
        /// </summary>
        /// <returns>size of the client area of the page.</returns>
        public SizeF GetClientSize()
        {
            RectangleF rect;
            if (parentSection != null)
            {
                // The section's content size is worked out once and cached. Later calls return the
                // cached value for as long as clientSizeCached stays true.
                if (clientSizeCached == true)
                    return cachedClientSize;
                cachedClientSize = parentSection.GetContentBounds(this, true).Size;
                clientSizeCached = true;
                return cachedClientSize;
            }
            // A page without a document reports its full Size.
            if(Document == null)
                return Size;
            rect = GetAreaBounds(true);
            SizeF size = rect.Size;
            return size;
        }

        internal RectangleF GetTemplateBounds(bool marginsOffset)
        {
            PointF origin;
            SizeF size;
            // Section bounds win, and in that case the marginsOffset flag is ignored.
            if(parentSection != null)
                return parentSection.GetContentBounds(this, true);
            PdfDocumentBase doc = Document;
            origin = PointF.Empty;
            size = SizeF.Empty;
            if(doc != null)
            {
                // When marginsOffset is true, the rectangle uses GetActualSize and starts at the
                // left and top margins; otherwise it is the full page size at the origin. With no
                // document the result is an empty rectangle.
                size = marginsOffset ? doc.PageSettings.GetActualSize() : doc.PageSettings.Size;
                float x = marginsOffset ? doc.PageSettings.Margins.Left : 0f;
                float y = marginsOffset ? doc.PageSettings.Margins.Top : 0f;
                origin = new PointF(x, y);
            }
            return new RectangleF(origin, size);
        }

        internal RectangleF GetAreaBounds(bool marginsOffset)
        {
            RectangleF rectangleF = RectangleF.Empty;
            // This check uses Section, whereas GetClientSize and GetTemplateBounds check
            // parentSection.
            if (Section != null)
                return Section.GetContentBounds(this, true);
            // Here a true flag selects PageSettings.Size and a false flag selects GetActualSize,
            // the reverse of the choice in GetTemplateBounds.
            SizeF size = marginsOffset ? Document.PageSettings.Size : Document.PageSettings.GetActualSize();
            rectangleF.Size = size;
            // When the document has no templates at all, the page counts as templated. Otherwise
            // the template is asked about this page in particular.
            bool isTemplate = true;
            if (Document.Template.HasTemplate())
            {
                isTemplate = Document.Template.HasTemplate(this);
            }
            float left = GetLeftOffset(marginsOffset, isTemplate);
            float top = GetTopOffset(marginsOffset, isTemplate);
            float right = GetRightOffset(marginsOffset, isTemplate);
            float bottom = GetBottomOffset(marginsOffset, isTemplate);
            // Example with marginsOffset true: a 600x800 size, 40-point margins and only a 50-high
            // top element give left 40, top 90, right 40 and bottom 40, so the result is X 40, Y
            // 90, width 520 and height 670.
            rectangleF.X += left;
            rectangleF.Y += top;
            rectangleF.Width -= left + right;
            rectangleF.Height -= top + bottom;
            return rectangleF;
        }

        /// <summary>
        /// The left margin counts only when marginsOffset is set, and the width of the left
        /// template element for this page is always added when there is one.
        /// </summary>
        internal float GetLeftOffset(bool marginsOffset, bool isTemplate)
        {
            float offset;
            PdfPageTemplateElement element;
            offset = marginsOffset ? Document.PageSettings.Margins.Left : 0f;
            element = Document.Template.GetLeft(this, isTemplate);
            if(element != null)
                offset += element.Width;
            return offset;
        }

        /// <summary>
        /// Same pattern as the left offset, but it uses the top margin and adds the height of the
        /// top element.
        /// </summary>
        internal float GetTopOffset(bool marginsOffset, bool isTemplate)
        {
            float offset;
            PdfPageTemplateElement element;
            offset = marginsOffset ? Document.PageSettings.Margins.Top : 0f;
            element = Document.Template.GetTop(this, isTemplate);
            if(element != null)
                offset += element.Height;
            return offset;
        }

        /// <summary>
        /// Adds the right margin when flagged, plus the width of the right element.
        /// </summary>
        internal float GetRightOffset(bool marginsOffset, bool isTemplate)
        {
            float offset;
            PdfPageTemplateElement element;
            offset = marginsOffset ? Document.PageSettings.Margins.Right : 0f;
            element = Document.Template.GetRight(this, isTemplate);
            if(element != null)
                offset += element.Width;
            return offset;
        }

        /// <summary>
        /// Adds the bottom margin when flagged, plus the height of the bottom element.
        /// </summary>
        internal float GetBottomOffset(bool marginsOffset, bool isTemplate)
        {
            float offset;
            PdfPageTemplateElement element;
            offset = marginsOffset ? Document.PageSettings.Margins.Bottom : 0f;
            element = Document.Template.GetBottom(this, isTemplate);
            if(element != null)
                offset += element.Height;
            return offset;
        }

        internal void CollectResources(Dictionary<PdfName, IEnabledState> resources)
        {
            foreach (var de in resources)
            {
                // Only entries keyed "Resources" are processed; all other keys are skipped.
                if (de.Key.ToString() != "Resources")
                    continue;

                // The value is expected to be a dictionary that itself holds a nested "Resources"
                // dictionary, and it is used without a null check.
                PdfObjectDictionary d1 = de.Value as PdfObjectDictionary;

                PdfObjectDictionary d2 = d1.GetItem("Resources") as PdfObjectDictionary;
                Dictionary<PdfName, IEnabledState> d = d2.GetEntries();

                foreach (var de1 in d)
                {
                    // Each nested entry is treated as an indirect reference. Those that do not
                    // resolve to a stream are skipped.
                    PdfStream stream = (de1.Value as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                    if (stream == null)
                        continue;
                    Dictionary<PdfName, IEnabledState> items = stream.GetEntries();

                    foreach (var de2 in items)
                    {
                        // An entry is recorded once as soon as any value in its stream reads
                        // "Font"; the break stops a second add for the same entry.
                        if (de2.Value.ToString() == "Font")
                        {
                            ImageCache.Add(de1.Key, de1.Value);
                            break;
                        }
                    }
                    // The recursion runs whether or not a font was found. It only does more work
                    // where the stream's own entries include a "Resources" key.
                    CollectResources(items);
                }
            }
        }

        #endregion

    }
}
