/*
 * Names the three states, uninstantiated, instantiated or live, for 3D deactivation.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum PDF3DDeactivationState
    {
        Uninstantiated,
        Instantiated,
        Live
    }
}
