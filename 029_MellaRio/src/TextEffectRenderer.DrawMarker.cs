// Written from its declaration: IGraphicsCanvas.DrawMarker(Color, int, Point). The interface keeps the class's member order
// (past SetClip comes DrawMarker; SetGlowEnabled stands first as SetAntialias), so it is the first (Color, int, Point)
// member after SetClip: SetShadow. Nothing calls it through the interface yet.
using System.Drawing;

internal partial class TextEffectRenderer
{
    void IGraphicsCanvas.DrawMarker(Color color, int size, Point location)
    {
        SetShadow(color, size, location);
    }
}
