using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// The image XObject decoder under the names 024 ContentHelper calls it by; 062 ImageXObject, the same
/// painter's other copy, calls the same members RenderImage, HasTransparency, Gamma/Scale (the pixel width
/// and height) and IsEnabled at the same places.
/// </summary>
internal partial class ImageDecoder
{
    internal Image GetImage() { return RenderImage(); }

    // The pixel width (Gamma; the height, Scale, is ReadDecodeValue): the image dictionary's other dimension
    // entry, which ReadEntryValue reads (nothing else calls it).
    private float ReadGamma() { return ReadEntryValue(); }
    private float ReadEncodeValue() { return ReadEntryValue(); }

    // The stream is decoded as an image mask (ContentHelper: the /Mask stream of an image).
    internal void SetIsMask(bool value) { IsMask = value; }

    // The image is a stencil mask drawn in the fill colour.
    internal bool IsImageMask() { return get_HasTransparency(); }

    internal float GetWidth() { return get_Gamma(); }
    internal float GetHeight() { return get_Scale(); }

    internal bool ConvertColors
    {
        get { return IsEnabled; }
        set { IsEnabled = value; }
    }

    internal double BytesPerPixel(PixelFormat format) { return GetBytesPerPixel(format); }
    internal double ComputeScaleFactor(Image image, double bytesPerPixel) { return GetDownscaleFactor(image, bytesPerPixel); }

    internal Stream GetDataStream() { return GetDecodedStream(); }
    internal string[] GetFilters() { return get_Filters(); }
    internal string GetFilterName() { return get_Filter(); }

    // The soft mask with /Matte (ContentHelper.ApplySoftMask; 024 PageRenderer2.5, the same step's other copy,
    // calls them DecodeImage(CreateColorSpace(ResolveResourceKey()), ...), DecodeGrayImage and ReadImage; 062's own
    // mask branches (ImageDecoder.LoadImage/.DecodeRawPixels) call DecodeImage(CreateColorSpace(ResourceName), ...), DecodeMonochromeImage
    // and ReadPixels at the same places).
    internal string GetColorSpaceName() { return get_ResourceName(); }
    internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetColorSpace(string name) { return CreateColorSpace(name); }
    internal BitmapCanvas ConvertToColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, Stream stream, int width, int height, bool asAlpha) { return DecodeImage(colorSpace, stream, width, height, asAlpha); }
    internal BitmapCanvas LoadGrayscaleBitmap(Stream stream, bool asAlpha) { return DecodeMonochromeImage(stream, asAlpha); }
    internal BitmapCanvas DecodeMaskedImage(Stream stream, bool asAlpha) { return ReadPixels(stream, asAlpha); }
}
