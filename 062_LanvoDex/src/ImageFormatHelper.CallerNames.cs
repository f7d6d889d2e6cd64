using System.IO;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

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

   // The same members under the names of the helper's second 015 rendering ImageFileHelper (out of the build; alias
   // ImageFileHelper = ImageFormatHelper), as its compiled callers call them (015 BitmapWrapper, EmbeddedImage,
   // ImageThumbnail, MetafileImage, PenObject, StretchDibExtractor, TextMeasurer, MetafilePlayer2).
   public static bool IsDibHeaderBytes(byte[] data)
   {
      return IsDibHeader(data);
   }

   public static byte[] ReadLengthPrefixedBlock(BinaryReader reader, int length)
   {
      return ReadEmfRecord(reader, length);
   }

   public static byte[] ReadSizedBlock(BinaryReader reader, int headerLength, int dataLength)
   {
      return ReadEmfRecordWithPayload(reader, headerLength, dataLength);
   }

   public static ImageBounds ReadImageInfoFromBytes(byte[] data)
   {
      return LoadFromBytes(data);
   }

   public static bool IsMetafileBytes(byte[] data)
   {
      return IsMetafile(data);
   }

   public static bool IsLargeImage(int width, int height)
   {
      return IsOversized(width, height);
   }

   public static FileFormat DetectFileFormat(byte[] data)
   {
      return DetectFormat(data);
   }

   public static MfMetafileType DetectMetafileKindFromStream(Stream stream)
   {
      return ParseMetafileTypeFromStream(stream);
   }

   public static System.Drawing.Graphics CreateGraphicsFromImage(System.Drawing.Image image)
   {
      return CreateGraphics(image);
   }

   // 024's name (SvgExporter.2 pattern images, PaperImage.Decoder, BitmapImage.2) for loading an image's bounds with its format detected.
   public static ImageBounds LoadImageBytesDetected(byte[] data)
   {
      return LoadFromBytes(data);
   }
}
