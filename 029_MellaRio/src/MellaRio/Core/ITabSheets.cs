// Interface held by no folder: the workbook's sheets of every kind in tab order (XlsWorkbook.TabSheets/Objects), as
// the readers and writers use it: a count and the sheet at a position.
namespace MellaRio.Core
{
    public interface ITabSheets
    {
        int Count { get; }
        ITabSheet this[int index] { get; }
    }
}
