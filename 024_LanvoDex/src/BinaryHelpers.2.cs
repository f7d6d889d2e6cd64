using System;
using System.IO;

internal partial class BinaryHelpers
{
    internal static short ReadInt16(byte[] data, int offset)
    {
        short value = (short) (data[offset] & 0xff);
        return (short) (value + ((short) ((data[offset + 1] & 0xff) << 8)));
    }

#if LANVODEX_024_UNNAMED_DECLS // WriteFormatted: called by no file; the outside TIFF library copy's formatted write (fprintf) over its Latin-1 encoder, which the build holds nowhere (062 TextEncoding is another helper)
    internal static void WriteFormatted(Stream stream, string format, params object[] args)
    {
        string s = string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
        byte[] buffer = TextEncoding.GetBytes(s);
        stream.Write(buffer, 0, buffer.Length);
    }
#endif

    private static string FormatOctalDigits(byte value)
    {
        int key = 0x11;
        int num = value;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { (num >> 6) & 7, (num >> 3) & 7, num & 7 });
    }
}
