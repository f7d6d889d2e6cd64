internal class DefaultColorSpaceInfo : ColorSpaceInfo
{
    public DefaultColorSpaceInfo(ContentWriter writer, bool isIndexed, bool isDevice, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace) : base(writer, isIndexed, isDevice, colorSpace)
    {
    }
}
