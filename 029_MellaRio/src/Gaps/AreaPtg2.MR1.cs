// Rest of AreaPtg2 (src/MellaRio/Core/Spreadsheet/Formula/AreaPtg2.cs): the two fields its members set and read, the
// area it refers to (set by the constructor, returned by GetWorksheet) and the cell it is attached to (AttachCell/GetToken).
namespace MellaRio.Core.Spreadsheet.Formula
{
    internal partial class AreaPtg2
    {
        private AreaRange kff;

        private Cell3 kfg;
    }
}
