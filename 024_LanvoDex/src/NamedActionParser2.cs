using System.IO;

internal class NamedActionParser2 : PdfStreamFilter
{
    // Methods
    protected override ForwardingStream __n5feceb66ffc86f38d952786c(Stream A_0)
    {
        return new LzwEncoderStream(A_0);
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        return "application/vnd.ms-excel.sheet.binary.macroEnabled.main+bin";
    }
}
