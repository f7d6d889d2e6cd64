// Interface held by no folder: the sheets of a workbook as IWorkbook.Worksheets gives them, written from its
// callers (name and list-object collections, XlsWorkbook), which count the sheets and take one by index.
namespace MellaRio.Core
{
    public interface IWorksheets
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
    }
}
