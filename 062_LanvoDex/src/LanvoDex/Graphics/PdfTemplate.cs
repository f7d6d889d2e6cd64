/*
 * Builds and wraps a PDF stream dictionary marked as a Form XObject whose BBox entry carries the
 * template size. The public constructors start an empty, editable stream; the internal ones copy
 * existing content bytes and resources in, or wrap an existing stream, and mark the template
 * read-only. Graphics lazily creates a canvas that writes into the same content stream and obtains
 * resources through GetResources, which creates and attaches a Resources dictionary only on first
 * request. Reset drops those resources and resizes any existing canvas, and DrawInternal hands the
 * whole template to a target canvas.
 */
using System;
using System.IO;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a special kind of Form XObject.
    /// </summary>
    public class PdfTemplate : PdfShapeWidget, IPdfWrapper
    {
        #region Fields
        
        /// <summary>
        /// When true, a newly created canvas is translated with TranslateToPageBottom; only the
        /// internal size-and-flag constructor can set it to false.
        /// </summary>
        private bool m_ConformanceLevel = true;

        private byte          m_contentStream;
        private long            m_length;
        private PdfCanvas       m_graphics;
        internal PdfStream      content;
        private bool[]          m_discretionaryCache;
        private PdfResources    m_resources;                
        private SizeF           m_containerSize;                
        /// <summary>
        /// Set by every constructor that wraps existing content; while true, Graphics returns null
        /// instead of a canvas.
        /// </summary>
        private bool            m_immutable;
        internal PdfPageRotateAngle rotation;
        internal float marginLeft;
        internal float marginTop;
        internal float marginRight;
        internal float marginBottom;
        private int[] discretionaryHyphens;
        private int currentIdIndex;
        internal SizeF boundsSize;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTemplate"/> class.
        /// </summary>
        /// <param name="size">Template size.</param>
        public PdfTemplate(SizeF size) : this(size.Width, size.Height)
        {
        }

        /// <summary>
        /// The base constructor runs first and writes BBox, Type and Subtype before the flag is
        /// stored, so the flag only affects later Graphics calls.
        /// </summary>
        internal PdfTemplate(SizeF size, bool useSizetoCreate) : this(size.Width, size.Height)
        {
            m_ConformanceLevel = useSizetoCreate;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTemplate"/> class.
        /// </summary>
        /// <param name="width">Template width.</param>
        /// <param name="height">Template height.</param>
        public PdfTemplate(float width, float height)
        {
            content                     = new PdfStream();
            // The size is written before Type and Subtype, so BBox is set even though the stream
            // starts empty.
            SetSize(new SizeF(width, height));
            InitializeTemplate();
        }

        internal PdfTemplate(PointF location, SizeF size, MemoryStream stream, PdfDictionaryObject resource, PdfArray spsStream)
        {                        
            if (size == SizeF.Empty)
                throw new ArgumentException("size");
            if (stream == null)
                throw new ArgumentNullException("stream");

            content = new PdfStream();

            // A negative X or Y selects the overload that writes location X, Y, width and height
            // into BBox as given; otherwise BBox starts at the origin.
            if (location.X < 0 || location.Y < 0)
                SetSize(location, size);
            else
                SetSize(size);
            InitializeTemplate();
            // The caller's bytes are copied into the stream buffer after the dictionary entries
            // are set, so the template draws existing content rather than canvas output.
            stream.WriteTo(content.GetBuffer());

            if (resource != null)
            { 
                // The content gets a new dictionary built from the resource, and m_resources is
                // built from the same resource, so GetResources returns it instead of creating an
                // empty one.
                content.SetProperty("Resources", new PdfDictionaryObject(resource));
                m_resources = new PdfResources(resource);
            }
            if (spsStream != null)
                content.SetProperty("PieceInfo", spsStream);

            m_immutable = true;
        }

        internal PdfTemplate(SizeF size, MemoryStream stream, PdfDictionaryObject resource)
        {
            if (size == SizeF.Empty)
                throw new ArgumentException("size");
            if (stream == null)
                throw new ArgumentNullException("stream");

            content = new PdfStream();

            SetSize(size);
            InitializeTemplate();
            stream.WriteTo(content.GetBuffer());

            if (resource != null)
            {
                content.SetProperty("Resources", new PdfDictionaryObject(resource));
                m_resources = new PdfResources(resource);
            }

            m_immutable = true;
        }

        /// <summary>
        /// Type and Subtype are not written here, so the wrapped dictionary keeps whatever entries
        /// it already has.
        /// </summary>
        internal PdfTemplate(PdfStream dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            content                 = dictionary;
            // BBox may be stored as an indirect reference, so it is dereferenced before being read
            // as an array; only its size is kept, not its origin.
            IPdfPrimitive primitive = PageContentSink.Dereference(content["BBox"]);
            RectangleF rect = (primitive as PdfArray).ToRectangleF();
            m_containerSize         = rect.Size;
            m_immutable             = true;
        }
        #endregion
        #region Properties

        internal PdfPageRotateAngle Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// Gets the <see cref="PdfCanvas"/> associated with the current <see cref="PdfTemplate"/>.
        /// </summary>
        public PdfCanvas Graphics
        {
            get
            {
                // On a read-only template any cached canvas is discarded and null is returned, so
                // callers must check ReadOnly before drawing.
                if (m_immutable)
                {
                    m_graphics = null;
                    return m_graphics;
                }
                if (m_graphics == null)
                {
                    // Resources are passed as a callback, so the Resources dictionary is created
                    // only if the canvas actually asks for it.
                    PdfCanvas.ErrorFactory resources = new PdfCanvas.ErrorFactory(GetResources);                                                          
                    m_graphics = new PdfCanvas(Size, resources, content);
                    if (m_ConformanceLevel)
                        m_graphics.TranslateToPageBottom();
                }
                return m_graphics;
            }
        }
        /// <summary>
        /// Gets the size of the <see cref="PdfTemplate"/>.
        /// </summary>
        public SizeF Size { get { return m_containerSize; } }
        /// <summary>
        /// Gets the width of the <see cref="PdfTemplate"/>.
        /// </summary>
        public float Width { get { return this.Size.Width; } }
        /// <summary>
        /// Gets the height of the <see cref="PdfTemplate"/>.
        /// </summary>
        public float Height { get { return this.Size.Height; } }

        /// <summary>
        /// Gets a value indicating whether the <see cref="PdfTemplate"/> is read-only.
        /// </summary>
        public bool ReadOnly { get { return m_immutable; } }
        #endregion
        #region Methods
        
        /// <summary>
        /// Resets template and sets a new size.
        /// </summary>
        /// <param name="size">A new size of the <see cref="PdfTemplate"/>.</param>
        public void Reset(SizeF size)
        {
            // The size is applied before Reset, so an existing canvas is resized to the new size,
            // not the old one.
            SetSize(size);
            Reset();
        }
        /// <summary>
        /// Resets template.
        /// </summary>
        public void Reset()
        {
            // Dropping m_resources leaves the Resources entry in the stream; the next GetResources
            // call creates a fresh dictionary and replaces that entry.
            if (m_resources != null)
            {
                m_resources = null;
                content.Remove("PieceInfo");
            }
            if (m_graphics != null)
                m_graphics.SetSize(Size);
        }

        #region IPdfWrapper Members

        IPdfPrimitive IPdfWrapper.Element { get { return content; } }

        #endregion

        #endregion

        #region ShapeWrapper Members
        /// <summary>
        /// Gets a <see cref="RectangleF"/> that represents the bounds 
        /// of the <see cref="PdfTemplate"/>.
        /// </summary>
        /// <returns>Rectangle bounds</returns>
        protected override RectangleF GetBoundsInternal()
        {
            // Bounds always start at the origin, even when BBox was written with a location.
            return new RectangleF(PointF.Empty, this.Size);
        }

        /// <summary>
        /// Draws the template using the specified <see cref="PdfCanvas"/>.
        /// </summary>
        /// <param name="graphics">Graphics.</param>
        protected override void DrawInternal(PdfCanvas graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            // The template is placed at (0,0) of the target canvas, so its position comes from
            // that canvas's current transformation.
            graphics.DrawTemplate(this, new PointF());

        }
        #endregion

        #region Implementation

        private void InitializeTemplate()
        {
            SetType();
            SetSubType();
        }

        private PdfResources GetResources()
        {
            if (m_resources == null)
            {
                // The dictionary is created once and attached to the stream, so later calls return
                // the same object until Reset clears it.
                m_resources = new PdfResources();
                content.SetProperty("Resources", m_resources);
            }

            return m_resources;
        }

        private void SetType()
        {                        
            content.SetName("Type", "XObject");
        }

        private void SetSubType()
        {
            content.SetName("Subtype", "Form");
        }

        private void SetSize(SizeF size)
        {
            // For a 200 by 100 size, the rectangle is (0, 0, 200, 100), and that rectangle becomes
            // the BBox array.
            RectangleF bounds = new RectangleF(PointF.Empty, size);
            PdfArray array = PdfArray.FromRectangleF(bounds);
            content.SetProperty("BBox", array);
            m_containerSize = size;
        }

        private void SetSize(PointF location, SizeF size)
        {
            // The four numbers are stored in this order without conversion; the cached size
            // ignores the location.
            PdfArray array = new PdfArray(new float[] { location.X, location.Y, size.Width, size.Height });
            content.SetProperty("BBox", array);
            m_containerSize = size;
        }
        #endregion
    }    
}
