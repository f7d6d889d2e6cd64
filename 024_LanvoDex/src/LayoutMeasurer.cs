//系統類型引用
using System.Drawing;

/// <summary>
/// Chooses how each page is rendered. Geometry that needs measuring is first rendered by a
/// measuring renderer, and that page is returned unless measuring is enabled and the geometry is
/// fixed size. Otherwise the shared options have measuring switched off and the rendering engine
/// renders the page.
/// </summary>
internal class LayoutMeasurer : RendererFactoryBase
{
    //建構/解構函數群：

    /// <summary>
    /// 建構函數
    /// </summary>
    public LayoutMeasurer(RenderContext context, RenderOptions options)
        : base(context, options)
    {
    }

    //函數群：

    /// <summary>
    /// 根據需要繪製的尺寸與頁面幾何，產生對應的繪製結果
    /// </summary>
    /// <param name="size">繪圖器寬高尺寸</param>
    /// <param name="geometry">頁面幾何屬性</param>
    protected override RenderedPage CreatePage(SizeF size, PageGeometry geometry)
    {
        if (geometry.RequiresMeasure())
        {
            Renderer measuringRenderer = new MeasuringRenderer(GetContext(), Options);
            // Fixed-size pages are clipped here even when ClipToBounds is false.
            RenderedPage page = measuringRenderer.Render(size, geometry.IsFixedSize() || geometry.ClipToBounds());

            // A fixed-size page with measuring enabled falls through, so its measured page is
            // dropped and rendered again below.
            if (!Options.IsMeasureEnabled() || !geometry.IsFixedSize())
            {
                return page;
            }
        }

        // Options is shared, so this change lasts after the call returns.
        Options.SetMeasureEnabled(false);
        Renderer engine = new RenderingEngine(GetContext(), Options);
        return engine.Render(size, geometry.ClipToBounds());
    }
}
