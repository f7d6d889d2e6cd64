/*
 * Holds one page image with its size and draws it onto a caller's Graphics at a zoom factor,
 * centred horizontally in the viewport width. Configure stores the image and turns its point size,
 * through Measure.FromPoints, into integer page width, height and bounds. The Surface getter swaps
 * in a blank bitmap of the bounds size, so it should be read only after the bounds are set.
 * DrawPage saves the graphics state and the thread culture, draws the image and an optional
 * watermark, then restores both even when drawing throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace Spire.DorveLioer.Forms
{
    #region PageRenderer
    [ToolboxItem(false)]
    internal class PageRenderer
    {
        #region member
        double pageHeight;
        double pageWidth;
        /// <summary>
        /// Stack trace of the last exception caught in DrawPage; it is overwritten on each failure
        /// and never cleared on success.
        /// </summary>
        string exceptionTrace;
        double viewportWidth;
        Image image;
        private static Pen pen = new Pen(Color.Black);
        RectangleF pageBounds;
        internal Graphics RenderSurface;
        List<Dictionary<string, PageFragment>> fragments;
        List<Dictionary<string, RectangleF>> listRectangle;
        List<StringPosition> stringPosition;
        /// <summary>
        /// DrawPage sets this to the left offset at which the image was drawn, in unzoomed units,
        /// not to a zoom factor.
        /// </summary>
        float scale;
        #endregion
        #region Fragments
        public List<Dictionary<string, PageFragment>> Fragments
        {
            get { return fragments; }
            set { fragments = value; }
        }
        #endregion
        #region cpgeRectangle
        public List<Dictionary<string, RectangleF>> PageRectangle
        {
            get { return listRectangle; }
            set { listRectangle = value; }
        }
        #endregion
        #region stringPosition
        public List<StringPosition> StringPosition
        {
            get { return stringPosition; }
            set { stringPosition = value; }
        }
        #endregion
        internal float Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        #region PageHeight
        public double PageHeight
        {
            get { return pageHeight; }
        }
        #endregion
        #region PageWidth
        public double PageWidth
        {
            get { return pageWidth; }
        }
        #endregion
        #region PageBounds
        public RectangleF PageBounds
        {
            get { return pageBounds; }
            set { pageBounds = value; }
        }
        #endregion
        internal double ViewportWidth
        {
            get { return viewportWidth; }
            set { viewportWidth = value; }
        }
        #region BoundsWidth
        /// <summary>
        /// pageBounds is a field, not a property, so setting Width here changes the stored
        /// rectangle in place.
        /// </summary>
        public float BoundsWidth
        {
            get { return pageBounds.Width; }
            set { pageBounds.Width = value; }
        }
        #endregion
        #region BoundsHeight
        public float BoundsHeight
        {
            get { return pageBounds.Height; }
            set { pageBounds.Height = value; }
        }
        #endregion
        internal Image PageImage
        {
            get { return image; }
        }
        #region Surface
        /// <summary>
        /// Each read disposes the previous Graphics and image and makes a new blank bitmap, so an
        /// image given to Configure or the constructor is lost. Sizes are truncated to int, and a
        /// width or height below 1 makes the Bitmap constructor throw.
        /// </summary>
        public Graphics Surface
        {
            get
            {
                if (RenderSurface != null)
                    RenderSurface.Dispose();
                if (image != null)
                    image.Dispose();
                image = new Bitmap((int)BoundsWidth, (int)BoundsHeight);
                RenderSurface = Graphics.FromImage(image);
                return RenderSurface;
            }
        }
        #endregion
        #region PageRendererFiled
        public PageRenderer()
        {

        }
        public PageRenderer(Image image)
        {
            this.image = image;
        }
        #endregion
        #region Image&FileSetMethod
        public void Configure(Image image, SizeF imageSize, bool IsMeasure)
        {
            this.image = image;
            int width, height;
            // The cast truncates toward zero, so a fractional result loses its fraction.
            width = (int)Measure.FromPoints((double)imageSize.Width).Presentation;
            height = (int)Measure.FromPoints((double)imageSize.Height).Presentation;
            pageBounds.Width = width;
            pageBounds.Height = height;
            BoundsWidth = width;
            BoundsHeight = height;
            pageWidth = width;
            pageHeight = height;
        }
        #endregion
        #region DrawWarning
        /// <summary>
        /// Draws only when DocDocumentViewer.ne() returns true. The same decoded string is both the
        /// text and the font family name, drawn at 11 points in red at (1, 6) in whatever transform
        /// the caller has set.
        /// </summary>
        internal void DrawWatermark(Graphics G)
        {
            // Make a font:
            if (DocDocumentViewer.ne())
            {
                string text = ZoomChangedEventHandler.b("UWBwanNjqng5dU79mlJNn4RVfqKwI4YOPFi6lYJ8CRAi7iePqJMOppryEPRXaPgnexKmdOxP3UM=", 15);
                System.Drawing.Font font = new Font(ZoomChangedEventHandler.b("UWBwanNjqng5dU79mlJNn4RVfqKwI4YOPFi6lYJ8CRAi7iePqJMOppryEPRXaPgnexKmdOxP3UM=", 15), 11);
                G.DrawString(text, font, Brushes.Red, new PointF(1, 6));
            }
        }
        #endregion
        #region Draw(graphics,zoomFactor)
        public void DrawPage(Graphics graphics, float zoomFactor, bool isRotation, float roatteAngle, bool showWatermark)
        {
            // Get the current culture
            CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Change the culture to No Culture during the draw
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            // Save the state of the graphics context and try to
            // render the drawing
            GraphicsState state = graphics.Save();
            // The finally block restores the graphics state and culture whether drawing succeeds
            // or throws.
            try
            {
                // Translate the origin for drawing
                graphics.TranslateTransform(0, 0);
                // Apply zoom factor
                graphics.ScaleTransform(zoomFactor, zoomFactor);
                // Render image
                if (image != null)
                {
                    // For example, a viewport width of 800 and an image width of 600 give an
                    // offset of 100. The scale transform is already applied, so on screen the
                    // offset becomes 100 × zoom. An image wider than the viewport gives a negative
                    // offset and starts off the left edge.
                    Scale = (float)((ViewportWidth - image.Width) / 2);
                    graphics.DrawImage(
                        image,
                        (float)((ViewportWidth - image.Width) / 2),
                        PageBounds.Y
                    );
                }
                // Drawn after the image and under the same zoom, so the watermark sits on top of
                // the page.
                if (showWatermark)
                    DrawWatermark(graphics);
            }
            catch (Exception e)
            {
                // The exception is swallowed and only its trace is kept, so callers see no error.
                exceptionTrace = e.StackTrace;
            }
            finally
            {
                // Restore the graphics context
                graphics.Restore(state);
                // Restore the culture
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }
        #endregion
    }
    #endregion
}
