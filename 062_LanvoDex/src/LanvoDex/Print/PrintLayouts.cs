// Written from their caller PdfPrintSettings (024): the page layout choices of printing, kept by
// the settings until the document is printed.
namespace LanvoDex.Print
{
    /// <summary>How pages are placed on the sheets.</summary>
    public enum PdfPageLayoutMode
    {
        SinglePage,
        MultiPage,
        SplitPage
    }

    /// <summary>How a page is scaled onto its sheet.</summary>
    public enum PdfSinglePageScalingMode
    {
        FitSize,
        ActualSize,
        CustomScale,
        ShrinkOversized
    }

    /// <summary>The order of the pages on a sheet that holds several.</summary>
    public enum PdfMultiPageOrder
    {
        Horizontal,
        HorizontalReversed,
        Vertical,
        VerticalReversed
    }

    /// <summary>Raised to choose the paper source of a page.</summary>
    public delegate void PdfPaperSettingsEventHandler(object sender, PdfPaperSettingsEventArgs e);

    /// <summary>The options of the one-page-a-sheet layout.</summary>
    internal class SinglePageLayout
    {
        internal PdfSinglePageScalingMode PageScalingMode { get; set; }

        internal bool AutoPortraitOrLandscape { get; set; }

        internal float CustomScaling { get; set; }
    }

    /// <summary>The options of the several-pages-a-sheet layout.</summary>
    internal class MultiPageLayoutOptions
    {
        internal int Rows { get; set; }

        internal int Columns { get; set; }

        internal bool HasPageBorder { get; set; }

        internal PdfMultiPageOrder PageOrder { get; set; }
    }

    /// <summary>The options of the layout that splits a page over several sheets.</summary>
    internal class SplitPageLayoutOptions
    {
    }
}
