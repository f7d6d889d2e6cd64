namespace LanvoDex.General.Render
{
    /// <summary>
    /// Handler signature for image-render events, receiving the sender and an ImageRenderEventArgs.
    /// </summary>
    public delegate void ImageRenderEventHandler(object sender, ImageRenderEventArgs args);
}
