// The transparency-group style's IColorSpaceProvider members (015 IColorSpaceProvider: the enabled flag, "has a colour space", the colour space), read from its own properties (015 spr.PdfTransformations LayerStyle).
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class LayerStyle
{
    bool IColorSpaceProvider.IsEnabled()
    {
        return IsEnabled;
    }

    bool IColorSpaceProvider.HasColorSpace()
    {
        return ColorSpace != null;
    }

    IColorSpace IColorSpaceProvider.GetColorSpace()
    {
        return ColorSpace;
    }
}
