// The JPEG 2000 decoder front the image decoders call for the JPXDecode filter (062 ImageDecoder.DecodedStream, 024 ImageDecoder2.8/.8.2:
// J2kImage.FromStream(encoded JPX bytes, isIndexed) -> a GDI+ bitmap). The decoder itself is held by no folder (only a few
// fragment files of a JPEG 2000 library lie there): the decoding is done by OpenJpeg from the NuGet package
// PdfPig.Filters.Jpx.OpenJpeg (BSD-2-Clause); this class only hands it the bytes and returns its picture as a Bitmap.
using System.Drawing;
using System.IO;
using OpenJpeg;

namespace LanvoDex.General.Render.Decode.Jpeg2000
{
    internal static class J2kImage
    {
        // isIndexed: the PDF image's colour space is /Indexed, so the samples are palette indices and the
        // codestream's own palette (pclr) is not applied (the callers map them through the PDF colour space).
        public static Image FromStream(Stream stream, bool isIndexed)
        {
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            byte[] bytes = data.ToArray();

            // A JP2 file starts with its signature box (length 12, type 'jP  '); otherwise it is a bare codestream (SOC marker).
            bool isJp2 = bytes.Length >= 8 && bytes[4] == 0x6A && bytes[5] == 0x50 && bytes[6] == 0x20 && bytes[7] == 0x20;
            CompressionInfo decoder = new CompressionInfo(true, isJp2 ? CodecFormat.Jpeg2P : CodecFormat.Jpeg2K);
            DecompressionParameters parameters = new DecompressionParameters();
            parameters.IgnoreColorLookupTable = isIndexed;

            JPXImage image;
            CIO cio = decoder.OpenCIO(new MemoryStream(bytes), true);
            if (!decoder.SetupDecoder(cio, parameters) || !decoder.ReadHeader(out image) || !decoder.Decode(image) || !decoder.EndDecompress())
                throw new InvalidDataException();

            MemoryStream bmp = new MemoryStream();
            if (!image.ConvertToBMP(bmp, decoder))
                throw new InvalidDataException();
            bmp.Position = 0;
            return new Bitmap(bmp);
        }
    }
}
