// The base of the view-layer renderer interfaces (024 IPageRenderer, IFlagged, IMatrixTransform, IMetricsSource), written from its callers: 024 RenderFactory and 062 RenderObjectFactory switch on renderer.Layer.
internal interface IVisualBase
{
    LanvoDex.General.Render.ViewLayer.LayerType Layer { get; }
}
