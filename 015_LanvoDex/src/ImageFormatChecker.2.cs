/*
 * Validates image bytes by format: IsSupported(byte[]) detects the format from the data, then
 * walks JPEG marker segments, walks PNG chunks, or hands TIFF to MetafileImage; the format
 * overload accepts only those three, and any other format yields false.
 */
using System.IO;

internal class ImageFormatChecker : ValidatorBase
{
  public ImageFormatChecker(int code, Theme theme, LanvoDex.General.Paper.Base.WarningSourceCore warningSource)
    : base(code, theme, warningSource)
  {
  }

  internal override bool IsSupported(byte[] data)
  {
    LanvoDex.General.Paper.Base.FileFormat format = GraphicsFormatHelper.GetFileFormat(data);
    switch (format)
    {
      case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
        return IsJpeg(data);
      case LanvoDex.General.Paper.Base.FileFormat.Png:
        return IsPng(data);
      case LanvoDex.General.Paper.Base.FileFormat.Tiff:
        return IsTiff(data);
      default:
        return false;
    }
  }

  internal override bool IsSupported(LanvoDex.General.Paper.Base.FileFormat format)
  {
    switch (format)
    {
      case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
      case LanvoDex.General.Paper.Base.FileFormat.Png:
      case LanvoDex.General.Paper.Base.FileFormat.Tiff:
        return true;
      default:
        return false;
    }
  }

  internal static bool IsJpeg(byte[] data)
  {
    using (MemoryStream stream = new MemoryStream(data))
    {
      BinaryReaderSource reader = new BinaryReaderSource(stream);
      // Skips the first two bytes, the start-of-image marker, before reading markers.
      reader.ReadUInt16();
      ushort marker = reader.ReadUInt16();
      while (true)
      {
        // A marker matching 65472 in its top twelve bits, except 65476 and 65484, ends the scan
        // with false.
        if ((marker & 65520) == 65472 && marker != 65476 && marker != 65484)
        {
          return false;
        }
        // Reaching one of these five markers first ends the scan with true.
        switch (marker)
        {
          case 65504:
          case 65505:
          case 65506:
          case 65517:
          case 65518:
            return true;
        }
        // The segment length counts its own two bytes, so anything under 2 is rejected and the
        // seek skips length - 2.
        ushort length = reader.ReadUInt16();
        if (length < 2)
        {
          return false;
        }
        stream.Seek(length - 2, SeekOrigin.Current);
        marker = reader.ReadUInt16();
      }
    }
  }

  internal static bool IsPng(byte[] data)
  {
    int key = 16;
    using (MemoryStream stream = new MemoryStream(data))
    {
      BinaryReaderSource reader = new BinaryReaderSource(stream);
      // Starts after the 8-byte PNG signature; each pass reads a 4-byte length and 4-character
      // type, then skips the data and 4-byte CRC.
      stream.Position = 8;
      string first = "";
      string last = "";
      bool isFirst = true;
      while (stream.Position <= stream.Length - 8L)
      {
        uint length = reader.ReadUInt32();
        string type = new string(reader.ReadChars(4));
        if (isFirst)
        {
          first = type;
          isFirst = false;
        }
        last = type;
        // A chunk whose data and CRC would run past the end stops the walk, though its type
        // already counts as last.
        if (stream.Position + length + 4L > stream.Length)
        {
          break;
        }
        stream.Seek(length + 4u, SeekOrigin.Current);
      }
      if (!(first == LanvoDex.Actions.PdfNamedAction.DecodeString("", key)))
      {
        return false;
      }
      return last == LanvoDex.Actions.PdfNamedAction.DecodeString("", key);
    }
  }

  internal static bool IsTiff(byte[] data)
  {
    MetafileImage image = new MetafileImage(data);
    return image.IsValid();
  }
}
