/*
 * Base for subdocument writers. WriteDocument runs the setup call, then the subclass's WriteBody,
 * then the reader's closing call.
 */
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal abstract class PartWriter : WriterBase
    {
        protected PartWriter()
        {
        }

        internal abstract void WriteBody(DocReader A_0);

        internal void WriteDocument(DocReader A_0, WelriTec.Document A_1)
        {
            ᜀ(A_1);
            WriteBody(A_0);
            A_0.ᜎ();
        }
    }
}
