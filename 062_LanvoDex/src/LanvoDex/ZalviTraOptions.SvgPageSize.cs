// The SVG page size of the conversion options (held by no folder), written from its callers: the SVG page writers
// (024 SvgConverter, PdfImageExporter, PdfToSvgConverter) pass SvgWidthPixel/SvgHeightPixel to SvgExporter, which
// writes the page's own width/height where the value is -1 (its own default) and the given value otherwise.
namespace LanvoDex
{
    public partial class ZalviTraOptions
    {
        private float svgWidthPixel = -1f;

        private float svgHeightPixel = -1f;

        internal float SvgWidthPixel
        {
            get { return svgWidthPixel; }
            set { svgWidthPixel = value; }
        }

        internal float SvgHeightPixel
        {
            get { return svgHeightPixel; }
            set { svgHeightPixel = value; }
        }
    }
}
