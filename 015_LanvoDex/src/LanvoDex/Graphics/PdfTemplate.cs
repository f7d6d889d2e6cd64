using System;
using System.Drawing;
using System.IO;
using LanvoDex.Annotations;
namespace LanvoDex.Graphics
{
    /// <summary>
    /// PDF template.
    /// NOTE: The template samples:
    /// <example>
    ///     <code>
    ///     PdfTemplate pdfTemp1 = new PdfTemplate(doc.Pages[0].Size);
    ///     PdfPageBase page = doc.Pages[0];
    ///     PdfCanvas canvas = template.Graphics;
    ///     canvas.SetTransparency(0.5f, 0.5f, PdfBlendMode.Multiply);
    ///     int i =0;
    ///     for (i = 0;i<10;i++)
    ///     {
    ///         canvas.DrawString("DrawString", new PdfFont(PdfFontFamily.Courier, 12f), new PdfSolidBrush(Color.BlueViolet), new PointF(250, 15 + (float)i * 75), new PdfStringFormat(PdfTextAlignment.Center));
    ///     }
    ///     
    ///     pdfTemp1.Rotation = PdfPageRotateAngle.RotateAngle270;
    ///     page.Canvas.DrawTemplate(pdfTemp1, new PointF(20, 20));
    ///     </code>
    ///     <code lang="vbnet">
    ///     template = New PdfTemplate(doc.Pages(0).Size)
    ///     Dim page As PdfPageBase = doc.Pages(0)
    ///     Dim canvas As PdfCanvas = template.Graphics
    ///     canvas.SetTransparency(0.5F, 0.5F, PdfBlendMode.Multiply)
    ///     Dim i As Integer = 0
    ///     For i = 0 To 9
    ///         canvas.DrawString("DrawString", New PdfFont(PdfFontFamily.Courier, 12.0F), New PdfSolidBrush(Color.BlueViolet), New PointF(250.0F, 15.0F + CSng(i) * 75.0F), New PdfStringFormat(PdfTextAlignment.Center))
    ///     Next
    ///     template.Rotation = PdfPageRotateAngle.RotateAngle270
    ///     page.Canvas.DrawTemplate(template, New PointF(20.0F, 20.0F))    
    ///     </code>
    /// </example>
    /// </summary>
    public class PdfTemplate : PdfShapeWidget, IProvider2
    {
        #region Fields
        private PdfCanvas m_graphics;
        private PdfAnnotation m_annot;
        private float m_margin;

        internal PdfStream contentStream;
        private ResourceRegistry m_resources;
        private PointF m_origin = PointF.Empty;
        private SizeF m_size;
        private float[] m_bounds;
        private bool m_ro = false;
        private String m_name;
        private int m_templateType = 0;
        internal PdfPageRotateAngle rotation;
        internal float marginLeft = 0.0f;
        internal float marginTop = 0.0f;
        internal float marginRight = 0.0f;
        internal float marginBottom = 0.0f;
        private bool m_canUnloadStreamData;
        private long m_streamObjID;
        internal SizeF templateSize;
        private bool m_trans = true;
        #endregion

        #region Properties
        internal PointF Origin
        {
            get
            {
                return m_origin;
            }
        }

        internal PdfPageRotateAngle Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }

        /// <summary>
        /// Gets the graphics context of the template.
        /// </summary>
        public PdfCanvas Graphics
        {
            get
            {
                if (m_ro)
                {
                    m_graphics = null;
                }
                else if (m_graphics == null)
                {
                    ResourceLookup lookup = new ResourceLookup(InitializeResource);
                    m_graphics = new PdfCanvas(this.Size, lookup, contentStream, m_annot);
                    if (m_trans)
                    {
                        m_graphics.InitializeCoordinates();
                    }
                }
                return m_graphics;
            }
        }

        /// <summary>
        /// Gets the size of the template.
        /// </summary>
        public SizeF Size
        {
            get
            {
                return m_size;
            }
        }

        /// <summary>
        /// Gets the width of the template.
        /// </summary>
        public float Width
        {
            get
            {
                return Size.Width;
            }
        }

        /// <summary>
        /// Gets the height of the template.
        /// </summary>
        public float Height
        {
            get
            {
                return Size.Height;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the template is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_ro;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTemplate"/> class.
        /// </summary>
        /// <param name="size">
        /// <para>
        /// The PdfTemplate size, <see cref="SizeF"/>.
        /// If a template has an empty size, after drawing it will be contracted down
        /// to minimum size that can accommodate all drawings.
        /// If a template has a custom size that is bigger than necessary,
        /// after drawing it will remain unchanged.
        /// </para>
        /// </param>
        /// <example>
        /// <para>See sample in <see cref="PdfTemplate"/> class's summary.</para>
        /// </example>
        public PdfTemplate(SizeF size)
            :this(size.Width, size.Height)
        {
            
        }

        internal PdfTemplate(PdfAnnotation annot)
            :this(annot.Size.Width, annot.Size.Height)
        {
            this.m_annot = annot;
        }

        internal PdfTemplate(SizeF size, bool isTrans)
            :this(size.Width, size.Height)
        {
            m_trans = isTrans;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTemplate"/> class.
        /// </summary>
        public PdfTemplate(float width, float height)
        {
            this.contentStream = new PdfStream();
            this.SetSize(new SizeF(width, height));
            InitTemplate();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTemplate"/> class.
        /// </summary>
        internal PdfTemplate(RectangleF size)
        {
            this.contentStream = new PdfStream();
            this.SetSize(size.Location, size.Size);
            InitTemplate();
        }

        internal PdfTemplate(PointF point, SizeF size, MemoryStream stream, PdfObjectDictionary resources, PdfArray2 matrix)
        {
            if (size == SizeF.Empty)
                throw new ArgumentException("size");
            if (stream == null)
                throw new ArgumentNullException("stream");
            this.contentStream = new PdfStream();
            this.m_origin = point;
            this.SetSize(point, size);
            this.InitTemplate();
            stream.WriteTo(this.contentStream.Buffer());
            if (resources != null) 
            {
                this.contentStream.SetProperty("Resources", new PdfObjectDictionary(resources));
                this.m_resources = new ResourceRegistry(resources);
            }
            if (matrix != null)
            {
                this.contentStream.SetProperty("Matrix", matrix);
            }
            m_ro = true;
        }

        internal PdfTemplate(SizeF size, MemoryStream stream, PdfObjectDictionary resources)
        {
            if (size == SizeF.Empty)
                throw new ArgumentException("size");
            if (stream == null)
                throw new ArgumentNullException("stream");
            this.contentStream = new PdfStream();
            this.SetSize(size);
            this.InitTemplate();
            stream.WriteTo(this.contentStream.Buffer());
            if (resources != null)
            {
                this.contentStream.SetProperty("Resources", new PdfObjectDictionary(resources));
                this.m_resources = new ResourceRegistry(resources);
            }
            m_ro = true;
        }

        internal PdfTemplate(PdfStream dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            this.contentStream = dictionary;
            IEnabledState rectangle = PdfFileWriter.ResolveObject(contentStream.GetProperty("BBox"));
            RectangleF viewbox = (rectangle as PdfArray2).ToRectangle();
            this.m_size = viewbox.Size;
            m_ro = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reset the template size.
        /// </summary>
        /// <param name="size"></param>
        public void Reset(SizeF size)
        {
            SetSize(size);
            Reset();
        }

        /// <summary>
        /// Resets this template.
        /// </summary>
        /// <example>
        /// <para>See sample in <see cref="PdfTemplate"/> class's summary.</para>
        /// </example>
        public void Reset()
        {
            if (this.m_resources != null)
            {
                this.m_resources = null;
                this.contentStream.RemoveName("Resources");
            }
            if (this.m_graphics != null)
            {
                this.m_graphics.Reset(this.Size);
            }
        }
        #endregion

        #region IProvider2 Members

        IEnabledState IProvider2.Content
        {
            get { return this.contentStream;}
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <returns>Rectangle.</returns>
        protected override RectangleF GetBoundsInternal()
        {
            return new RectangleF(PointF.Empty, this.Size);
        }

        /// <summary>
        /// Draws an element on the graphics context
        /// </summary>
        /// <param name="graphics">Graphics context where the element draws onto</param>
        protected override void DrawInternal(PdfCanvas graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            graphics.DrawTemplate(this, PointF.Empty);
        }

        #endregion

        #region Implementations
        private void InitTemplate()
        {
            this.InitializeHeader();
            this.InitializeKind();
        }

        private ResourceRegistry InitializeResource()
        {
            if (this.m_resources == null)
            {
                this.m_resources = new ResourceRegistry();
                this.contentStream.SetProperty("Resources", this.m_resources);
            }
            return this.m_resources;
        }

        private void InitializeHeader()
        {
            PdfName name = contentStream.CreateName("");
            contentStream.SetProperty("", name);
        }

        private void InitializeKind()
        {
            PdfName name = contentStream.CreateName("");
            contentStream.SetProperty("", name);
        }

        private void SetSize(SizeF size)
        {
            PdfArray2 box = PdfArray2.FromRectangle(new RectangleF(PointF.Empty, size));
            contentStream.SetProperty("BBox", box);
            this.m_size = size;
        }

        private void SetSize(PointF point, SizeF size)
        {
            PdfArray2 box = new PdfArray2(new float[]{point.X, point.Y, size.Width+point.X, size.Height+point.Y});
            contentStream.SetProperty("BBox", box);
            this.m_size = size;
        }
        #endregion
    }
}
