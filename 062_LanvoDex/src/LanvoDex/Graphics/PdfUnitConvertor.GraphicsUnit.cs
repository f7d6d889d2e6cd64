using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The unit of a GDI+ surface as a PdfGraphicsUnit (the page renderer scales a tiling pattern's bitmap from
    /// pixels into the page unit of the Graphics it fills: ConvertFromPixels(1f, ConvertUnits(graphics.PageUnit))).
    /// </summary>
    public partial class PdfUnitConvertor
    {
        internal static PdfGraphicsUnit ConvertUnits(GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Document: return PdfGraphicsUnit.Document;
                case GraphicsUnit.Inch: return PdfGraphicsUnit.Inch;
                case GraphicsUnit.Millimeter: return PdfGraphicsUnit.Millimeter;
                case GraphicsUnit.Point: return PdfGraphicsUnit.Point;
                default: return PdfGraphicsUnit.Pixel;
            }
        }
    }
}
