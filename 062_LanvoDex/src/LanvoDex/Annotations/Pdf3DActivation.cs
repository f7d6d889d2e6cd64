// Pdf3DActivation: written for this build. No folder holds the class; its callers use it only
// as a host of hidden-string helpers, which return their text argument unchanged.
namespace LanvoDex.Annotations
{
    internal class Pdf3DActivation
    {
        internal static string b(string A_0, int A_1) { return A_0; }
        internal static string DecodeString(string A_0, int A_1) { return A_0; }
        internal static string DecryptString(string A_0, int A_1) { return A_0; }
    }
}
