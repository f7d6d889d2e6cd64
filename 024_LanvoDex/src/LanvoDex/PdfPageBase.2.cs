/*
 * Holds page-level state and behaviour for a PDF page: its field defaults, the two constructors,
 * access to the page dictionary and its content array, the default-layer choice and the geometry
 * that turns document page settings, margins and templates into page and client bounds. Several
 * getters do more than read. DefaultLayerIndex can add a layer, Contents can write a new array
 * into the page dictionary, and GetClientSize caches the first section-derived size. The bounds
 * methods use the owning section when one is set. Otherwise they fall back to the document's page
 * settings and the four per-side margin helpers. RewriteContentBytes edits the raw bytes of the
 * layers' content streams in place.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Find;


namespace LanvoDex
{
    /// <summary>
    /// Represents a PDF page.
    /// </summary>
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        #region fields
        /// <summary>
        /// Every template side is allowed by default.
        /// </summary>
        private bool allowAllTemplates = true;
        private bool allowTopTemplates = true;
        private bool allowBottomTemplates = true;
        private bool allowLeftTemplates = true;
        private bool allowRightTemplates = true;
        /// <summary>
        /// Starts at 0.25, inside the 0 to 1 range that BackgroudOpacity clamps to.
        /// </summary>
        private float backgroundOpacity = 0.25f;
        private Dictionary<string, TextOperandParser> fontCache
            = new Dictionary<string, TextOperandParser>();
        private List<PdfDictionary> annotationObjects
            = new List<PdfDictionary>();
        /// <summary>
        /// The value -1 means no default layer is chosen yet; DefaultLayerIndex then creates one on
        /// read.
        /// </summary>
        private int defaultLayerSlot = -1;
        private string guidText = string.Empty;
        private List<Guid> guidList = new List<Guid>();
        private List<PdfFontObject> pageItems = new List<PdfFontObject>();
        private ClipState3 graphicObject = new ClipState3();
        private RectangleF backgroundBounds = RectangleF.Empty;
        private List<PdfElement> pageElements = new List<PdfElement>();
        private Dictionary<PdfName, IStatusHolder> resourceMap
            = new Dictionary<PdfName, IStatusHolder>();
        private Stack<GraphicsState> graphicsStates = new Stack<GraphicsState>();
        private char[] delimiters = new[] { '(', ')', '[', ']', '<', '>' };
        private ResourceManager pageTextState = new ResourceManager();
        private string pageText = string.Empty;
        private PdfTextFindCollection findResults = new PdfTextFindCollection();
        private string pageLabel = string.Empty;
        private Stack<Matrix> matrixStack2 = new Stack<Matrix>();
        private Stack<float> opacityStack = new Stack<float>();
        private float horizontalScale2 = 100F;
        private float horizontalScale = 1f;
        private float previousSize = 1f;
        private float currentSize = 1f;
        private char separator = '|';
        private Dictionary<string, string> stringMap
            = new Dictionary<string, string>();
        private Hashtable charMap = new Hashtable();
        private Hashtable legacyCache = new Hashtable();
        private StringBuilder contentBuffer = new StringBuilder();
        #endregion

        #region constructors

        /// <summary>
        /// Both constructors reject a null dictionary and give each page a fresh Guid string in
        /// guidText; this one also stores the cross table.
        /// </summary>
        internal PdfPageBase(PdfDictionary dictionary, PdfCrossTable crossTable)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
            }
            pageDictionary = dictionary;
            crossTableRef = crossTable;
            guidText = Guid.NewGuid().ToString(PdfNamedAction.DecodeString("", 14));
        }

        /// <summary>
        /// Leaves crossTableRef unassigned here, so CrossTable returns whatever the field already
        /// holds.
        /// </summary>
        internal PdfPageBase(PdfDictionary dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
            }
            guidText = Guid.NewGuid().ToString(PdfNamedAction.DecodeString("", 5));
            pageDictionary = dictionary;
        }
        #endregion

        /// <summary>
        /// Edits the content-stream bytes of the page layers in place, adding bytes named
        /// saveState, lineFeed and restoreState around or between them; layers with no
        /// ContentStream are skipped.
        /// </summary>
        private void RewriteContentBytes()
        {
            byte saveState = 113;
            byte lineFeed = 10;
            byte restoreState = 81;
            // With exactly one layer, the stream is wrapped only when restoreState is among its
            // last two bytes; the check reads index Length - 2, so the stream must hold at least
            // two bytes.
            if (layerCollection.Count == 1)
            {
                PdfPageLayer layer = layerCollection[0];
                ContentStream stream = null;
                if (layer != null && ((IAutomaticFieldCollection)layer).GetElement() is ContentStream)
                {
                    stream = ((IAutomaticFieldCollection)layer).GetElement() as ContentStream;
                }
                if (stream != null
                    && (stream.DataBytes[stream.DataBytes.Length - 2] == restoreState
                        || stream.DataBytes[stream.DataBytes.Length - 1] == restoreState))
                {
                    byte[] data = stream.DataBytes;
                    // The buffer grows by four: two leading bytes, the copy at offset 2 and two
                    // trailing bytes; a 10-byte stream becomes 14 bytes.
                    byte[] wrapped = new byte[data.Length + 4];
                    wrapped[0] = saveState;
                    wrapped[1] = lineFeed;
                    data.CopyTo(wrapped, 2);
                    wrapped[wrapped.Length - 2] = lineFeed;
                    wrapped[wrapped.Length - 1] = restoreState;
                    stream.DataBytes = wrapped;
                }
                // The single-layer case never runs the loop below, even when no stream was found.
                return;
            }

            // streamCount counts only layers that yield a ContentStream, while the closing check
            // compares it with the count of all layers, null ones included.
            int streamCount = 0;
            bool stateSaved = false;
            for (int i = 0; i < layerCollection.Count; i++)
            {
                PdfPageLayer layer = layerCollection[i];
                if (layer == null || !(((IAutomaticFieldCollection)layer).GetElement() is ContentStream))
                {
                    continue;
                }
                ContentStream stream = ((IAutomaticFieldCollection)layer).GetElement() as ContentStream;
                if (stream == null)
                {
                    continue;
                }
                streamCount++;
                int start = 0;
                if (streamCount == 1)
                {
                    // A leading lineFeed is skipped, so the following checks look one byte further
                    // in.
                    if (stream.DataBytes[0] == lineFeed)
                    {
                        start = 1;
                    }
                    // A first stream that opens with the byte pair 66, 84 gets no prefix and
                    // leaves stateSaved false, so no suffix is added later.
                    if (stream.DataBytes[start] == 66 && stream.DataBytes[start + 1] == 84)
                    {
                        stateSaved = false;
                    }
                    else if ((start == 0 && stream.DataBytes[start] != saveState)
                        || (start > 0 && stream.DataBytes[start + 1] != saveState))
                    {
                        stateSaved = true;
                        byte[] data = stream.DataBytes;
                        // Prepends lineFeed and saveState; a 20-byte stream becomes 22 bytes with
                        // the original starting at index 2.
                        byte[] prefixed = new byte[data.Length + 2];
                        prefixed[0] = lineFeed;
                        prefixed[1] = saveState;
                        data.CopyTo(prefixed, 2);
                        stream.DataBytes = prefixed;
                    }
                }
                else if (stateSaved && streamCount == layerCollection.Count)
                {
                    stateSaved = false;
                    byte[] data = stream.DataBytes;
                    byte[] suffixed = new byte[data.Length + 2];
                    data.CopyTo(suffixed, 0);
                    suffixed[suffixed.Length - 2] = lineFeed;
                    suffixed[suffixed.Length - 1] = restoreState;
                    stream.DataBytes = suffixed;
                }
            }
        }

        #region properties

        /// <summary>
        /// Gets or sets the default layer of the page.
        /// </summary>
        public int DefaultLayerIndex
        {
            // Reading has side effects: with no layers, or no slot chosen yet, a new layer is
            // added and its index is stored and returned.
            get
            {
                if (layerCollection.Count == 0 || defaultLayerSlot == -1)
                {
                    PdfPageLayer layer = layerCollection.Add();
                    defaultLayerSlot = PageLayers.IndexOf(layer);
                }
                return defaultLayerSlot;
            }
            set
            {
                // A negative value inserts a new layer at the front when layers exist, shifting
                // the others up by one, and makes it the default.
                if (value < 0)
                {
                    if (PageLayers.Count > 0)
                    {
                        PdfPageLayer layer = new PdfPageLayer(this);
                        layerCollection.Insert(0, layer);
                        defaultLayerSlot = 0;
                    }
                    else
                    {
                        PdfPageLayer layer = layerCollection.Add();
                        defaultLayerSlot = PageLayers.IndexOf(layer);
                    }
                }
                else if (value >= PageLayers.Count)
                {
                    PdfPageLayer layer = layerCollection.Add();
                    defaultLayerSlot = PageLayers.IndexOf(layer);
                }
                else
                {
                    defaultLayerSlot = value;
                }
            }
        }

        /// <summary>
        /// Gets the default layer of the page.
        /// </summary>
        public PdfPageLayer DefaultLayer
        {
            // Goes through DefaultLayerIndex, so reading this property can add a layer to the
            // page.
            get
            {
                return this.PageLayers[this.DefaultLayerIndex];
            }
        }

        /// <summary>
        /// Represents page size.
        /// </summary>
        public virtual System.Drawing.SizeF ActualSize
        {
            get
            {
                return this.Size;
            }
        }

        /// <summary>
        /// Page content's stream.
        /// </summary>
        internal PdfArray Contents
        {
            get
            {
                // The entry can be a direct array, a reference to an array, a reference to a
                // single stream, or absent.
                IStatusHolder element = pageDictionary.GetValue(PdfNamedAction.DecodeString("", 1));
                PdfArray contents = element as PdfArray;
                PdfReference reference = element as PdfReference;
                if (reference != null)
                {
                    contents = reference.ResolvedObject as PdfArray;
                    if (contents == null)
                    {
                        // A single referenced stream is wrapped in a new one-element array of
                        // references, and that array replaces the entry in the dictionary.
                        ContentStream stream = reference.ResolvedObject as ContentStream;
                        if (stream != null)
                        {
                            contents = new PdfArray();
                            contents.Add(new PdfReference(stream));
                            pageDictionary.SetValue(PdfNamedAction.DecodeString("", 1), contents);
                        }
                    }
                }
                // Any other case, including a missing entry, stores and returns a new empty array,
                // so callers always get a non-null array that belongs to the dictionary.
                if (contents == null)
                {
                    contents = new PdfArray();
                    pageDictionary.SetValue(PdfNamedAction.DecodeString("", 1), contents);
                }
                return contents;
            }
        }

        /// <summary>
        /// Page Dictionary.
        /// </summary>
        internal PdfDictionary Dictionary
        {
            get
            {
                return this.pageDictionary;
            }
        }

        /// <summary>
        /// Gets or sets the rotate angle of the page.
        /// </summary>
        public PdfPageRotateAngle Rotation
        {
            get
            {
                return this.GetRotateAngle();
            }
            set
            {
                PdfPageRotateAngle angle = value;
                // The enum's integer value times 90 gives the stored angle in degrees; a value of
                // 2 gives 180.
                float d = (int)angle * 90;
                NumericPrimitive number = new NumericPrimitive(d);
                // When Dictionary is null the value is dropped without error.
                if (this.Dictionary != null)
                {
                    this.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 15), number);
                    this.Dictionary.SetModified(true);
                }
            }
        }

        /// <summary>
        /// Page orientation.
        /// </summary>
        internal PdfPageOrientation Orientation
        {
            get
            {
                return this.GetOrientation();
            }
        }

        /// <summary>
        /// Crosscable to which the page belong to.
        /// </summary>
        internal PdfCrossTable CrossTable
        {
            get
            {
                return this.crossTableRef;
            }
        }

        /// <summary>
        /// Gets or sets the background image of the page.
        /// </summary>
        public System.Drawing.Image BackgroundImage
        {
            get 
            {
                return this.backgroundImage;
            }
            set 
            {
                backgroundImage = value;
                // Marks the page dictionary modified.
                this.pageDictionary.SetModified(true);
            }
        }

        /// <summary>
        /// Gets or sets the background color of the page.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get 
            {
                return this.backgroundColor;
            }
            set 
            {
                backgroundColor = value;
                // Marks the page dictionary modified, as the image setter does.
                this.pageDictionary.SetModified(true);
            }
        }

        internal bool IsConvertFromXps
        {
            get 
            {
                return this.convertedFromXps;
            }
            set
            {
                convertedFromXps = value;
            }
        }

        internal bool IsConvertToDoc
        {
            get
            {
                return this.convertToDoc;
            }
            set
            {
                convertToDoc = value;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of background.
        /// </summary>
        public float BackgroudOpacity
        {
            get
            {
                return this.backgroundOpacity;
            }
            set
            {
                // Clamps to the range 0 to 1: -0.5 stores 0 and 1.7 stores 1.
                if (value < 0f)
                {
                    value = 0f;
                }
                if (value > 1f)
                {
                    value = 1f;
                }
                backgroundOpacity = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image region.
        /// </summary>
        public RectangleF BackgroundRegion
        {
            get
            {
                return this.backgroundBounds;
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
                return this.mcid;
            }
            set
            {
                mcid = value;
            }
        }

        internal List<PdfElement> PageElements
        {
            get
            {
                return this.pageElements;
            }
        }
        #endregion

        /// <summary>
        /// Gets the size of the page's client area.
        /// </summary>
        public SizeF GetClientSize()
        {
            // The section-derived size is computed once and cached in pageSize, with isCropped as
            // the flag; later calls return the cached size even if the section's bounds change.
            if (owningSection != null)
            {
                if (!isCropped)
                {
                    pageSize = owningSection.GetActualBounds(this, true).Size;
                    isCropped = true;
                }
                return pageSize;
            }
            // Without a section, the document's page bounds with margins are used, and with no
            // document the raw page Size is used.
            if (Document != null)
            {
                return GetPageBounds(true).Size;
            }
            return Size;
        }

        /// <summary>
        /// A section's actual bounds take precedence. Otherwise, true gives the actual size offset
        /// by the left and top margins, and false gives the full size at the origin.
        /// </summary>
        internal RectangleF GetContentBounds(bool useMargins)
        {
            RectangleF bounds = RectangleF.Empty;
            if (owningSection != null)
            {
                bounds = owningSection.GetActualBounds(this, true);
                return bounds;
            }
            PdfDocumentBase document = Document;
            PointF location = PointF.Empty;
            SizeF size = SizeF.Empty;
            // With no document, the result is an empty rectangle at the origin.
            if (document != null)
            {
                size = useMargins ? document.PageSettings.GetActualSize() : document.PageSettings.Size;
                float left = useMargins ? document.PageSettings.Margins.Left : 0f;
                float top = useMargins ? document.PageSettings.Margins.Top : 0f;
                location = new PointF(left, top);
            }
            bounds = new RectangleF(location, size);
            return bounds;
        }

        /// <summary>
        /// With no Section, Document must be set, because it is read without a null check.
        /// </summary>
        internal RectangleF GetPageBounds(bool useMargins)
        {
            RectangleF bounds = RectangleF.Empty;
            if (Section != null)
            {
                bounds = Section.GetActualBounds(this, true);
                return bounds;
            }
            // Here true selects PageSettings.Size and false selects GetActualSize(), the reverse
            // of the choice in GetContentBounds.
            bounds.Size = useMargins ? Document.PageSettings.Size : Document.PageSettings.GetActualSize();
            // Defaults to true and is narrowed to this page's own answer only when the document
            // has any templates at all.
            bool hasTemplates = true;
            if (Document.Template.HasTemplates())
            {
                hasTemplates = Document.Template.HasTemplatesFor(this);
            }
            float left = GetLeftMargin(useMargins, hasTemplates);
            float top = GetTopMargin(useMargins, hasTemplates);
            float right = GetRightMargin(useMargins, hasTemplates);
            float bottom = GetBottomMargin(useMargins, hasTemplates);
            // Each side's margin plus template extent shrinks the rectangle. With a 600 by 800
            // size, left and right margins of 40 and a left template 50 wide, X becomes 90 and
            // Width becomes 600 - 130 = 470.
            bounds.X += left;
            bounds.Y += top;
            bounds.Width -= left + right;
            bounds.Height -= top + bottom;
            return bounds;
        }

        /// <summary>
        /// Each side helper adds the document margin, or 0 when useMargins is false, to the extent
        /// of that side's template, or 0 when there is none.
        /// </summary>
        internal float GetLeftMargin(bool useMargins, bool hasTemplates)
        {
            float margin = useMargins ? Document.PageSettings.Margins.Left : 0f;
            // Side templates add their Width.
            PdfPageTemplateElement template = Document.Template.GetLeftTemplate(this, hasTemplates);
            margin += template != null ? template.Width : 0f;
            return margin;
        }

        internal float GetTopMargin(bool useMargins, bool hasTemplates)
        {
            float margin = useMargins ? Document.PageSettings.Margins.Top : 0f;
            // Top and bottom templates add their Height instead of their Width.
            PdfPageTemplateElement template = Document.Template.GetTopTemplate(this, hasTemplates);
            margin += template != null ? template.Height : 0f;
            return margin;
        }

        internal float GetRightMargin(bool useMargins, bool hasTemplates)
        {
            float margin = useMargins ? Document.PageSettings.Margins.Right : 0f;
            PdfPageTemplateElement template = Document.Template.GetRightTemplate(this, hasTemplates);
            margin += template != null ? template.Width : 0f;
            return margin;
        }

        internal float GetBottomMargin(bool useMargins, bool hasTemplates)
        {
            float margin = useMargins ? Document.PageSettings.Margins.Bottom : 0f;
            PdfPageTemplateElement template = Document.Template.GetBottomTemplate(this, hasTemplates);
            margin += template != null ? template.Height : 0f;
            return margin;
        }
    }
}
