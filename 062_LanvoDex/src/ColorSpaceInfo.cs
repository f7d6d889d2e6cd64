internal partial class ColorSpaceInfo : IColorSpaceInfo
{
    private RenderLayer writer;
    private bool isIndexed;
    private bool isDevice;
    private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;
    public ColorSpaceInfo(RenderLayer writer, bool isIndexed, bool isDevice, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
    {
        this.writer = writer;
        this.isDevice = isDevice;
        this.isIndexed = isIndexed;
        this.colorSpace = colorSpace;
    }
    public bool IsIndexed
    {
        get
        {
            return this.isIndexed;
        }
    }
    bool IColorSpaceInfo.IsIndexed()
    {
        return this.IsIndexed;
    }
    public bool IsDevice
    {
        get
        {
            return this.isDevice;
        }
    }
    bool IColorSpaceInfo.IsDevice()
    {
        return this.IsDevice;
    }
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace
    {
        get
        {
            return this.colorSpace;
        }
    }
    LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace IColorSpaceInfo.Base()
    {
        return this.ColorSpace;
    }
}
