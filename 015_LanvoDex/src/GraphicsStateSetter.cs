class GraphicsStateSetter : ActionElement
{
    /// <summary>
    /// Only marks the path closed; the canvas is not used.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(Canvas2 canvas, PathBuilder4 path)
    {
        path.IsClosed = true;
    }
}
