/*
 * Enumerations for text flow direction, page layout and zoom; each defaults to its zero member,
 * e.g. ZoomMode.Default.
 */
namespace Spire.PdfViewer.SL
{
    public enum FlowDirection
    {
        LeftToRight = 0,
        RightToLeft = 1,
    }

    public enum PageLayoutMode
    {
        SinglePageContinuous = 0,
        SinglePageDiscontinuous = 1,
        TwoPageContinuous = 2,
        TwoPageDiscontinuous = 3,
    }

    public enum ZoomMode
    {
        Default = 0,
        FitPage = 1,
        FitWidth = 2,
    }
}
