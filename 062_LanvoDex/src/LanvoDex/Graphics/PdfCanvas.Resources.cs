// The canvas's resource dictionary under the name 015 PdfLayer.CreateGraphics calls (g.GetResources()).
namespace LanvoDex.Graphics
{
    public sealed partial class PdfCanvas
    {
        internal PdfResources GetResources()
        {
            return resourceProvider.Invoke();
        }
    }
}
