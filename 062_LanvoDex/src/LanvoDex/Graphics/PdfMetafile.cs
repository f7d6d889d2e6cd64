using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// A System.Drawing metafile as a PdfImage: what 015 PdfSection.LoadFromHTML builds from the converter's
    /// metafile result (new PdfMetafile(metafile), Quality, PhysicalDimension, Draw(page.Canvas)). Held by no
    /// folder; written from its callers (also 062 PdfPageBase.LoadFromRTF: Draw(page, x, y, format)), with only
    /// the members they call. Its image XObject is the metafile played by GDI+ onto a bitmap of the metafile's
    /// pixel size and resolution, encoded as PdfBitmap encodes a raster (alpha becomes the soft mask); the EMF
    /// record players in the build are not wired to it.
    /// </summary>
    public class PdfMetafile : PdfImage
    {
        private Metafile metafile;
        private int quality = 100;
        private PdfBitmap raster;

        public PdfMetafile(Metafile metafile)
        {
            if (metafile == null)
            {
                throw new ArgumentNullException("metafile");
            }
            this.metafile = metafile;
        }

        /// <summary>The JPEG quality (0..100) of the encoded picture, as PdfBitmap.Quality.</summary>
        public int Quality
        {
            get { return quality; }
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                quality = value;
            }
        }

        /// <summary>
        /// Lays the metafile out on the page from (x, y) as a shape widget, over further pages as the format
        /// says (062 PdfPageBase.LoadFromRTF).
        /// </summary>
        public PdfLayoutResult Draw(PdfPageBase page, float x, float y, PdfMetafileLayoutFormat format)
        {
            return Draw(page, new RectangleF(x, y, 0f, 0f), format);
        }

        internal override Image InternalImage
        {
            get { return metafile; }
        }

        internal override void Save()
        {
            Save(quality);
        }

        internal override void Save(int compressionQuality)
        {
            if (raster == null)
            {
                raster = new PdfBitmap(Play());
            }
            raster.Save(compressionQuality);
            SetContent(raster.Stream);
        }

        // Plays the metafile onto a transparent 32-bit bitmap of its own pixel size and resolution.
        private Bitmap Play()
        {
            Bitmap bitmap = new Bitmap(Math.Max(metafile.Width, 1), Math.Max(metafile.Height, 1), PixelFormat.Format32bppArgb);
            bitmap.SetResolution(metafile.HorizontalResolution > 0f ? metafile.HorizontalResolution : 96f,
                metafile.VerticalResolution > 0f ? metafile.VerticalResolution : 96f);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.DrawImage(metafile, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
            return bitmap;
        }
    }
}
