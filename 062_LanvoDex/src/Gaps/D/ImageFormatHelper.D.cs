using System.IO;

/// <summary>
/// The members of the image file format helper under the names its 015 rendering ImageFormatDetector (out of the
/// build; alias ImageFormatDetector = ImageFormatHelper) gives them, as its compiled callers call them (015 RasterImage):
/// the same members in the same place of the member list, with the same bodies.
/// </summary>
internal partial class ImageFormatHelper
{
   // A bare DIB (its header size is 40): RasterImage wraps it into a bitmap file when GDI+ refuses the bytes.
   public static bool IsPlaceableMetafile(byte[] rawData)
   {
      return IsDibHeader(rawData);
   }

   public static byte[] ReadPlaceableImage(BinaryReader reader, int length)
   {
      return ReadEmfRecord(reader, length);
   }

   public static ImageBounds LoadImageFromBytes(byte[] rawData)
   {
      return LoadFromBytes(rawData);
   }

   public static bool IsImageTooLarge(int width, int height)
   {
      return IsOversized(width, height);
   }

   public static bool IsFormatDetected(byte[] rawData)
   {
      return IsMetafile(rawData);
   }
}
