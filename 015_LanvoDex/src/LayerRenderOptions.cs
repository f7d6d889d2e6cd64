/*
 * Holds a layer's visibility, printability and color space as fixed values and exposes them both
 * as public properties and through ILayerOptions.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class LayerRenderOptions : ILayerOptions
{
    private RenderSource source;

    private bool visible;

    private bool printable;

    private IColorSpace colorSpace;

    /// <summary>
    /// A_1 sets visibility and A_2 sets printability.
    /// </summary>
    public LayerRenderOptions(RenderSource A_0, bool A_1, bool A_2, IColorSpace A_3)
    {
        source = A_0;
        printable = A_2;
        visible = A_1;
        colorSpace = A_3;
    }

    public bool Visible => this.visible;

    bool ILayerOptions.ᜀ() => this.Visible;

    public bool Printable => this.printable;

    bool ILayerOptions.ᜁ() => this.Printable;

    /// <summary>
    /// 获取颜色空间。
    /// </summary>
    public IColorSpace ColorSpace => this.colorSpace;

    /// <summary>
    /// The interface returns BuildColorSpace() rather than the stored ColorSpace.
    /// </summary>
    IColorSpace ILayerOptions.ᜂ() => this.BuildColorSpace();
}
