// Written from its caller (PdfDocument.LoadFromHTML): standard page sizes, in points.
using System.Drawing;

namespace LanvoDex
{
    /// <summary>
    /// Standard page sizes, in points (1/72 inch).
    /// </summary>
    public sealed class PdfPageSize
    {
        private PdfPageSize()
        {
        }

        /// <summary>A4: 210 x 297 mm.</summary>
        public static readonly SizeF A4 = new SizeF(595f, 842f);
    }
}
