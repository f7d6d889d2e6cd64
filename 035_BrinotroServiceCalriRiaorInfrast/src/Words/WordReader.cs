/*
 * Extracts the plain text of a Word document from a stream, loading it in the Doc format through
 * the WelriTec Documents library.
 */
using System.IO;
using System.Threading.Tasks;
using WelriTec;
using WelriTec.Documents;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Words;

public class WordReader : Brinotro.Service.CalriRiaor.Domain.Words.IWordReader
{
    public Task<string> ReadAsync(Stream stream)
    {
        Document document = new Document();
        document.LoadFromStream(stream, FileFormat.Doc, XHTMLValidationType.None);
        // Loading runs synchronously, and the text is returned in an already completed task.
        return Task.FromResult(document.GetText());
    }
}
