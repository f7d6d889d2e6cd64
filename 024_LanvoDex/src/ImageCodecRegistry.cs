/*
 * Builds a table of the installed GDI+ image encoders, keyed by format GUID, once at type
 * initialization, so callers can fetch an ImageFormat's encoder.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class ImageCodecRegistry
{
  private static readonly Hashtable encodersByFormat;

  static ImageCodecRegistry()
  {
    ImageCodecRegistry.encodersByFormat = new Hashtable();
    // When two encoders share a FormatID, the later one overwrites the earlier one.
    foreach (ImageCodecInfo imageCodecInfo in ImageCodecInfo.GetImageEncoders())
      ImageCodecRegistry.encodersByFormat[imageCodecInfo.FormatID] = imageCodecInfo;
  }

  public static ImageCodecInfo GetCodecInfo(ImageFormat format)
  {
    // Yields null when no encoder matches, because a Hashtable returns null for a missing key.
    return (ImageCodecInfo) ImageCodecRegistry.encodersByFormat[format.Guid];
  }
}
