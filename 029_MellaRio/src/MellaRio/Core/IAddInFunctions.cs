// Interface held by no folder: the add-in (user-defined) functions a workbook names (IWorkbook/XlsWorkbook.
// AddInFunctions; XlsAddInFunctionsCollection implements it). Its callers only hand it out.
namespace MellaRio.Core
{
    public interface IAddInFunctions
    {
    }
}
