// Written for this build: no folder holds PdfGraphicsUnit; the members are the units its callers name.
namespace LanvoDex.Graphics
{
    /// <summary>
    /// Units of measure for page coordinates and sizes.
    /// </summary>
    public enum PdfGraphicsUnit
    {
        /// <summary>1/300 inch.</summary>
        Document,
        /// <summary>One inch.</summary>
        Inch,
        /// <summary>One millimeter.</summary>
        Millimeter,
        /// <summary>One device pixel (1/dpi inch).</summary>
        Pixel,
        /// <summary>One printer's point, 1/72 inch: the unit of PDF page space.</summary>
        Point
    }
}
