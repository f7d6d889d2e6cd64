/// <summary>
/// Holds the fill flag, stroke flag and color space passed to the constructor, along with the page
/// content. It exposes the first three through read-only properties, and no member changes any of
/// the four after construction.
/// </summary>
internal class PaintState : FillStyle
{
    private PageContent2 content;
    private bool filled;
    private bool stroked;
    private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;
    public PaintState(PageContent2 content, bool filled, bool stroked, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
    {
        this.content = content;
        this.stroked = stroked;
        this.filled = filled;
        this.colorSpace = colorSpace;
    }
    public bool IsFilled
    {
        get
        {
            return this.filled;
        }
    }
    public bool IsStroked
    {
        get
        {
            return this.stroked;
        }
    }
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace
    {
        get
        {
            return this.colorSpace;
        }
    }
}
