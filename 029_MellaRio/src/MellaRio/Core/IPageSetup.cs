// Interface held by no folder: a worksheet's page setup (IWorksheet.PageSetup; XlsPageSetup implements it), with
// the members its readers and writers use beyond IPageSetupBase: header/footer strings and options, fit to page,
// outline summary positions, the sheet background picture, the left/center/right header and footer texts and
// pictures (XlsPageSetupBase; the converter ZalviTraer draws them).
using MellaRio.Core.Interfaces;

namespace MellaRio.Core
{
    public interface IPageSetup : IPageSetupBase
    {
        byte AlignWithMargins { get; set; }
        byte DifferentFirst { get; set; }
        byte DifferentOddEven { get; set; }
        byte ScaleWithDoc { get; set; }
        string FullHeaderString { get; set; }
        string FullFooterString { get; set; }
        string OddHeaderString { get; set; }
        string OddFooterString { get; set; }
        string EvenHeaderString { get; set; }
        string EvenFooterString { get; set; }
        string FirstHeaderString { get; set; }
        string FirstFooterString { get; set; }
        bool IsFitToPage { get; set; }
        int FitToPagesTall { get; set; }
        int FitToPagesWide { get; set; }
        bool IsSummaryRowBelow { get; set; }
        bool IsSummaryColumnRight { get; set; }
        System.Drawing.Bitmap BackgoundImage { get; set; }
        string LeftHeader { get; set; }
        string CenterHeader { get; set; }
        string RightHeader { get; set; }
        string LeftFooter { get; set; }
        string CenterFooter { get; set; }
        string RightFooter { get; set; }
        System.Drawing.Image LeftHeaderImage { get; set; }
        System.Drawing.Image CenterHeaderImage { get; set; }
        System.Drawing.Image RightHeaderImage { get; set; }
        System.Drawing.Image LeftFooterImage { get; set; }
        System.Drawing.Image CenterFooterImage { get; set; }
        System.Drawing.Image RightFooterImage { get; set; }
        string PrintTitleRows { get; }
    }
}
