// Handler of the widgets' EndPageLayout event (PdfLayoutWidget). Written from its callers.
namespace LanvoDex.Graphics
{
    public delegate void EndPageLayoutEventHandler(object sender, EndPageLayoutEventArgs args);
}
