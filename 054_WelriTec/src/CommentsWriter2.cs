/*
 * When the document's Comments is not null, opens a write scope with code 8 on the inherited
 * writer and disposes it; otherwise writes nothing.
 */
using WelriTec;

internal class CommentsWriter2 : WriterBase
{
    internal CommentsWriter2(DocumentFormatWriter formatWriter, ref Document document, byte code = 16)
        : base(ref formatWriter, ref document, code)
    {
    }

    internal void WriteComments()
    {
        if (Document.Comments == null)
        {
            return;
        }
        using (new WriteScope(ref Writer, 8, 0))
        {
        }
    }
}
