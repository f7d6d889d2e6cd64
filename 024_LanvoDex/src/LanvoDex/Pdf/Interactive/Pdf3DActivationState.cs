/*
 * Names the two activation states; unlike deactivation, uninstantiated is not offered.
 */
namespace LanvoDex.Pdf.Interactive
{
    public enum Pdf3DActivationState
    {
        Instantiated,
        Live
    }
}
