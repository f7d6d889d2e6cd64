/*
 * Row style that adds nothing to PdfGridStyleBase beyond a parameterless constructor.
 */
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
    public class PdfGridRowStyle : PdfGridStyleBase
    {
        public PdfGridRowStyle()
        {
        }
    }
}
