// Interface held by no folder: the sheets of a workbook as IWorkbook.Worksheets gives them, written from its
// callers (name and list-object collections, XlsWorkbook), which count the sheets and take one by index or by name
// (XlsWorkbook.AddSheetReference, XlsRange, the chart and pivot-cache readers), and go through them (foreach).
namespace MellaRio.Core
{
    public interface IWorksheets : System.Collections.IEnumerable
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
    }
}
