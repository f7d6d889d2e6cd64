/// <summary>
/// Holds one page-setup record: paper size, dimensions, orientation, margins, gutters, scaling and
/// print flags, with the defaults set on the fields. UpdateSize recomputes paperSize from width and
/// height, passing them swapped when the orientation is Landscape so the lookup always receives the
/// portrait measurements. WriteTo copies the state into a PageMargins2: firstPage and pageScale,
/// truncated to int, go only when fitToPage is false, and scale goes only when it is true. The
/// header and footer values go out as sums with leftMargin and topMargin. firstPageNumber is
/// written only when printGridlines is false. paperSize changes only through UpdateSize or a direct
/// assignment, so WriteTo sends whatever value was last stored.
/// </summary>
internal class PageSetup3 {
    internal BorderStyle3 paperSize = BorderStyle3.A4;

    internal string paperName;

    internal double width;

    internal double height;

    internal int copyCount;

    internal PageOrientation orientation = PageOrientation.Portrait;

    internal double leftMargin = 0.7874;

    internal double rightMargin = 0.7874;

    internal double topMargin = 0.7874;

    internal double bottomMargin = 0.7874;

    internal double headerMargin = 0.2953;

    internal double footerMargin = 0.2953;

    internal double sideGutter = 0.0984;

    internal double topGutter = 0.0984;

    internal int firstPageNumber = -1;

    internal bool printGridlines = true;

    internal bool fitToPage = true;

    internal double scale = 100.0;

    internal double pageScale;

    internal double firstPage;

    internal bool centerHorizontally;

    internal bool blackAndWhite;

    internal BorderMode printerSettings;

    internal bool printComments;

    internal bool draft;

    internal bool printHeadings;

    internal bool useCustomSize;

    internal void UpdateSize() {
        if (orientation == PageOrientation.Landscape) {
            paperSize = TextHelper.ayjn(height, width);
        } else {
            paperSize = TextHelper.ayjn(width, height);
        }
    }

    internal void WriteTo(PageMargins2 margins) {
        if (!fitToPage) {
            margins.txi((int)firstPage);
            margins.twy((int)pageScale);
        } else {
            margins.txk((int)scale);
        }

        margins.tww(paperSize);
        margins.tww(orientation);
        margins.tww(printerSettings);
        margins.twz(centerHorizontally);
        margins.txj(blackAndWhite);
        margins.txl(rightMargin);
        margins.twx(bottomMargin);
        margins.txf(leftMargin);
        margins.tww(topMargin);
        margins.twz(leftMargin + headerMargin);
        margins.txb(topMargin + footerMargin);
        margins.txn(printHeadings);
        if (!printGridlines) {
            margins.txz(firstPageNumber);
        }

        margins.tww(useCustomSize ? AlignmentKind.Custom : AlignmentKind.Automatic);
        margins.txw(draft);
        margins.txx(printComments);
    }
}
