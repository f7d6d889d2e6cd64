/*
 * Extends ILineSizeHost with editing: line, header and footer counts, default and per-index sizes,
 * visibility and size changes over ranges, nested child hosts, cloning, and inserting or removing
 * ranges taken from another host. SupportsInsertRemove and SupportsNestedLines are read-only flags
 * reporting those capabilities.
 */
namespace Spire.Spreadsheet.Scroll
{
    interface IEditableLineSizeHost : ILineSizeHost
    {
        void SetLinesVisibility(int index, int count, bool keepValid);
        double DefaultLineSize { get; set; }
        void SetLinesSize(int index, int count, double sizeAdd);
        int FooterLineCount { get; set; }
        int HeaderLineCount { get; set; }
        int LineCount { get; set; }
        IEditableLineSizeHost GetChildHost(int index);
        void SetChildHost(int index, IEditableLineSizeHost lineSize);
        bool SupportsInsertRemove { get; }
        void InsertHosts(int index, int count, IEditableLineSizeHost sizesToInsert);
        void RemoveHosts(int index, int count, IEditableLineSizeHost sizesToRemove);
        IEditableLineSizeHost CloneHost();
        double TotalExtent { get; }
        bool SupportsNestedLines { get; }
        double this[int index] { get; set; }
    }
}
