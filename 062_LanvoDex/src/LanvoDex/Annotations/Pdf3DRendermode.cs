// Pdf3DRendermode: written for this build. No folder holds the class; its callers use it only
// as a host of a hidden-string helper, which returns its text argument unchanged.
namespace LanvoDex.Annotations
{
    internal class Pdf3DRendermode
    {
        internal static string b(string A_0, int A_1) { return A_0; }
    }
}
