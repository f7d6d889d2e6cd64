// Handler of the widgets' BeginPageLayout event (PdfLayoutWidget). Written from its callers.
namespace LanvoDex.Graphics
{
    public delegate void BeginPageLayoutEventHandler(object sender, BeginPageLayoutEventArgs args);
}
