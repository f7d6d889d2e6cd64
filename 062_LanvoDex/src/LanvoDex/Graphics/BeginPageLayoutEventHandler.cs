namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the method that handles the event raised before laying out an element on a PDF page.
    /// </summary>
    public delegate void BeginPageLayoutEventHandler(object sender, BeginPageLayoutEventArgs e);
}
