/*
 * Builds a table of the installed GDI+ image encoders keyed by format GUID, once per process, so
 * an ImageFormat can be mapped to its encoder.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class ImageCodecRegistry
{
    private static readonly Hashtable encoders;

    static ImageCodecRegistry()
    {
        encoders = new Hashtable();
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < imageEncoders.Length; i++)
        {
            ImageCodecInfo imageCodecInfo = imageEncoders[i];
            encoders[imageCodecInfo.FormatID] = imageCodecInfo;
        }
    }

    public static ImageCodecInfo FindEncoder(ImageFormat format)
    {
        // When no installed encoder matches the format's Guid, the Hashtable lookup yields null.
        return (ImageCodecInfo)encoders[format.Guid];
    }
}
