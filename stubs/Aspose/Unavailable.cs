// Stand-in helper: every Aspose entry point that would open, convert or save a file refuses with this.
using System;

namespace Aspose
{
    internal static class Unavailable
    {
        internal static NotSupportedException Library(string name)
        {
            return new NotSupportedException(name + " is not to be had here (stand-in of stubs/Aspose).");
        }
    }
}
