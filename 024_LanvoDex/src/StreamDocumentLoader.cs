/*
 * Supplies PdfResources with a Managed2010CommonFilter over the given stream and a resource name
 * from PdfNamedAction.b with key 18.
 */
using System.IO;
using LanvoDex.Actions;

internal class StreamDocumentLoader : PdfResources
{
    protected override PdfStreamFilter CreateDocumentReader(Stream stream)
    {
        return new Managed2010CommonFilter(stream);
    }

    protected override string ResourceName
    {
        get
        {
            int keyValue = 18;
            return PdfNamedAction.b("", keyValue) ;
        }
    }
}
