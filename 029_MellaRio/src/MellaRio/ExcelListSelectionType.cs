// Written from its callers (ComboBoxObject.SelectionType and AllowsMultipleSelection, bits 4-5 of the
// list box flags): the selection behaviour of a list box; the one value the callers name takes its [MS-XLS] FtLbsData
// wListSelType value (0, single selection).
namespace MellaRio
{
    public enum ExcelListSelectionType
    {
        Single = 0
    }
}
