// Stand-in helper: every entry point that would open, save or render a presentation refuses with this.
using System;

namespace Spire.Presentation
{
    internal static class Unavailable
    {
        internal static NotSupportedException Engine()
        {
            return new NotSupportedException("Spire.Presentation is not to be had here (stand-in of stubs/Spire.Presentation): it cannot read PowerPoint files.");
        }
    }
}
