/*
 * Exposes whether a layer group is shown, as On or Off.
 */
namespace LanvoDex.Graphics.Layer
{
    public interface IPdfVisibilityGroup
    {
        PdfVisibility Visibility { get; }
    }
}
