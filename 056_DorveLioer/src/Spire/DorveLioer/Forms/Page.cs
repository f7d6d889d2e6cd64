/*
 * Holds one rendered page: its image, its size and bounds, and its hyperlink and bookmark tables.
 * Initialize sets both the display size and the actual size from a page size in points, converted
 * through Unit.Presentation. Draw paints the stored image centred across PagesMaxWidth at the
 * given zoom. The Graphics property replaces the image with a blank bitmap each time it is read,
 * so a caller should read it once per render and draw on the result.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using WelriTec.Documents;
using System.Threading;
using System.Globalization;
using WelriTec.Documents.Rendering;

namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    internal class Page
    {
        #region Fields
        double m_actualHeight;
        double m_actualWidth;
        string errorText;

        System.Drawing.Image m_page;
        System.Drawing.RectangleF m_bounds;
        internal System.Drawing.Graphics m_graphics;
        List<Dictionary<string, BookmarkHyperlink>> m_bookmarkHyperlink;
        List<Dictionary<string, RectangleF>> m_hyperLinks;
        double m_PagesMaxWidth = 0d;
        #endregion

        #region Properties

        public List<Dictionary<string, BookmarkHyperlink>> Bookmarkhyperlink
        {
            get { return m_bookmarkHyperlink; }
            set { m_bookmarkHyperlink = value; }
        }
        public List<Dictionary<string, RectangleF>> HyperLinks
        {
            get { return m_hyperLinks; }
            set { m_hyperLinks = value; }
        }
        public double ActualHeight
        {
            get
            {
                return m_actualHeight;
            }
        }
        public double ActualWidth
        {
            get
            {
                return m_actualWidth;
            }
        }
        public System.Drawing.RectangleF Bounds
        {
            get
            {
                return m_bounds;
            }
            set
            {
                m_bounds = value;
            }
        }

        internal double PagesMaxWidth
        {
            get { return m_PagesMaxWidth; }
            set { m_PagesMaxWidth = value; }
        }

        public float Width
        {
            get { return m_bounds.Width; }
            set { m_bounds.Width = value; }
        }

        public float Height
        {
            get { return m_bounds.Height; }
            set { m_bounds.Height = value; }
        }

        internal Image Image
        {
            get
            {
                return m_page;
            }
        }



        /// <summary>
        /// Each read disposes the previous Graphics and image and creates a new bitmap of the
        /// current Width by Height, truncated to int. Anything drawn earlier is lost, and an older
        /// Graphics reference is left disposed.
        /// </summary>
        public System.Drawing.Graphics Graphics
        {
            get
            {
                if (m_graphics != null)
                    m_graphics.Dispose();
                if (m_page != null)
                    m_page.Dispose();
                m_page = new System.Drawing.Bitmap(
                    (int)this.Width,
                    (int)this.Height);

                m_graphics = System.Drawing.Graphics.FromImage(m_page);
                return m_graphics;
            }
        }

        #endregion

        #region Methods

        public Page() { }

        /// <summary>
        /// Ctor with image.
        /// </summary>
        public Page(Image img)
        {
            m_page = img;
        }

        public void Initialize(Image img, SizeF pageSize, bool iSbool)
        {
            m_page = img;

            // The point sizes are converted to the Presentation unit and truncated to whole units.
            // Those values then set the bounds and also ActualWidth and ActualHeight.
            int width = (int)Unit.FromPoint(pageSize.Width).Presentation;
            int height = (int)Unit.FromPoint(pageSize.Height).Presentation;
            m_bounds.Width = width;
            m_bounds.Height = height;
            Width = width;
            Height = height;
            m_actualWidth = width;
            m_actualHeight = height;
        }

        #region WriteWarningString
        /// <summary>
        /// The red text is drawn at (1, 6) only when DocDocumentViewer.IsWriteWarning returns true.
        /// </summary>
        internal void WriteWarningString(Graphics dc)
        {
            if (DocDocumentViewer.IsWriteWarning())
            {
                string warningString = "Evaluation Warning : The version can be used only for evaluation purpose...";
                Font f = new Font("Arial", 11);
                dc.DrawString(warningString, f, Brushes.Red, new PointF(1, 6));
            }
        }
        #endregion
        #region Draw
        public void Draw(Graphics graphic, float zoomFactor, bool printing
            , float panelWidth, bool IsFirst)
        {
            try
            {
                this.errorText = null;
                // Centres the page horizontally in device units. For example, PagesMaxWidth 800,
                // Width 600 and zoom 1.0 give (800 - 600) / 2 = 100; at zoom 1.5 the scaled width
                // is 900, so the offset becomes -50.
                float translateX = (float)(PagesMaxWidth - Width * zoomFactor) / 2;
                {

                    // The thread culture is set to invariant for the drawing and then restored in
                    // the finally block, even if drawing throws.
                    CultureInfo currentCultureInfo = Thread.CurrentThread.CurrentCulture;
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    System.Drawing.Drawing2D.GraphicsState gs = null;
                    try
                    {
                        // Saving the state lets the translate and scale below be undone for the
                        // caller's Graphics afterwards.
                        gs = graphic.Save();

                        graphic.TranslateTransform((float)translateX, 0);
                        graphic.ScaleTransform(zoomFactor, zoomFactor);
                        // Because the scale is applied first, Bounds.Y is a page-space offset that
                        // is also multiplied by zoomFactor.
                        graphic.DrawImage(m_page, 0, Bounds.Y);
                    }
                    finally
                    {
                        if (gs != null)
                            graphic.Restore(gs);
                        Thread.CurrentThread.CurrentCulture = currentCultureInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "\n" + ex.StackTrace);
                this.errorText = ex.StackTrace;
            }
            // errorText is set only when this Draw failed, in which case the caller's transform is
            // reset to a one-unit offset.
            if (this.errorText != null)
            {
                graphic.ResetTransform();
                graphic.TranslateTransform(1, 1f);
            }
        }

        #endregion
        #region DrawBorder
        private static Pen s_borderPen = new Pen(Color.Black);
        #endregion


        #endregion
    }
}
