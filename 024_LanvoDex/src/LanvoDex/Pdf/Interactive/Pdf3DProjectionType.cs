/*
 * Chooses orthographic or perspective projection for a 3D view.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DProjectionType
    {
        Orthographic,
        Perspective
    }
}
