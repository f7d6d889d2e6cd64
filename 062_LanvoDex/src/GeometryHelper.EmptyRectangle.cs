// Written from its callers: the empty rectangle 062 TextRunSequence.UpdateBounds (015 ScriptRun, 024 PageLayoutElement: GeometryHelper.EmptyRectangle())
// starts its bounds from before growing them run by run; the code's own EmptyBounds() overrides (024 ElementGroup.16, ElementCollection2) give RectangleF.Empty.
using System.Drawing;

internal partial class GeometryHelper
{
    public static RectangleF EmptyRectangle()
    {
        return RectangleF.Empty;
    }
}
