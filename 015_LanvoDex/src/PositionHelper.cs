/// <summary>
/// Stores the rectangle from the four-argument SetRegion as floats, while the three-argument
/// SetRegion passes only x and y on to the layer's SetOrigin.
/// </summary>
class PositionHelper : ClipSource
{
    LayerContext layer;
    float left;
    float top;
    float width;
    float height;

    public PositionHelper(LayerContext layer)
    {
        this.layer = layer;
    }

    public void SetRegion(int left, int top, int width, int height)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
    }

    public void SetRegion(int x, int y, int mode)
    {
        this.layer.SetOrigin(x, y);
    }
}
