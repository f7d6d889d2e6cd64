namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the method that handles the event raised after laying out an single-line element on a PDF page.
    /// </summary>
    public delegate void EndTextPageLayoutEventHandler(object sender, EndTextPageLayoutEventArgs e);
}
