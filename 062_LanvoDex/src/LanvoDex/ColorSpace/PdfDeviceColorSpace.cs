using LanvoDex.Graphics;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// A device colour space (gray, RGB or CMYK), the alternate space an ICC-based colour space
    /// names (new PdfDeviceColorSpace(PdfColorSpace.CMYK)); the canvas and the solid brush read
    /// its DeviceColorSpaceType to choose the colour operators.
    /// </summary>
    public class PdfDeviceColorSpace : PdfColorSpaces
    {
        private PdfColorSpace deviceColorSpaceType;

        public PdfDeviceColorSpace(PdfColorSpace colorspace)
        {
            deviceColorSpaceType = colorspace;
            ((IPdfInternalsHolder)this).SetInternals(new PdfName(GetDeviceName(colorspace)));
        }

        /// <summary>
        /// Gets the device colour space this object stands for.
        /// </summary>
        public PdfColorSpace DeviceColorSpaceType
        {
            get
            {
                return deviceColorSpaceType;
            }
        }

        private static string GetDeviceName(PdfColorSpace colorspace)
        {
            switch (colorspace)
            {
                case PdfColorSpace.CMYK:
                    return "DeviceCMYK";
                case PdfColorSpace.GrayScale:
                    return "DeviceGray";
                default:
                    return "DeviceRGB";
            }
        }
    }
}
