/*
 * Holds one content stream for a page and lazily builds a PdfCanvas over it the first time
 * Graphics is read. setLayerPostion creates the canvas, saves a default graphics state, and writes
 * a marker when the layer is named. It then sets the coordinates, rotation and section bounds and
 * attaches the layer. When the stream raises its change event, ResourceSetHandler restores that
 * saved state and sets resourceInvoked, so the next Graphics read repeats the setup. The Records
 * members parse the stream bytes into operators and write them back, but only after
 * recordingEnabled is cleared.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Text;

namespace LanvoDex
{
    /// <summary>
    /// Class for layer.
    /// </summary>
    [Obsolete("This class may be removed in the future, please use LanvoDex.Graphics.Layer.PdfLayer class instead.")]
    public class PdfPageLayer : IProvider2
    {
        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the PdfPlageLayer class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PdfPageLayer(PdfPageBase page)
        {
            // A page is required, because the canvas size, resources and origin all come from it.
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            // A layer built through this public constructor counts as a page layer and starts with
            // a new, empty content stream.
            m_page = page;
            m_isPageLayer = true;
            m_content = new PdfStream();
        }
        #endregion

        #region Internal Constructor
        /// <summary>
        /// Constructor for internal use only.
        /// </summary>
        internal PdfPageLayer(PdfPageBase page, PdfStream content)
        {
            // Wraps an existing content stream. m_isPageLayer is left false, so on a section page
            // the canvas gets margins instead of bounds.
            if (page == null || content == null)
            {
                throw new ArgumentNullException();
            }

            m_page = page;
            m_content = content;
        }

        /// <summary>
        /// Runs the public constructor, then replaces the page-layer flag with isSection; passing
        /// false selects the margin path for section pages.
        /// </summary>
        internal PdfPageLayer(PdfPageBase page, bool isSection)
            : this(page)
        {
            m_isPageLayer = isSection;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Moves the graphics back to the page origin and applies the section bounds.
        /// </summary>
        internal void ApplyPageOrigin(PdfPageBase page)
        {
            // Without a canvas there is nothing to reposition; the next Graphics read does the
            // full setup instead.
            if (m_graphics == null)
            {
                return;
            }

            PdfNewPage section = page as PdfNewPage;
            // The canvas is restored before a fresh Save, so the state that ResourceSetHandler
            // later restores is the one taken here.
            m_graphics.Restore();

            //Save the current (default) state of 'm_graphics'.
            m_state = m_graphics.Save();

            // The marker is written only for named layers, so the unnamed layers made by Duplicate
            // get none.
            if (!string.IsNullOrEmpty(m_name))
            {
                byte[] marker = Encoding.ASCII.GetBytes("" + LayerId + "");
                m_content.WriteBytes(marker);
            }

            // A non-negative origin uses the canvas's own coordinate setup; a negative origin
            // attaches the canvas to the page instead.
            if (page.Origin.X >= 0 && page.Origin.Y >= 0)
                m_graphics.InitializeCoordinates();
            else
                m_graphics.Attach(page);

            // Only PdfNewPage pages carry a section, so other pages stop here.
            if (section == null)
            {
                return;
            }

            RectangleF bounds = section.Section.GetActualBounds(section, true);
            PdfMargins margins = section.Section.PageSettings.Margins;
            // Non-page layers get margins offset by the section bounds, while page layers get the
            // bounds only when the origin is non-negative.
            if (!m_isPageLayer)
            {
                m_graphics.SetMargins(bounds.X, bounds.Y, margins.Left, margins.Top, margins.Right, margins.Bottom);
            }
            else if (page.Origin.X >= 0 && page.Origin.Y >= 0)
            {
                m_graphics.SetBounds(bounds);
            }
        }

        /// <summary>
        /// Does the full setup. The canvas and the change subscription are created only once, while
        /// the state save, marker, coordinates and bounds are redone on each call.
        /// </summary>
        private void setLayerPostion(PdfPageBase page)
        {
            PdfNewPage section = page as PdfNewPage;
            if (m_graphics == null)
            {
                // Resources are looked up through this layer's Page, which Graphics also passes in
                // as the page argument.
                PdfCanvas.ResourceLookup resources = new PdfCanvas.ResourceLookup(Page.GetResources);
                // If the rectangle is missing, all four edges below fall back to 0, which fails
                // the negative test and gives a canvas the size of the page.
                PdfArray2 rectangle = page.Dictionary.ResolveObjectPath("", "") as PdfArray2;
                float left = rectangle != null ? PathHelper.ExtractAction(rectangle.GetElement(0)).FloatValue() : 0f;
                float bottom = rectangle != null ? PathHelper.ExtractAction(rectangle.GetElement(1)).FloatValue() : 0f;
                float right = rectangle != null ? PathHelper.ExtractAction(rectangle.GetElement(2)).FloatValue() : 0f;
                float top = rectangle != null ? PathHelper.ExtractAction(rectangle.GetElement(3)).FloatValue() : 0f;
                // The rectangle is used only when an edge is negative and its floored absolute
                // bottom and right match the page height and width; for example, bottom -792.4 on
                // a page 792.8 high floors to 792 on both sides.
                if ((left < 0 || bottom < 0 || right < 0 || top < 0)
                    && Math.Floor(Math.Abs(bottom)) == Math.Floor(page.Size.Height)
                    && Math.Floor(Math.Abs(right)) == Math.Floor(page.Size.Width))
                {
                    RectangleF bounds = new RectangleF(Math.Min(left, right), Math.Min(bottom, top), Math.Max(left, right), Math.Max(bottom, top));
                    m_graphics = new PdfCanvas(new SizeF(bounds.Width, bounds.Height), resources, m_content);
                }
                else
                {
                    m_graphics = new PdfCanvas(page.Size, resources, m_content);
                }

                // The document's color space is copied to both the canvas and this layer only when
                // the section belongs to a collection.
                if (section != null)
                {
                    PdfSectionCollection sections = section.Section.Parent;
                    if (sections != null)
                    {
                        m_graphics.ColorSpace = sections.Document.ColorSpace;
                        Colorspace = sections.Document.ColorSpace;
                    }
                }
                // Subscribed inside the null check, so the handler is added once per canvas.
                m_content.AddChanging(new ChangeHandler(ResourceSetHandler));
            }

            //Save the current (default) state of 'm_graphics'.
            m_state = m_graphics.Save();

            if (!string.IsNullOrEmpty(m_name))
            {
                byte[] marker = Encoding.ASCII.GetBytes("" + LayerId + "");
                m_content.WriteBytes(marker);
            }

            if (page.Origin.X >= 0 && page.Origin.Y >= 0)
                m_graphics.InitializeCoordinates();
            else
                m_graphics.Attach(page);

            // Only a rotation stored as an indirect entry that resolves to a number is applied,
            // and only for exactly 90, 180 or 270. For 90 the page canvas is moved down by the
            // page height and then turned -90. These transforms act on page.Canvas, not on this
            // layer's canvas.
            if (page.Dictionary.ContainsName(""))
            {
                IEnabledState rotation = page.Dictionary.GetItem("");
                if (rotation is IndirectObjectEntry)
                {
                    PdfNumber angle = (rotation as IndirectObjectEntry).GetOrCreateObject() as PdfNumber;
                    if (angle != null)
                    {
                        if (angle.FloatValue() == 90f)
                        {
                            page.Canvas.TranslateTransform(0, page.Size.Height);
                            page.Canvas.RotateTransform(-90);
                        }
                        else if (angle.FloatValue() == 180f)
                        {
                            page.Canvas.TranslateTransform(page.Size.Width, page.Size.Height);
                            page.Canvas.RotateTransform(-180);
                        }
                        else if (angle.FloatValue() == 270f)
                        {
                            page.Canvas.TranslateTransform(page.Size.Width, 0);
                            page.Canvas.RotateTransform(-270);
                        }
                    }
                }
            }

            if (section != null)
            {
                RectangleF bounds = section.Section.GetActualBounds(section, true);
                PdfMargins margins = section.Section.PageSettings.Margins;
                if (!m_isPageLayer)
                {
                    m_graphics.SetMargins(bounds.X, bounds.Y, margins.Left, margins.Top, margins.Right, margins.Bottom);
                }
                else if (page.Origin.X >= 0 && page.Origin.Y >= 0)
                {
                    m_graphics.SetBounds(bounds);
                }
            }

            // The layer is attached after all positioning, and resourceInvoked is cleared so that
            // Graphics does not redo the setup until the next change event.
            m_graphics.Attach(this);
            resourceInvoked = false;
        }

        /// <summary>
        /// Represents the callback delegates handler.
        /// </summary>
        private void ResourceSetHandler(object sender, PayloadEventArgs args)
        {

            // In an EditablePdfDocument, a layer with a non-empty id gets a string written to its
            // stream before the state is restored.
            if (m_page.Document is EditablePdfDocument
                && (m_layerId != null && m_layerId != ""))
            {
                m_content.WriteString("");
            }
            if (m_state != null)
            {

                // Clearing m_state afterwards makes repeated calls skip the restore until
                // setLayerPostion saves a new state.
                Graphics.Restore(m_state);
                m_state = null;
            }
            // This flag makes the next Graphics read run setLayerPostion again.
            resourceInvoked = true;
        }

        /// <summary>
        /// Calls the handler directly with null arguments, which it ignores, but only while a saved
        /// state is pending.
        /// </summary>
        internal void RestoreCanvasState()
        {
            if (m_state != null)
            {
                ResourceSetHandler(null, null);
            }
        }

        IEnabledState IProvider2.Content()
        {
            return m_content;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public PdfPageBase Page { get { return m_page; } }

        /// <summary>
        /// Gets or sets the layer id.
        /// </summary>
        /// <value>The name.</value>
        internal string LayerId { get { return m_layerId; } set { m_layerId = value; } }


        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        internal string Name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// Gets or sets the visible.
        /// </summary>
        /// <value>The visible.</value>
        internal bool Visible { get { return m_isVisible; } set { m_isVisible = value; } }

        /// <summary>
        /// Gets the graphics.
        /// </summary>
        /// <value>The graphics.</value>
        public PdfCanvas Graphics
        {
            // The first read builds the canvas. Later reads rebuild the position only after
            // ResourceSetHandler has run.
            get
            {
                if (m_graphics == null)
                    setLayerPostion(Page);
                else
                {
                    if (resourceInvoked)
                    {
                        setLayerPostion(Page);
                    }
                }
                return m_graphics;
            }
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// The copy shares the page but gets a new empty stream and an empty name, so no marker is
        /// written for it.
        /// </summary>
        internal PdfPageLayer Duplicate()
        {
            PdfPageLayer duplicatLayer = new PdfPageLayer(m_page) {Name = string.Empty};

            return duplicatLayer;
        }
        /// <summary>
        /// get or set color space
        /// </summary>
        internal PdfColorSpace Colorspace
        {
            get { return m_colorspace; }
            set { m_colorspace = value; }
        }

        /// <summary>
        /// The collection is created on first use and marked dirty on every read.
        /// </summary>
        internal PdfPageLayerCollection Layers
        {
            get
            {
                if (layerCollection == null)
                    layerCollection = new PdfPageLayerCollection(Page);
                layerCollection.isDirty = true;
                return layerCollection;
            }
        }
        /// <summary>
        /// Assigning records flags them as set and at once tries to write them back into the
        /// stream.
        /// </summary>
        internal OperatorCollection Records { get { return m_records; } set { m_records = value; isRecordEvent = true; WriteRecords(); } }

        /// <summary>
        /// Parsing happens only when recordingEnabled is false, which replaces any earlier records.
        /// </summary>
        internal void LoadRecords()
        {
            if (!recordingEnabled)
            {
                ContentStreamParser parser = new ContentStreamParser(m_content.Bytes);
                m_records = parser.Parse();
            }
        }

        /// <summary>
        /// Returns true only when recording is off and a record list exists but is empty.
        /// </summary>
        internal bool HasRecords()
        {
            if (!recordingEnabled && m_records != null && m_records.Count() == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Writes only after Records was assigned, with recording off and a non-empty list, and
        /// encodes the text with Encoding.Default.
        /// </summary>
        internal void WriteRecords()
        {
            if (isRecordEvent && !recordingEnabled && !HasRecords())
            {
                string resText = m_records.ToContentString();
                m_content.Bytes = Encoding.Default.GetBytes(resText);
            }
        }
        #endregion

        #region Private Fields
        private PdfPageBase m_page;
        private PdfCanvas m_graphics;
        private PdfStream m_content;
        /// <summary>
        /// Holds the state saved by setLayerPostion or ApplyPageOrigin until ResourceSetHandler
        /// restores it.
        /// </summary>
        private PdfGraphicsState m_state;
        private bool m_isPageLayer;
        internal bool isOCG;
        private bool resourceInvoked;
        private PdfColorSpace m_colorspace;
        private string m_layerId;
        private string m_name;
        private PdfPageLayerCollection layerCollection;
        internal bool isLocked;
        private OperatorCollection m_records;
        private bool isRecordEvent;
        /// <summary>
        /// Visibility of the layer.
        /// </summary>
        private bool m_isVisible = true;

        /// <summary>
        /// Starts as true, so LoadRecords, HasRecords and WriteRecords do nothing until it is
        /// cleared.
        /// </summary>
        internal bool recordingEnabled = true;
        #endregion
    }
}
