using System.IO;
using BitMiracle.LibJpeg.Classic;

/// <summary>
/// The DCTDecode step of GetDecodedStream for CMYK images: the JPEG is decoded to its raw interleaved samples
/// (width * height * components bytes, the layout DecodeRawPixels reads) through the served LibJpeg.NET, which
/// the compiled JpegImage copy was a rendering of (its SaveRaw). An Adobe (APP14) JPEG keeps CMYK inverted;
/// as the copy's raw writer was told by its Adobe-marker flag, those samples are turned back.
/// </summary>
internal partial class ImageDecoder
{
    private static MemoryStream DecodeJpegSamples(Stream stream)
    {
        stream.Position = 0L;
        jpeg_decompress_struct decompressor = new jpeg_decompress_struct();
        decompressor.jpeg_stdio_src(stream);
        decompressor.jpeg_save_markers((int)JPEG_MARKER.APP14, 0xFFFF);
        decompressor.jpeg_read_header(true);
        bool adobe = false;
        foreach (jpeg_marker_struct marker in decompressor.Marker_list)
        {
            if (marker.Marker == (byte)JPEG_MARKER.APP14 && marker.Data.Length >= 5 && marker.Data[0] == (byte)'A' && marker.Data[1] == (byte)'d' && marker.Data[2] == (byte)'o' && marker.Data[3] == (byte)'b' && marker.Data[4] == (byte)'e')
            {
                adobe = true;
            }
        }
        decompressor.jpeg_start_decompress();
        int rowLength = decompressor.Output_width * decompressor.Output_components;
        bool invert = adobe && decompressor.Output_components == 4;
        byte[][] rows = new byte[1][] { new byte[rowLength] };
        MemoryStream output = new MemoryStream();
        while (decompressor.Output_scanline < decompressor.Output_height)
        {
            decompressor.jpeg_read_scanlines(rows, 1);
            if (invert)
            {
                for (int i = 0; i < rowLength; i++)
                {
                    rows[0][i] = (byte)(255 - rows[0][i]);
                }
            }
            output.Write(rows[0], 0, rowLength);
        }
        decompressor.jpeg_finish_decompress();
        output.Position = 0L;
        return output;
    }
}
