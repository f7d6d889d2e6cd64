/*
 * Holds per-page state and geometry for a PDF page wrapper. The constructors bind a page
 * dictionary, and several property getters create or rewrite page entries on first read: a default
 * layer, or a normalized Contents array. GetContentBounds starts from the document's page settings
 * size and passes it through the four margin helpers. Each helper adds a document margin and the
 * extent of the matching template element, which can differ between odd and even pages. Setters
 * for rotation and background mark the page dictionary as changed.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Find;

namespace LanvoDex
{
    /// <summary>
    /// Represents a single page of the <see cref="PdfDocument"/>.
    /// </summary>
    public abstract partial class PdfPageBase : IPdfWrapper
    {
        #region Fields
        /// <summary>
        /// All five template-inclusion flags start true, so a new page takes every document
        /// template until one is switched off.
        /// </summary>
        private bool containsAllDocTemplates = true;
        private bool containsTopDocTemplates = true;
        private bool containsBottomDocTemplates = true;
        private bool containsLeftDocTemplates = true;
        private bool containsRightDocTemplates = true;

        /// <summary>
        /// Starts at 0.25; the BackgroudOpacity setter keeps it within 0 to 1.
        /// </summary>
        private float backgroundOpacity = (float)0.25;

        private List<PdfDictionary> contentDictionaries = new List<PdfDictionary>();

        /// <summary>
        /// -1 means no default layer has been chosen yet; the DefaultLayerIndex getter treats it as
        /// a signal to create one.
        /// </summary>
        private int currentLayerIndex = -1;

        private PdfDrawingContext drawingContext = new PdfDrawingContext();
        private Stack<GraphicsState> graphicsStateStack = new Stack<GraphicsState>();

        private char[] delimiters = new char[] { '(', ')', '[', ']', '<', '>' };

        private string pageId = string.Empty;

        private List<FontResolver> layerItems = new List<FontResolver>();
        char SeparatorChar = '|';

        System.Collections.Hashtable TextRunTable = new System.Collections.Hashtable();
        System.Collections.Hashtable fontTable = new System.Collections.Hashtable();

        StringBuilder textBuffer = new StringBuilder();
        Stack<Matrix> TransformStack = new Stack<Matrix>();
        float TextScale = 100;
        float ScaleFactor = 1.0f;
        float previousFontSize = 1.0f;
        float BaseScale = 1;

        private PdfTextFindCollection findResults = new PdfTextFindCollection();
        string SearchPattern = string.Empty;

        #endregion

        #region .ctor
        internal PdfPageBase(PdfDictionary pageDictionary, PdfDocumentWriter2 crossTable)
        {
            // A null dictionary is rejected before any field is assigned.
            if (pageDictionary == null) throw new ArgumentNullException("dictionary");
            this.pageDictionary = pageDictionary;
            PageContent = crossTable;
            // Every constructed page gets a fresh GUID, so two wrappers over the same dictionary
            // still have different ids.
            this.pageId = System.Guid.NewGuid().ToString("");

        }

        /// <summary>
        /// Unlike the other constructor, this one assigns no cross table to PageContent.
        /// </summary>
        internal PdfPageBase(PdfDictionary pageDictionary)
        {
            if (pageDictionary == null) throw new ArgumentNullException("dictionary");
            pageId = System.Guid.NewGuid().ToString("");
            this.pageDictionary = pageDictionary;
        }
        #endregion

        /// <summary>
        /// With a section, the section's bounds are computed on the first call and cached, so later
        /// calls return that first size. Without a section, the result is the raw Size when there
        /// is no document, or else the content bounds including borders.
        /// </summary>
        public SizeF GetClientSize()
        {
            RectangleF rectangle;
            if (this.CurrentSection != null)
            {
                if (!clientSizeCached)
                {
                    rectangle = this.CurrentSection.GetActualBounds(this, true);
                    clientSize = rectangle.Size;
                    clientSizeCached = true;
                }
                return clientSize;
            }

            if (Document == null)
                return Size;

            rectangle = GetContentBounds(true);
            return rectangle.Size;
        }
        #region Properties

        /// <summary>
        /// Reading this can add a layer. When there are no layers, or none has been chosen (-1), a
        /// new layer is appended and its index is stored.
        /// </summary>
        public int DefaultLayerIndex
        {
            get
            {
                if (layers.Count == 0 || currentLayerIndex == -1)
                {
                    PdfPageLayer layer = layers.Add();
                    currentLayerIndex = PageLayers.IndexOf(layer);
                }
                return currentLayerIndex;
            }

            set
            {
                // A negative value does not fail. On an empty page it appends a layer; otherwise
                // it inserts a new layer at the front and selects index 0.
                if (value < 0)
                {
                    if (PageLayers.Count <= 0)
                    {
                        PdfPageLayer layer = layers.Add();
                        currentLayerIndex = PageLayers.IndexOf(layer);
                    }
                    else
                    {
                        PdfPageLayer layer = new PdfPageLayer(this);
                        layers.Insert(0, layer);
                        currentLayerIndex = 0;
                    }
                }
                else if (value >= PageLayers.Count)
                {
                    PdfPageLayer pdfpagelayer = layers.Add();
                    currentLayerIndex = PageLayers.IndexOf(pdfpagelayer);
                }
                else
                {
                    currentLayerIndex = value;
                }
            }
        }

        /// <summary>
        /// Goes through DefaultLayerIndex, so reading it on a page without layers creates one.
        /// </summary>
        public PdfPageLayer DefaultLayer
        {
            get
            {
                return this.PageLayers[this.DefaultLayerIndex];
            }
        }
        public virtual SizeF ActualSize
        {
            get
            {
                return this.Size;
            }
        }
        /// <summary>
        /// Always returns a non-null array and may rewrite the page's Contents entry to get one. A
        /// direct array is returned as is. A reference to an array is followed. A reference to a
        /// single stream is wrapped in a new one-element array of references and stored back.
        /// Anything else, including a missing entry, is replaced by a stored empty array.
        /// </summary>
        internal PdfArray Contents
        {
            get
            {
                PdfObject contents = pageDictionary.GetValue(PdfDictionary.DictionaryProperties.Contents);
                PdfArray read = contents as PdfArray;
                PdfReferenceHolder holder = contents as PdfReferenceHolder;
                if (holder != null)
                {
                    read = holder.Object as PdfArray;
                    if (read == null)
                    {
                        ContentStream streamWriter = holder.Object as ContentStream;
                        if (streamWriter != null)
                        {
                            read = new PdfArray();
                            read.Add(new PdfReferenceHolder(streamWriter));
                            pageDictionary.SetProperty(PdfDictionary.DictionaryProperties.Contents, read);
                        }
                    }
                }

                if (read == null)
                {
                    read = new PdfArray();
                    pageDictionary.SetProperty(PdfDictionary.DictionaryProperties.Contents, read);
                }

                return read;
            }
        }

        internal PdfDictionary Dictionary
        {
            get
            {
                return pageDictionary;
            }
        }

        public PdfPageRotateAngle Rotation
        {
            get
            {
                return GetRotation();
            }
            set
            {
                // The enum's integer value times 90 gives degrees, so a value of 2 writes 180.
                float remain = (int)value * 90;
                var number = new PdfNumber(remain);
                // When there is no dictionary, the assignment is dropped silently.
                if (Dictionary != null)
                {
                    Dictionary.SetItem(PdfDictionary.DictionaryProperties.Rotate, number);
                    Dictionary.SetChanged(true);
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
        internal PdfDocumentWriter2 CrossTable
        {
            get
            {
                return this.PageContent;
            }
        }
        public Image BackgroundImage
        {
            get
            {
                return backgroundImage;
            }
            set
            {
                backgroundImage = value;
                // Marking the dictionary changed flags the page as modified after a background
                // change.
                pageDictionary.SetChanged(true);
            }
        }
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
                pageDictionary.SetChanged(true);
            }
        }
        internal bool IsConvertFromXps
        {
            get { 
                return convertedFromXps; }
            set {
                convertedFromXps = value; 
            }
        }

        /// <summary>
        /// Shares its storage with HasTextTransform, so setting either one changes both.
        /// </summary>
        internal bool IsConvertToDoc
        {
            get
            {
                return HasTextTransform;
            }
            set
            {
                HasTextTransform = value;
            }
        }

        public float BackgroudOpacity
        {
            get
            {
                return backgroundOpacity;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: 1.5 becomes 1 and -0.2
                // becomes 0.
                if (value < 0) value = 0;
                if (value > 1) value = 1;
                backgroundOpacity = value;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// When a section exists, its bounds are returned and the flag is ignored. With a document,
        /// a true flag gives the content size placed at the left and top margins, so margins of 40
        /// and 30 put the origin at (40, 30). A false flag gives the full page size at the origin.
        /// With neither section nor document, an empty rectangle is returned.
        /// </summary>
        internal RectangleF GetPageBounds(bool idRelativePoint)
        {
            PdfDocumentBase doc = null;
            PointF location = PointF.Empty;
            SizeF size = SizeF.Empty;
            if (this.CurrentSection != null)
                return CurrentSection.GetActualBounds(this, true);
            doc = Document;
            if (doc != null)
            {
                if (idRelativePoint)
                    size = doc.PageSettings.GetContentSize();
                else
                    size = doc.PageSettings.Size;
                float left = 0f;
                if (idRelativePoint)
                    left = doc.PageSettings.Margins.Left;
                float top = 0f;
                if (idRelativePoint)
                    top = doc.PageSettings.Margins.Top;
                location = new PointF(left, top);
            }
            return new RectangleF(location, size);
        }
        /// <summary>
        /// Requires Document when there is no section. The rectangle starts at the origin with the
        /// full or content size, is moved right and down by the left and top extents, and shrinks
        /// by the sums of opposite extents. For example, a width of 600 with left 40+50 and right
        /// 40+0 gives X 90 and width 470.
        /// </summary>
        internal RectangleF GetContentBounds(bool includeBorders)
        {
            RectangleF result = RectangleF.Empty;
            if (this.Section != null)
            {
                result = Section.GetActualBounds(this, true);
                return result;
            }
            if (includeBorders)
                result.Size = Document.PageSettings.Size;
            else
                result.Size = Document.PageSettings.GetContentSize();
            // Odd-page templates are assumed unless the document template has odd/even visibility
            // enabled, in which case the page's own parity decides.
            bool flag = true;
            if (Document.Template.VisibilityTemplate())
            {
                flag = Document.Template.IsOddPage(this);
            }
            float leftTemplateWidth = GetLeftMargin(includeBorders, flag);
            float topTemplateHeight = GetTopMargin(includeBorders, flag);
            float rightTemplateWidth = GetRightMargin(includeBorders, flag);
            float bottomTemplateHeight = GetBottomMargin(includeBorders, flag);
            result.X += leftTemplateWidth;
            result.Y += topTemplateHeight;
            result.Width -= leftTemplateWidth + rightTemplateWidth;
            result.Height -= topTemplateHeight + bottomTemplateHeight;
            return result;
        }
        /// <summary>
        /// Each margin helper follows the same pattern. It takes the document margin only when
        /// includeBorders is true, then adds the matching template element's size, or 0 when there
        /// is no element.
        /// </summary>
        internal float GetLeftMargin(bool includeBorders, bool is_odd)
        {
            float num = 0f;
            if (includeBorders)
            {
                num = Document.PageSettings.Margins.Left;
            }
            PdfPageTemplateElement pdfPageTemplateElement = Document.Template.GetLeft(this, is_odd);
            float width;
            if (pdfPageTemplateElement == null)
            {
                width = 0f;
            }
            else
            {
                width = pdfPageTemplateElement.Width;
            }
            return num + width;
        }
        /// <summary>
        /// Adds the top template's height instead of a width, since top and bottom templates take
        /// vertical space.
        /// </summary>
        internal float GetTopMargin(bool includeBorders, bool is_odd)
        {
            float x = 0f;
            if (includeBorders)
            {
                x = Document.PageSettings.Margins.Top;
            }
            PdfPageTemplateElement top = Document.Template.GetTop(this, is_odd);
            float height;
            if (top == null)
            {
                height = 0f;
            }
            else
            {
                height = top.Height;
            }
            return x + height;
        }
        /// <summary>
        /// Uses the right margin and the right template's width, which GetContentBounds subtracts
        /// from the width along with the left value.
        /// </summary>
        internal float GetRightMargin(bool includeBorders, bool is_odd)
        {
            float x2 = 0f;
            if (includeBorders)
            {
                x2 = Document.PageSettings.Margins.Right;
            }
            PdfPageTemplateElement right = Document.Template.GetRight(this, is_odd);
            float width = 0f;
            if (right == null)
            {
                width = 0f;
            }
            else
            {
                width = right.Width;
            }
            return x2 + width;
        }
        /// <summary>
        /// Uses the bottom margin and the bottom template's height, which are subtracted from the
        /// height only and never shift Y.
        /// </summary>
        internal float GetBottomMargin(bool includeBorders, bool is_odd)
        {
            float y = 0f;
            if (includeBorders)
            {
                y = Document.PageSettings.Margins.Bottom;
            }
            PdfPageTemplateElement bottom = Document.Template.GetBottom(this, is_odd);
            float height = 0f;
            if (bottom == null)
            {
                height = 0f;
            }
            else
            {
                height = bottom.Height;
            }
            return y + height;
        }
        #endregion
    }
}
