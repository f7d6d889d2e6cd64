namespace LanvoDex.Graphics.Layer
{
    /// <summary>
    /// On is 0, so an unset value means visible.
    /// </summary>
    public enum PdfVisibility
    {
        // Summary:
        //     Layer is visible.
        On = 0,
        //
        // Summary:
        //     Layer is invisible.
        Off = 1,
    }
}
