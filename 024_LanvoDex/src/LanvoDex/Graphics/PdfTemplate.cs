/*
 * A reusable PDF drawing surface, backed by a ContentStream dictionary that receives a BBox or
 * Rect array, ProcSet and Font entries and, when needed, a Resources dictionary. The public and
 * size-based constructors build an empty writable template. The constructors that take existing
 * content bytes or a ready-made dictionary mark the template read-only. For a writable template,
 * the Graphics property creates a PdfCanvas over the same ContentStream on first use and hands it
 * GetResources, so a Resources dictionary is added only when the canvas asks for one. Reset clears
 * those resources and the canvas, and drawing the widget places the whole template at the target
 * canvas's origin.
 */
using System;
using LanvoDex.Annotations;
using System.IO;
using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represent a PDF template.
	/// </summary>
	/// <remarks><para>Templates are used to store pages that can be drawn several times:</para>
	/// <code>
	/// Template template = new Template(100, 120);
	/// page1.DrawTemplate(template);
	/// page2.DrawTemplate(template);
	/// page3.DrawTemplate(template);
	/// </code>
	/// Hosting application must deallocate resources occupied by this object when
	/// there are no any references to template in code.
	/// </remarks>
	public class PdfTemplate : PdfShapeWidget, IAutomaticFieldCollection
	{
        /// <summary>
        /// Cached canvas, created on the first Graphics read of a writable template and returned on
        /// every later read.
        /// </summary>
        private PdfCanvas canvas;
        private PdfAnnotation annotation;
        /// <summary>
        /// This object holds the template contents's dictionary and stream.
        /// </summary>
        internal ContentStream Resources;
        /// <summary>
        /// Wraps the Resources entry; it is filled either from a dictionary passed to a constructor
        /// or lazily by GetResources, and Reset sets it back to null.
        /// </summary>
        private PdfResources templateResources;
        private SizeF templateSize;
        /// <summary>
        /// Set to true by the constructors that wrap existing content; Graphics then returns null.
        /// </summary>
        private bool readOnly = false;

        /// <summary>
        /// Only the location-based constructor assigns this, so every other template reports an
        /// origin of (0,0).
        /// </summary>
        private PointF origin;
        /// <summary>
        /// This Object holds the Rotation of the ContentStream.
        /// </summary>
        internal PdfPageRotateAngle RotationAngle=PdfPageRotateAngle.RotateAngle0;
        internal float MarginLeft=0;
        internal float MarginTop=0;
        internal float MarginRight=0;
        internal float MarginBottom=0;
        internal SizeF ContentSize;

        internal PointF Origin
        {
            get
            {
                return origin;
            }
        }
        /// <summary>
        /// Cleared only through the idTemplate constructor, in which case the canvas skips
        /// InitializeCoordinates.
        /// </summary>
        private bool createId = true;
        public PdfTemplate(SizeF size)
            : this(size.Width, size.Height)
        {
        }

        internal PdfTemplate(PdfAnnotation anno)
            : this(anno.Size.Width, anno.Size.Height)
        {
            // Kept so the canvas built in Graphics receives the annotation; the size comes from
            // the annotation.
            annotation = anno;
        }

        internal PdfTemplate(SizeF size, bool idTemplate)
            : this(size.Width,size.Height)
        {
            createId = idTemplate;
        }
		/// <summary>
		/// Initializes a new instance of PdfTemlate class.
		/// </summary>
		/// <param name="width">Template's width.</param>
		/// <param name="height">Template's height.</param>
        public PdfTemplate(float width, float height)
		{
			Resources = new ContentStream();
            SetSize(new SizeF(width, height));
            Initialize();
		}

        /// <summary>
        /// Writes a Rect entry instead of BBox, spanning location to location plus size; a cropbox
        /// at (10,20) sized 100x50 gives [10 20 110 70].
        /// </summary>
        internal PdfTemplate(RectangleF cropbox)
        {
            Resources = new ContentStream();
            SetBounds(cropbox.Location, cropbox.Size);
            Initialize();
        }

		internal PdfTemplate(PointF location, SizeF size, MemoryStream stream,PdfDictionary resources,PdfArray bbox)
		{
            // Compared with SizeF.Empty, so only a 0x0 size is rejected.
            if (size == SizeF.Empty)
                throw new ArgumentException("size");

            if(stream==null)
			    throw new ArgumentNullException("Stream");

            Resources = new ContentStream();
            origin = location;
            SetBounds(location, size);
            Initialize();
            // The supplied content bytes are written after Initialize has added the ProcSet and
            // Font entries.
            stream.WriteTo(Resources.DataStream);
            if (resources != null)
            {
                ((PdfDictionary)Resources).SetValue("Resources", new PdfDictionary(resources));
                // Setting templateResources here means GetResources returns these resources rather
                // than creating an empty set.
                templateResources = new PdfResources(resources);
            }
            // When supplied, BBox is stored in addition to the Rect written by SetBounds.
            if(bbox!=null)
                ((PdfDictionary)Resources).SetValue("BBox", bbox);

            readOnly = true;
		}

		internal PdfTemplate(SizeF size, MemoryStream stream, PdfDictionary resources)
		{
            if (size == SizeF.Empty)
                throw new ArgumentException("size");

			if(stream == null)
				throw new ArgumentNullException("Stream");
			
			Resources = new ContentStream();
            SetSize(size);
            Initialize();
			stream.WriteTo(Resources.DataStream);
			if(resources != null)
			{
				((PdfDictionary)Resources).SetValue("Resources", new PdfDictionary(resources));
                templateResources = new PdfResources(resources);
			}

            readOnly = true;
		}

		internal PdfTemplate(ContentStream dictionary)
		{
			if(dictionary == null)
				throw new ArgumentNullException("dictionary");
			Resources = dictionary;

            // The dictionary must contain BBox as an array, which may be an indirect reference
            // resolved here; the template size is taken from that rectangle.
            IStatusHolder bboxObject = PdfCrossTable.UnwrapReference( Resources.GetValue("BBox"));
            RectangleF bbox = (bboxObject as PdfArray).ToRectangle();
            templateSize = bbox.Size;
            readOnly = true;
		}

        internal PdfPageRotateAngle Rotation
        {
            get
            {
                return RotationAngle;
            }
            set
            {
                RotationAngle = value;
            }
        }

		public PdfCanvas Graphics
		{
			get
			{
                // Clearing the field on every read keeps read-only templates from ever exposing a
                // canvas.
                if (readOnly)
                {
                    //a read-only template offers no canvas.
                    canvas = null;
                }
                else if (canvas == null)
                {
                    // Passing GetResources as a delegate lets the canvas create the Resources
                    // dictionary only when it first needs it.
                    PdfCanvas.PdfCanvasSettings graphicsStream = new PdfCanvas.PdfCanvasSettings(GetResources);

                    canvas = new PdfCanvas(Size, graphicsStream, Resources, annotation);
                    if (createId)
                    {
                        // Skipped when createId is false, for example for templates built through
                        // the idTemplate constructor.
                        canvas.InitializeCoordinates();
                    }
                }
                return canvas;
			}
		}

		/// <summary>
		/// Gets template's size.
		/// </summary>
		public SizeF Size
		{
			get
			{
                return templateSize;
			}
		}
        
        /// <summary>
        /// Gets the template width. This property is read-only.
        /// </summary>
        /// <value>The width of the template.</value>
        public float Width
        {
            get
            {
                return Size.Width;
            }
        }

        /// <summary>
        /// Gets the template height. This property is read-only.
        /// </summary>
        /// <value>The height of the template.</value>
        public float Height
        {
            get
            {
                return Size.Height;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
        }
        /// <summary>
        /// Resets the template.
        /// </summary>
        /// <param name="size">new size of the template.</param>
        public void Reset(SizeF size)
        {
            // BBox is rewritten with the new size before the reset, so canvas.Reset receives the
            // updated Size.
            SetSize(size);
            Reset();
        }

        /// <summary>
        /// Resets the template.
        /// </summary>
        public void Reset()
        {
            // The Contents name is removed only when resources existed; a fresh template with no
            // resources keeps its dictionary unchanged.
            if (templateResources != null)
            {
                templateResources = null;
                Resources.RemoveName("Contents");
            }
            if (canvas != null)
            {
                canvas.Reset(Size);
            }
        }

        #region IPdfWrapper Members

        /// <summary>
        /// Gets element.
        /// </summary>
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return Resources;
            }
        }

        #endregion

        protected override RectangleF GetBoundsInternal()
        {
            // The bounds always start at (0,0) and ignore Origin, so for layout the template is
            // just its size.
            return new RectangleF(PointF.Empty, Size);
        }

        protected override void DrawInternal(PdfCanvas graphics)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }
            // The template is drawn at the origin of the canvas it is given; the caller places it
            // through that canvas's state.
            graphics.DrawTemplate(this, PointF.Empty);
        }

        private void Initialize()
        {
            SetProcSet();
            SetFonts();
        }

        /// <summary>
        /// Creates and attaches a Resources dictionary on first call, and returns the same object
        /// on later calls until Reset clears it.
        /// </summary>
        private PdfResources GetResources()
        {
            if (templateResources == null)
            {
                templateResources = new PdfResources();
                ((PdfDictionary)Resources).SetValue("Resources", templateResources);
            }
            return templateResources;
        }

        private void SetProcSet()
        {
            PdfName templateProc = Resources.ToName("ProcSet");
            ((PdfDictionary)Resources).SetValue("ProcSet", templateProc);
        }

        private void SetFonts()
        {
            PdfName fonts = Resources.ToName("Font");
            ((PdfDictionary)Resources).SetValue("Font", fonts);
        }

        private void SetSize(SizeF size)
        {
            RectangleF bounds = new RectangleF(PointF.Empty, size);
            // A 100x120 template gives a BBox of [0 0 100 120].
            PdfArray arr = PdfArray.FromRectangle(bounds);
            ((PdfDictionary)Resources).SetValue("BBox", arr);
            templateSize = size;
        }

        private void SetBounds(PointF location, SizeF size)
        {
            // The array holds lower-left and upper-right corners, so width and height are added to
            // the location.
            PdfArray arr = new PdfArray(new float[] { location.X, location.Y, size.Width + location.X, size.Height + location.Y });
            ((PdfDictionary)Resources).SetValue("Rect", arr);
            templateSize = size;
        }
    }
}
