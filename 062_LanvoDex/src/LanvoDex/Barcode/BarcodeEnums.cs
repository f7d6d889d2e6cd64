/*
 * Two small enums for barcode text placement, each numbered from 0 with no gaps.
 */
namespace LanvoDex.Barcode
{
    public enum PdfBarcodeTextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum TextLocation
    {
        None = 0,
        Top = 1,
        Bottom = 2,
    }
}
