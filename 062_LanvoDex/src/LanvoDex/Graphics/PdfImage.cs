using System;
using System.Drawing;
using System.IO;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The public image base that PdfCanvas.DrawImage draws (PdfBitmap is the raster image over it).
    /// Written from its callers: FromFile / FromStream / FromImage, the pixel and physical sizes, and the
    /// image XObject stream that a subclass fills in Save(). It is a shape widget, as the callers use it:
    /// image.Draw(page.Canvas) (015 PdfSection.LoadFromHTML) draws it at its physical size, and the metafile
    /// layouter takes it as its widget (024 MetafilePageLayout: base(metafile)).
    /// </summary>
    public abstract class PdfImage : PdfShapeWidget, IPdfWrapper
    {
        private PdfStream imageStream;

        /// <summary>The System.Drawing image the subclass encodes.</summary>
        internal abstract Image InternalImage { get; }

        /// <summary>Fills the image XObject stream.</summary>
        internal abstract void Save();

        internal abstract void Save(int compressionQuality);

        /// <summary>The image XObject stream; null until Save runs.</summary>
        internal PdfStream Stream
        {
            get { return imageStream; }
            set { imageStream = value; }
        }

        internal void SetContent(PdfStream stream)
        {
            imageStream = stream;
        }

        PdfObject IPdfWrapper.Element
        {
            get
            {
                if (imageStream == null)
                {
                    Save();
                }
                return imageStream;
            }
        }

        /// <summary>Width in pixels.</summary>
        public virtual int Width
        {
            get { return InternalImage.Width; }
        }

        /// <summary>Height in pixels.</summary>
        public virtual int Height
        {
            get { return InternalImage.Height; }
        }

        public virtual float HorizontalResolution
        {
            get { return InternalImage.HorizontalResolution; }
        }

        public virtual float VerticalResolution
        {
            get { return InternalImage.VerticalResolution; }
        }

        /// <summary>The size in points (1/72 inch) from the pixel size and the resolution.</summary>
        public virtual SizeF PhysicalDimension
        {
            get { return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution); }
        }

        protected override void DrawInternal(PdfCanvas graphics)
        {
            graphics.DrawImage(this, PointF.Empty);
        }

        protected override RectangleF GetBoundsInternal()
        {
            return new RectangleF(PointF.Empty, PhysicalDimension);
        }

        /// <summary>Converts a pixel size at the given resolution (96 dpi when unknown) to points.</summary>
        internal SizeF GetPointSize(float width, float height, float dpiX, float dpiY)
        {
            if (dpiX <= 0f)
            {
                dpiX = 96f;
            }
            if (dpiY <= 0f)
            {
                dpiY = 96f;
            }
            return new SizeF(width * 72f / dpiX, height * 72f / dpiY);
        }

        public static PdfImage FromFile(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            return new PdfBitmap(path);
        }

        public static PdfImage FromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            return new PdfBitmap(stream);
        }

        public static PdfImage FromImage(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            return new PdfBitmap(image);
        }

        /// <summary>A seekable stream positioned at its start, copied when the given one cannot seek.</summary>
        internal static Stream PrepareStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (stream.CanSeek)
            {
                stream.Position = 0;
                return stream;
            }
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }
    }
}
