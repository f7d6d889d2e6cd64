// Interface held by no folder: the page setup every sheet has (worksheets and chart sheets; XlsPageSetupBase
// implements it), with the members the xlsx page setup readers and writers use through it.
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Interfaces
{
    public interface IPageSetupBase
    {
        bool AutoFirstPageNumber { get; set; }
        bool BlackAndWhite { get; set; }
        double BottomMargin { get; set; }
        bool CenterHorizontally { get; set; }
        bool CenterVertically { get; set; }
        int Copies { get; set; }
        bool Draft { get; set; }
        int FirstPageNumber { get; set; }
        double FooterMarginInch { get; set; }
        int HResolution { get; set; }
        double HeaderMarginInch { get; set; }
        bool IsPrintGridlines { get; set; }
        bool IsPrintHeadings { get; set; }
        bool IsSettingsNotValid { get; }
        double LeftMargin { get; set; }
        OrderType Order { get; set; }
        PageOrientationType Orientation { get; set; }
        PaperSizeType PaperSize { get; set; }
        PrintCommentType PrintComments { get; set; }
        PrintErrorsType PrintErrors { get; set; }
        double RightMargin { get; set; }
        double TopMargin { get; set; }
        int VResolution { get; set; }
        int Zoom { get; set; }
    }
}
