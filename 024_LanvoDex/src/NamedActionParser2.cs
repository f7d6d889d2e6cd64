/*
 * A stream filter that wraps the target stream in an LZW encoder and reports a fixed name string.
 */
using System.IO;

internal class NamedActionParser2 : PdfStreamFilter
{
    // Methods
    protected override ForwardingStream CreateEncoder(Stream A_0)
    {
        return new LzwEncoderStream(A_0);
    }

    protected override string FilterName()
    {
        return "application/vnd.ms-excel.sheet.binary.macroEnabled.main+bin";
    }
}
