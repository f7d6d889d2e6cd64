// Interface held by no folder: the workbook's named styles (IWorkbook/XlsWorkbook.Styles; XlsStylesCollection
// implements it), with what its callers use: count, by position, by name, whether a name is there.
namespace MellaRio.Core
{
    public interface IStyles
    {
        int Count { get; }
        IStyle this[int index] { get; }
        IStyle this[string name] { get; }
        bool Contains(string name);
    }
}
