namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the method that handles the event raised after laying out an element on a PDF page.
    /// </summary>
    public delegate void EndPageLayoutEventHandler(object sender, EndPageLayoutEventArgs e);
}
