// Written from its callers: the image size of a chart renderer (EntryIndexer sizes its canvas by it), as ChartView.GetImageSize holds it.
using System.Drawing;

internal partial interface IRecordReader
{
    Size GetImageSize();
}

internal partial class PagePreview
{
    public Size GetImageSize()
    {
        return PageSize;
    }
}
