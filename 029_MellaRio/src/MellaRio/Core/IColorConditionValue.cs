// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core;
using MellaRio;
using System.Drawing;

namespace MellaRio.Core
{
    public interface IColorConditionValue : IConditionValue
    {
        System.Drawing.Color FormatColor { get; set; }
    }
}
