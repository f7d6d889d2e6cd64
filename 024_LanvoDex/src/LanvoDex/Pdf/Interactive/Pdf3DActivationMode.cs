/*
 * Names when 3D content activates: on page open, when visible, or explicitly.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DActivationMode
    {
        PageOpen,
        PageVisible,
        ExplicitActivation
    }
}
