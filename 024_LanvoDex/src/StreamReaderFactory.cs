/*
 * Supplies a reader built as an spr9277 on the given stream, and a fixed string taken from
 * PdfNamedAction.b with key 18.
 */
using System.IO;
using LanvoDex.Actions;

internal class StreamReaderFactory : spr10337
{
    protected override spr5293 __n5feceb66ffc86f38d952786c(Stream stream)
    {
        return new spr9277(stream);
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        int num = 18;
        return PdfNamedAction.b("", num);
    }
}
