// Written from its one built caller, 015 FontSubsetBuilder.BuildFontFile (the WOFF table packer): ZlibCompressStream.ConvertBytes, the zlib
// (RFC 1950) stream of a font table's bytes. The class of that name in 015 FormPage.xaml.cs is the embedded zlib copy (under #if, its engine
// ZlibStreamCore held nowhere); the bytes go through the built zlib writer DeflateOutputStream (062), as 062 PdfStreamCompressor uses it.
using System.IO;

internal static class ZlibCompressStream
{
    public static byte[] ConvertBytes(byte[] data)
    {
        using (MemoryStream output = new MemoryStream())
        {
            DeflateOutputStream writer = new DeflateOutputStream(output, Spire.Compression.CompressionLevel.Normal, true);
            writer.Write(data, 0, data.Length, true);
            return output.ToArray();
        }
    }
}
