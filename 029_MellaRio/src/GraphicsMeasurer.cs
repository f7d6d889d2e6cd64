/*
 * Wraps a System.Drawing Graphics so callers can measure text, fonts and regions through
 * IGraphicsContext. The parameterless constructor owns a 1×1 bitmap and a Graphics drawn from it.
 * The other constructor wraps a Graphics passed in and leaves the bitmap null. Each measurement
 * forwards to that Graphics, so PageUnit and Transform set here shape every later result.
 * ReleaseResources disposes whatever Graphics is held, and any call after it fails because the
 * field is null.
 */
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing;
using GraphFonts = System.Drawing.Graphics;

    internal class GraphicsMeasurer : IGraphicsContext
    {
        /// <summary>
        /// The bitmap exists only to back the Graphics made by the parameterless constructor, so it
        /// must outlive that Graphics.
        /// </summary>
        private Bitmap bitmap;

        private GraphFonts graphics;

        internal GraphicsMeasurer()
        {
            // Graphics.FromImage needs an image. One pixel is enough because nothing is drawn,
            // only measured.
            bitmap = new Bitmap(1, 1);
            graphics = GraphFonts.FromImage(bitmap);
        }

        internal GraphicsMeasurer(GraphFonts graphics)
        {
            // The bitmap stays null here. ReleaseResources still disposes this passed-in Graphics,
            // so the caller's object becomes unusable after release.
            this.graphics = graphics;
        }

        public GraphicsUnit PageUnit
        {
            get
            {
                return graphics.PageUnit;
            }

            set
            {
                graphics.PageUnit = value;
            }
        }

        /// <summary>
        /// Setting Transform or PageUnit changes the coordinates in which GetRegionBounds and the
        /// MeasureString overloads report their results.
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return graphics.Transform;
            }
            set
            {
                graphics.Transform = value;
            }
        }

        /// <summary>
        /// The bounds are expressed in this graphics' space under its current transform and page
        /// unit.
        /// </summary>
        public RectangleF GetRegionBounds(Region region)
        {
            return region.GetBounds(graphics);
        }

        public bool IsRegionEmpty(Region region)
        {
            return region.IsEmpty(graphics);
        }

        public float GetFontHeight(Font font)
        {
            return font.GetHeight(graphics);
        }

        public Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format)
        {
            return graphics.MeasureCharacterRanges(text, font, layoutRect, format);
        }

        public SizeF MeasureString(string text, Font font)
        {
            return graphics.MeasureString(text, font);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea)
        {
            return graphics.MeasureString(text, font, layoutArea);
        }

        public SizeF MeasureString(string text, Font font, int width)
        {
            return graphics.MeasureString(text, font, width);
        }

        public SizeF MeasureString(string text, Font font, PointF origin, StringFormat format)
        {
            return graphics.MeasureString(text, font, origin, format);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format)
        {
            return graphics.MeasureString(text, font, layoutArea, format);
        }

        public SizeF MeasureString(string text, Font font, int width, StringFormat format)
        {
            return graphics.MeasureString(text, font, width, format);
        }

        /// <summary>
        /// charactersFitted and linesFilled come straight from Graphics.MeasureString for the given
        /// layout area.
        /// </summary>
        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
        {
            return graphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
        }

        public float GetFontAscent(Font font)
        {
            return 0f;
        }

        public float GetFontDescent(Font font)
        {
            return 0f;
        }

        public void ReleaseResources()
        {
            // The Graphics is disposed before the bitmap it was created from. Nulling each field
            // makes a second call do nothing.
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }
    }
