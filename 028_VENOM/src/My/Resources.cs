// Placeholder for the project resources: the splash and main window background image VHC2 is not
// in the sources, so a blank image stands in for it.
using System.Drawing;

namespace VENOM.My.Resources
{
    internal static class Resources
    {
        internal static Bitmap VHC2 => new Bitmap(1, 1);
    }
}
