// Interface held by no folder: the workbook's built-in document properties (IWorkbook.BuiltInDocumentProperties;
// its callers reach the members through XlsBuiltInDocumentProperties, its implementer).
namespace MellaRio.Core
{
    public interface IBuiltInDocumentProperties
    {
        string Author { get; set; }

        string Title { get; set; }
    }
}
