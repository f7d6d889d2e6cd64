/*
 * Names when 3D content deactivates: on page close, when invisible, or explicitly.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DDeactivationMode
    {
        PageClose,
        PageInvisible,
        ExplicitDeactivation
    }
}
