// End of a text widget's layout on one page: the page layout event data with the text result
// (what the text layouter hands to PdfTextWidget.OnEndPageLayout). Written from its callers.
namespace LanvoDex.Graphics
{
    public class EndTextPageLayoutEventArgs : EndPageLayoutEventArgs
    {
        public EndTextPageLayoutEventArgs(PdfTextLayoutResult result)
            : base(result)
        {
        }

        public new PdfTextLayoutResult Result
        {
            get { return base.Result as PdfTextLayoutResult; }
        }
    }
}
