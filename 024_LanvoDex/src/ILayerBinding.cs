/// <summary>
/// Reports a LayerType, accepts an ICoordinate through Kind, and locates an ICoordinate by
/// System.Type.
/// </summary>
internal interface ILayerBinding
{
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Render.ViewLayer.LayerType Kind();
    void Kind(ICoordinate coordinate);
    ICoordinate Locate(System.Type type);
}
