// Written from its callers: the page setup of the sheet group (XlsWorksheetCollection's
// IWorksheet.PageSetup, made with the application and the group): each setting set is set on the page setup of every
// sheet of the group; read, it is the sheets' common value, or the type's default when they differ or the group is
// empty (as the group's own DisplayPageBreaks / GridLinesVisible read theirs).
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class PageSetupImpl : XlsObject, IPageSetup
{
    private readonly XlsWorksheetCollection m_group;

    internal PageSetupImpl(IApplicationContext application, object parent)
        : base(application, parent)
    {
        m_group = (XlsWorksheetCollection)parent;
    }

    private T GetCommon<T>(System.Func<IPageSetup, T> getter)
    {
        List<IWorksheet> list = m_group.InnerList;
        if (list.Count == 0)
            return default(T);
        T value = getter(list[0].PageSetup);
        for (int i = 1, len = list.Count; i < len; i++)
        {
            if (!EqualityComparer<T>.Default.Equals(value, getter(list[i].PageSetup)))
                return default(T);
        }
        return value;
    }

    private void SetAll(System.Action<IPageSetup> setter)
    {
        List<IWorksheet> list = m_group.InnerList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            setter(list[i].PageSetup);
        }
    }
    public bool AutoFirstPageNumber
    {
        get { return GetCommon(p => p.AutoFirstPageNumber); }
        set { SetAll(p => p.AutoFirstPageNumber = value); }
    }

    public string PrintTitleRows
    {
        get { return GetCommon(p => p.PrintTitleRows); }
    }

    public bool BlackAndWhite
    {
        get { return GetCommon(p => p.BlackAndWhite); }
        set { SetAll(p => p.BlackAndWhite = value); }
    }

    public double BottomMargin
    {
        get { return GetCommon(p => p.BottomMargin); }
        set { SetAll(p => p.BottomMargin = value); }
    }

    public bool CenterHorizontally
    {
        get { return GetCommon(p => p.CenterHorizontally); }
        set { SetAll(p => p.CenterHorizontally = value); }
    }

    public bool CenterVertically
    {
        get { return GetCommon(p => p.CenterVertically); }
        set { SetAll(p => p.CenterVertically = value); }
    }

    public int Copies
    {
        get { return GetCommon(p => p.Copies); }
        set { SetAll(p => p.Copies = value); }
    }

    public bool Draft
    {
        get { return GetCommon(p => p.Draft); }
        set { SetAll(p => p.Draft = value); }
    }

    public int FirstPageNumber
    {
        get { return GetCommon(p => p.FirstPageNumber); }
        set { SetAll(p => p.FirstPageNumber = value); }
    }

    public double FooterMarginInch
    {
        get { return GetCommon(p => p.FooterMarginInch); }
        set { SetAll(p => p.FooterMarginInch = value); }
    }

    public int HResolution
    {
        get { return GetCommon(p => p.HResolution); }
        set { SetAll(p => p.HResolution = value); }
    }

    public double HeaderMarginInch
    {
        get { return GetCommon(p => p.HeaderMarginInch); }
        set { SetAll(p => p.HeaderMarginInch = value); }
    }

    public bool IsPrintGridlines
    {
        get { return GetCommon(p => p.IsPrintGridlines); }
        set { SetAll(p => p.IsPrintGridlines = value); }
    }

    public bool IsPrintHeadings
    {
        get { return GetCommon(p => p.IsPrintHeadings); }
        set { SetAll(p => p.IsPrintHeadings = value); }
    }

    public bool IsSettingsNotValid
    {
        get { return GetCommon(p => p.IsSettingsNotValid); }
    }

    public double LeftMargin
    {
        get { return GetCommon(p => p.LeftMargin); }
        set { SetAll(p => p.LeftMargin = value); }
    }

    public OrderType Order
    {
        get { return GetCommon(p => p.Order); }
        set { SetAll(p => p.Order = value); }
    }

    public PageOrientationType Orientation
    {
        get { return GetCommon(p => p.Orientation); }
        set { SetAll(p => p.Orientation = value); }
    }

    public PaperSizeType PaperSize
    {
        get { return GetCommon(p => p.PaperSize); }
        set { SetAll(p => p.PaperSize = value); }
    }

    public PrintCommentType PrintComments
    {
        get { return GetCommon(p => p.PrintComments); }
        set { SetAll(p => p.PrintComments = value); }
    }

    public PrintErrorsType PrintErrors
    {
        get { return GetCommon(p => p.PrintErrors); }
        set { SetAll(p => p.PrintErrors = value); }
    }

    public double RightMargin
    {
        get { return GetCommon(p => p.RightMargin); }
        set { SetAll(p => p.RightMargin = value); }
    }

    public double TopMargin
    {
        get { return GetCommon(p => p.TopMargin); }
        set { SetAll(p => p.TopMargin = value); }
    }

    public int VResolution
    {
        get { return GetCommon(p => p.VResolution); }
        set { SetAll(p => p.VResolution = value); }
    }

    public int Zoom
    {
        get { return GetCommon(p => p.Zoom); }
        set { SetAll(p => p.Zoom = value); }
    }

    public byte AlignWithMargins
    {
        get { return GetCommon(p => p.AlignWithMargins); }
        set { SetAll(p => p.AlignWithMargins = value); }
    }

    public byte DifferentFirst
    {
        get { return GetCommon(p => p.DifferentFirst); }
        set { SetAll(p => p.DifferentFirst = value); }
    }

    public byte DifferentOddEven
    {
        get { return GetCommon(p => p.DifferentOddEven); }
        set { SetAll(p => p.DifferentOddEven = value); }
    }

    public byte ScaleWithDoc
    {
        get { return GetCommon(p => p.ScaleWithDoc); }
        set { SetAll(p => p.ScaleWithDoc = value); }
    }

    public string FullHeaderString
    {
        get { return GetCommon(p => p.FullHeaderString); }
        set { SetAll(p => p.FullHeaderString = value); }
    }

    public string FullFooterString
    {
        get { return GetCommon(p => p.FullFooterString); }
        set { SetAll(p => p.FullFooterString = value); }
    }

    public string OddHeaderString
    {
        get { return GetCommon(p => p.OddHeaderString); }
        set { SetAll(p => p.OddHeaderString = value); }
    }

    public string OddFooterString
    {
        get { return GetCommon(p => p.OddFooterString); }
        set { SetAll(p => p.OddFooterString = value); }
    }

    public string EvenHeaderString
    {
        get { return GetCommon(p => p.EvenHeaderString); }
        set { SetAll(p => p.EvenHeaderString = value); }
    }

    public string EvenFooterString
    {
        get { return GetCommon(p => p.EvenFooterString); }
        set { SetAll(p => p.EvenFooterString = value); }
    }

    public string FirstHeaderString
    {
        get { return GetCommon(p => p.FirstHeaderString); }
        set { SetAll(p => p.FirstHeaderString = value); }
    }

    public string FirstFooterString
    {
        get { return GetCommon(p => p.FirstFooterString); }
        set { SetAll(p => p.FirstFooterString = value); }
    }

    public bool IsFitToPage
    {
        get { return GetCommon(p => p.IsFitToPage); }
        set { SetAll(p => p.IsFitToPage = value); }
    }

    public int FitToPagesTall
    {
        get { return GetCommon(p => p.FitToPagesTall); }
        set { SetAll(p => p.FitToPagesTall = value); }
    }

    public int FitToPagesWide
    {
        get { return GetCommon(p => p.FitToPagesWide); }
        set { SetAll(p => p.FitToPagesWide = value); }
    }

    public bool IsSummaryRowBelow
    {
        get { return GetCommon(p => p.IsSummaryRowBelow); }
        set { SetAll(p => p.IsSummaryRowBelow = value); }
    }

    public bool IsSummaryColumnRight
    {
        get { return GetCommon(p => p.IsSummaryColumnRight); }
        set { SetAll(p => p.IsSummaryColumnRight = value); }
    }

    public System.Drawing.Bitmap BackgoundImage
    {
        get { return GetCommon(p => p.BackgoundImage); }
        set { SetAll(p => p.BackgoundImage = value); }
    }

    public string LeftHeader
    {
        get { return GetCommon(p => p.LeftHeader); }
        set { SetAll(p => p.LeftHeader = value); }
    }

    public string CenterHeader
    {
        get { return GetCommon(p => p.CenterHeader); }
        set { SetAll(p => p.CenterHeader = value); }
    }

    public string RightHeader
    {
        get { return GetCommon(p => p.RightHeader); }
        set { SetAll(p => p.RightHeader = value); }
    }

    public string LeftFooter
    {
        get { return GetCommon(p => p.LeftFooter); }
        set { SetAll(p => p.LeftFooter = value); }
    }

    public string CenterFooter
    {
        get { return GetCommon(p => p.CenterFooter); }
        set { SetAll(p => p.CenterFooter = value); }
    }

    public string RightFooter
    {
        get { return GetCommon(p => p.RightFooter); }
        set { SetAll(p => p.RightFooter = value); }
    }

    public System.Drawing.Image LeftHeaderImage
    {
        get { return GetCommon(p => p.LeftHeaderImage); }
        set { SetAll(p => p.LeftHeaderImage = value); }
    }

    public System.Drawing.Image CenterHeaderImage
    {
        get { return GetCommon(p => p.CenterHeaderImage); }
        set { SetAll(p => p.CenterHeaderImage = value); }
    }

    public System.Drawing.Image RightHeaderImage
    {
        get { return GetCommon(p => p.RightHeaderImage); }
        set { SetAll(p => p.RightHeaderImage = value); }
    }

    public System.Drawing.Image LeftFooterImage
    {
        get { return GetCommon(p => p.LeftFooterImage); }
        set { SetAll(p => p.LeftFooterImage = value); }
    }

    public System.Drawing.Image CenterFooterImage
    {
        get { return GetCommon(p => p.CenterFooterImage); }
        set { SetAll(p => p.CenterFooterImage = value); }
    }

    public System.Drawing.Image RightFooterImage
    {
        get { return GetCommon(p => p.RightFooterImage); }
        set { SetAll(p => p.RightFooterImage = value); }
    }
}
