// Written for this build: no folder holds PdfUnitConvertor; the members are the ones its callers use.
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Converts lengths between pixels and the other graphics units.
    /// </summary>
    public partial class PdfUnitConvertor
    {
        private readonly float dpi;

        public PdfUnitConvertor() : this(96f)
        {
        }

        public PdfUnitConvertor(float dpi)
        {
            this.dpi = dpi > 0 ? dpi : 96f;
        }

        public PdfUnitConvertor(System.Drawing.Graphics graphics) : this(graphics.DpiY)
        {
        }

        private float UnitsPerInch(PdfGraphicsUnit unit)
        {
            switch (unit)
            {
                case PdfGraphicsUnit.Document: return 300f;
                case PdfGraphicsUnit.Inch: return 1f;
                case PdfGraphicsUnit.Millimeter: return 25.4f;
                case PdfGraphicsUnit.Pixel: return dpi;
                default: return 72f;
            }
        }

        public float ConvertUnits(float value, PdfGraphicsUnit from, PdfGraphicsUnit to)
        {
            return value / UnitsPerInch(from) * UnitsPerInch(to);
        }

        public float ConvertToPixels(float value, PdfGraphicsUnit from)
        {
            return ConvertUnits(value, from, PdfGraphicsUnit.Pixel);
        }

        public float ConvertFromPixels(float value, PdfGraphicsUnit to)
        {
            return ConvertUnits(value, PdfGraphicsUnit.Pixel, to);
        }

        public PointF ConvertToPixels(PointF point, PdfGraphicsUnit from)
        {
            return new PointF(ConvertToPixels(point.X, from), ConvertToPixels(point.Y, from));
        }

        public PointF ConvertFromPixels(PointF point, PdfGraphicsUnit to)
        {
            return new PointF(ConvertFromPixels(point.X, to), ConvertFromPixels(point.Y, to));
        }

        public SizeF ConvertToPixels(SizeF size, PdfGraphicsUnit from)
        {
            return new SizeF(ConvertToPixels(size.Width, from), ConvertToPixels(size.Height, from));
        }

        public SizeF ConvertFromPixels(SizeF size, PdfGraphicsUnit to)
        {
            return new SizeF(ConvertFromPixels(size.Width, to), ConvertFromPixels(size.Height, to));
        }

        public RectangleF ConvertToPixels(RectangleF rect, PdfGraphicsUnit from)
        {
            return new RectangleF(ConvertToPixels(rect.Location, from), ConvertToPixels(rect.Size, from));
        }

        public RectangleF ConvertFromPixels(RectangleF rect, PdfGraphicsUnit to)
        {
            return new RectangleF(ConvertFromPixels(rect.Location, to), ConvertFromPixels(rect.Size, to));
        }
    }
}
